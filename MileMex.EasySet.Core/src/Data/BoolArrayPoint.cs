/*
 * Holds a setting made of several on/off flags, with matching default flags, per-flag language
 * indexes and a list of valid option numbers, alongside the Parameter, LangIndex and HelpIndex
 * kept by Point. A point can be built empty, from values, or from an XDocument in the layout
 * GetXDocument writes, so it survives a save-and-load round trip through the same element names.
 * Clone copies every array and the list, and Equals compares them in order after Point's own
 * check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace MileMex.EasySet.Core.Data
{
    public class BoolArrayPoint : Point, IEquatable<BoolArrayPoint>
    {
        public bool[] isOn;
        public bool[] defaultValue;
        public List<int> validOptions;

        public int[] boolLangIndexes;

        public BoolArrayPoint()
        {
            // Empty arrays and an empty list, not null, let Clone, GetXDocument and Equals run on
            // a default point.
            this.isOn = new bool[] { };
            this.defaultValue = new bool[] { };
            this.boolLangIndexes = new int[] { };
            this.validOptions = new List<int>();
            this.Parameter = string.Empty;
            this.LangIndex = -1;
            this.HelpIndex = -1;
        }

        public BoolArrayPoint(bool[] current, bool[] settingDefault, int[] langIndexes, List<int> validOptions, string pointParameter, int pointLangIndex, int pointHelpIndex)
        {
            // The arrays and list are stored as given, not copied, so the caller and this point
            // share them until Clone is used.
            this.isOn = current;
            this.defaultValue = settingDefault;
            this.boolLangIndexes = langIndexes;
            this.Parameter = pointParameter;
            this.LangIndex = pointLangIndex;
            this.HelpIndex = pointHelpIndex;
            this.validOptions = validOptions;
        }
        public BoolArrayPoint(XDocument xd)
        {
            if (xd == null)
                throw new NullReferenceException("XDocument cannot be null.");
            XElement root = xd.Root;
            // The root name must match what GetXDocument writes through
            // typeof(BoolArrayPoint).Name; a missing child element makes Element return null and
            // .Value throw.
            if (root.Name.ToString() != "BoolArrayPoint") //Node is not a BoolArrayPoint
                throw new Exception("Element type must be 'BoolArrayPoint'");
            // Each list is read through Util under the same element name GetXDocument passes to
            // AddListofValueTypes, so the two methods must keep these names in step.
            isOn = Util.GetListofValueTypes<bool>(root, "isOn").ToArray();
            defaultValue = Util.GetListofValueTypes<bool>(root, "defaultValue").ToArray();
            validOptions = Util.GetListofValueTypes<int>(root, "validOptions");
            boolLangIndexes = Util.GetListofValueTypes<int>(root, "boolLangIndexes").ToArray();
            Parameter = root.Element("parameter").Value;
            LangIndex = int.Parse(root.Element("langIndex").Value);
            HelpIndex = int.Parse(root.Element("helpIndex").Value);   
        }
        public override Point Clone()
        {
            // bool[] and int[] hold value types, so Array.Clone gives fully separate copies, and
            // ToList makes a new list; changing the clone's flags leaves this point alone.
            return new BoolArrayPoint((bool[])isOn.Clone(), (bool[])defaultValue.Clone(), (int[])boolLangIndexes.Clone(), validOptions.ToList(), Parameter, LangIndex, HelpIndex);
        }
        public XDocument GetXDocument()
        {
            XDocument xmlDocument = new XDocument();
            XElement xmlElement = new XElement(typeof(BoolArrayPoint).Name);
            Util.AddListofValueTypes<bool>(xmlElement, isOn.ToList(), "isOn");
            Util.AddListofValueTypes<bool>(xmlElement, defaultValue.ToList(), "defaultValue");
            Util.AddListofValueTypes<int>(xmlElement, validOptions, "validOptions");
            Util.AddListofValueTypes<int>(xmlElement, boolLangIndexes.ToList(), "boolLangIndexes");
            xmlElement.Add(new XElement("parameter", Parameter));
            xmlElement.Add(new XElement("langIndex", LangIndex));
            xmlElement.Add(new XElement("helpIndex", HelpIndex));
            xmlDocument.Add(xmlElement);
            return xmlDocument;
        }
        public override bool Equals(object obj)
        {
            return Equals(obj as BoolArrayPoint);
        }
        public bool Equals(BoolArrayPoint obj)
        {
            if (ReferenceEquals(obj, null))
            {
                return false;
            }
            // SequenceEqual is order-sensitive, so flags {true, false} and {false, true} count as
            // different.
            if (base.Equals(obj) && this.isOn.SequenceEqual(obj.isOn)
                && this.boolLangIndexes.SequenceEqual(obj.boolLangIndexes)
                && this.defaultValue.SequenceEqual(obj.defaultValue)
                && this.validOptions.SequenceEqual(obj.validOptions))
                return true;
            return false;
        }

        public override int GetHashCode()
        {
            // Only Parameter feeds the hash, so points that differ just in flag states share a
            // hash code yet still compare unequal through Equals.
            if (Parameter != null)
                return Parameter.GetHashCode();
            else
                return base.GetHashCode();
        }
    }
}
