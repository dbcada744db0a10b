using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;

namespace MileMex.EasySet.Core.Data
{
    public class Util
    {
        /// <summary>
        /// Convert elements of the given XElement contained in a child element by the given name into a List of the given gengeric type
        /// </summary>
        /// <typeparam name="T">The return type element</typeparam>
        /// <param name="xe">The Xelement to convert elements from</param>
        /// <param name="childElementName">The name of the child element to search for</param>
        /// <returns></returns>
        public static List<T> GetListofValueTypes<T>(XElement xe, string childElementName)
        {
            //get type name of T.
            string classname = typeof(T).Name;
            // The child named childElementName must exist, or Element returns null and this
            // throws. Items are matched by typeof(T).Name, for example "Int32" for int, so the
            // element names must have been written the same way, as AddListofValueTypes does.
            return (from x in xe.Element(childElementName).Descendants(classname)
                    select (T)Convert.ChangeType(x.Value, typeof(T)))
                    .ToList();

        }

        /// <summary>
        /// Convert elements of the given XElement into a List of the given gengeric type
        /// </summary>
        /// <typeparam name="T">The return type element</typeparam>
        /// <param name="xe">The Xelement to convert elements from</param>
        /// <returns></returns>
        public static List<T> GetListofValueTypes<T>(XElement xe)
        {
            //get type name of T.
            string classname = typeof(T).Name;
            // Descendants searches at every depth, so same-named elements in nested wrappers are
            // all collected, in document order.
            return (from x in xe.Descendants(classname)
                    select (T)Convert.ChangeType(x.Value, typeof(T)))
                    .ToList();
        }

        /// <summary>
        /// Parse the given List of value types and place them in a XElement of the name type of the ValueType
        /// </summary>
        /// <typeparam name="T">The Tpe of the List to write to the Elements</typeparam>
        /// <param name="xe">The Xelement to write the values to</param>
        /// <param name="list">The List of Values to write to the Element</param>
        /// <param name="parentname">THe name of the parent element to write the values to</param>
        /// <returns></returns>
        public static void AddListofValueTypes<T>(XElement xe, List<T> list, string parentname)
        {
            //get type name of T.
            string classname = typeof(T).Name;
            // Each call adds a new wrapper, even when a wrapper with the same name already exists.
            XElement newTypeElement = new XElement(parentname);
            xe.Add(newTypeElement);
            foreach (T ps in list)
            {
                // Values are stored as ToString() text under an element named after T, for example
                // <Double>2.5</Double>, which is the form the GetListofValueTypes methods expect.
                newTypeElement.Add(new XElement(classname, ps.ToString()));
            }
        }

        /// <summary>
        /// Parse the given List of Points and place them in a XElement of the name type of the Points
        /// </summary>
        /// <param name="xe">The Xelement to write the values to</param>
        /// <param name="list">The List of Values to write to the Element</param>
        /// <param name="parentname">THe name of the parent element to write the values to</param>
        /// <returns></returns>
        public static void AddListofPoints(XElement xe, List<FloatPoint> list, string parentname)
        {
            XElement wrapper = new XElement(parentname);
            xe.Add(wrapper);
            foreach (FloatPoint ps in list)
            {
                wrapper.Add(ps.GetXDocument().Root);
            }
        }

        /// <summary>
        /// Parse the given List of Points and place them in a XElement of the name type of the Points
        /// </summary>
        /// <param name="xe">The Xelement to write the values to</param>
        /// <param name="list">The List of Values to write to the Element</param>
        /// <param name="parentname">THe name of the parent element to write the values to</param>
        /// <returns></returns>
        public static void AddListofPoints(XElement xe, List<EnumPoint> list, string parentname)
        {
            XElement wrapper = new XElement(parentname);
            xe.Add(wrapper);
            foreach (EnumPoint ps in list)
            {
                wrapper.Add(ps.GetXDocument().Root);
            }
        }

        /// <summary>
        /// Parse the given List of Points and place them in a XElement of the name type of the Points
        /// </summary>
        /// <param name="xe">The Xelement to write the values to</param>
        /// <param name="list">The List of Values to write to the Element</param>
        /// <param name="parentname">The name of the parent element to write the values to</param>
        /// <returns></returns>
        public static void AddListofPoints(XElement xe, List<IntPoint> list, string parentname)
        {
            XElement wrapper = new XElement(parentname);
            xe.Add(wrapper);
            foreach (IntPoint ps in list)
            {
                wrapper.Add(ps.GetXDocument().Root);
            }
        }

