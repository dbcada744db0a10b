using System;
using System.Collections.Generic;
using System.Xml.Linq;
using MileMex.EasySet.Core.Data;
using MileMex.EasySet.Core.Properties;

namespace MileMex.EasySet.Core.Hardware.Alarm
{
    /// <summary>
    /// Holds every point of one alarm loop. Point parameter ids are ParameterHeader plus a
    /// two-digit suffix matching the device parameter number, which is also the index of the
    /// point in the wizard's AdvancedSteps.
    /// </summary>
    /// <remarks>The alarm type decides what the alarm watches: an input (high/low limit), a
    /// control loop (set point deviation, loop sequence) or an analog, digital or fan output
    /// (feedback). The selection lists only offer the inputs, loops and outputs that are active;
    /// the manager keeps them in step through the On/Off methods.</remarks>
    public class AL : PointCollection, IEquatable<AL>
    {
        #region FIELDS
        private EnumPoint alarmType;
        /// <summary>
        /// One selection point per kind of source, all sharing suffix "01"; the alarm type picks
        /// the slot that getConfig and setConfig use (see configSlot).
        /// </summary>
        private EnumPoint[] config;
        /// <summary>
        /// The limits are stored as fractions of the monitored input's range, so they follow a
        /// range change; the getters return engineering units.
        /// </summary>
        private FloatPoint lowLimit;
        private FloatPoint highLimit;
        /// <summary>
        /// Seconds, kept to values the alarm time byte can hold (Convert112AlarmSeconds).
        /// </summary>
        private IntPoint delay;

        /// <summary>
        /// These counts size the selection lists. They must be set before DefaultAllPoints runs,
        /// and they are saved with the XML so a load rebuilds lists of the same length.
        /// </summary>
        private int UICount;
        private int VICount;
        private int CLCount;
        private int AOCount;
        private int BOCount;
        private int FANCount;

        private const int NONE_SLOT = 0;
        private const int INPUT_SLOT = 1;
        private const int LOOP_SLOT = 2;
        private const int AO_SLOT = 3;
        private const int BO_SLOT = 4;
        private const int FAN_SLOT = 5;

        /// <summary>
        /// AdvancedSteps index of the delay, whose byte uses the alarm time scale instead of the
        /// format 0x06 scale of parameterRead/parameterWrite.
        /// </summary>
        private const int DELAY_STEP = 4;

        /// <summary>
        /// Null until setManager or the XML constructor assigns it. Notifications and option
        /// refreshes are skipped while it is null.
        /// </summary>
        private ALManager manager;
        #endregion FIELDS

        #region INIT
        /// <summary>
        /// Creates alarm number index with default points sized for the builder.
        /// </summary>
        /// <param name="index">The alarm number, from 1.</param>
        /// <param name="builder">The hardware the alarm belongs to.</param>
        public AL(int index, HardwareBuilder builder)
        {
            Index = index;
            // Alarm 1 reads "_4380", the label the outputs' alarm lists use for their slot 0.
            Name = Resources.ResourceManager.GetString("_" + (4379 + Index));
            Notes = "";
            // Index 2 gives header "2AL ", and the points built from it get ids such as "2AL 01".
            ParameterHeader = Index.ToString() + "AL ";

            // Counts must be captured before DefaultAllPoints: the selection lists are sized from
            // them.
            UICount = builder.GetTotalPhysicalInputs();
            VICount = builder.GetTotalVirtualInputs();
            CLCount = builder._CLCOUNT;
            AOCount = builder._AOCOUNT;
            BOCount = builder._DOCOUNT + builder._TRIACCOUNT;
            FANCount = builder._FANCOUNT;

            DefaultAllPoints();

            Wizard = new ALWizard(this);
        }

