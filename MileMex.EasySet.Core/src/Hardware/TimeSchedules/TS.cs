using System;
using System.Collections.Generic;
using System.Xml.Linq;
using MileMex.EasySet.Core.Data;
using MileMex.EasySet.Core.Properties;

namespace MileMex.EasySet.Core.Hardware.TimeSchedules
{
    /// <summary>
    /// Holds every point of one time schedule. A weekly schedule drives a binary output or a
    /// control loop: on the chosen week days it writes startValue at the start time and stopValue
    /// at the stop time, both bounded by the range of its target. An annual schedule takes a month
    /// and a first and last day instead of a target and times. Point parameter ids are
    /// ParameterHeader plus a two-digit suffix matching the device parameter number.
    /// </summary>
    public class TS : PointCollection, IEquatable<TS>
    {
        /// <summary>
        /// numberOutputOrMonth, start and stop hold one point per kind of schedule, sharing one
        /// parameter suffix; the getters and setters pick the slot from scheduleType.
        /// </summary>
        private EnumPoint scheduleType;
        private EnumPoint[] numberOutputOrMonth;
        private BoolArrayPoint days;
        private IntPoint[] start;
        private IntPoint[] stop;
        private FloatPoint startValue;
        private FloatPoint stopValue;
        /// <summary>
        /// Size the target lists; saved with the XML so a load rebuilds lists of the same length.
        /// </summary>
        private int CLCount;
        private int BOCount;
        private TSManager tsm;

        /// <summary>
        /// Schedule types. TSManager reads 2 as the control-loop schedule and the desktop reads 6
        /// as the annual one. No code shows a meaning for 3 to 5, so they are not offered.
        /// </summary>
        private const int NOTUSED = 0;
        private const int BINARYOUTPUT = 1;
        private const int CONTROLLOOP = 2;
        private const int ANNUAL = 6;

        /// <summary>
        /// Slots of numberOutputOrMonth, and of start and stop (TIMESLOT, DAYSLOT).
        /// </summary>
        private const int NOTARGET = 0;
        private const int BOTARGET = 1;
        private const int LOOPTARGET = 2;
        private const int MONTHTARGET = 3;
        private const int TIMESLOT = 0;
        private const int DAYSLOT = 1;

        /// <summary>
        /// Device formats of the points whose encoding depends on the schedule type: times of day
        /// go in 15-minute blocks (0x08), days of the month as plain numbers (0x01) and the week
        /// days as seven flags (0x09).
        /// </summary>
        private const int BLOCKTIMEFORMAT = 0x08;
        private const int DAYFORMAT = 0x01;
        private const int WEEKDAYSFORMAT = 0x09;

        public TS(int index, HardwareBuilder builder)
        {
            Index = index;
            // Schedule 1 reads "_3880".
            Name = Resources.ResourceManager.GetString("_" + (3879 + Index));
            Notes = "";
            // Index 2 gives "2TS ", index 12 gives "12TS ", so the header is four or five
            // characters; the parameter number is read after ParameterHeader.Length.
            ParameterHeader = Index.ToString() + "TS ";

            // The counts must be set before DefaultAllPoints, which sizes the target lists from
            // them. Digital and triac outputs share the BO array, as in UOManager.
            CLCount = builder._CLCOUNT;
            BOCount = builder._DOCOUNT + builder._TRIACCOUNT;

            DefaultAllPoints();

            Wizard = new TSWizard(this);
        }

        //load constructor
        public TS(XDocument doc, bool includeMeta, TSManager manager)
        {
            // A throwaway TS reads the saved counts and header first, so this instance is
            // defaulted with target lists sized to the file before values are copied in.
            TS intermediate = new TS(1, new HardwareBuilder().fromHardware(PointCollection.Hardware));
            intermediate.loadXML(doc, includeMeta);

            this.tsm = manager;

            Index = intermediate.Index;
            ParameterHeader = intermediate.ParameterHeader;
            CLCount = intermediate.CLCount;
            BOCount = intermediate.BOCount;

            DefaultAllPoints();

            // loadSingle enables the active loops before it copies the target, then bounds the
            // values by the target's range.
            loadSingle(doc, includeMeta);

            Wizard = new TSWizard(this);
        }

