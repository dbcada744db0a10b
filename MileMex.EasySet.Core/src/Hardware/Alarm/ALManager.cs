using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using MileMex.EasySet.Core.Hardware.Input;
using MileMex.EasySet.Core.Hardware.Output;
using MileMex.EasySet.Core.Hardware.ControlLoops;
using MileMex.EasySet.Core.Hardware;
using MileMex.EasySet.Core.Properties;

namespace MileMex.EasySet.Core.Hardware.Alarm
{
    public class ALManager: Manager
    {

         public AL[] als;

         private CLManager clm;
         private UIManager uim;
         private UOManager uom;

        /// <summary>
        /// Initialize a new ALManage
        /// </summary>
         public ALManager(HardwareBuilder builder)
        {
            // Alarms are numbered from 1, so slot i holds alarm i + 1.
            als = new AL[builder._ALCOUNT];
            for (int i = 0; i < als.Length; i++)
            {
                als[i] = new AL(
                    i + 1,
                    builder);
                // Each alarm gets a back reference to this manager so it can ask for ranges and
                // active points.
                als[i].setManager(this);
            }
        }

         /// <summary>
         /// Leaves als null; the notify methods check for that, but defaultAll, getCount and
         /// ToString would throw.
         /// </summary>
         public ALManager()
         {

         }

        /// <summary>
        /// Set every alarms point to default
        /// </summary>
         public override void defaultAll()
         {
             for (int i = 0; i < als.Length; i++)
             {
                 als[i].DefaultAllPoints();
             }
         }

         public void setCLManager(CLManager clm)
         {
             this.clm = clm;
         }

         /// <summary>
         /// Construct a new ALManager from an XDocument
         /// </summary>
         /// <param name="doc">XDocument to load data from</param>
         /// <param name="includeMeta">true if metadata must be loaded, false otherwise</param>
         /// <exception cref="NullReferenceException"><c>NullReferenceException.ctor(String)</c></exception>
         /// <exception cref="Exception"><c>Exception.ctor(String)</c></exception>
        public ALManager(XDocument doc, bool includeMeta, out int alfails)
        {
            loadXML(doc, includeMeta, out alfails);
        }

        /// <summary>
        /// Load data from an ALManager serialized in an XDocument
        /// </summary>
        /// <param name="doc">XDocument to load data from</param>
        /// <param name="includeMeta">true if metadata must be loaded, false otherwise</param>
        /// <exception cref="NullReferenceException"><c>NullReferenceException.ctor(String)</c></exception>
        /// <exception cref="Exception"><c>Exception.ctor(String)</c></exception>
        public void loadXML(XDocument doc, bool includeMeta, out int alfails)
        {
            if (doc == null)
                throw new NullReferenceException("XDocument cannot be null.");
            // Root is null on an empty document, so the name check would throw there rather than
            // report a wrong element type.
            XElement mang = doc.Root;
            if (mang.Name.ToString() != "ALManager")
                throw new Exception("Element type must be 'ALManager'");
            // The count and the element array come from the same query, so realCount always equals
            // the length of buf and of the new als array.
            int realCount = (from xml2 in mang.Element("als").Descendants("AL")
                             select xml2).Count();
            int curCount = 0;
            var buf = (from xml2 in mang.Element("als").Descendants("AL")
                       select xml2).ToArray();
            // The array is sized for every AL element and cut to the alarms that loaded, so no slot
            // stays null; the count of failures goes out through alfails.
            this.als = new AL[realCount];
            foreach (var datasection in buf)
            {
                // A failing AL is skipped without being stored; the next good one takes its slot,
                // so loaded alarms keep their order but can shift down.
                try
                {
                    als[curCount] = new AL(new XDocument(datasection), includeMeta, this);
                    curCount++;
                }
                catch (Exception)
                {
                    
                }
            }
            Array.Resize(ref als, curCount);

            // Example: five AL elements where two throw give alfails 2 and an als of three.
            alfails = realCount - curCount;
        }

        /// <summary>
        /// Returns the ALManager serialized in an XDocument
        /// </summary>
        /// <param name="alsavefail">Number of alarms that could not be saved</param>
        /// <returns>An XDocument with the ALManager's data</returns>
        public XDocument GetXDocument(out int alsavefail)
        {
            alsavefail = 0;
            var doc = new XDocument();
            // The root element is named after the type, "ALManager", which is the name loadXML
            // checks for.
            var root = new XElement(typeof(ALManager).Name);
            root.Add(new XElement("als"));
            for (int i = 0; i < this.als.Length; i++)
            {
                try
                {
                    // Null slots are left out of the output and do not count as save failures.
                    if (this.als[i] != null)
                        root.Element("als").Add(this.als[i].GetXDocument().Root);
                }
                catch (Exception)
                {
                    alsavefail++;
                }
            }
            doc.Add(root);
            return doc;
        }

        public void setUIManager(UIManager uim)
        {
            this.uim = uim;
        }

