/*
 * Holds the physical inputs (ui) and virtual inputs (vi) of a hardware configuration. It builds
 * them from a HardwareBuilder's counts or from a saved XML document, and writes them back out as
 * XML. Inputs are numbered from 1 across both arrays with physical inputs first, so input n is
 * ui[n-1] when n <= ui.Length and vi[n - ui.Length - 1] otherwise. The loop, alarm and output
 * managers are wired in through setters. When set, they are told about range and activation
 * changes passed to the notify methods.
 */
using System;
using System.Xml.Linq;
using System.Linq;
using MileMex.EasySet.Core.Hardware.Alarm;
using MileMex.EasySet.Core.Hardware.Output;
using MileMex.EasySet.Core.Hardware.ControlLoops;
using System.Text;
using MileMex.EasySet.Core.Properties;

namespace MileMex.EasySet.Core.Hardware.Input
{
    public class UIManager : Manager
    {
        public UI[] ui;
        public VI[] vi;
        private CLManager clm;
        private ALManager alm;
        private UOManager uom;

        /// <summary>
        /// Physical inputs fill ui in four consecutive groups, each created with a different flag
        /// pattern: _IICOUNT inputs, then _DICOUNT, then _AICOUNT, then the rest up to the total.
        /// For example, with counts 2, 3 and 1 and a total of 8, indexes 0-1, 2-4, 5 and 6-7 form
        /// the groups. Every input gets its 1-based number q+1.
        /// </summary>
        public UIManager(HardwareBuilder builder)
        {
            int total = builder.GetTotalPhysicalInputs();
            ui = new UI[total];

            // q is declared outside the loops so each loop continues at the index where the
            // previous one stopped.
            int q = 0;
            for (q = 0; q < builder._IICOUNT; q++)
            {
                ui[q] = new UI(q + 1, builder, false, true, false);
                ui[q].setManager(this);
            }
            for (; q < builder._IICOUNT + builder._DICOUNT; q++)
            {
                ui[q] = new UI(q + 1, builder, true, false, false);
                ui[q].setManager(this);
            }
            for (; q < builder._IICOUNT + builder._DICOUNT + builder._AICOUNT; q++)
            {
                ui[q] = new UI(q + 1, builder, false, false, true);
                ui[q].setManager(this);
            }
            for (; q < total; q++)
            {
                ui[q] = new UI(q + 1, builder, false, false, false);
                ui[q].setManager(this);
            }

            vi = new VI[builder._VICOUNT];

            for (int qq = 0; qq < vi.Length; qq++)
            {
                // Virtual inputs are numbered after the physical ones, so with 8 physical inputs
                // vi[0] is input 9.
                vi[qq] = new VI(qq + total + 1, builder);
                vi[qq].setManager(this);
            }
        }

        /// <summary>
        /// Leaves ui and vi null, and most members index them directly, so loadXML must run before
        /// the manager is used.
        /// </summary>
        public UIManager() { }

        public UIManager(XDocument doc, bool includeMeta, out int uifails, out int vifails)
        {
            loadXML(doc, includeMeta, out uifails, out vifails);
        }