        public override void DefaultAllPoints()
        {
            defaultScheduleType();
            defaultNumberOutputOrMonth();
            defaultDays();
            defaultStart();
            defaultStop();
            defaultStartValue();
            defaultStopValue();
        }

        internal override void UpdateOptionAvailability()
        {
            // Re-enables the active loops and the target's range once a manager is attached.
            if (tsm != null)
            {
                if (scheduleType.enumIndex == CONTROLLOOP)
                {
                    loopAll();
                }
                updateRange();
            }
        }

        internal override void setManager(Manager manager)
        {
            // The cast throws InvalidCastException for any manager that is not a TSManager.
            tsm = (TSManager)manager;
        }

        #region XML
        public void loadXML(XDocument doc, bool includeMeta)
        {
            if (doc == null)
            {
                throw new NullReferenceException("XDocument cannot be null.");
            }

            Object returnValue;

            XElement root = doc.Root;
            // GetXDocument names its root after this type, so its own output passes this check.
            if (root.Name.ToString() != typeof(TS).Name)
            {
                throw new Exception("Element type must be 'TS'");
            }

            LoadXML(doc);

            Util.ReadObjectSingleOrArray(root, "scheduleType", typeof(EnumPoint), out returnValue);
            scheduleType = (EnumPoint)returnValue;
            Util.ReadObjectSingleOrArray(root, "numberOutputOrMonth", typeof(EnumPoint[]), out returnValue);
            numberOutputOrMonth = (EnumPoint[])returnValue;
            Util.ReadObjectSingleOrArray(root, "days", typeof(BoolArrayPoint), out returnValue);
            days = (BoolArrayPoint)returnValue;
            Util.ReadObjectSingleOrArray(root, "start", typeof(IntPoint[]), out returnValue);
            start = (IntPoint[])returnValue;
            Util.ReadObjectSingleOrArray(root, "stop", typeof(IntPoint[]), out returnValue);
            stop = (IntPoint[])returnValue;
            Util.ReadObjectSingleOrArray(root, "startValue", typeof(FloatPoint), out returnValue);
            startValue = (FloatPoint)returnValue;
            Util.ReadObjectSingleOrArray(root, "stopValue", typeof(FloatPoint), out returnValue);
            stopValue = (FloatPoint)returnValue;

            // Count elements are optional. When absent, the counts keep the values taken from the
            // constructing builder.
            if (root.Element("CLCount") != null)
            {
                CLCount = Int32.Parse(root.Element("CLCount").Value);
            }
            if (root.Element("BOCount") != null)
            {
                BOCount = Int32.Parse(root.Element("BOCount").Value);
            }

            // Clearing first keeps earlier extras out of the comparison document. The result is
            // written back by GetXDocument.
            ExtraElements = null;
            ExtraElements = Util.GetExtraXElements(doc.Root, GetXDocument().Root);
        }

        public void loadSingle(XDocument doc, bool includeMeta)
        {
            if (doc == null)
            {
                throw new NullReferenceException("XDocument cannot be null.");
            }

            // Parsing into a separate TS keeps this instance's point objects, option lists and
            // header. Only values are copied over, and Name and Notes come from the file.
            TS intermediate = new TS(this.Index, new HardwareBuilder().fromHardware(PointCollection.Hardware));
            intermediate.loadXML(doc, true);

            this.Name = intermediate.Name;
            this.Notes = intermediate.Notes;
            this.CopyValues(intermediate.scheduleType, this.scheduleType);
            // A loop target is only taken when that loop is active, so the active loops are
            // enabled first.
            if (tsm != null && scheduleType.enumIndex == CONTROLLOOP)
            {
                loopAll();
            }
            this.CopyValues(intermediate.numberOutputOrMonth, this.numberOutputOrMonth);
            this.CopyValues(intermediate.days, this.days);
            this.CopyValues(intermediate.start, this.start);
            this.CopyValues(intermediate.stop, this.stop);
            this.CopyValues(intermediate.startValue, this.startValue);
            this.CopyValues(intermediate.stopValue, this.stopValue);
            // The values are copied without a range check, so they are bounded here by the
            // target's range.
            if (tsm != null)
            {
                updateRange();
            }
        }