        public void setUOManager(UOManager uom)
        {
            this.uom = uom;
        }

        public override int getCount()
        {
            return this.als.Length;
        }

        /// <summary>
        /// Returns true if the other ALManager contains the same data, false otherwise
        /// </summary>
        /// <param name="other">ALManager to compare</param>
        /// <returns>true if the two objects contains the same data, false otherwise</returns>
        public bool Equals(ALManager other)
        {
            bool retour = true;
            // Managers with different alarm counts are unequal.
            if (als.Length != other.als.Length)
                return false;
            for (int i = 0; i < other.als.Length; i++)
            {
                if (!als[i].Equals(other.als[i]))
                    retour = false;
            }
            return retour;
        }

        public void UpdateVersioning()
        {
            for (int i = 0; i < this.als.Length; i++)
            {
                this.als[i].UpdateFirmwareVersioning();
            }
        }

        /// <summary>
        /// Returns the string representation of an ALManager's data
        /// </summary>
        /// <returns>All ALManager's data converted to a readable string</returns>
        public override string ToString()
        {
            StringBuilder build = new StringBuilder();
            build.AppendLine(Resources._215);
            for (int i = 0; i < als.Length; i++)
            {
                build.AppendLine(als[i].GetName());
                build.AppendLine(als[i].ToString());
            }
            return build.ToString();
        }

         /// <summary>
         /// al is the alarm's Index (from 1); the outputs keep alarm al at slot al - 1 of their
         /// alarm lists (label 4380 + slot).
         /// </summary>
         internal void notifyActiveAL(int al)
         {
             if (uom != null)
                 uom.notifyActiveAL(al - 1);
         }
         
         internal void notifyInactiveAL(int al)
         {
             if (uom != null)
                 uom.notifyInactiveAL(al - 1);
         }

        
        /// <summary>
        /// Without a UI manager this returns two zeros as the range.
        /// </summary>
        internal float[] getUIRange(int input)
        {
            if (uim != null)
            return uim.rangeOf(input);
            return new float[2];
        }

        /// <summary>
        /// These getters use the manager set through the matching setter and throw if it was never
        /// set.
        /// </summary>
        internal bool[] getActiveUI()
        {
            return uim.activeUI();
        }

        internal bool[] getActiveCL()
        {
            return clm.activeCL();
        }

        internal bool[] getActiveAO()
        {
            return uom.activeAO();
        }

        internal bool[] getActiveBO()
        {
            return uom.activeBO();
        }

        internal bool[] getActiveFAN()
        {
            return uom.activeFAN();
        }

        /// <summary>
        /// Every alarm is told of the change; each alarm decides whether the index concerns it.
        /// </summary>
        public void notifyActiveCL(int index)
        {
            if (als != null)
                for (int i = 0; i < als.Length; i++)
                {
                    als[i].clOn(index); //ON ajoute a la liste des CL actif
                }
        }
        public void notifyInactiveCL(int index)
        {
            if (als != null)
                for (int i = 0; i < als.Length; i++)
                {
                    als[i].clOff(index); //OFF retire de la liste des CL actif
                }
        }
        public void notifyInputActive(int input)
        {
            if (als != null)
                for (int i = 0; i < als.Length; i++)
                {
                    als[i].inputOn(input);
                }
        }

        public void notifyInputInactive(int input)
        {
            if (als != null)
                for (int i = 0; i < als.Length; i++)
                {
                    als[i].inputOff(input);
                }
        }

        /// <summary>
        /// Only alarms whose config points at the changed input reload their range.
        /// </summary>
        public void notifyChangedUIRange(int index)
        {
            if (als != null)
            {
                for (int i = 0; i < als.Length; i++)
                {
                    if (als[i] != null && als[i].getConfig().enumIndex == index)
                    {
                        als[i].getUIRange();
                    }
                }
            }
        }

        internal void notifyActiveAO(int index)
        {
            if (als != null)
                for (int i = 0; i < als.Length; i++)
                {
                    als[i].AOOn(index);
                }
        }

        internal void notifyInactiveAO(int index)
        {
            if (als != null)
                for (int i = 0; i < als.Length; i++)
                {
                    als[i].AOOff(index);
                }
        }

        internal void notifyActiveFAN(int index)
        {
            if (als != null)
                for (int i = 0; i < als.Length; i++)
                {
                    als[i].FANOn(index);
                }
        }

        internal void notifyInactiveFan(int index)
        {
            if (als != null)
                for (int i = 0; i < als.Length; i++)
                {
                    als[i].FANOff(index);
                }
        }

        internal void notifyActiveBO(int index)
        {
            if (als != null)
                for (int i = 0; i < als.Length; i++)
                {
                    als[i].BOOn(index);
                }
        }

        internal void notifyInactiveBO(int index)
        {
            if (als != null)
                for (int i = 0; i < als.Length; i++)
                {
                    als[i].BOOff(index);
                }
        }


    }
}