        /// <summary>
        /// The root must be named UIManager and must contain "ui" and "vi" child elements, whose UI
        /// and VI descendants are each loaded into a new input that is given this manager.
        /// </summary>
        public void loadXML(XDocument doc, bool includeMeta, out int uifails, out int vifails)
        {
            if (doc == null)
            {
                throw new NullReferenceException("XDocument cannot be null.");
            }
            XElement root = doc.Root;
            if (!root.Name.ToString().Equals("UIManager"))
            {
                throw new Exception("Element type must be 'UIManager'");
            }

            int count = root.Element("ui").Descendants("UI").Count();
            int successes = 0;

            XElement[] uis = root.Element("ui").Descendants("UI").ToArray();
            // Entries that fail to load are skipped without a gap, and the array is then cut to
            // the inputs that loaded.
            ui = new UI[count];
            foreach (XElement element in uis)
            {
                try
                {
                    ui[successes] = new UI(new XDocument(element), includeMeta, this);
                    successes++;
                }
                catch (Exception e)
                {

                }
            }
            Array.Resize(ref ui, successes);

            // For example, if 5 UI elements are found and 1 throws while loading, ui ends with
            // length 4 and uifails is 1.
            uifails = count - successes;

            //VIs
            int viCount = root.Element("vi").Descendants("VI").Count();
            int viSuccesses = 0;

            XElement[] vis = root.Element("vi").Descendants("VI").ToArray();

            // Virtual inputs follow the same pack-and-trim pattern, with the failures reported in
            // vifails.
            vi = new VI[viCount];

            foreach (XElement element in vis)
            {
                try
                {
                    vi[viSuccesses] = new VI(new XDocument(element), includeMeta, this);
                    viSuccesses++;
                }
                catch (Exception e)
                {

                }
            }
            Array.Resize(ref vi, viSuccesses);

            vifails = viCount - viSuccesses;

            // Once everything is loaded, each active input offers the differential to the input
            // after it, as setSignalType does.
            for (int q = 0; q < ui.Length; q++)
            {
                if (ui[q].getSignalType().enumIndex != 0)
                {
                    // The number passed is that of the following input; differentialAdd ignores it
                    // when it lies past the last input.
                    differentialAdd(ui[q].Index + 1);
                }
            }

            for (int q = 0; q < vi.Length; q++)
            {
                if (vi[q].getSignalType().enumIndex != 0)
                {
                    differentialAdd(vi[q].Index + 1);
                }
            }
        }

        /// <summary>
        /// Writes the same layout that loadXML reads: a UIManager root with "ui" and "vi" children
        /// holding each input's own root element. An input that throws while saving is left out and
        /// counted in the matching out parameter instead of stopping the save. Null slots are
        /// skipped without being counted.
        /// </summary>
        public XDocument GetXDocument(out int uisavefail, out int visavefail)
        {
            uisavefail = 0;
            visavefail = 0;
            XDocument doc = new XDocument();
            XElement root = new XElement(typeof(UIManager).Name);
            root.Add(new XElement("ui"));
            root.Add(new XElement("vi"));
            for (int q = 0; q < ui.Length; q++)
            {
                try
                {
                    if (ui[q] != null)
                    {
                        root.Element("ui").Add(ui[q].GetXDocument().Root);
                    }
                }
                catch (Exception e)
                {
                    uisavefail = uisavefail + 1;
                }
            }

            for (int q = 0; q < vi.Length; q++)
            {
                try
                {
                    if (vi[q] != null)
                    {
                        root.Element("vi").Add(vi[q].GetXDocument().Root);
                    }
                }
                catch (Exception e)
                {
                    visavefail = visavefail + 1;
                }
            }

            doc.Add(root);
            return doc;
        }

        /// <summary>
        /// Compares inputs pair by pair at matching positions after checking that both array
        /// lengths agree. It keeps looping after a mismatch, but any mismatch makes the result
        /// false.
        /// </summary>
        public bool Equals(UIManager other)
        {
            bool equal = true;

            if (ui.Length != other.ui.Length || vi.Length != other.vi.Length)
            {
                return false;
            }

            for (int q = 0; q < other.ui.Length; q++)
            {
                if (!ui[q].Equals(other.ui[q]))
                {
                    equal = false;
                }
            }
            for (int q = 0; q < other.vi.Length; q++)
            {
                if (!vi[q].Equals(other.vi[q]))
                {
                    equal = false;
                }
            }
            return equal;
        }

        /// <summary>
        /// Resets every physical input and then every virtual input through DefaultAllPoints.
        /// </summary>
        public override void defaultAll()
        {
            for (int q = 1; q <= ui.Length; q++)
            {
                ui[q - 1].DefaultAllPoints();
            }
            for (int q = 1; q <= vi.Length; q++)
            {
                vi[q - 1].DefaultAllPoints();
            }
        }