        public XDocument GetXDocument()
        {
            XDocument doc = new XDocument();
            XElement root = new XElement(typeof(TS).Name);
            SaveXML(root);
            Util.WriteObjectSingleOrArray(root, scheduleType, "scheduleType");
            Util.WriteObjectSingleOrArray(root, numberOutputOrMonth, "numberOutputOrMonth");
            Util.WriteObjectSingleOrArray(root, days, "days");
            Util.WriteObjectSingleOrArray(root, start, "start");
            Util.WriteObjectSingleOrArray(root, stop, "stop");
            Util.WriteObjectSingleOrArray(root, startValue, "startValue");
            Util.WriteObjectSingleOrArray(root, stopValue, "stopValue");
            // Counts are saved so a later load can size its target lists the same way.
            Util.WriteObjectSingleOrArray(root, CLCount, "CLCount");
            Util.WriteObjectSingleOrArray(root, BOCount, "BOCount");
            root.Add(ExtraElements);
            doc.Add(root);

            return doc;
        }
        #endregion XML

        #region Equals
        public override bool Equals(object obj)
        {
            return Equals(obj as TS);
        }

        public bool Equals(TS obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (!base.Equals(obj))
            {
                return false;
            }

            if (!this.scheduleType.Equals(obj.scheduleType))
            {
                return false;
            }

            if (!Comparer.AreEqualUnordered(this.numberOutputOrMonth, obj.numberOutputOrMonth))
            {
                return false;
            }

            if (!this.days.Equals(obj.days))
            {
                return false;
            }

            if (!Comparer.AreEqualUnordered(this.start, obj.start))
            {
                return false;
            }

            if (!Comparer.AreEqualUnordered(this.stop, obj.stop))
            {
                return false;
            }

            if (!this.startValue.Equals(obj.startValue))
            {
                return false;
            }

            if (!this.stopValue.Equals(obj.stopValue))
            {
                return false;
            }

            if (!ParameterHeader.Equals(obj.ParameterHeader))
            {
                return false;
            }

            if (!CLCount.Equals(obj.CLCount))
            {
                return false;
            }

            if (!BOCount.Equals(obj.BOCount))
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // Equal schedules must have equal headers, so hashing the header keeps equal objects
            // hashing alike.
            if (ParameterHeader != null)
            {
                return ParameterHeader.GetHashCode();
            }

            return base.GetHashCode();
        }
        #endregion Equals

        #region Targets and ranges
        /// <summary>
        /// Slot of numberOutputOrMonth used by the current schedule type.
        /// </summary>
        private int targetSlot()
        {
            if (scheduleType.enumIndex == BINARYOUTPUT)
            {
                return BOTARGET;
            }
            if (scheduleType.enumIndex == CONTROLLOOP)
            {
                return LOOPTARGET;
            }
            if (scheduleType.enumIndex == ANNUAL)
            {
                return MONTHTARGET;
            }
            return NOTARGET;
        }

        /// <summary>
        /// Slot of start and stop used by the current schedule type: a day of the month for the
        /// annual schedule, a time of day otherwise.
        /// </summary>
        private int timeSlot()
        {
            return scheduleType.enumIndex == ANNUAL ? DAYSLOT : TIMESLOT;
        }

