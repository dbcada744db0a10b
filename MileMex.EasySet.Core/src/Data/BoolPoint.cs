/*
 * Holds a single on/off setting with its default, plus Point's Parameter, LangIndex and HelpIndex,
 * and converts it to and from a one-element XDocument using the same child names both ways.
 * Equality adds isOn and defaultValue to Point's check, and the hash mixes Parameter with isOn.
 */
using System;
using System.Xml.Linq;

namespace MileMex.EasySet.Core.Data
{
    public class BoolPoint : Point, IEquatable<BoolPoint>
    {
        public bool isOn;
        public bool defaultValue;

        public BoolPoint()
        {
            this.isOn = false;
            this.defaultValue = false;
            this.Parameter = string.Empty;
            this.LangIndex = -1;
            this.HelpIndex = -1;
        }

        public BoolPoint(XDocument xd)
        {
            if (xd == null)
                throw new NullReferenceException("XDocument cannot be null.");
            XElement root = xd.Root;
            // The root name must equal typeof(BoolPoint).Name, as written by GetXDocument; a
            // missing child element makes .Value throw.
            if (root.Name.ToString() != "BoolPoint") //Node is not a BoolPoint
                throw new Exception("Element type must be 'BoolPoint'");
            // Convert.ToBoolean parses "true" and "false" regardless of case, so the lowercase
            // text XElement writes for a bool reads back.
            isOn = Convert.ToBoolean(root.Element("isOn").Value);
            defaultValue = Convert.ToBoolean(root.Element("defaultValue").Value);
            Parameter = root.Element("parameter").Value;
            LangIndex = int.Parse(root.Element("langIndex").Value);
            HelpIndex = int.Parse(root.Element("helpIndex").Value);
        }
        public BoolPoint(bool current, bool settingDefault, string pointParameter, int pointLangIndex, int pointHelpIndex)
        {
            this.isOn = current;
            this.defaultValue = settingDefault;
            this.Parameter = pointParameter;
            this.LangIndex = pointLangIndex;
            this.HelpIndex = pointHelpIndex;
        }

        public override Point Clone()
        {
            // The fields declared here are bools and Parameter is a string, so a shallow
            // MemberwiseClone already gives an independent copy of them.
            return MemberwiseClone() as Point;
        }
        public XDocument GetXDocument()
        {
            XDocument xmlDocument = new XDocument();
            XElement xmlElement = new XElement(typeof(BoolPoint).Name, new XElement("isOn", isOn),
                                               new XElement("defaultValue", defaultValue),
                                               new XElement("parameter", this.Parameter),
                                               new XElement("langIndex", this.LangIndex),
                                               new XElement("helpIndex", this.HelpIndex));


            xmlDocument.Add(xmlElement);
            return xmlDocument;
        }
        public override bool Equals(object obj)
        {
            return Equals(obj as BoolPoint);
        }
        public bool Equals(BoolPoint obj)
        {
            if (ReferenceEquals(obj, null))
            {
                return false;
            }
            if (base.Equals(obj) && this.isOn == obj.isOn && this.defaultValue == obj.defaultValue)
                return true;
            return false;
        }
        public override int GetHashCode()
        {
            // XOR with Convert.ToInt32(isOn) flips only the lowest bit: with a Parameter hash of
            // 10, an off point hashes to 10 and an on point to 11.
            if (Parameter != null)
                return Parameter.GetHashCode() ^ Convert.ToInt32(isOn);
            else
                return base.GetHashCode() ^ Convert.ToInt32(isOn);
        }
    }
}
