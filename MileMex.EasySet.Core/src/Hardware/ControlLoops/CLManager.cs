using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using MileMex.EasySet.Core.Hardware.Alarm;
using MileMex.EasySet.Core.Hardware.Input;
using MileMex.EasySet.Core.Hardware.Output;
using MileMex.EasySet.Core.Hardware.TimeSchedules;
using MileMex.EasySet.Core.Properties;

namespace MileMex.EasySet.Core.Hardware.ControlLoops
{
    /// <summary>
    /// Manager for the control loops (CL) and the special functions FU1 to FU5. Loops are
    /// numbered 1..cls.Length. fu has one slot per special function, FU1 at slot 0 to FU5 at slot
    /// 4; a slot is null when the hardware has no such function. The manager passes loop activity
    /// and loop ranges on to the alarms, outputs and time schedules, and input activity and input
    /// ranges on to the loops.
    /// </summary>
    public class CLManager : Manager
    {
        public CL[] cls;
        public SpecialFunction[] fu;
        private ALManager alm;
        private TSManager tsm;
        private UIManager uim;
        private UOManager uom;

        /// <summary>
        /// Number of special function slots, FU1 to FU5.
        /// </summary>
        private const int FUSLOTS = 5;

        public CLManager(HardwareBuilder builder)
        {
            // Loops are numbered from 1, so slot i holds loop i + 1.
            cls = new CL[builder._CLCOUNT];
            for (int i = 0; i < cls.Length; i++)
            {
                cls[i] = new CL(i + 1, builder);
                cls[i].setManager(this);
            }

            // Only the special functions the hardware uses get an object.
            fu = new SpecialFunction[FUSLOTS];
            for (int n = 1; n <= FUSLOTS; n++)
            {
                if (specialFunctionUsed(builder, n))
                {
                    fu[n - 1] = newSpecialFunction(n);
                }
            }
        }

        /// <summary>
        /// Leaves cls and fu null. loadXML must run before the other members are used; the notify
        /// methods and activeCL skip a null cls.
        /// </summary>
        public CLManager() { }

        /// <summary>
        /// Loads the loops from "cls" and the special functions from "fu". Loops that fail to
        /// load are skipped without a gap, cls is cut to the loops that loaded, and clfails
        /// counts the failed ones. A special function slot is filled from its saved element, or with
        /// a default function when the loaded hardware uses it but the file has none (older
        /// files); clpfails counts the special functions that failed to load.
        /// </summary>
        public void loadXML(XDocument doc, bool includeMeta, out int clfails, out int clpfails)
        {
            if (doc == null)
            {
                throw new NullReferenceException("XDocument cannot be null.");
            }
            XElement root = doc.Root;
            if (root.Name.ToString() != typeof(CLManager).Name)
            {
                throw new Exception("Element type must be 'CLManager'");
            }

            // A missing "cls" element makes Element return null, and the call then throws.
            XElement[] clsx = root.Element("cls").Descendants("CL").ToArray();
            int count = clsx.Length;
            int successes = 0;

            cls = new CL[count];
            foreach (XElement element in clsx)
            {
                try
                {
                    cls[successes] = new CL(new XDocument(element), includeMeta, this);
                    successes++;
                }
                catch (Exception e)
                {
                }
            }
            Array.Resize(ref cls, successes);

            clfails = count - successes;

            clpfails = 0;
            fu = new SpecialFunction[FUSLOTS];
            XElement fux = root.Element("fu");
            for (int n = 1; n <= FUSLOTS; n++)
            {
                XElement element = fux?.Element(specialFunctionName(n));
                if (element != null)
                {
                    try
                    {
                        fu[n - 1] = loadSpecialFunction(n, new XDocument(element), includeMeta);
                    }
                    catch (Exception e)
                    {
                        clpfails++;
                    }
                }
                else if (PointCollection.Hardware != null && specialFunctionUsed(PointCollection.Hardware, n))
                {
                    fu[n - 1] = newSpecialFunction(n);
                }
            }
        }