        /// <summary>
        /// The loop list offers the active loops: active flag i maps to option i + 1. The manager
        /// tells schedules of no loop activation, so the list is rebuilt from the active loops
        /// whenever it is used, and a selected loop that is no longer active falls back to the
        /// default, as an output's does when its loop is switched off. Needs the manager.
        /// </summary>
        internal void loopAll()
        {
            EnumPoint loops = numberOutputOrMonth[LOOPTARGET];
            bool[] active = tsm.getActiveCL();

            loops.validOptions.Clear();
            loops.validOptions.Add(0);
            for (int i = 0; i < active.Length; i++)
            {
                if (active[i] && i + 1 < loops.enumPoints.Length)
                {
                    loops.validOptions.Add(i + 1);
                }
            }

            if (!loops.validOptions.Contains(loops.enumIndex))
            {
                loops.enumIndex = loops.defaultValue;
            }
        }

        /// <summary>
        /// Bounds the start and stop values by the range of the target: the loop's range for a
        /// control-loop schedule, the output's range for a binary-output schedule. Without a
        /// manager, another schedule type or no target selected, the limits are left as they are.
        /// The two sources order their pair differently: CLManager.rangeOfCL gives
        /// { max, min } and UOManager.rangeOfBO gives { min, max } (and takes the 0-based output
        /// index), so the floor is the smaller and the ceiling the larger of the pair. Values
        /// outside the new limits are moved onto the nearer limit.
        /// </summary>
        internal void updateRange()
        {
            if (tsm == null)
            {
                return;
            }

            int target = numberOutputOrMonth[targetSlot()].enumIndex;
            float[] range;

            if (scheduleType.enumIndex == CONTROLLOOP && target > 0)
            {
                range = tsm.getRange(Objects.CL, target);
            }
            else if (scheduleType.enumIndex == BINARYOUTPUT && target > 0)
            {
                range = tsm.getRange(Objects.BO, target - 1);
            }
            else
            {
                return;
            }

            float floor = Math.Min(range[0], range[1]);
            float ceiling = Math.Max(range[0], range[1]);

            applyRange(startValue, floor, ceiling);
            applyRange(stopValue, floor, ceiling);
        }

        private static void applyRange(FloatPoint point, float floor, float ceiling)
        {
            point.valueFloor = floor;
            point.valueCeiling = ceiling;
            point.value = Math.Min(Math.Max(point.value, floor), ceiling);
            point.defaultValue = Math.Min(Math.Max(point.defaultValue, floor), ceiling);
        }

        /// <summary>
        /// Snaps a number of minutes down to a value the 15-minute block format can hold by
        /// encoding and decoding it with that format, so 100 minutes becomes 90.
        /// </summary>
        private static int RoundTimeFormatBlocks(int minutes)
        {
            byte[] written = parameterWrite(minutes, BLOCKTIMEFORMAT, null);
            return (int)parameterRead(new byte[] { 0, 0, 0, written[0], written[1], written[2] });
        }
        #endregion Targets and ranges

        #region Points
        //scheduleType
        public EnumPoint getScheduleType()
        {
            return (EnumPoint)scheduleType.Clone();
        }

        internal void defaultScheduleType()
        {
            // Labels are 3812 + value. The binary-output and control-loop types are offered only
            // when the controller has such outputs or loops.
            Data.Option[] options = new Data.Option[]
            {
                new Data.Option(){value = NOTUSED, langIndex = 3812 + NOTUSED},
                new Data.Option(){value = BINARYOUTPUT, langIndex = 3812 + BINARYOUTPUT},
                new Data.Option(){value = CONTROLLOOP, langIndex = 3812 + CONTROLLOOP},
                new Data.Option(){value = ANNUAL, langIndex = 3812 + ANNUAL},
            };

            List<int> validOptions = new List<int> { NOTUSED };
            if (BOCount > 0)
            {
                validOptions.Add(BINARYOUTPUT);
            }
            if (CLCount > 0)
            {
                validOptions.Add(CONTROLLOOP);
            }
            validOptions.Add(ANNUAL);

            scheduleType = new EnumPoint(
            NOTUSED,
            NOTUSED,
            options,
            validOptions,
            ParameterHeader + "00",
            3810,
            3811);
        }