        /// <summary>
        /// Reads an alarm saved by GetXDocument. A throwaway alarm first reads the saved counts
        /// and header, so this instance is defaulted with lists sized to the file; the active
        /// sources are then offered, and only after that are the values copied in.
        /// </summary>
        /// <param name="doc">The XDocument whose root is "AL".</param>
        /// <param name="includeMeta">Value indicating whether meta xml attributes were included.</param>
        /// <param name="manager">Existing <see cref="ALManager"/>, or null.</param>
        public AL(XDocument doc, bool includeMeta, ALManager manager)
        {
            AL intermediate = new AL(1, new HardwareBuilder().fromHardware(PointCollection.Hardware));
            intermediate.loadXML(doc, includeMeta);

            this.manager = manager;

            Index = intermediate.Index;
            ParameterHeader = intermediate.ParameterHeader;
            UICount = intermediate.UICount;
            VICount = intermediate.VICount;
            CLCount = intermediate.CLCount;
            AOCount = intermediate.AOCount;
            BOCount = intermediate.BOCount;
            FANCount = intermediate.FANCount;

            DefaultAllPoints();

            // A stored selection is copied only when it is a valid option, so the active sources
            // must be offered first.
            UpdateOptionAvailability();

            loadSingle(doc, includeMeta);

            Wizard = new ALWizard(this);
        }

        /// <summary>
        /// Replaces every point with the stored one, option lists included, unlike loadSingle.
        /// </summary>
        /// <param name="doc">The XDocument whose root is "AL".</param>
        /// <param name="includeMeta">Value indicating whether meta xml attributes were included.</param>
        public void loadXML(XDocument doc, bool includeMeta)
        {
            if (doc == null)
            {
                throw new NullReferenceException("XDocument cannot be null.");
            }

            XElement root = doc.Root;
            // GetXDocument names its root after this type, so its own output passes this check.
            if (root.Name.ToString() != typeof(AL).Name)
            {
                throw new Exception("Element type must be 'AL'");
            }

            LoadXML(doc);

            object returned;
            Util.ReadObjectSingleOrArray(root, "alarmType", typeof(EnumPoint), out returned);
            alarmType = (EnumPoint)returned;
            Util.ReadObjectSingleOrArray(root, "config", typeof(EnumPoint[]), out returned);
            config = (EnumPoint[])returned;
            Util.ReadObjectSingleOrArray(root, "lowLimit", typeof(FloatPoint), out returned);
            lowLimit = (FloatPoint)returned;
            Util.ReadObjectSingleOrArray(root, "highLimit", typeof(FloatPoint), out returned);
            highLimit = (FloatPoint)returned;
            Util.ReadObjectSingleOrArray(root, "delay", typeof(IntPoint), out returned);
            delay = (IntPoint)returned;

            // Count elements are optional. When absent, the counts keep the values taken from the
            // constructing builder.
            if (root.Element("UICount") != null)
            {
                UICount = int.Parse(root.Element("UICount").Value);
            }
            if (root.Element("VICount") != null)
            {
                VICount = int.Parse(root.Element("VICount").Value);
            }
            if (root.Element("CLCount") != null)
            {
                CLCount = int.Parse(root.Element("CLCount").Value);
            }
            if (root.Element("AOCount") != null)
            {
                AOCount = int.Parse(root.Element("AOCount").Value);
            }
            if (root.Element("BOCount") != null)
            {
                BOCount = int.Parse(root.Element("BOCount").Value);
            }
            if (root.Element("FANCount") != null)
            {
                FANCount = int.Parse(root.Element("FANCount").Value);
            }

            // Clearing first keeps earlier extras out of the comparison document; what remains are
            // elements this class does not write, which GetXDocument adds back on save.
            ExtraElements = null;
            ExtraElements = Util.GetExtraXElements(doc.Root, GetXDocument().Root);
        }

        /// <summary>
        /// Copies the stored values into this alarm's own points, which keep their option lists,
        /// so a selection is taken only when it is offered here. Name and Notes come from the file.
        /// </summary>
        /// <param name="doc">The XDocument whose root is "AL".</param>
        /// <param name="includeMeta">Value indicating whether meta xml attributes were included.</param>
        public void loadSingle(XDocument doc, bool includeMeta)
        {
            if (doc == null)
            {
                throw new NullReferenceException("XDocument cannot be null.");
            }

            AL temp = new AL(Index, new HardwareBuilder().fromHardware(PointCollection.Hardware));
            temp.loadXML(doc, true);

            Name = temp.Name;
            Notes = temp.Notes;
            CopyValues(temp.alarmType, alarmType);
            CopyValues(temp.config, config);
            CopyValues(temp.lowLimit, lowLimit);
            CopyValues(temp.highLimit, highLimit);
            CopyValues(temp.delay, delay);

            if (manager != null)
            {
                // The limits take the range of the loaded input. The outputs offer every alarm
                // until one is switched off, so a loaded alarm in use is offered again.
                getUIRange();
                if (alarmType.enumIndex != 0)
                {
                    manager.notifyActiveAL(Index);
                }
            }
        }

