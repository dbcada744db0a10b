/*
 * Holds a numeric setting with its default, a floor, a ceiling and a unit code, plus Point's
 * Parameter, LangIndex and HelpIndex. GetXDocument writes each field as a child element and the
 * XDocument constructor reads them back by name, rewriting decimal separators first so the stored
 * text parses under the current culture. Equals checks value and defaultValue through a comparison
 * helper and unit exactly; floor and ceiling do not take part.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Globalization;

namespace MileMex.EasySet.Core.Data
{
    public class FloatPoint : Point, IEquatable<FloatPoint>
    {
        public float value;
        public float defaultValue;
        public float valueFloor;
        public float valueCeiling;
        public int unit;

        public FloatPoint()
        {
            this.value = 0;
            this.defaultValue = 0;
            this.valueFloor = 0;
            this.valueCeiling = 0;
            this.unit = 116;
            this.Parameter = string.Empty;
            this.LangIndex = -1;
            this.HelpIndex = -1;
        }
        public FloatPoint(XDocument xd)
        {
            if (xd == null)
                throw new NullReferenceException("XDocument cannot be null.");
            XElement root = xd.Root;
            // The root name must match typeof(FloatPoint).Name, as GetXDocument writes it; a
            // missing child element makes .Value throw.
            if (root.Name.ToString() != "FloatPoint") //Node is not a FloatPoint
                throw new Exception("Element type must be 'FloatPoint'");
            // Convert.ToSingle parses with the current culture, so both ',' and '.' are rewritten
            // to that culture's decimal separator first: under a culture using ',', stored "2.5"
            // becomes "2,5" and parses as 2.5.
            string seperator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            this.value = Convert.ToSingle(root.Element("value").Value.Replace(",",seperator).Replace(".",seperator));
            this.defaultValue = Convert.ToSingle(root.Element("defaultValue").Value.Replace(",", seperator).Replace(".", seperator));
            this.valueFloor = Convert.ToSingle(root.Element("valueFloor").Value.Replace(",", seperator).Replace(".", seperator));
            this.valueCeiling = Convert.ToSingle(root.Element("valueCeiling").Value.Replace(",", seperator).Replace(".", seperator));
            // The unit and index fields are integers read with int.Parse, so they need no
            // separator handling.
            this.unit = int.Parse(root.Element("unit").Value);
            this.Parameter = root.Element("parameter").Value;
            this.LangIndex =int.Parse(root.Element("langIndex").Value);
            this.HelpIndex  =int.Parse(root.Element("helpIndex").Value);   
        }
        /// <summary>
        /// The ceiling comes third and the floor fourth, the reverse of the field order, so callers
        /// must pass them in that order.
        /// </summary>
        public FloatPoint(float newValue, float newDefault, float newCeiling, float newFloor, int newUnit, string newParameter, int newLangIndex, int newHelpIndex)
        {
            this.value = newValue;
            this.defaultValue = newDefault;
            this.valueFloor = newFloor;
            this.valueCeiling = newCeiling;
            this.unit = newUnit;
            this.Parameter = newParameter;
            this.LangIndex = newLangIndex;
            this.HelpIndex = newHelpIndex;
        }


        public override Point Clone()
        {
            // Every field declared here is a float or an int, so MemberwiseClone already gives an
            // independent copy of them.
            return MemberwiseClone() as Point;
        }
        public XDocument GetXDocument()
        {
            XDocument xmlDocument = new XDocument();
            XElement xmlElement = new XElement(typeof(FloatPoint).Name, new XElement("value", value),
                                                               new XElement("defaultValue", defaultValue),
                                                               new XElement("valueFloor", valueFloor),
                                                               new XElement("valueCeiling",valueCeiling),
                                                               new XElement("unit",unit),
                                                               new XElement("parameter",Parameter),
                                                               new XElement("langIndex",LangIndex),
                                                               new XElement("helpIndex",HelpIndex));
            xmlDocument.Add(xmlElement);
            return xmlDocument;
        }
        public override bool Equals(object obj)
        {
            return Equals(obj as FloatPoint);
        }
        public bool Equals(FloatPoint obj)
        {
            if (ReferenceEquals(obj, null))
            {
                return false;
            }
            // The floats go through Comparer.CompareFloatAlmostEqual with 4 rather than ==, so the
            // result rests on that helper and not on exact bit equality, while unit must match
            // exactly.
            if (base.Equals(obj) && Comparer.CompareFloatAlmostEqual(this.value,obj.value,4) && Comparer.CompareFloatAlmostEqual(this.defaultValue,obj.defaultValue,4) && this.unit == obj.unit)
                return true;
            return false;
        }
        public override int GetHashCode()
        {
            // Values and defaults are compared almost equal, so only the Parameter takes part.
            return base.GetHashCode();
        }
    }
}