        public bool setScheduleType(int value)
        {
            if (scheduleType.validOptions.Contains(value))
            {
                scheduleType.enumIndex = value;
                // The target slot follows the type, so the loop list and the values' limits are
                // brought up to date for it.
                if (tsm != null)
                {
                    if (value == CONTROLLOOP)
                    {
                        loopAll();
                    }
                    updateRange();
                }
                return true;
            }
            return false;
        }

        //numberOutputOrMonth
        /// <summary>
        /// The target of the schedule: a binary output number, a loop number (1-based; 0 is none)
        /// or, for the annual schedule, the month.
        /// </summary>
        public EnumPoint getNumberOutputOrMonth()
        {
            if (tsm != null && scheduleType.enumIndex == CONTROLLOOP)
            {
                loopAll();
            }
            return (EnumPoint)numberOutputOrMonth[targetSlot()].Clone();
        }

        internal void defaultNumberOutputOrMonth()
        {
            // No target
            Data.Option[] noneOptions = new Data.Option[]
            {
                new Data.Option(){value = 0, langIndex = 3828},
            };

            EnumPoint none = new EnumPoint(
            0,
            0,
            noneOptions,
            new List<int> { 0 },
            ParameterHeader + "01",
            3820,
            3821);

            // Binary outputs: option 0, then every output, labelled with the output names. The
            // outputs stay selectable whatever they are used for.
            Data.Option[] boOptions = new Data.Option[BOCount + 1];
            List<int> boValidOptions = new List<int>();
            boOptions[0] = new Data.Option() { value = 0, langIndex = 3828 };
            boValidOptions.Add(0);
            for (int i = 1; i <= BOCount; i++)
            {
                boOptions[i] = new Data.Option() { value = i, langIndex = 3379 + i };
                boValidOptions.Add(i);
            }

            EnumPoint outputs = new EnumPoint(
            0,
            0,
            boOptions,
            boValidOptions,
            ParameterHeader + "01",
            3822,
            3823);

            // Control loops: option 0, then every loop, labelled with the loop names. Only option
            // 0 is valid until loopAll enables the active loops.
            Data.Option[] loopOptions = new Data.Option[CLCount + 1];
            loopOptions[0] = new Data.Option() { value = 0, langIndex = 3828 };
            for (int i = 1; i <= CLCount; i++)
            {
                loopOptions[i] = new Data.Option() { value = i, langIndex = 2479 + i };
            }

            EnumPoint loops = new EnumPoint(
            0,
            0,
            loopOptions,
            new List<int> { 0 },
            ParameterHeader + "01",
            3824,
            3825);

            // Months 1 to 12, labelled 3829 + month.
            Data.Option[] monthOptions = new Data.Option[12];
            List<int> monthValidOptions = new List<int>();
            for (int i = 1; i <= 12; i++)
            {
                monthOptions[i - 1] = new Data.Option() { value = i, langIndex = 3829 + i };
                monthValidOptions.Add(i);
            }

            EnumPoint months = new EnumPoint(
            1,
            1,
            monthOptions,
            monthValidOptions,
            ParameterHeader + "01",
            3826,
            3827);

            numberOutputOrMonth = new EnumPoint[] { none, outputs, loops, months };
        }

        public bool setNumberOutputOrMonth(int value)
        {
            if (tsm != null && scheduleType.enumIndex == CONTROLLOOP)
            {
                loopAll();
            }

            EnumPoint target = numberOutputOrMonth[targetSlot()];
            if (target.validOptions.Contains(value))
            {
                target.enumIndex = value;
                // A new target brings its own range for the values.
                updateRange();
                return true;
            }
            return false;
        }

        //days
        public BoolArrayPoint getDays()
        {
            return (BoolArrayPoint)days.Clone();
        }