        /// <summary>
        /// Returns the alarm serialized with root "AL"; no element below it is named "AL".
        /// </summary>
        public XDocument GetXDocument()
        {
            XDocument doc = new XDocument();
            XElement root = new XElement(typeof(AL).Name);
            SaveXML(root);
            Util.WriteObjectSingleOrArray(root, alarmType, "alarmType");
            Util.WriteObjectSingleOrArray(root, config, "config");
            Util.WriteObjectSingleOrArray(root, lowLimit, "lowLimit");
            Util.WriteObjectSingleOrArray(root, highLimit, "highLimit");
            Util.WriteObjectSingleOrArray(root, delay, "delay");
            // Counts are saved so a later load can size its lists the same way.
            Util.WriteObjectSingleOrArray(root, UICount, "UICount");
            Util.WriteObjectSingleOrArray(root, VICount, "VICount");
            Util.WriteObjectSingleOrArray(root, CLCount, "CLCount");
            Util.WriteObjectSingleOrArray(root, AOCount, "AOCount");
            Util.WriteObjectSingleOrArray(root, BOCount, "BOCount");
            Util.WriteObjectSingleOrArray(root, FANCount, "FANCount");
            root.Add(ExtraElements);
            doc.Add(root);
            return doc;
        }

        /// <summary>
        /// Rebuilds every point from the counts, the header and the firmware version. Options
        /// offered by the manager are lost and come back through UpdateOptionAvailability.
        /// </summary>
        public override void DefaultAllPoints()
        {
            defaultAlarmType();
            defaultConfig();
            defaultLowLimit();
            defaultHighLimit();
            defaultDelay();
        }

        /// <summary>
        /// Offers the inputs, loops and outputs the manager reports active. Options are only
        /// added here; removals go through the Off methods.
        /// </summary>
        internal override void UpdateOptionAvailability()
        {
            if (manager != null)
            {
                optionsFor(config[INPUT_SLOT], manager.getActiveUI());
                optionsFor(config[LOOP_SLOT], manager.getActiveCL());
                optionsFor(config[AO_SLOT], manager.getActiveAO());
                optionsFor(config[BO_SLOT], manager.getActiveBO());
                optionsFor(config[FAN_SLOT], manager.getActiveFAN());
            }
        }

        /// <summary>
        /// Active flag i offers option i + 1, since option 0 (none) comes first.
        /// </summary>
        private void optionsFor(EnumPoint point, bool[] active)
        {
            for (int i = 0; i < active.Length; i++)
            {
                if (active[i])
                {
                    optionOn(point, i + 1);
                }
            }
        }
        #endregion INIT

        #region FUNCTIONS
        public override bool Equals(object obj)
        {
            return Equals(obj as AL);
        }

