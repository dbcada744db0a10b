/*
 * Holds the time schedules, built from the builder's _TSCOUNT or loaded from a TSManager XML
 * document, and saves them back in the same layout. The loop and output managers are set through
 * setters. getRange and getActiveCL pass range and activity queries on to them, and
 * notifyCLChangedRange lets matching schedules refresh their range after a loop's range changes.
 */
using System;
using System.Xml.Linq;
using System.Linq;
using MileMex.EasySet.Core.Hardware.Output;
using MileMex.EasySet.Core.Hardware.ControlLoops;
using System.Text;
using MileMex.EasySet.Core.Properties;

namespace MileMex.EasySet.Core.Hardware.TimeSchedules
{
    public class TSManager : Manager
    {
        public TS[] ts;
        private CLManager clm;
        private UOManager uom;

        /// <summary>
        /// Schedules are numbered from 1 and each is given this manager through setManager.
        /// </summary>
        public TSManager(HardwareBuilder builder)
        {
            ts = new TS[builder._TSCOUNT];

            for (int q = 0; q < ts.Length; q++)
            {
                ts[q] = new TS(q + 1, builder);
                ts[q].setManager(this);
            }
        }

        /// <summary>
        /// Leaves ts null; notifyCLChangedRange checks for that, but the other members index ts
        /// directly, so loadXML must run first.
        /// </summary>
        public TSManager() { }

        public TSManager(XDocument doc, bool includeMeta, out int tsfails)
        {
            loadXML(doc, includeMeta, out tsfails);
        }

        /// <summary>
        /// The root must be named TSManager and must contain a "ts" child whose TS descendants are
        /// each loaded into a schedule given this manager.
        /// </summary>
        public void loadXML(XDocument doc, bool includeMeta, out int tsfails)
        {
            if (doc == null)
            {
                throw new NullReferenceException("XDocument cannot be null.");
            }
            XElement root = doc.Root;
            if (!root.Name.ToString().Equals("TSManager"))
            {
                throw new Exception("Element type must be 'TSManager'");
            }

            int count = root.Element("ts").Descendants("TS").Count();
            int successes = 0;

            XElement[] tss = root.Element("ts").Descendants("TS").ToArray();
            // The array is sized for every element, but entries that fail to load are skipped
            // without a gap. The array is then cut to the schedules that loaded, and tsfails
            // reports how many failed.
            ts = new TS[count];

            foreach (XElement element in tss)
            {
                try
                {
                    ts[successes] = new TS(new XDocument(element), includeMeta, this);
                    successes++;
                }
                catch (Exception e)
                {
                }
            }
            Array.Resize(ref ts, successes);

            // For example, 6 TS elements with 2 failing leave ts with length 4 and set tsfails to
            // 2.
            tsfails = count - successes;
        }

        /// <summary>
        /// Writes a TSManager root with a "ts" child holding each schedule's own root element. A
        /// schedule that throws while saving is left out and counted in savefail.
        /// </summary>
        public XDocument GetXDocument(out int savefail)
        {
            savefail = 0;
            XDocument doc = new XDocument();
            XElement root = new XElement(typeof(TSManager).Name);
            root.Add(new XElement("ts"));
            for (int q = 0; q < ts.Length; q++)
            {
                try
                {
                    // Null slots are skipped, and they do not count as save failures.
                    if (ts[q] != null)
                    {
                        root.Element("ts").Add(ts[q].GetXDocument().Root);
                    }
                }
                catch (Exception e)
                {
                    savefail = savefail + 1;
                }
            }

            doc.Add(root);
            return doc;
        }

        /// <summary>
        /// Compares schedules pair by pair at matching positions once the lengths agree; any
        /// mismatch makes the result false.
        /// </summary>
        public bool Equals(TSManager other)
        {
            bool equal = true;

            if (ts.Length != other.ts.Length)
            {
                return false;
            }

            for (int q = 0; q < other.ts.Length; q++)
            {
                if (!ts[q].Equals(other.ts[q]))
                {
                    equal = false;
                }
            }

            return equal;
        }

        public override void defaultAll()
        {
            for (int q = 0; q < ts.Length; q++)
            {
                // Every schedule is reset through DefaultAllPoints.
                ts[q].DefaultAllPoints();
            }
        }

        public override int getCount()
        {
            return ts.Length;
        }

        public void setCLManager(CLManager reference)
        {
            clm = reference;
        }

        public void setUOManager(UOManager reference)
        {
            uom = reference;
        }

        public void UpdateVersioning()
        {
            for (int q = 0; q < ts.Length; q++)
            {
                ts[q].UpdateFirmwareVersioning();
            }
        }

        public override string ToString()
        {
            StringBuilder b = new StringBuilder();
            b.AppendLine(Resources._216);
            for (int q = 0; q < ts.Length; q++)
            {
                b.AppendLine(ts[q].GetName());
                b.AppendLine(ts[q].ToString());
            }
            return b.ToString();
        }

        /// <summary>
        /// A CL type returns the loop manager's range for that index and a BO type returns the
        /// output manager's. Any other type returns {0, 0}. The BO branch is also reached only when
        /// the loop manager has been set.
        /// </summary>
        internal float[] getRange(Objects type, int index)
        {
            if (clm != null)
            {
                if (type == Objects.CL)
                {
                    return clm.rangeOfCL(index);
                }
                else if (type == Objects.BO)
                {
                    return uom.rangeOfBO(index);
                }
                else
                {
                    return new float[] { 0, 0 };
                }
            }
            else
            {
                return new float[] { 0, 0 };
            }
        }

        internal bool[] getActiveCL()
        {
            // Requires setCLManager to have been called, since clm is used without a null check.
            return clm.activeCL();
        }

        public void notifyCLChangedRange(int index)
        {
            if (ts != null)
            {
                for (int q = 0; q < ts.Length; q++)
                {
                    // Only schedules whose schedule type index is 2 and whose output-or-month enum
                    // index equals the changed loop number are refreshed. For example, index 3
                    // updates type-2 schedules pointing at 3.
                    if (ts[q].getScheduleType().enumIndex == 2 && ts[q].getNumberOutputOrMonth().enumIndex == index)
                    {
                        ts[q].updateRange();
                    }
                }
            }
        }
    }
}