        /// <summary>
        /// Root "CLManager" with "cls" holding one "CL" per loop and "fu" holding the special
        /// functions under their class names ("FU1".."FU5"), outside "cls" and never named "CL".
        /// Null slots are skipped; an object that throws while saving is left out and counted,
        /// loops in clsavefail and special functions in clpsavefail.
        /// </summary>
        public XDocument GetXDocument(out int clsavefail, out int clpsavefail)
        {
            clsavefail = 0;
            clpsavefail = 0;
            XDocument doc = new XDocument();
            XElement root = new XElement(typeof(CLManager).Name);
            root.Add(new XElement("cls"));
            root.Add(new XElement("fu"));
            for (int i = 0; i < cls.Length; i++)
            {
                try
                {
                    if (cls[i] != null)
                    {
                        root.Element("cls").Add(cls[i].GetXDocument().Root);
                    }
                }
                catch (Exception e)
                {
                    clsavefail++;
                }
            }
            for (int i = 0; i < fu.Length; i++)
            {
                try
                {
                    if (fu[i] != null)
                    {
                        root.Element("fu").Add(fu[i].GetXDocument().Root);
                    }
                }
                catch (Exception e)
                {
                    clpsavefail++;
                }
            }

            doc.Add(root);
            return doc;
        }

        public bool Equals(CLManager other)
        {
            if (other == null)
            {
                return false;
            }

            // Arrays of different lengths are unequal. Otherwise the entries are compared by
            // position; two empty special function slots are equal.
            if (cls.Length != other.cls.Length || fu.Length != other.fu.Length)
            {
                return false;
            }

            bool equal = true;
            for (int i = 0; i < cls.Length; i++)
            {
                if (cls[i] == null ? other.cls[i] != null : !cls[i].Equals(other.cls[i]))
                {
                    equal = false;
                }
            }
            for (int i = 0; i < fu.Length; i++)
            {
                if (fu[i] == null ? other.fu[i] != null : !fu[i].Equals(other.fu[i]))
                {
                    equal = false;
                }
            }
            return equal;
        }

        public override void defaultAll()
        {
            for (int i = 0; i < cls.Length; i++)
            {
                cls[i].DefaultAllPoints();
            }
            for (int i = 0; i < fu.Length; i++)
            {
                if (fu[i] != null)
                {
                    fu[i].DefaultAllPoints();
                }
            }
        }

        /// <summary>
        /// The loops plus the special functions the hardware has.
        /// </summary>
        public override int getCount()
        {
            return cls.Length + fu.Count(f => f != null);
        }

        public void setALManager(ALManager alm)
        {
            this.alm = alm;
        }

        public void setTSManager(TSManager tsm)
        {
            this.tsm = tsm;
        }

        public void setUIManager(UIManager uim)
        {
            this.uim = uim;
        }

        public void setUOManager(UOManager uom)
        {
            this.uom = uom;
        }

        public void UpdateVersioning()
        {
            for (int i = 0; i < cls.Length; i++)
            {
                cls[i].UpdateFirmwareVersioning();
            }
            for (int i = 0; i < fu.Length; i++)
            {
                if (fu[i] != null)
                {
                    fu[i].UpdateFirmwareVersioning();
                }
            }
        }

        /// <summary>
        /// Each loop contributes its name line followed by its own text. The special functions
        /// hold no parameters and add nothing.
        /// </summary>
        public override string ToString()
        {
            StringBuilder b = new StringBuilder();
            b.AppendLine(Resources._213);
            for (int i = 0; i < cls.Length; i++)
            {
                b.AppendLine(cls[i].GetName());
                b.AppendLine(cls[i].ToString());
            }
            return b.ToString();
        }

        /// <summary>
        /// The result is indexed by loop number minus 1. A loop is active while it has an input.
        /// </summary>
        public bool[] activeCL()
        {
            if (cls == null)
            {
                return new bool[0];
            }
            bool[] active = new bool[cls.Length];
            for (int i = 0; i < cls.Length; i++)
            {
                active[i] = cls[i] != null && cls[i].getInput().enumIndex != 0;
            }
            return active;
        }

        /// <summary>
        /// Returns { max, min } of the values a time schedule may write to loop index (1-based):
        /// the range of the loop's set point. Any other number gets the range of a loop without
        /// input, { 205, -50 }.
        /// </summary>
        public float[] rangeOfCL(int index)
        {
            return rangeOfLoop(index);
        }

        /// <summary>
        /// Returns { max, min } of the input of loop (1-based), the range an output transmitting
        /// the loop's input works in. Any other number gets { 205, -50 }.
        /// </summary>
        public float[] rangeOfCLInput(int loop)
        {
            return rangeOfLoop(loop);
        }