        internal void defaultDays()
        {
            // Seven flags, Monday first, labelled 3844 to 3850; all off.
            int length = 7;

            bool[] states = new bool[length];
            bool[] defaults = new bool[length];
            int[] langs = new int[length];
            List<int> validOptions = new List<int>();

            for (int i = 0; i < length; i++)
            {
                states[i] = false;
                defaults[i] = false;
                langs[i] = 3844 + i;
                validOptions.Add(i);
            }

            days = new BoolArrayPoint(
            states,
            defaults,
            langs,
            validOptions,
            ParameterHeader + "02",
            3842,
            3843);
        }

        public bool setDays(bool[] value)
        {
            // Length must match exactly; otherwise nothing is stored.
            if (value != null && value.Length == days.isOn.Length)
            {
                days.isOn = (bool[])value.Clone();
                return true;
            }
            return false;
        }

        //start
        /// <summary>
        /// The start time in minutes after midnight (unit 109, 15-minute blocks), or for the
        /// annual schedule the first day of the month.
        /// </summary>
        public IntPoint getStart()
        {
            return (IntPoint)start[timeSlot()].Clone();
        }

        internal void defaultStart()
        {
            start = new IntPoint[2];
            start[TIMESLOT] = new IntPoint(0, 0, 0, 1425, 109, ParameterHeader + "03", 3851, 3852);
            start[DAYSLOT] = new IntPoint(1, 1, 1, 31, 116, ParameterHeader + "03", 3855, 3856);
        }

        public bool setStart(int value)
        {
            return setTimeOrDay(start[timeSlot()], value);
        }

        //stop
        /// <summary>
        /// The stop time in minutes after midnight (unit 109, 15-minute blocks), or for the annual
        /// schedule the last day of the month.
        /// </summary>
        public IntPoint getStop()
        {
            return (IntPoint)stop[timeSlot()].Clone();
        }

        internal void defaultStop()
        {
            stop = new IntPoint[2];
            stop[TIMESLOT] = new IntPoint(0, 0, 0, 1425, 109, ParameterHeader + "04", 3853, 3854);
            stop[DAYSLOT] = new IntPoint(1, 1, 1, 31, 116, ParameterHeader + "04", 3857, 3858);
        }

        public bool setStop(int value)
        {
            return setTimeOrDay(stop[timeSlot()], value);
        }

        private bool setTimeOrDay(IntPoint point, int value)
        {
            if (value >= point.valueFloor && value <= point.valueCeiling)
            {
                // A time of day is stored as the device will hold it, so 100 minutes becomes 90.
                point.value = point.unit == 109 ? RoundTimeFormatBlocks(value) : value;
                return true;
            }
            return false;
        }

        //startValue
        /// <summary>
        /// The value written to the target at the start time. Its limits are the target's range
        /// (see updateRange); they are 0 to 0 until a target is selected.
        /// </summary>
        public FloatPoint getStartValue()
        {
            return (FloatPoint)startValue.Clone();
        }

        internal void defaultStartValue()
        {
            startValue = new FloatPoint(0, 0, 0, 0, 116, ParameterHeader + "05", 3859, 3860);
        }

        public bool setStartValue(float value)
        {
            return setValue(startValue, value);
        }

        //stopValue
        /// <summary>
        /// The value written to the target at the stop time, bounded like startValue.
        /// </summary>
        public FloatPoint getStopValue()
        {
            return (FloatPoint)stopValue.Clone();
        }

        internal void defaultStopValue()
        {
            stopValue = new FloatPoint(0, 0, 0, 0, 116, ParameterHeader + "06", 3861, 3862);
        }

        public bool setStopValue(float value)
        {
            return setValue(stopValue, value);
        }

        private bool setValue(FloatPoint point, float value)
        {
            if (value >= point.valueFloor && value <= point.valueCeiling)
            {
                // Rounded to the precision of set points over the same range.
                point.value = RoundToPrecision(value, point.valueCeiling - point.valueFloor);
                return true;
            }
            return false;
        }
        #endregion Points