        public override int getCount()
        {
            // This equals the highest valid input number for rangeOf, activeUI and the
            // differential methods.
            return ui.Length + vi.Length;
        }

        public int getCountUI()
        {
            return ui.Length;
        }

        public int getCountVI()
        {
            return vi.Length;
        }

        public void setCLManager(CLManager reference)
        {
            clm = reference;
        }

        public void setALManager(ALManager reference)
        {
            alm = reference;
        }

        public void setUOManager(UOManager uom)
        {
            this.uom = uom;
        }

        /// <summary>
        /// Returns {upper, lower} for a 1-based input number; a number outside 1..getCount()
        /// returns {0, 0}.
        /// </summary>
        public float[] rangeOf(int input)
        {
            float[] range = new float[2];
            if (input > 0 && input <= (ui.Length + vi.Length))
            {
                if (input <= ui.Length)
                {
                    // When the math function index is 4 and the signal type index is not 8, or in
                    // the next case, the range becomes a symmetric span. For example, display max
                    // 100 and min 20 give {80, -80}.
                    if (ui[input - 1].getMathfunction().enumIndex == 4 && ui[input - 1].getSignalType().enumIndex != 8)
                    {
                        range[0] = ui[input - 1].getDisplayMax().value - ui[input - 1].getDisplayMin().value;
                        range[1] = -1 * range[0];
                    }
                    else if (ui[input - 1].getSignalType().enumIndex == 7 && ui[input - 1].Internal)
                    {
                        range[0] = ui[input - 1].getDisplayMax().value - ui[input - 1].getDisplayMin().value;
                        range[1] = -1 * range[0];
                    }
                    else
                    {
                        range[0] = ui[input - 1].getDisplayMax().value;
                        range[1] = ui[input - 1].getDisplayMin().value;
                    }
                }
                else
                {
                    VI virtualInput = vi[input - ui.Length - 1];
                    // A virtual input checks its math function when its signal type index is not
                    // 3, and its virtual function when it is 3. Index 4 in the function checked
                    // gives the same symmetric span as for physical inputs.
                    if (((virtualInput.getSignalType().enumIndex != 3) && virtualInput.getMathfunction().enumIndex == 4) || ((virtualInput.getSignalType().enumIndex == 3) && virtualInput.getVirtualFunction().enumIndex == 4))
                    {
                        range[0] = virtualInput.getDisplayMax().value - virtualInput.getDisplayMin().value;
                        range[1] = -1 * range[0];
                    }
                    else
                    {
                        range[0] = virtualInput.getDisplayMax().value;
                        range[1] = virtualInput.getDisplayMin().value;
                    }
                }
                return range;
            }
            return range;
        }

        public bool[] activeUI()
        {
            // Position k holds input k+1, and an input counts as active when its signal type index
            // is nonzero. For example, with 4 physical inputs, vi[1] lands in active[5].
            bool[] active = new bool[ui.Length + vi.Length];
            for (int q = 0; q < ui.Length; q++)
            {
                active[q] = ui[q].getSignalType().enumIndex != 0;
            }
            for (int q = 0; q < vi.Length; q++)
            {
                active[q + ui.Length] = vi[q].getSignalType().enumIndex != 0;
            }
            return active;
        }

        /// <summary>
        /// Forwards to each manager that has been set and skips any that are still null, so changes
        /// reported before the setters run reach nobody.
        /// </summary>
        internal void notifyChangedRange(int input)
        {
            if (clm != null)
            {
                clm.notifyChangedRange(input);
            }
            if (alm != null)
            {
                alm.notifyChangedUIRange(input);
            }
            if (uom != null)
            {
                uom.notifyChangedUIRange(input);
            }
        }