        /// <summary>
        /// Parse the given List of Points and place them in a XElement of the name type of the Points
        /// </summary>
        /// <param name="xe">The Xelement to write the values to</param>
        /// <param name="list">The List of Values to write to the Element</param>
        /// <param name="parentname">THe name of the parent element to write the values to</param>
        /// <returns></returns>
        public static void AddListofPoints(XElement xe, List<BoolPoint> list, string parentname)
        {
            XElement wrapper = new XElement(parentname);
            xe.Add(wrapper);
            foreach (BoolPoint ps in list)
            {
                wrapper.Add(ps.GetXDocument().Root);
            }
        }


        /// <summary>
        /// Parse the given Object or collection of Objects and place them in a XElement.
        /// </summary>
        /// <param name="xe">The Xelement to write the values to</param>
        /// <param name="ps">The Object or collection to write to the Element</param>
        /// <param name="parentname">THe name of the parent element to write the values to</param>
        /// <returns></returns>
        public static void WriteObjectSingleOrArray(XElement xe, object ps, string parentname)
        {
            // parentname and xe must not be null. A null ps writes nothing at all, not even the
            // wrapper.
            if (parentname == null || xe == null)
            {
                throw new NullReferenceException();
            }

            if (ps == null)
            {
                return;
            }
            // A string is IEnumerable of char, so it is caught here first. Otherwise it would be
            // written one character at a time.
            if (ps is string)
            {
                xe.Add(new XElement(parentname));
                // The text goes into the child just added, the last one with that name.
                xe.Elements(parentname).Last().Add(ps);
                return;
            }
            else
            {
                // The wrapper is created before any item is written, so an empty collection still
                // leaves an empty parentname element behind.
                xe.Add(new XElement(parentname));
                if (ps is IEnumerable)
                {
                    foreach (var item in ps as IEnumerable)
                    {
                        // Each item is added under the last element named parentname in xe, the
                        // wrapper just added above.
                        WriteSingleObject(xe, item, parentname);
                    }
                }
                else
                {
                    WriteSingleObject(xe, ps, parentname);
                }
            }
        }

        /// <summary>
        /// Parse the given Object and place them in a XElement.
        /// </summary>
        /// <param name="xe">The Xelement to write the values to</param>
        /// <param name="ps">The Object to write to the Element</param>
        /// <param name="parentname">THe name of the parent element to write the values to</param>
        /// <returns></returns>
        public static void WriteSingleObject(XElement xe, object ps, string parentname)
        {
            if (ps == null)
            {
                return;
            }

            // The type tests run in this order. Where one point class derives from another, the
            // first matching test decides which GetXDocument is called.
            if (ps is BoolPoint)
            {
                BoolPoint point = ps as BoolPoint;
                xe.Elements(parentname).Last().Add(point.GetXDocument().Root);
            }
            else if (ps is BoolArrayPoint)
            {
                BoolArrayPoint point = ps as BoolArrayPoint;
                xe.Elements(parentname).Last().Add(point.GetXDocument().Root);
            }
            else if (ps is EnumPoint)
            {
                EnumPoint point = ps as EnumPoint;
                xe.Elements(parentname).Last().Add(point.GetXDocument().Root);
            }
            else if (ps is FloatPoint)
            {
                FloatPoint point = ps as FloatPoint;
                xe.Elements(parentname).Last().Add(point.GetXDocument().Root);
            }
            else if (ps is IntPoint)
            {
                IntPoint point = ps as IntPoint;
                xe.Elements(parentname).Last().Add(point.GetXDocument().Root);
            }
            else if (ps is SetPoint)
            {
                SetPoint point = ps as SetPoint;
                xe.Elements(parentname).Last().Add(point.GetXDocument().Root);
            }
            else if (ps is DateTime)
            {
                DateTime time = (DateTime)ps;
                // Writes local time with its UTC offset, for example 2020-01-02T03:04:05+01:00.
                // The reading methods here do not handle DateTime, so it is not read back by this
                // class.
                xe.Elements(parentname).Last().Add(time.ToString("yyyy-MM-ddTHH:mm:sszzz"));
            }
            else
            {
                // Any other value is stored as its ToString() text. This is culture-dependent for
                // numbers.
                xe.Elements(parentname).Last().Add(ps.ToString());
            }
        }

