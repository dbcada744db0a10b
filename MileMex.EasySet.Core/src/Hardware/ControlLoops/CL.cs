using System;
using System.Collections.Generic;
using System.Xml.Linq;
using MileMex.EasySet.Core.Data;
using MileMex.EasySet.Core.Properties;

namespace MileMex.EasySet.Core.Hardware.ControlLoops
{
    /// <summary>
    /// One control loop: the input it regulates and its set point. Point parameter ids are
    /// ParameterHeader ("1L " for loop 1) plus the device parameter number, or "SP" for the live
    /// set point. A loop counts as active while it has an input; its range is the range of that
    /// input, and the manager passes both on to the outputs, alarms and time schedules.
    /// </summary>
    public class CL : PointCollection, IEquatable<CL>
    {
        private EnumPoint input;
        private SetPoint CLSetPoint;
        /// <summary>
        /// Size the input option list; they are saved with the XML so a load rebuilds the same
        /// list.
        /// </summary>
        private int UICount;
        private int VICount;
        /// <summary>
        /// Null until setManager or the load constructor assigns it. Range lookups, input options
        /// and every notification are skipped while it is null.
        /// </summary>
        private CLManager manager;

        public CL(int index, HardwareBuilder builder)
        {
            Index = index;
            // Resource key is "_" plus 2479 + Index, so loop 1 reads "_2480", the label the other
            // objects give loop 1 in their option lists.
            Name = Resources.ResourceManager.GetString("_" + (2479 + Index));
            Notes = "";
            // Index 2 gives header "2L ", and the points built from it get ids such as "2L 00".
            ParameterHeader = Index.ToString() + "L ";

            // The counts must be set before DefaultAllPoints, which sizes the input options from
            // them.
            UICount = builder.GetTotalPhysicalInputs();
            VICount = builder.GetTotalVirtualInputs();

            DefaultAllPoints();

            Wizard = new CLWizard(this);
        }

        /// <summary>
        /// A throwaway loop first reads the saved counts and header, so this instance is
        /// defaulted with an input list sized as in the file before the values are copied in.
        /// </summary>
        public CL(XDocument doc, bool includeMeta, CLManager manager)
        {
            CL intermediate = new CL(1, new HardwareBuilder().fromHardware(PointCollection.Hardware));
            intermediate.loadXML(doc, includeMeta);

            this.manager = manager;

            Index = intermediate.Index;
            ParameterHeader = intermediate.ParameterHeader;
            UICount = intermediate.UICount;
            VICount = intermediate.VICount;

            DefaultAllPoints();

            // The active inputs are enabled before loadSingle copies the saved input, which is
            // only taken when it is a valid option.
            if (manager != null)
            {
                inputAll();
            }

            loadSingle(doc, includeMeta);

            Wizard = new CLWizard(this);
        }

        /// <summary>
        /// Replaces the point objects with the stored ones, option lists included.
        /// </summary>
        public void loadXML(XDocument doc, bool includeMeta)
        {
            if (doc == null)
            {
                throw new NullReferenceException("XDocument cannot be null.");
            }

            object returnValue;

            XElement root = doc.Root;
            // GetXDocument names its root after this type, so its own output passes this check.
            if (root.Name.ToString() != typeof(CL).Name)
            {
                throw new Exception("Element type must be 'CL'");
            }

            LoadXML(doc);

            Util.ReadObjectSingleOrArray(root, "input", typeof(EnumPoint), out returnValue);
            input = (EnumPoint)returnValue;
            Util.ReadObjectSingleOrArray(root, "CLSetPoint", typeof(SetPoint), out returnValue);
            CLSetPoint = (SetPoint)returnValue;

            // Count elements are optional. When absent, the counts keep the values taken from the
            // constructing builder.
            if (root.Element("UICount") != null)
            {
                UICount = Int32.Parse(root.Element("UICount").Value);
            }
            if (root.Element("VICount") != null)
            {
                VICount = Int32.Parse(root.Element("VICount").Value);
            }

            // Cleared first so the comparison document holds only known elements; anything else
            // in the input is kept and written back by GetXDocument.
            ExtraElements = null;
            ExtraElements = Util.GetExtraXElements(doc.Root, GetXDocument().Root);
        }

