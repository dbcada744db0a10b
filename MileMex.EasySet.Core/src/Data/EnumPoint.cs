/*
 * Holds a choice among a set of Option entries: enumIndex is the current pick, defaultValue the
 * default and validOptions a list of permitted numbers, alongside Point's Parameter, LangIndex and
 * HelpIndex. GetXDocument nests each Option as langIndex and value under an enumPoints element,
 * and the XDocument constructor reads them back by those names, so the two must change together.
 * Equality compares the two indexes and the Option arrays, but not validOptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace MileMex.EasySet.Core.Data
{
    public class EnumPoint : Point, IEquatable<EnumPoint>
    {
      public int enumIndex;
      public int defaultValue;
      public Option[] enumPoints;
      public List<int> validOptions;

      public EnumPoint()
      {
          // enumIndex and defaultValue start at -1 like LangIndex and HelpIndex; the array and
          // list start empty so Clone and GetXDocument meet no null.
          this.enumIndex = -1;
          this.defaultValue = -1;
          this.Parameter = string.Empty;
          this.LangIndex = -1;
          this.HelpIndex = -1;
          this.validOptions = new List<int>();
          this.enumPoints = new Option[]{};
      }
      public EnumPoint(int newIndex, int newDefault, Option[] pointsForPoint, List<int> initialValid, string newParameter, int newLangIndex, int newHelpIndex)
      {
         this.enumIndex = newIndex;
         this.defaultValue = newDefault;
         // The array and list are kept by reference, so later changes by the caller show through
         // here.
         this.enumPoints = pointsForPoint;
         this.validOptions = initialValid;
         this.Parameter = newParameter;
         this.LangIndex = newLangIndex;
         this.HelpIndex = newHelpIndex;
      }
      public EnumPoint(XDocument xd)
      {
          if (xd == null)
              throw new NullReferenceException("XDocument cannot be null.");
          XElement root = xd.Root;
          if (root.Name.ToString() != "EnumPoint") //Node is not an EnumPoint
              throw new Exception("Element type must be 'EnumPoint'");
          enumIndex = int.Parse(root.Element("enumIndex").Value);
          defaultValue = int.Parse(root.Element("defaultValue").Value);
          // Descendants finds Option elements at any depth below enumPoints; each needs langIndex
          // and value children that int.Parse can read, or the constructor throws.
          enumPoints = root.Element("enumPoints").Descendants("Option").Select(x => new Option(){langIndex = int.Parse(x.Element("langIndex").Value), value = int.Parse(x.Element("value").Value)}).ToArray();
          validOptions = Util.GetListofValueTypes<int>(root, "validOptions");
          Parameter = root.Element("parameter").Value;
          LangIndex = int.Parse(root.Element("langIndex").Value);
          HelpIndex = int.Parse(root.Element("helpIndex").Value);
      }
      public override Point Clone()
      {
          // Array.Clone and ToList give new containers, so adding or replacing entries in the
          // clone's array or list does not touch this point.
          return new EnumPoint(this.enumIndex, this.defaultValue, this.enumPoints.Clone() as Option[], validOptions.ToList(), this.Parameter, this.LangIndex, HelpIndex);
      }
      public XDocument GetXDocument()
      {
          XDocument xmlDocument = new XDocument();
          XElement xmlElement = new XElement(typeof(EnumPoint).Name, new XElement("enumIndex", enumIndex), new XElement("defaultValue", defaultValue));
          xmlElement.Add(new XElement("enumPoints"));
          for (int i = 0; i < enumPoints.Length; i++)
              xmlElement.Element("enumPoints").Add(new XElement("Option", new XElement("langIndex", enumPoints[i].langIndex), new XElement("value", enumPoints[i].value)));
          Util.AddListofValueTypes<int>(xmlElement, validOptions, "validOptions");
          xmlElement.Add(new XElement("parameter", this.Parameter), new XElement("langIndex", this.LangIndex), new XElement("helpIndex", this.HelpIndex));
          xmlDocument.Add(xmlElement);
          return xmlDocument;
      }
      public override bool Equals(object obj)
      {
          return Equals(obj as EnumPoint);
      }
      public bool Equals(EnumPoint obj)
      {
          if (ReferenceEquals(obj, null))
          {
              return false;
          }
          if (base.Equals(obj)  && this.enumIndex == obj.enumIndex && this.defaultValue == obj.defaultValue && Option.CompareArrays(this.enumPoints, obj.enumPoints))
              return true;
          return false;
      }
      public override int GetHashCode()
      {
          // Only enumIndex and defaultValue feed the hash, and equal points share both; for
          // example 3 ^ 1 gives 2.
          return this.enumIndex ^ this.defaultValue;
      }
    }
}