        /// <summary>
        /// Read the XMLElement into a Point type.
        /// </summary>
        /// <param name="xe">The Xelement to read the values from</param>
        /// <param name="parentname">The name of the parent element to read</param>
        /// <param name="type">The Type object to return</param>
        /// <param name="ps">The Object that was created is returned</param>
        /// <returns></returns>
        public static void ReadObjectSingleOrArray(XElement xe, string parentname, Type type, out object ps)
        {
            ps = null;

            // collection
            if (xe.Element(parentname) == null)
            {
                // If the parent element is missing, ps is null for both array and single types, so
                // callers must handle null.
                return;
            }
            if (type.IsArray)
            {
                int length = 0;
                // Each typed array is built from the children named like its element type.
                // Children with other names under the same parent are ignored. If there are no
                // matching children, ps stays null rather than becoming an empty array.
                if (type == typeof(BoolPoint[]))
                {
                    if (xe.Element(parentname).Element("BoolPoint") != null)
                    {
                        length = xe.Element(parentname).Elements("BoolPoint").Count();
                        BoolPoint[] results = new BoolPoint[length];
                        object res;
                        for (int i = 0; i < length; i++)
                        {
                            ReadSingle(xe, parentname, i, typeof(BoolPoint), out res);
                            results[i] = (BoolPoint)res;
                        }
                        ps = results;
                    }
                }
                else if (type == typeof(BoolArrayPoint[]))
                {
                    if (xe.Element(parentname).Element("BoolArrayPoint") != null)
                    {
                        length = xe.Element(parentname).Elements("BoolArrayPoint").Count();
                        BoolArrayPoint[] results = new BoolArrayPoint[length];
                        object res;
                    for (int i = 0; i < length; i++)
                        {
                            ReadSingle(xe, parentname, i, typeof(BoolArrayPoint), out res);
                            results[i] = (BoolArrayPoint)res;
                        }
                        ps = results;
                    }
                }
                else if (type == typeof(EnumPoint[]))
                {
                    if (xe.Element(parentname).Element("EnumPoint") != null)
                    {
                        length = xe.Element(parentname).Elements("EnumPoint").Count();
                        EnumPoint[] results = new EnumPoint[length];
                        object res;
                    for (int i = 0; i < length; i++)
                        {
                            ReadSingle(xe, parentname, i, typeof(EnumPoint), out res);
                            results[i] = (EnumPoint)res;
                        }
                        ps = results;
                    }
                }
                else if (type == typeof(FloatPoint[]))
                {
                    if (xe.Element(parentname).Element("FloatPoint") != null)
                    {
                        length = xe.Element(parentname).Elements("FloatPoint").Count();
                        FloatPoint[] results = new FloatPoint[length];
                        object res;
                    for (int i = 0; i < length; i++)
                        {
                            ReadSingle(xe, parentname, i, typeof(FloatPoint), out res);
                            results[i] = (FloatPoint)res;
                        }
                        ps = results;
                    }
                }
                else if (type == typeof(IntPoint[]))
                {
                    if (xe.Element(parentname).Element("IntPoint") != null)
                    {
                        length = xe.Element(parentname).Elements("IntPoint").Count();
                        IntPoint[] results = new IntPoint[length];
                        object res;
                        for (int i = 0; i < length; i++)
                        {
                            ReadSingle(xe, parentname, i, typeof(IntPoint), out res);
                            results[i] = (IntPoint)res;
                        }
                        ps = results;
                    }
                }
                else if (type == typeof(Point[]))
                {
                    // all points
                    if (xe.Element(parentname).HasElements)
                    {
                        length = xe.Element(parentname).Elements().Count();
                        Point[] results = new Point[length];
                        // Maps each child element name to how many of that name have been read so
                        // far. This is needed because ReadSingle counts the index among siblings
                        // of one name, not among all children.
                        Dictionary<string, int> dict = new Dictionary<string, int>();
                        dict.Add("IntPoint", 0);
                        dict.Add("FloatPoint", 0);
                        dict.Add("BoolPoint", 0);
                        dict.Add("BoolArrayPoint", 0);
                        dict.Add("EnumPoint", 0);
                        object res;
                        for (int i = 0; i < length; i++)
                        {
                            string xmltype = xe.Element(parentname).Elements().ElementAt(i).Name.ToString();
                            // Each child's element name picks both the reader type and a per-name
                            // running index, so mixed children such as IntPoint, FloatPoint,
                            // IntPoint read as IntPoint #0, FloatPoint #0, IntPoint #1. A child
                            // whose name is not one of the five keys in dict throws
                            // KeyNotFoundException. SetPoint has no key here, so a SetPoint under
                            // the parent cannot be read back as part of a Point array.
                            ReadSingle(xe, parentname, dict[xmltype], GetType(xmltype), out res);
                            results[i] = (Point)res;
                            // The counter is advanced only after the read, so the next child of
                            // the same name gets the next index within its own name group.
                            dict[xmltype]++;
                        }
                        ps = results;
                    }
                }
                else
                {
                    // Array types other than the ones listed are not read, and ps is null. This is
                    // unlike ReadSingle, which throws on an unknown type.
                    ps = null;
                    return;
                }
            }
            else // point type
            {
                // A non-array type reads the first child of that type's name, which is index 0.
                ReadSingle(xe, parentname, 0, type, out ps);
            }
        }