        /// <summary>
        /// Copies the stored values into this loop's own points, so it keeps its option list and
        /// range. Name and Notes come from the file, Index stays.
        /// </summary>
        public void loadSingle(XDocument doc, bool includeMeta)
        {
            if (doc == null)
            {
                throw new NullReferenceException("XDocument cannot be null.");
            }

            CL intermediate = new CL(Index, new HardwareBuilder().fromHardware(PointCollection.Hardware));
            intermediate.loadXML(doc, true);

            Name = intermediate.Name;
            Notes = intermediate.Notes;
            CopyValues(intermediate.input, input);
            // The set point is stored as a fraction of the range, so the copy keeps its place in
            // whatever range rangeChange gives below.
            CopyValues(intermediate.CLSetPoint, CLSetPoint);

            if (manager != null)
            {
                notifyActivity();
                rangeChange();
            }
        }

        public XDocument GetXDocument()
        {
            XDocument doc = new XDocument();
            XElement root = new XElement(typeof(CL).Name);
            SaveXML(root);
            Util.WriteObjectSingleOrArray(root, input, "input");
            Util.WriteObjectSingleOrArray(root, CLSetPoint, "CLSetPoint");
            // Counts are saved so a later load can size the input options the same way.
            Util.WriteObjectSingleOrArray(root, UICount, "UICount");
            Util.WriteObjectSingleOrArray(root, VICount, "VICount");
            root.Add(ExtraElements);
            doc.Add(root);

            return doc;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CL);
        }

