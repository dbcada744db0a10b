using System;
using System.Xml.Linq;
using MileMex.EasySet.Core.Data;
using MileMex.EasySet.Core.Properties;

namespace MileMex.EasySet.Core.Hardware.ControlLoops
{
    /// <summary>
    /// Base of the special functions FU1 to FU5 that CLManager keeps in fu. Each subclass is one
    /// numbered function: its Index is its number and its XML root is its class name. A special
    /// function has a name and notes but no points of its own, so its wizard has no steps and
    /// there is nothing to read from or write to the device.
    /// </summary>
    public abstract class SpecialFunction : PointCollection, IEquatable<SpecialFunction>
    {
        protected SpecialFunction(int number)
        {
            Index = number;
            // Each function has a block of 100 resource keys: function 1 reads its name from
            // "_2501", function 3 from "_2701".
            Name = Resources.ResourceManager.GetString("_" + (2501 + 100 * (number - 1)));
            Notes = "";

            DefaultAllPoints();

            Wizard = new SpecialFunctionWizard();
        }

        protected SpecialFunction(int number, XDocument doc, bool includeMeta)
            : this(number)
        {
            loadXML(doc, includeMeta);
        }

        /// <summary>
        /// Takes the base fields from the document; the root must be named after this class.
        /// </summary>
        public void loadXML(XDocument doc, bool includeMeta)
        {
            if (doc == null)
            {
                throw new NullReferenceException("XDocument cannot be null.");
            }
            if (doc.Root.Name.ToString() != GetType().Name)
            {
                throw new Exception("Element type must be '" + GetType().Name + "'");
            }

            LoadXML(doc);

            // Cleared first so the comparison document holds only known elements; anything else
            // in the input is kept and written back by GetXDocument.
            ExtraElements = null;
            ExtraElements = Util.GetExtraXElements(doc.Root, GetXDocument().Root);
        }

        /// <summary>
        /// Takes Name and Notes from a document saved by the same function; Index stays. A
        /// missing name or note leaves the current one.
        /// </summary>
        public void loadSingle(XDocument doc, bool includeMeta)
        {
            if (doc == null)
            {
                throw new NullReferenceException("XDocument cannot be null.");
            }
            XElement root = doc.Root;
            if (root.Name.ToString() != GetType().Name)
            {
                throw new Exception("Element type must be '" + GetType().Name + "'");
            }

            if (root.Element("name") != null)
            {
                Name = root.Element("name").Value;
            }
            if (root.Element("note") != null)
            {
                Notes = root.Element("note").Value;
            }
        }

        public XDocument GetXDocument()
        {
            XDocument doc = new XDocument();
            XElement root = new XElement(GetType().Name);
            SaveXML(root);
            root.Add(ExtraElements);
            doc.Add(root);
            return doc;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SpecialFunction);
        }

        /// <summary>
        /// Same function (class) with the same name, notes and index.
        /// </summary>
        public bool Equals(SpecialFunction obj)
        {
            if (obj == null)
            {
                return false;
            }
            return GetType().Equals(obj.GetType()) && base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return Index.GetHashCode();
        }

        /// <summary>
        /// There are no points to reset.
        /// </summary>
        public override void DefaultAllPoints()
        {
        }

        /// <summary>
        /// No option depends on other objects.
        /// </summary>
        internal override void UpdateOptionAvailability()
        {
        }

        /// <summary>
        /// A special function asks nothing of its manager, so none is kept.
        /// </summary>
        internal override void setManager(Manager manager)
        {
        }

        /// <summary>
        /// No record belongs to a special function; only a null matrix fails.
        /// </summary>
        public override bool ConnectionRead(byte[][] data)
        {
            return data != null;
        }

        /// <summary>
        /// No parameter to send, so no record.
        /// </summary>
        public override byte[][] ConnectionWrite(byte[] ui, int[] formats)
        {
            return new byte[0][];
        }

        /// <summary>
        /// A wizard without steps: every Set is refused.
        /// </summary>
        public class SpecialFunctionWizard : Wizard
        {
            public SpecialFunctionWizard()
            {
                stepHistory = new System.Collections.Generic.List<int>();
                CurrentStep = 0;
                wizardSteps = new Step[0];
                AdvancedSteps = new Step[0];
            }

            public override bool Set(object value)
            {
                return false;
            }
        }
    }
}