        /// <summary>
        /// Loops whose input is the changed input take its new range, and the outputs and time
        /// schedules using those loops are told.
        /// </summary>
        internal void notifyChangedRange(int input)
        {
            if (cls != null)
            {
                for (int i = 0; i < cls.Length; i++)
                {
                    if (cls[i] != null && cls[i].getInput().enumIndex == input)
                    {
                        cls[i].rangeChange();
                    }
                }
            }
        }

        /// <summary>
        /// Every loop may now select the input.
        /// </summary>
        internal void notifyInputActive(int input)
        {
            if (cls != null)
            {
                for (int i = 0; i < cls.Length; i++)
                {
                    if (cls[i] != null)
                    {
                        cls[i].inputOn(input);
                    }
                }
            }
        }

        /// <summary>
        /// No loop may select the input any more; a loop that had it selected loses its input and
        /// becomes inactive.
        /// </summary>
        internal void notifyInputInactive(int input)
        {
            if (cls != null)
            {
                for (int i = 0; i < cls.Length; i++)
                {
                    if (cls[i] != null)
                    {
                        cls[i].inputOff(input);
                    }
                }
            }
        }

        /// <summary>
        /// Without a UI manager, or when input is 0, the range of -50 to 205 is returned, as for
        /// the outputs.
        /// </summary>
        internal float[] getUIRange(int input)
        {
            if (uim == null || input == 0)
            {
                return new float[2] { 205, -50 };
            }
            return uim.rangeOf(input);
        }

        /// <summary>
        /// Without a UI manager no input is active.
        /// </summary>
        internal bool[] getActiveUI()
        {
            if (uim == null)
            {
                return new bool[0];
            }
            return uim.activeUI();
        }

        /// <summary>
        /// Alarms and outputs may now select the loop.
        /// </summary>
        internal void notifyActiveCL(int loop)
        {
            if (alm != null)
            {
                alm.notifyActiveCL(loop);
            }
            if (uom != null)
            {
                uom.notifyActiveCL(loop);
            }
        }

        internal void notifyInactiveCL(int loop)
        {
            if (alm != null)
            {
                alm.notifyInactiveCL(loop);
            }
            if (uom != null)
            {
                uom.notifyInactiveCL(loop);
            }
        }

        /// <summary>
        /// Outputs and time schedules that work in the loop's range recompute their limits.
        /// </summary>
        internal void notifyChangedCLRange(int loop)
        {
            if (uom != null)
            {
                uom.notifyChangedCLRange(loop);
            }
            if (tsm != null)
            {
                tsm.notifyCLChangedRange(loop);
            }
        }

        private float[] rangeOfLoop(int loop)
        {
            if (cls != null && loop > 0 && loop <= cls.Length && cls[loop - 1] != null)
            {
                return cls[loop - 1].getRange();
            }
            return new float[2] { 205, -50 };
        }

        /// <summary>
        /// The hardware's usage flag of special function number (1 to 5).
        /// </summary>
        private static bool specialFunctionUsed(Hardware hardware, int number)
        {
            switch (number)
            {
                case 1:
                    return hardware._FU1used;
                case 2:
                    return hardware._FU2used;
                case 3:
                    return hardware._FU3used;
                case 4:
                    return hardware._FU4used;
                case 5:
                    return hardware._FU5used;
                default:
                    return false;
            }
        }

        private static string specialFunctionName(int number)
        {
            switch (number)
            {
                case 1:
                    return typeof(FU1).Name;
                case 2:
                    return typeof(FU2).Name;
                case 3:
                    return typeof(FU3).Name;
                case 4:
                    return typeof(FU4).Name;
                default:
                    return typeof(FU5).Name;
            }
        }

        private static SpecialFunction newSpecialFunction(int number)
        {
            switch (number)
            {
                case 1:
                    return new FU1();
                case 2:
                    return new FU2();
                case 3:
                    return new FU3();
                case 4:
                    return new FU4();
                default:
                    return new FU5();
            }
        }

        private static SpecialFunction loadSpecialFunction(int number, XDocument doc, bool includeMeta)
        {
            switch (number)
            {
                case 1:
                    return new FU1(doc, includeMeta);
                case 2:
                    return new FU2(doc, includeMeta);
                case 3:
                    return new FU3(doc, includeMeta);
                case 4:
                    return new FU4(doc, includeMeta);
                default:
                    return new FU5(doc, includeMeta);
            }
        }
    }
}