        /// <summary>
        /// Compares the point values, the header and the counts; option availability is not
        /// compared.
        /// </summary>
        public bool Equals(AL obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (!base.Equals(obj))
            {
                return false;
            }
            if (!alarmType.Equals(obj.alarmType))
            {
                return false;
            }
            if (!Comparer.AreEqualUnordered(config, obj.config))
            {
                return false;
            }
            if (!lowLimit.Equals(obj.lowLimit))
            {
                return false;
            }
            if (!highLimit.Equals(obj.highLimit))
            {
                return false;
            }
            if (!delay.Equals(obj.delay))
            {
                return false;
            }
            if (!ParameterHeader.Equals(obj.ParameterHeader))
            {
                return false;
            }
            if (UICount != obj.UICount || VICount != obj.VICount || CLCount != obj.CLCount
                || AOCount != obj.AOCount || BOCount != obj.BOCount || FANCount != obj.FANCount)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Equal alarms have equal headers, so hashing the header keeps equal objects hashing
        /// alike.
        /// </summary>
        public override int GetHashCode()
        {
            if (ParameterHeader != null)
            {
                return ParameterHeader.GetHashCode();
            }
            return base.GetHashCode();
        }

        /// <summary>
        /// Tells the manager whether this alarm is in use (any type but 0), so the outputs can
        /// offer or withdraw it in their alarm lists.
        /// </summary>
        private void notifyActivation()
        {
            if (alarmType.enumIndex != 0)
            {
                manager.notifyActiveAL(Index);
            }
            else
            {
                manager.notifyInactiveAL(Index);
            }
        }

        /// <summary>
        /// Reloads the limits' bounds from the range of the input in the input slot ({max, min}
        /// from the manager). With no input chosen the default -50..205 range is kept in force.
        /// </summary>
        internal void getUIRange()
        {
            if (manager != null)
            {
                float[] range = config[INPUT_SLOT].enumIndex > 0
                    ? manager.getUIRange(config[INPUT_SLOT].enumIndex)
                    : new float[] { 205, -50 };
                lowLimit.valueCeiling = range[0];
                lowLimit.valueFloor = range[1];
                highLimit.valueCeiling = range[0];
                highLimit.valueFloor = range[1];
            }
        }

        /// <summary>
        /// Offers loop cl (from 1) as a source.
        /// </summary>
        internal void clOn(int cl)
        {
            optionOn(config[LOOP_SLOT], cl);
        }

        /// <summary>
        /// Withdraws loop cl; if it was selected the selection falls back to none.
        /// </summary>
        internal void clOff(int cl)
        {
            optionOff(config[LOOP_SLOT], cl);
        }

        /// <summary>
        /// Offers input number input (from 1, inputs then virtual inputs) as a source.
        /// </summary>
        internal void inputOn(int input)
        {
            optionOn(config[INPUT_SLOT], input);
        }

        internal void inputOff(int input)
        {
            optionOff(config[INPUT_SLOT], input);
        }

        /// <summary>
        /// Offers analog output ao (from 1) as a source.
        /// </summary>
        internal void AOOn(int ao)
        {
            optionOn(config[AO_SLOT], ao);
        }

        internal void AOOff(int ao)
        {
            optionOff(config[AO_SLOT], ao);
        }

        /// <summary>
        /// Offers digital or triac output bo (from 1) as a source.
        /// </summary>
        internal void BOOn(int bo)
        {
            optionOn(config[BO_SLOT], bo);
        }

        internal void BOOff(int bo)
        {
            optionOff(config[BO_SLOT], bo);
        }

        /// <summary>
        /// Offers fan fan (from 1) as a source.
        /// </summary>
        internal void FANOn(int fan)
        {
            optionOn(config[FAN_SLOT], fan);
        }

        internal void FANOff(int fan)
        {
            optionOff(config[FAN_SLOT], fan);
        }

        /// <summary>
        /// Only options 1 up to the list's end can be toggled; option 0 (none) always stays valid.
        /// </summary>
        private void optionOn(EnumPoint point, int value)
        {
            if (!point.validOptions.Contains(value) && value < point.enumPoints.Length && value > 0)
            {
                point.validOptions.Add(value);
            }
        }

        private void optionOff(EnumPoint point, int value)
        {
            if (point.validOptions.Contains(value) && value > 0)
            {
                point.validOptions.Remove(value);
                if (point.enumIndex == value)
                {
                    point.enumIndex = point.defaultValue;
                }
            }
        }

        /// <summary>
        /// The config slot the alarm type uses: 1 an input, 2 and 7 a loop, 4 an analog output,
        /// 5 a digital output, 6 a fan; 0, 3 and 8 have no source to choose.
        /// </summary>
        private int configSlot()
        {
            switch (alarmType.enumIndex)
            {
                case 1:
                    return INPUT_SLOT;
                case 2:
                case 7:
                    return LOOP_SLOT;
                case 4:
                    return AO_SLOT;
                case 5:
                    return BO_SLOT;
                case 6:
                    return FAN_SLOT;
                default:
                    return NONE_SLOT;
            }
        }
        #endregion FUNCTIONS

        #region GETTERS AND SETTERS
        //alarmType
        public EnumPoint getAlarmType()
        {
            return (EnumPoint)alarmType.Clone();
        }

        internal void defaultAlarmType()
        {
            // 0 none, 1 high/low limit, 2 set point deviation, 3 run time, 4-6 analog, digital
            // and fan output feedback, 7 loop sequence, 8 cycle mode/timeout.
            Option[] options = new Option[9];
            List<int> validOptions = new List<int>();
            for (int i = 0; i < options.Length; i++)
            {
                options[i] = new Option() { value = i, langIndex = 4203 + i };
                validOptions.Add(i);
            }
            alarmType = new EnumPoint(0, 0, options, validOptions, ParameterHeader + "00", 4201, 4202);
        }

        public bool setAlarmType(int value)
        {
            if (alarmType.validOptions.Contains(value))
            {
                alarmType.enumIndex = value;
                if (manager != null)
                {
                    getUIRange();
                    notifyActivation();
                }
                return true;
            }
            return false;
        }

        //config
        /// <summary>
        /// Returns the source selection of the current alarm type; its enumIndex is the number of
        /// the input, loop or output the alarm watches (0 none).
        /// </summary>
        public EnumPoint getConfig()
        {
            return (EnumPoint)config[configSlot()].Clone();
        }

        internal void defaultConfig()
        {
            config = new EnumPoint[6];

            config[NONE_SLOT] = new EnumPoint(0, 0, new Option[] { new Option() { value = 0, langIndex = 4203 } },
                new List<int> { 0 }, ParameterHeader + "01", 4230, 4231);

            // Inputs then virtual inputs, labelled with the inputs' own names: with UICount 8,
            // option 9 is the first virtual input, label 2093.
            Option[] inputs = new Option[1 + UICount + VICount];
            inputs[0] = new Option() { value = 0, langIndex = 4203 };
            for (int i = 1; i < inputs.Length; i++)
            {
                inputs[i] = new Option() { value = i, langIndex = i <= UICount ? 2069 + i : 2084 + i };
            }
            config[INPUT_SLOT] = new EnumPoint(0, 0, inputs, new List<int> { 0 }, ParameterHeader + "01", 4232, 4233);

            config[LOOP_SLOT] = new EnumPoint(0, 0, sourceOptions(CLCount, 2479), new List<int> { 0 },
                ParameterHeader + "01", 4234, 4235);
            config[AO_SLOT] = new EnumPoint(0, 0, sourceOptions(AOCount, 3179), new List<int> { 0 },
                ParameterHeader + "01", 4236, 4237);
            config[BO_SLOT] = new EnumPoint(0, 0, sourceOptions(BOCount, 3379), new List<int> { 0 },
                ParameterHeader + "01", 4238, 4239);
            config[FAN_SLOT] = new EnumPoint(0, 0, sourceOptions(FANCount, 3779), new List<int> { 0 },
                ParameterHeader + "01", 4240, 4241);
        }

        /// <summary>
        /// Option 0 (none) and one option per object, labelled with the object's name key
        /// nameBase + number. Only option 0 starts valid.
        /// </summary>
        private static Option[] sourceOptions(int count, int nameBase)
        {
            Option[] options = new Option[count + 1];
            options[0] = new Option() { value = 0, langIndex = 4203 };
            for (int i = 1; i <= count; i++)
            {
                options[i] = new Option() { value = i, langIndex = nameBase + i };
            }
            return options;
        }

        public bool setConfig(int value)
        {
            EnumPoint point = config[configSlot()];
            if (point.validOptions.Contains(value))
            {
                point.enumIndex = value;
                // A new input brings its own range for the limits.
                if (configSlot() == INPUT_SLOT)
                {
                    getUIRange();
                }
                return true;
            }
            return false;
        }

        //lowLimit
        public FloatPoint getLowLimit()
        {
            return scaled(lowLimit);
        }

        internal void defaultLowLimit()
        {
            // Stored fraction 0 reads as the floor of the range.
            lowLimit = new FloatPoint(0, 0, 205, -50, 116, ParameterHeader + "02", 4242, 4243);
        }

        public bool setLowLimit(float value)
        {
            return setScaled(lowLimit, value);
        }

        //highLimit
        public FloatPoint getHighLimit()
        {
            return scaled(highLimit);
        }

        internal void defaultHighLimit()
        {
            // Stored fraction 1 reads as the ceiling of the range.
            highLimit = new FloatPoint(1, 1, 205, -50, 116, ParameterHeader + "03", 4244, 4245);
        }

        public bool setHighLimit(float value)
        {
            return setScaled(highLimit, value);
        }

        /// <summary>
        /// Clone of a limit with value and default turned from a fraction of the range into
        /// engineering units, rounded to one decimal and clamped to the range. A zero-width range
        /// reports its single value.
        /// </summary>
        private static FloatPoint scaled(FloatPoint limit)
        {
            FloatPoint ret = (FloatPoint)limit.Clone();
            if (ret.valueCeiling == ret.valueFloor)
            {
                ret.value = ret.valueCeiling;
                return ret;
            }

            ret.value = (float)Math.Round(ret.value * (ret.valueCeiling - ret.valueFloor) + ret.valueFloor, 1);
            ret.defaultValue = (float)Math.Round(ret.defaultValue * (ret.valueCeiling - ret.valueFloor) + ret.valueFloor, 1);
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

        /// <summary>
        /// Stores a value in engineering units as its fraction of the current range, e.g. 1.0 in
        /// -50..205 stores 51 / 255 = 0.2.
        /// </summary>
        private static bool setScaled(FloatPoint limit, float value)
        {
            if (value <= limit.valueCeiling && value >= limit.valueFloor)
            {
                limit.value = (value - limit.valueFloor) / (limit.valueCeiling - limit.valueFloor);
                return true;
            }
            return false;
        }

        //delay
        public IntPoint getDelay()
        {
            return (IntPoint)delay.Clone();
        }

        internal void defaultDelay()
        {
            // The ceiling is the longest time the alarm byte holds under the current firmware:
            // 54600 s, or 907200 s from firmware 1.5.
            delay = new IntPoint(60, 60, 0, Convert112AlarmByte(255), 112, ParameterHeader + "04", 4246, 4247);
        }

        public bool setDelay(int value)
        {
            if (value >= delay.valueFloor && value <= delay.valueCeiling)
            {
                // Snapped to a time the alarm byte can hold, e.g. 1000 s becomes 990 s.
                delay.value = RoundTimeFormat112Alarm(value);
                return true;
            }
            return false;
        }
        #endregion GETTERS AND SETTERS

        #region CONNECTION
        internal override void setManager(Manager manager)
        {
            // The cast throws InvalidCastException for any manager that is not an ALManager.
            this.manager = (ALManager)manager;
        }

        /// <summary>
        /// data[0] is the UI settings block passed with every record; record i + 1 pairs with
        /// AdvancedSteps[i] and is applied only when its parameter number (byte 2) matches the
        /// step's suffix. The type comes first, so the source and the limits land in the slot and
        /// range it selects. A failed Set clears the result but later records are still applied.
        /// </summary>
        public override bool ConnectionRead(byte[][] data)
        {
            if (data == null)
            {
                return false;
            }

            bool goodReturn = true;
            for (int i = 0; i < data.Length - 1 && i < Wizard.AdvancedSteps.Length; i++)
            {
                byte[] packet = data[i + 1];
                if (packet == null)
                {
                    continue;
                }
                Point p = Wizard.AdvancedSteps[i].Get();
                if (packet[2] != Convert.ToInt16(p.Parameter.Substring(ParameterHeader.Length)))
                {
                    continue;
                }

                // The delay byte is on the alarm time scale, which parameterRead's format 0x06
                // does not know.
                object value = i == DELAY_STEP
                    ? Convert112AlarmByte(packet[4])
                    : parameterRead(packet, data[0]);

                bool success = true;
                if ((p is EnumPoint || p is IntPoint) && value is int)
                {
                    success = Wizard.AdvancedSteps[i].Set((int)value);
                }
                else if (p is FloatPoint && (value is float || value is int))
                {
                    success = Wizard.AdvancedSteps[i].Set(Convert.ToSingle(value));
                }
                if (!success)
                {
                    goodReturn = false;
                }
            }
            return goodReturn;
        }

        /// <summary>
        /// One 5-byte record per advanced step: [Index, parameter number, format, value low,
        /// value high]. formats[i] belongs to AdvancedSteps[i], so formats needs five entries; the
        /// delay's value byte is encoded with Convert112AlarmSeconds.
        /// </summary>
        public override byte[][] ConnectionWrite(byte[] ui, int[] formats)
        {
            byte[][] returnValue = new byte[Wizard.AdvancedSteps.Length][];
            for (int i = 0; i < returnValue.Length; i++)
            {
                byte[] joined = i == DELAY_STEP
                    ? new byte[] { (byte)formats[i], Convert112AlarmSeconds(delay.value), 0 }
                    : findType(i, formats, ui);
                returnValue[i] = new byte[5];
                returnValue[i][0] = (byte)Index;
                returnValue[i][1] = (byte)i;
                for (int j = 0; j < joined.Length; j++)
                {
                    returnValue[i][j + 2] = joined[j];
                }
            }
            return returnValue;
        }
        #endregion CONNECTION

        /// <summary>
        /// Steps over the alarm's points. wizardSteps is the guided order, which skips what the
        /// chosen type does not use; AdvancedSteps follows the device parameter numbers 00 to 04
        /// (type, source, low limit, high limit, delay). Both lists have the same order, so the
        /// guided flow only jumps.
        /// </summary>
        public class ALWizard : Wizard
        {
            private AL _al;

            public ALWizard(AL reference)
            {
                _al = reference;
                stepHistory = new List<int>();
                CurrentStep = 0;

                wizardSteps = new Step[]
                {
                    new Step { Get = () => { return _al.getAlarmType(); }, Set = (placeholder) => { return _al.setAlarmType((int)placeholder); } },
                    new Step { Get = () => { return _al.getConfig(); }, Set = (placeholder) => { return _al.setConfig((int)placeholder); } },
                    new Step { Get = () => { return _al.getLowLimit(); }, Set = (placeholder) => { return _al.setLowLimit((float)placeholder); } },
                    new Step { Get = () => { return _al.getHighLimit(); }, Set = (placeholder) => { return _al.setHighLimit((float)placeholder); } },
                    new Step { Get = () => { return _al.getDelay(); }, Set = (placeholder) => { return _al.setDelay((int)placeholder); } },
                };

                AdvancedSteps = new Step[]
                {
                    new Step { Get = () => { return _al.getAlarmType(); }, Set = (placeholder) => { return _al.setAlarmType((int)placeholder); } },
                    new Step { Get = () => { return _al.getConfig(); }, Set = (placeholder) => { return _al.setConfig((int)placeholder); } },
                    new Step { Get = () => { return _al.getLowLimit(); }, Set = (placeholder) => { return _al.setLowLimit((float)placeholder); } },
                    new Step { Get = () => { return _al.getHighLimit(); }, Set = (placeholder) => { return _al.setHighLimit((float)placeholder); } },
                    new Step { Get = () => { return _al.getDelay(); }, Set = (placeholder) => { return _al.setDelay((int)placeholder); } },
                };
            }

            /// <summary>
            /// Steps 0, 1 and 4 take an int, 2 and 3 a float. Type 0 ends the wizard (CurrentStep
            /// past the last step); a type without a source skips to the delay, and only the
            /// high/low limit type (1) asks for the limits.
            /// </summary>
            public override bool Set(object value)
            {
                if (value == null)
                {
                    return false;
                }
                switch (CurrentStep)
                {
                    //alarmType
                    case 0:
                        if (value.GetType().Equals(typeof(int)))
                        {
                            result = processInt((int)value);
                            if (result)
                            {
                                if (_al.alarmType.enumIndex == 0)
                                {
                                    CurrentStep = wizardSteps.Length;
                                }
                                else if (_al.configSlot() == NONE_SLOT)
                                {
                                    CurrentStep = DELAY_STEP;
                                }
                            }
                            return result;
                        }
                        return false;

                    //config
                    case 1:
                        if (value.GetType().Equals(typeof(int)))
                        {
                            result = processInt((int)value);
                            if (result && _al.configSlot() != INPUT_SLOT)
                            {
                                CurrentStep = DELAY_STEP;
                            }
                            return result;
                        }
                        return false;

                    //lowLimit, highLimit
                    case 2:
                    case 3:
                        if (value.GetType().Equals(typeof(float)))
                        {
                            result = processFloat((float)value);
                            return result;
                        }
                        return false;

                    //delay
                    case DELAY_STEP:
                        if (value.GetType().Equals(typeof(int)))
                        {
                            result = processInt((int)value);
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