        #region Connection
        /// <summary>
        /// data[0] is the UI-settings block passed with every record; the records start at data[1].
        /// Record i + 1 pairs with AdvancedSteps[i], whose index is its parameter number, so the
        /// schedule type and the target are applied before the values they bound. A record whose
        /// parameter number differs from its step's, or whose value type does not fit the point,
        /// is skipped. A refused value makes the read return false, but later records are still
        /// applied.
        /// </summary>
        public override bool ConnectionRead(byte[][] data)
        {
            if (data == null)
            {
                return false;
            }

            Object temp;
            Point p;
            int param;
            bool goodReturn = true;

            for (int i = 0; i < data.Length - 1 && i < Wizard.AdvancedSteps.Length; i++)
            {
                temp = PointCollection.parameterRead(data[i + 1], data[0]);
                param = (int)data[i + 1][2];
                p = Wizard.AdvancedSteps[i].Get();

                if (param != Convert.ToInt16(p.Parameter.Substring(ParameterHeader.Length)))
                {
                    continue;
                }

                bool success = true;
                if ((p.GetType().Equals(typeof(EnumPoint)) || p.GetType().Equals(typeof(IntPoint))) &&
                    temp.GetType().Equals(typeof(Int32)))
                {
                    success = Wizard.AdvancedSteps[i].Set((Int32)temp);
                }
                else if (p.GetType().Equals(typeof(FloatPoint)) &&
                    (temp.GetType().Equals(typeof(float)) || temp.GetType().Equals(typeof(Int32))))
                {
                    float value = temp.GetType().Equals(typeof(Int32)) ? Convert.ToSingle((Int32)temp) : (float)temp;
                    success = Wizard.AdvancedSteps[i].Set(value);
                }
                else if (p.GetType().Equals(typeof(BoolArrayPoint)) &&
                    temp.GetType().Equals(typeof(bool[])))
                {
                    success = Wizard.AdvancedSteps[i].Set((bool[])temp);
                }

                if (!success)
                {
                    goodReturn = false;
                }
            }

            return goodReturn;
        }

        /// <summary>
        /// One row [Index, parameter number, format, low byte, high byte] per advanced step, the
        /// parameter number being the step index. The formats of the week days (step 2) and of
        /// start and stop (steps 3 and 4) follow from the schedule type and replace the caller's:
        /// seven flags, then 15-minute blocks for a weekly schedule or plain day numbers for the
        /// annual one. The caller's array is not changed. Steps without a format stay null.
        /// </summary>
        public override byte[][] ConnectionWrite(byte[] ui, int[] formats)
        {
            int[] used = (int[])formats.Clone();
            int timeFormat = scheduleType.enumIndex == ANNUAL ? DAYFORMAT : BLOCKTIMEFORMAT;
            if (used.Length > 4)
            {
                used[2] = WEEKDAYSFORMAT;
                used[3] = timeFormat;
                used[4] = timeFormat;
            }

            byte[][] rows = new byte[Wizard.AdvancedSteps.Length][];
            for (int i = 0; i < rows.Length && i < used.Length; i++)
            {
                byte[] value = findType(i, used, ui);
                rows[i] = new byte[5];
                rows[i][0] = (byte)Index;
                rows[i][1] = (byte)i;
                for (int k = 0; k < value.Length; k++)
                {
                    rows[i][k + 2] = value[k];
                }
            }

            return rows;
        }
        #endregion Connection

        /// <summary>
        /// Two step lists over the same TS. AdvancedSteps follows parameter numbers 0 to 6.
        /// wizardSteps has the same steps; Set branches through them by schedule type: an unused
        /// schedule ends after its type, an annual one goes from its month to the first and last
        /// day and ends there. The end is CurrentStep 7, one past the last step.
        /// </summary>
        public class TSWizard : Wizard
        {
            TS _ts;