        internal void notifyActiveInput(int input)
        {
            if (clm != null)
            {
                clm.notifyInputActive(input);
            }
            if (alm != null)
            {
                alm.notifyInputActive(input);
            }
            if (uom != null)
            {
                uom.notifyActiveUI(input);
            }
            // After the managers, every non-null physical input is also told which input came on;
            // virtual inputs are not.
            for (int i = 0; i < ui.Length; i++)
            {
                if (ui[i] != null)
                {
                    ui[i].inputOn(input);
                }
            }
        }

        /// <summary>
        /// Announces every input whose signal type index is nonzero, using the input's own Index as
        /// its number. This passes the current activation state to whichever managers are set at
        /// the time of the call.
        /// </summary>
        internal void notifyAllActiveInput()
        {
            for (int q = 0; q < ui.Length; q++)
            {
                if (ui[q].getSignalType().enumIndex != 0)
                {
                    notifyActiveInput(ui[q].Index);
                }
            }
            for (int q = 0; q < vi.Length; q++)
            {
                if (vi[q].getSignalType().enumIndex != 0)
                {
                    notifyActiveInput(vi[q].Index);
                }
            }
        }

        /// <summary>
        /// Unlike notifyActiveInput, this informs only the managers and calls nothing on the inputs
        /// themselves.
        /// </summary>
        internal void notifyInactiveInput(int input)
        {
            if (clm != null)
            {
                clm.notifyInputInactive(input);
            }
            if (alm != null)
            {
                alm.notifyInputInactive(input);
            }
            if (uom != null)
            {
                uom.notifyInactiveUI(input);
            }
        }

        public void UpdateVersioning()
        {
            float DisplayMax, DisplayMin;
            for (int q = 0; q < ui.Length; q++)
            {
                // The display limits are read before UpdateFirmwareVersioning and written back
                // after it, so the displayed range survives even if that call changes it.
                DisplayMax = ui[q].getDisplayMax().value;
                DisplayMin = ui[q].getDisplayMin().value;

                ui[q].UpdateFirmwareVersioning();

                ui[q].setDisplayMax(DisplayMax);
                ui[q].setDisplayMin(DisplayMin);
            }

            for (int q = 0; q < vi.Length; q++)
            {
                DisplayMax = vi[q].getDisplayMax().value;
                DisplayMin = vi[q].getDisplayMin().value;

                vi[q].UpdateFirmwareVersioning();

                vi[q].setDisplayMax(DisplayMax);
                vi[q].setDisplayMin(DisplayMin);
            }
        }

        /// <summary>
        /// Produces a resource heading followed by the name and text of each physical input and
        /// then each virtual input.
        /// </summary>
        public override string ToString()
        {
            StringBuilder b = new StringBuilder();
            b.AppendLine(Resources._211);
            for (int q = 0; q < ui.Length; q++)
            {
                b.AppendLine(ui[q].GetName());
                b.AppendLine(ui[q].ToString());
            }
            for (int q = 0; q < vi.Length; q++)
            {
                b.AppendLine(vi[q].GetName());
                b.AppendLine(vi[q].ToString());
            }
            return b.ToString();
        }
        internal void differentialAdd(int input)
        {
            // Only inputs 2 through getCount() are changed, so input 1 and any number past the
            // last input are ignored. With 8 physical and 2 virtual inputs, 9 goes to vi[0] and 11
            // is dropped.
            if (input > 1 && input < (ui.Length + vi.Length + 1))
            {
                if (input <= ui.Length)
                {
                    ui[input - 1].addDifferential();
                }
                else
                {
                    vi[input - ui.Length - 1].addDifferential();
                }
            }
        }

        internal void differentialRemove(int input)
        {
            // Uses the same bounds and the same physical/virtual mapping as differentialAdd.
            if (input > 1 && input < (ui.Length + vi.Length + 1))
            {
                if (input <= ui.Length)
                {
                    ui[input - 1].removeDifferential();
                }
                else
                {
                    vi[input - ui.Length - 1].removeDifferential();
                }
            }
        }
    }
}
