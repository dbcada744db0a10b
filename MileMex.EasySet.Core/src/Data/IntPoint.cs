/*
 * Holds an integer setting (a current value, its default, a floor and ceiling, and a unit code)
 * together with the inherited Parameter, LangIndex and HelpIndex. It can be built empty, from
 * explicit values, or from XML. GetXDocument writes the same element names that the XML
 * constructor reads back, so the two round-trip. Equality and hashing compare the numeric fields
 * on top of the base class's comparison.
 */
using System;
using System.Xml.Linq;

namespace MileMex.EasySet.Core.Data
{
    public class IntPoint : Point, IEquatable<IntPoint>
    {
        public int value;
        public int defaultValue;
        public int valueFloor;
        public int valueCeiling;
        public int unit;

        public IntPoint()
        {
            value = 0;
            defaultValue = 0;
            valueFloor = 0;
            valueCeiling = 0;
            unit = 116;
            Parameter = string.Empty;
            LangIndex = -1;
            HelpIndex = -1;
        }

        public IntPoint
        (
            int newValue,
            int newDefaultValue,
            int newFloor,
            int newCeiling,
            int newUnit,
            string newParameter,
            int newLangIndex,
            int newHelpIndex
        )
        {
            value = newValue;
            defaultValue = newDefaultValue;
            valueFloor = newFloor;
            valueCeiling = newCeiling;
            unit = newUnit;
            Parameter = newParameter;
            LangIndex = newLangIndex;
            HelpIndex = newHelpIndex;
        }

        /// <summary>
        /// Expects the document layout that GetXDocument produces, with all eight child elements
        /// present under an IntPoint root.
        /// </summary>
        public IntPoint(XDocument xd)
        {
            if (xd == null)
            {
                throw new NullReferenceException("XDocument cannot be null.");
            }

            XElement root = xd.Root;

            // Rejects any other root name, so XML for a different point type is never parsed as an
            // IntPoint.
            if (root.Name.ToString() != "IntPoint")
            {
                throw new Exception("Element type must be 'IntPoint'");
            }

            // A missing child element makes Element return null, so reading Value throws.
            // Non-integer text makes int.Parse throw a FormatException.
            value = int.Parse(root.Element("value").Value);
            defaultValue = int.Parse(root.Element("defaultValue").Value);
            valueFloor = int.Parse(root.Element("valueFloor").Value);
            valueCeiling = int.Parse(root.Element("valueCeiling").Value);
            unit = int.Parse(root.Element("unit").Value);
            Parameter = root.Element("parameter").Value;
            LangIndex = int.Parse(root.Element("langIndex").Value);
            HelpIndex = int.Parse(root.Element("helpIndex").Value);
        }

        public override Point Clone()
        {
            // MemberwiseClone makes a shallow copy of every field, inherited ones included.
            return (Point)this.MemberwiseClone();
        }
        public XDocument GetXDocument()
        {
            XDocument xd = new XDocument();

            XElement root = new XElement(typeof(IntPoint).Name,
                new XElement("value", value),
                new XElement("defaultValue", defaultValue),
                new XElement("valueFloor", valueFloor),
                new XElement("valueCeiling", valueCeiling),
                new XElement("unit", unit),
                new XElement("parameter", Parameter),
                new XElement("langIndex", LangIndex),
                new XElement("helpIndex", HelpIndex)
                );

            xd.Add(root);

            return xd;
        }

        public override bool Equals(object obj)
        {
            // The `as` cast yields null for a null argument or any type other than IntPoint, and
            // the typed overload returns false for null.
            return Equals(obj as IntPoint);
        }

        public bool Equals(IntPoint obj)
        {
            if (obj == null)
                return false;
            else if (base.Equals(obj) && this.value == obj.value && this.defaultValue == obj.defaultValue &&
                this.valueCeiling == obj.valueCeiling && this.valueFloor == obj.valueFloor && this.unit == obj.unit)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // Both hashed fields are also checked in Equals, so equal points always hash alike.
            // For example, value 5 and ceiling 3 give 5 ^ 3 = 6.
            return this.value.GetHashCode() ^ this.valueCeiling.GetHashCode();
        }
    }
}