        public bool Equals(CL obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (!base.Equals(obj))
            {
                return false;
            }
            if (!ParameterHeader.Equals(obj.ParameterHeader))
            {
                return false;
            }
            if (!input.Equals(obj.input))
            {
                return false;
            }
            // SetPoint compares only its parameter id, so the inner points are compared.
            if (!CLSetPoint.floatinternal.Equals(obj.CLSetPoint.floatinternal))
            {
                return false;
            }
            if (!UICount.Equals(obj.UICount))
            {
                return false;
            }
            if (!VICount.Equals(obj.VICount))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Equals requires equal headers, so hashing the header keeps equal loops hashing alike.
        /// </summary>
        public override int GetHashCode()
        {
            if (ParameterHeader != null)
            {
                return ParameterHeader.GetHashCode();
            }
            return base.GetHashCode();
        }

        public override void DefaultAllPoints()
        {
            defaultInput();
            defaultCLSetPoint();
        }

        internal override void UpdateOptionAvailability()
        {
            // Only adds the active inputs back; removals go through inputOff.
            if (manager != null)
            {
                inputAll();
            }
        }

        internal override void setManager(Manager manager)
        {
            // The cast throws InvalidCastException for any manager that is not a CLManager.
            this.manager = (CLManager)manager;
        }

        //input
        public EnumPoint getInput()
        {
            return (EnumPoint)input.Clone();
        }

        internal void defaultInput()
        {
            // Option 0 (no input), then the physical inputs, then the virtual inputs, labelled
            // with the inputs' own names: with UICount 8 and VICount 4 there are 13 options and
            // option 9 reads "_2093". Only option 0 is valid until inputs are enabled through
            // inputOn or inputAll.
            int numberOfOptions = 1 + UICount + VICount;

            Option[] options = new Option[numberOfOptions];

            options[0] = new Option() { value = 0, langIndex = 4521 };

            for (int i = 1; i <= UICount; i++)
            {
                options[i] = new Option() { value = i, langIndex = 2069 + i };
            }

            for (int i = UICount + 1; i < numberOfOptions; i++)
            {
                options[i] = new Option() { value = i, langIndex = 2084 + i };
            }

            List<int> validOptions = new List<int> { 0 };

            input = new EnumPoint(
            0,
            0,
            options,
            validOptions,
            ParameterHeader + "00",
            2310,
            2311);
        }

        /// <summary>
        /// Selects the input the loop regulates (1-based input number, 0 for none). Any input
        /// makes the loop active for the other managers and 0 makes it inactive; the set point
        /// then takes the range of the new input.
        /// </summary>
        public bool setInput(int value)
        {
            if (input.validOptions.Contains(value))
            {
                input.enumIndex = value;
                if (manager != null)
                {
                    notifyActivity();
                    rangeChange();
                }
                return true;
            }
            return false;
        }

        //CLSetPoint
        public FloatPoint getCLSetPoint()
        {
            // The stored value is a fraction of the range, turned back into the input's units
            // here. With floor -50 and ceiling 205, a stored 0.3 reads as 0.3 * 255 - 50 = 26.5.
            FloatPoint ret = (FloatPoint)CLSetPoint.floatinternal.Clone();

            // A zero-width range allows only one value, so that value is reported.
            if (ret.valueCeiling == ret.valueFloor)
            {
                ret.value = ret.valueCeiling;
                return ret;
            }

            ret.value = (float)Math.Round(ret.value * (ret.valueCeiling - ret.valueFloor) + ret.valueFloor, 1);
            ret.defaultValue = (float)Math.Round(ret.defaultValue * (ret.valueCeiling - ret.valueFloor) + ret.valueFloor, 1);

            // Rounding can push the result just outside the limits; it is clamped back.
            if (ret.value > ret.valueCeiling)
            {
                ret.value = ret.valueCeiling;
                ret.defaultValue = ret.valueCeiling;
            }
            else if (ret.value < ret.valueFloor)
            {
                ret.value = ret.valueFloor;
                ret.defaultValue = ret.valueFloor;
            }

            return ret;
        }

        internal void defaultCLSetPoint()
        {
            // The default range of -50 to 205 holds until rangeChange sets it from the selected
            // input. The stored value is a fraction of the range and starts at 0.
            CLSetPoint = new SetPoint(new FloatPoint(0, 0, 205, -50, 116, ParameterHeader + "SP", 770, 771), "070");
        }

        public bool setCLSetPoint(float value)
        {
            FloatPoint point = CLSetPoint.floatinternal;
            if (value <= point.valueCeiling && value >= point.valueFloor)
            {
                if (point.valueCeiling == point.valueFloor)
                {
                    point.value = 0;
                    return true;
                }
                // Rounded to the set point precision for this range, then stored as a fraction
                // of it: 26.5 in -50..205 stores 76.5 / 255 = 0.3.
                float rounded = RoundToPrecision(value, point.valueCeiling - point.valueFloor);
                if (rounded > point.valueCeiling)
                {
                    rounded = point.valueCeiling;
                }
                else if (rounded < point.valueFloor)
                {
                    rounded = point.valueFloor;
                }
                point.value = (rounded - point.valueFloor) / (point.valueCeiling - point.valueFloor);
                return true;
            }
            return false;
        }

        //IN
        internal void inputOn(int input)
        {
            if (!this.input.validOptions.Contains(input) && input < this.input.enumPoints.Length && input > 0)
            {
                this.input.validOptions.Add(input);
            }
        }

        /// <summary>
        /// A removed input that was selected sets the loop back to no input, which the manager
        /// passes on as an inactive loop.
        /// </summary>
        internal void inputOff(int input)
        {
            if (this.input.validOptions.Contains(input) && input > 0)
            {
                this.input.validOptions.Remove(input);
                if (this.input.enumIndex == input)
                {
                    setInput(this.input.defaultValue);
                }
            }
        }

        internal void inputAll()
        {
            // Active flag i maps to input option i + 1, physical inputs first, then virtual ones.
            bool[] active = manager.getActiveUI();
            for (int i = 0; i < active.Length; i++)
            {
                if (active[i])
                {
                    inputOn(i + 1);
                }
            }
        }

        /// <summary>
        /// The set point takes the range of the selected input, range[0] the ceiling and range[1]
        /// the floor; the manager then tells the outputs and time schedules that use this loop.
        /// Needs the manager.
        /// </summary>
        internal void rangeChange()
        {
            if (manager != null)
            {
                float[] range = manager.getUIRange(input.enumIndex);
                CLSetPoint.floatinternal.valueCeiling = range[0];
                CLSetPoint.floatinternal.valueFloor = range[1];

                manager.notifyChangedCLRange(Index);
            }
        }

        /// <summary>
        /// Returns { max, min } of the loop, the range of its input in which its set point lives.
        /// </summary>
        internal float[] getRange()
        {
            return new float[2] { CLSetPoint.floatinternal.valueCeiling, CLSetPoint.floatinternal.valueFloor };
        }

        private void notifyActivity()
        {
            if (input.enumIndex != 0)
            {
                manager.notifyActiveCL(Index);
            }
            else
            {
                manager.notifyInactiveCL(Index);
            }
        }

        /// <summary>
        /// data[0] is the UI settings block passed with every record; the records start at
        /// data[1]. Byte 2 of a record is its parameter number, and the record is applied to the
        /// step whose parameter id ends in that number. Records for other numbers are skipped. A
        /// refused value makes the result false, but later records are still applied.
        /// </summary>
        public override bool ConnectionRead(byte[][] data)
        {
            if (data == null)
            {
                return false;
            }

            bool goodReturn = true;
            for (int i = 1; i < data.Length; i++)
            {
                int step = stepOfParameter(data[i][2]);
                if (step < 0)
                {
                    continue;
                }
                object value = PointCollection.parameterRead(data[i], data[0]);
                Point p = Wizard.AdvancedSteps[step].Get();
                if (p.GetType().Equals(typeof(EnumPoint)) && value.GetType().Equals(typeof(Int32)))
                {
                    if (!Wizard.AdvancedSteps[step].Set((Int32)value))
                    {
                        goodReturn = false;
                    }
                }
            }
            return goodReturn;
        }

        /// <summary>
        /// One record per advanced step, [Index, parameter number, format, low, high], with
        /// formats[i] belonging to AdvancedSteps[i]. The set point is a live value with its own
        /// address, not a device parameter, so its row stays null and is not sent.
        /// </summary>
        public override byte[][] ConnectionWrite(byte[] ui, int[] formats)
        {
            byte[][] returnValue = new byte[Wizard.AdvancedSteps.Length][];
            for (int i = 0; i < Wizard.AdvancedSteps.Length && i < formats.Length; i++)
            {
                int parameter;
                if (!int.TryParse(Wizard.AdvancedSteps[i].Get().Parameter.Substring(ParameterHeader.Length), out parameter))
                {
                    continue;
                }
                byte[] value = findType(i, formats, ui);
                returnValue[i] = new byte[5];
                returnValue[i][0] = (byte)Index;
                returnValue[i][1] = (byte)parameter;
                for (int j = 0; j < value.Length; j++)
                {
                    returnValue[i][j + 2] = value[j];
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Position in AdvancedSteps of the point whose parameter id ends in the given device
        /// parameter number, or -1.
        /// </summary>
        private int stepOfParameter(int parameterNumber)
        {
            for (int i = 0; i < Wizard.AdvancedSteps.Length; i++)
            {
                int parameter;
                if (int.TryParse(Wizard.AdvancedSteps[i].Get().Parameter.Substring(ParameterHeader.Length), out parameter)
                    && parameter == parameterNumber)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// wizardSteps is the guided setup, the input only; AdvancedSteps is the device parameter
        /// order, the input (parameter 00) followed by the live set point (SP).
        /// </summary>
        public class CLWizard : Wizard
        {
            CL _cl;

            public CLWizard(CL reference)
            {
                _cl = reference;

                this.stepHistory = new List<int>();
                this.CurrentStep = 0;

                wizardSteps = new Step[]
                {
                    new Step { Get = () => { return _cl.getInput(); }, Set = (placeholder) => { return _cl.setInput((int)placeholder); } },
                };

                AdvancedSteps = new Step[]
                {
                    new Step { Get = () => { return _cl.getInput(); }, Set = (placeholder) => { return _cl.setInput((int)placeholder); } },
                    new Step { Get = () => { return _cl.getCLSetPoint(); }, Set = (placeholder) => { return _cl.setCLSetPoint((float)placeholder); } },
                };
            }

            public override bool Set(object value)
            {
                if (value == null)
                {
                    return false;
                }
                switch (this.CurrentStep)
                {
                    //input
                    case 0:
                        if (value.GetType().Equals(typeof(Int32)))
                        {
                            result = processInt(Convert.ToInt32(value));
                            return result;
                        }
                        return false;

                    default:
                        return false;
                }
            }
        }
    }
}