        /// <summary>
        /// Read the XMLElement into a Point type.
        /// </summary>
        /// <param name="xe">The Xelement to read the values from</param>
        /// <param name="parentname">The name of the parent element to read</param>
        /// <param name="index">The index of the element of the given type to read</param>
        /// <param name="type">The Type object to return</param>
        /// <param name="ps">The Object that was created is returned</param>
        /// <returns></returns>
        public static void ReadSingle(XElement xe, string parentname, int index, Type type, out object ps)
        {
            ps = null;
            if (type == typeof(BoolPoint))
            {
                if (xe.Element(parentname).Element("BoolPoint") != null)
                {
                    // The index counts only siblings named BoolPoint, starting at 0. An index at
                    // or past that count throws IndexOutOfRangeException.
                    ps = new BoolPoint(new XDocument(xe
                               .Element(parentname).Elements("BoolPoint").ToArray<XElement>()[index]));
                }
            }
            else if (type == typeof(BoolArrayPoint))
            {
                if (xe.Element(parentname).Element("BoolArrayPoint") != null)
                {
                    ps = new BoolArrayPoint(new XDocument(xe
                               .Element(parentname).Elements("BoolArrayPoint").ToArray<XElement>()[index]));
                }
            }
            else if (type == typeof(EnumPoint))
            {
                if (xe.Element(parentname).Element("EnumPoint") != null)
                {
                    ps = new EnumPoint(new XDocument(xe
                               .Element(parentname).Elements("EnumPoint").ToArray<XElement>()[index]));
                }
            }
            else if (type == typeof(FloatPoint))
            {
                if (xe.Element(parentname).Element("FloatPoint") != null)
                {
                    ps = new FloatPoint(new XDocument(xe
                               .Element(parentname).Elements("FloatPoint").ToArray<XElement>()[index]));
                }
            }
            else if (type == typeof(IntPoint))
            {
                if (xe.Element(parentname).Element("IntPoint") != null)
                {
                    ps = new IntPoint(new XDocument(xe
                               .Element(parentname).Elements("IntPoint").ToArray<XElement>()[index]));
                }
            }
            else if (type == typeof(SetPoint))
            {
                if (xe.Element(parentname).Element("SetPoint") != null)
                {
                    ps = new SetPoint(new XDocument(xe
                               .Element(parentname).Elements("SetPoint").ToArray<XElement>()[index]));
                }
            }
            else
            {
                // An unknown type throws here, even when the parent element is present, because
                // the check on the type comes first.
                throw new System.Exception("Attempt to read unknown Point type from XML.");
            }
        }

        /// <summary>
        /// Special function, basically see if le has members that are not defined in re.
        /// </summary>
        /// <param name="le">The Xelement to search </param>
        /// <param name="re">The reference XElement</param>
        /// <returns></returns>
        public static XElement[] GetExtraXElements(XElement le, XElement re)
        {
            List<XElement> res = new List<XElement>();
            // Returns the direct children of le whose name has no match among re's direct
            // children, in document order. If le has no children, the result is an empty array.
            foreach (XElement le_current in le.Elements())
            {
                // Only element names are compared. Values, attributes and how many times a name
                // occurs are ignored, and only direct children are checked.
                XElement matchLeInR = re.Elements().FirstOrDefault(i => i.Name == le_current.Name);
                if (matchLeInR == null)
                {
                    res.Add(le_current);
                }
            }
            return res.ToArray();
        }

        private static Type GetType(string xmlType)
        {
            if (xmlType == "EnumPoint")
            {
                return typeof(EnumPoint);
            }
            else if (xmlType == "IntPoint")
            {
                return typeof(IntPoint);
            }
            else if (xmlType == "FloatPoint")
            {
                return typeof(FloatPoint);
            }
            else if (xmlType == "BoolPoint")
            {
                return typeof(BoolPoint);
            }
            else if (xmlType == "BoolArrayPoint")
            {
                return typeof(BoolArrayPoint);
            }

            // Names not listed here, such as SetPoint, give null.
            return null;
        }
    }
}