            public TSWizard(TS reference)
            {
                _ts = reference;

                this.stepHistory = new List<int>();
                this.CurrentStep = 0;

                wizardSteps = new Step[]
                {
                    new Step { Get = () => { return _ts.getScheduleType(); }, Set = (placeholder) => { return _ts.setScheduleType((int)placeholder); } },
                    new Step { Get = () => { return _ts.getNumberOutputOrMonth(); }, Set = (placeholder) => { return _ts.setNumberOutputOrMonth((int)placeholder); } },
                    new Step { Get = () => { return _ts.getDays(); }, Set = (placeholder) => { return _ts.setDays((bool[])placeholder); } },
                    new Step { Get = () => { return _ts.getStart(); }, Set = (placeholder) => { return _ts.setStart((int)placeholder); } },
                    new Step { Get = () => { return _ts.getStop(); }, Set = (placeholder) => { return _ts.setStop((int)placeholder); } },
                    new Step { Get = () => { return _ts.getStartValue(); }, Set = (placeholder) => { return _ts.setStartValue((float)placeholder); } },
                    new Step { Get = () => { return _ts.getStopValue(); }, Set = (placeholder) => { return _ts.setStopValue((float)placeholder); } },
                };

                AdvancedSteps = new Step[]
                {
                    new Step { Get = () => { return _ts.getScheduleType(); }, Set = (placeholder) => { return _ts.setScheduleType((int)placeholder); } },
                    new Step { Get = () => { return _ts.getNumberOutputOrMonth(); }, Set = (placeholder) => { return _ts.setNumberOutputOrMonth((int)placeholder); } },
                    new Step { Get = () => { return _ts.getDays(); }, Set = (placeholder) => { return _ts.setDays((bool[])placeholder); } },
                    new Step { Get = () => { return _ts.getStart(); }, Set = (placeholder) => { return _ts.setStart((int)placeholder); } },
                    new Step { Get = () => { return _ts.getStop(); }, Set = (placeholder) => { return _ts.setStop((int)placeholder); } },
                    new Step { Get = () => { return _ts.getStartValue(); }, Set = (placeholder) => { return _ts.setStartValue((float)placeholder); } },
                    new Step { Get = () => { return _ts.getStopValue(); }, Set = (placeholder) => { return _ts.setStopValue((float)placeholder); } },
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
                    //scheduleType
                    case 0:
                        if (value.GetType().Equals(typeof(Int32)))
                        {
                            result = processInt(Convert.ToInt32(value));
                            if (result && _ts.scheduleType.enumIndex == NOTUSED)
                            {
                                CurrentStep = 7;
                            }
                            return result;
                        }
                        return false;

                    //numberOutputOrMonth
                    case 1:
                        if (value.GetType().Equals(typeof(Int32)))
                        {
                            result = processInt(Convert.ToInt32(value));
                            // The annual schedule has no week days: it goes on to the first day.
                            if (result && _ts.scheduleType.enumIndex == ANNUAL)
                            {
                                CurrentStep = 3;
                            }
                            return result;
                        }
                        return false;

                    //days
                    case 2:
                        if (value.GetType().Equals(typeof(bool[])))
                        {
                            result = processBoolArray((bool[])value);
                            return result;
                        }
                        return false;

                    //start
                    case 3:
                        if (value.GetType().Equals(typeof(Int32)))
                        {
                            result = processInt(Convert.ToInt32(value));
                            return result;
                        }
                        return false;

                    //stop
                    case 4:
                        if (value.GetType().Equals(typeof(Int32)))
                        {
                            result = processInt(Convert.ToInt32(value));
                            // The annual schedule has no values: it ends after its last day.
                            if (result && _ts.scheduleType.enumIndex == ANNUAL)
                            {
                                CurrentStep = 7;
                            }
                            return result;
                        }
                        return false;

                    //startValue
                    case 5:
                        if (value.GetType().Equals(typeof(float)))
                        {
                            result = processFloat(Convert.ToSingle(value));
                            return result;
                        }
                        return false;

                    //stopValue
                    case 6:
                        if (value.GetType().Equals(typeof(float)))
                        {
                            result = processFloat(Convert.ToSingle(value));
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
