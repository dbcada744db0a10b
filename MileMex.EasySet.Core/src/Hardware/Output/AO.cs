/*
 * Holds the settings of one analog output as typed points. It keeps them inside option lists and
 * bounds that depend on the hardware counts and on a UOManager, and moves them to and from XML and
 * device byte records. Construction sets the index-based parameter header and the counts, builds
 * every point with its defaults, then attaches an AOWizard; loading parses a document into a
 * throwaway AO and copies its values across. The manager, once set, enables loop and input
 * options, supplies transmit ranges, and is told when the output turns active or inactive. Device
 * reads and writes go through the wizard's AdvancedSteps, whose positions 0 to 16 match parameter
 * numbers 0 to 16.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using MileMex.EasySet.Core.Data;
using MileMex.EasySet.Core.Properties;


namespace MileMex.EasySet.Core.Hardware.Output
{
    /// <summary>
    /// Each point's parameter id is ParameterHeader plus a two-digit suffix from "00" to "16", or
    /// "SP" for the set point. ConnectionRead and findType rely on that suffix being equal to the
    /// point's position in AdvancedSteps.
    /// </summary>
    public class AO
        : PointCollection, IEquatable<AO>
    {
        /// <summary>
        /// Selected source: 0, loop slots 1 to LOOPSLOTS, or fixed sources 5 to 8. getSourceDetail,
        /// setSourceDetail, the fan speed accessors, rangeChange, ConnectionWrite and the wizard
        /// routing all branch on it.
        /// </summary>
        private EnumPoint sourceType;
        /// <summary>
        /// Five alternative detail points, one per kind of source, all under parameter suffix "01":
        /// [0] for loop slots, [1] for source 5, [2] for 6, [3] for 8 and [4] for 0 and 7. Only the
        /// one picked by sourceType is exposed through getSourceDetail and setSourceDetail.
        /// </summary>
        private EnumPoint[] sourceDetail;
        private EnumPoint signalType;
        private FloatPoint minimumHeatOutput;
        private FloatPoint maximumHeatOutput;
        private FloatPoint minimumCoolOutput;
        private FloatPoint maximumCoolOutput;
        private BoolArrayPoint alarmFor100;
        private BoolArrayPoint alarmFor0;
        private EnumPoint inputNumber;
        private FloatPoint minTransmitValue;
        private FloatPoint maxTransmitValue;
        /// <summary>
        /// Pairs of alternatives. Element [1] is used when the source is a loop slot or 8 and the
        /// loop detail is below 3, and element [0] otherwise. Both elements of fanspeed1 share
        /// suffix "12", and both of fanspeed3 share "14".
        /// </summary>
        private FloatPoint[] fanspeed1;
        private FloatPoint fanspeed2;
        private FloatPoint[] fanspeed3;
        private FloatPoint setbackOnAlarm;
        private BoolPoint overrideModeEnable;
        /// <summary>
        /// The value lives in the wrapped floatinternal point, which the getter, the setter and
        /// Equals all work on.
        /// </summary>
        private SetPoint AOSetPoint;
        /// <summary>
        /// Hardware counts that size the option lists: UICount and VICount for inputNumber, CLCount
        /// for the loop labels of sourceType, and ALCount for both alarm arrays. They must be set
        /// before DefaultAllPoints runs. They are also saved to XML and compared in Equals.
        /// </summary>
        private int UICount;
        private int VICount;
        private int CLCount;
        private int ALCount;
        /// <summary>
        /// Options 1 to LOOPSLOTS of sourceType are loop slots, and the fixed sources start at
        /// LOOPSLOTS + 1.
        /// </summary>
        private const int LOOPSLOTS = 4;
        /// <summary>
        /// Null until setManager or the load constructor supplies it. Each caller of inputAll,
        /// loopAll and rangeChange checks for null first, and so does every other method that uses
        /// the manager.
        /// </summary>
        private UOManager uom;

        /// <summary>
        /// Steps run in a fixed order. Index and parameter header are set first, then the counts,
        /// because every default method reads ParameterHeader and some read the counts. The wizard
        /// is created once the points exist, so any step run through it finds them in place.
        /// </summary>
        public AO(int index, HardwareBuilder builder)
           : base()
        {
            Index = index;
            // The resource key is an underscore followed by 3179 + index, so index 2 reads the
            // string stored under "_3181".
            Name = Resources.ResourceManager.GetString("_" + ((3179) + Index).ToString());
            Notes = "";
            // The header is the index, "A" and a space, e.g. "2A " for index 2. ConnectionRead
            // strips these three characters from a parameter id to get the parameter number.
            ParameterHeader = index.ToString() + "A ";

            UICount = builder.GetTotalPhysicalInputs();
            VICount = builder.GetTotalVirtualInputs();
            CLCount = builder._CLCOUNT;
            ALCount = builder._ALCOUNT;
            // Hardware is reached through the PointCollection type, so this assignment changes it
            // for every collection, not only this AO.
            PointCollection.Hardware = builder;

            DefaultAllPoints();

            Wizard = new AOWizard(this);
        }

        /// <summary>
        /// Replaces every point with a new default object. Options enabled earlier through clOn,
        /// inputOn or the manager are lost until UpdateOptionAvailability or inputAll and loopAll
        /// run again. Firmware-dependent labels and options for source detail and override mode are
        /// chosen at this moment.
        /// </summary>
        public override void DefaultAllPoints()
        {
            defaultSourceType();
            defaultSourceDetail();
            defaultSignalType();
            defaultMinimumHeatOutput();
            defaultMaximumHeatOutput();
            defaultMinimumCoolOutput();
            defaultMaximumCoolOutput();
            defaultAlarmFor100();
            defaultAlarmFor0();
            defaultInputNumber();
            defaultMinTransmitValue();
            defaultMaxTransmitValue();
            defaultFanspeed1();
            defaultFanspeed2();
            defaultFanspeed3();
            defaultSetbackOnAlarm();
            defaultOverrideModeEnable();
            defaultAOSetPoint();
        }

        /// <summary>
        /// Re-enables the loop and input options the manager reports as active. It only adds
        /// options; withdrawing them is left to clOff and inputOff. Without a manager it does
        /// nothing.
        /// </summary>
        internal override void UpdateOptionAvailability()
        {
            if (uom != null)
            {
                inputAll();
                loopAll();
            }
        }

        //load constructor
        public AO(XDocument doc, bool includeMeta, UOManager manager)
        {
            // Loading runs in two passes. A throwaway AO with index 1, built from
            // PointCollection.Hardware through fromHardware, parses the document; its Index,
            // ParameterHeader and counts are then copied here. Building it also reassigns
            // PointCollection.Hardware, as the int constructor does.
            AO intermediate = new AO(1, new HardwareBuilder().fromHardware(PointCollection.Hardware));
            intermediate.loadXML(doc, includeMeta);

            // The manager is stored before loadSingle runs, because loadSingle recomputes transmit
            // ranges and notifies the manager only when uom is set.
            this.uom = manager;

            Index = intermediate.Index;
            ParameterHeader = intermediate.ParameterHeader;
            UICount = intermediate.UICount;
            VICount = intermediate.VICount;
            ALCount = intermediate.ALCount;
            CLCount = intermediate.CLCount;

            // Defaulting after the counts are copied sizes the loop labels, input options and
            // alarm arrays to the counts read from the document. Where the document carries no
            // count element, the builder's count is used.
            DefaultAllPoints();

            if (manager != null)
            {
                inputAll();
                loopAll();
            }

            // loadSingle parses the document again, into a second throwaway AO with this index. It
            // then copies Name, Notes and every point value into the points built above.
            loadSingle(doc, includeMeta);

            Wizard = new AOWizard(this);
        }

        /// <summary>
        /// Fills this AO's fields from the document. A null document throws NullReferenceException,
        /// and a root not named "AO" throws Exception. "AO" is the root name GetXDocument writes.
        /// </summary>
        public void loadXML(XDocument doc, bool includeMeta)
        {
            if (doc == null)
            {
                throw new NullReferenceException("XDocument cannot be null.");
            }

            Object returnValue;

            XElement root = doc.Root;
            if (root.Name.ToString() != "AO")
            {
                throw new Exception("Element type must be 'AO'");
            }

            LoadXML(doc);

            // Each read replaces the field with the object parsed from its element, so the points
            // built by DefaultAllPoints, and any options enabled on them, are discarded.
            // loadSingle therefore loads into a throwaway AO and copies values, keeping this AO's
            // own point objects.
            Util.ReadObjectSingleOrArray(root, "sourceType", typeof(EnumPoint), out returnValue);
            sourceType = (EnumPoint)returnValue;
            Util.ReadObjectSingleOrArray(root, "sourceDetail", typeof(EnumPoint[]), out returnValue);
            sourceDetail = (EnumPoint[])returnValue;
            Util.ReadObjectSingleOrArray(root, "signalType", typeof(EnumPoint), out returnValue);
            signalType = (EnumPoint)returnValue;
            Util.ReadObjectSingleOrArray(root, "minimumHeatOutput", typeof(FloatPoint), out returnValue);
            minimumHeatOutput = (FloatPoint)returnValue;
            Util.ReadObjectSingleOrArray(root, "maximumHeatOutput", typeof(FloatPoint), out returnValue);
            maximumHeatOutput = (FloatPoint)returnValue;
            Util.ReadObjectSingleOrArray(root, "minimumCoolOutput", typeof(FloatPoint), out returnValue);
            minimumCoolOutput = (FloatPoint)returnValue;
            Util.ReadObjectSingleOrArray(root, "maximumCoolOutput", typeof(FloatPoint), out returnValue);
            maximumCoolOutput = (FloatPoint)returnValue;
            Util.ReadObjectSingleOrArray(root, "alarmFor100", typeof(BoolArrayPoint), out returnValue);
            alarmFor100 = (BoolArrayPoint)returnValue;
            Util.ReadObjectSingleOrArray(root, "alarmFor0", typeof(BoolArrayPoint), out returnValue);
            alarmFor0 = (BoolArrayPoint)returnValue;
            Util.ReadObjectSingleOrArray(root, "inputNumber", typeof(EnumPoint), out returnValue);
            inputNumber = (EnumPoint)returnValue;
            Util.ReadObjectSingleOrArray(root, "minTransmitValue", typeof(FloatPoint), out returnValue);
            minTransmitValue = (FloatPoint)returnValue;
            Util.ReadObjectSingleOrArray(root, "maxTransmitValue", typeof(FloatPoint), out returnValue);
            maxTransmitValue = (FloatPoint)returnValue;
            Util.ReadObjectSingleOrArray(root, "fanspeed1", typeof(FloatPoint[]), out returnValue);
            fanspeed1 = (FloatPoint[])returnValue;
            Util.ReadObjectSingleOrArray(root, "fanspeed2", typeof(FloatPoint), out returnValue);
            fanspeed2 = (FloatPoint)returnValue;
            Util.ReadObjectSingleOrArray(root, "fanspeed3", typeof(FloatPoint[]), out returnValue);
            fanspeed3 = (FloatPoint[])returnValue;
            Util.ReadObjectSingleOrArray(root, "setbackOnAlarm", typeof(FloatPoint), out returnValue);
            setbackOnAlarm = (FloatPoint)returnValue;
            Util.ReadObjectSingleOrArray(root, "overrideModeEnable", typeof(BoolPoint), out returnValue);
            overrideModeEnable = (BoolPoint)returnValue;
            Util.ReadObjectSingleOrArray(root, "AOSetPoint", typeof(SetPoint), out returnValue);
            AOSetPoint = (SetPoint)returnValue;

            // A count changes only when its element is present; otherwise it keeps the value taken
            // from the builder at construction. Int32.Parse throws FormatException on text that is
            // not a whole number.
            if (root.Element("UICount") != null)
            {
                UICount = Int32.Parse(root.Element("UICount").Value);
            }
            if (root.Element("VICount") != null)
            {
                VICount = Int32.Parse(root.Element("VICount").Value);
            }
            if (root.Element("CLCount") != null)
            {
                CLCount = Int32.Parse(root.Element("CLCount").Value);
            }
            if (root.Element("ALCount") != null)
            {
                ALCount = Int32.Parse(root.Element("ALCount").Value);
            }

            // ExtraElements is cleared first because GetXDocument appends it, so the comparison
            // document holds only what this class writes. The result of GetExtraXElements is kept,
            // and GetXDocument writes it back on the next save.
            ExtraElements = null;
            ExtraElements = Util.GetExtraXElements(doc.Root, GetXDocument().Root);
        }

        /// <summary>
        /// Copies saved values into the existing points instead of replacing them. The document is
        /// parsed with meta always included, and each point value is passed to CopyValues with this
        /// AO's own point as the target. Counts are not taken here; only the load constructor
        /// copies them.
        /// </summary>
        public void loadSingle(XDocument doc, bool includeMeta)
        {
            if (doc == null)
            {
                throw new NullReferenceException("XDocument cannot be null.");
            }

            // Building the throwaway AO runs the int constructor, which sets
            // PointCollection.Hardware to whatever fromHardware returned.
            AO intermediate = new AO(this.Index, new HardwareBuilder().fromHardware(PointCollection.Hardware));
            intermediate.loadXML(doc, true);

            this.Name = intermediate.Name;
            this.Notes = intermediate.Notes;
            this.CopyValues(intermediate.sourceType, this.sourceType);
            this.CopyValues(intermediate.sourceDetail, this.sourceDetail);
            this.CopyValues(intermediate.signalType, this.signalType);
            this.CopyValues(intermediate.minimumHeatOutput, this.minimumHeatOutput);
            this.CopyValues(intermediate.maximumHeatOutput, this.maximumHeatOutput);
            this.CopyValues(intermediate.minimumCoolOutput, this.minimumCoolOutput);
            this.CopyValues(intermediate.maximumCoolOutput, this.maximumCoolOutput);
            this.CopyValues(intermediate.alarmFor100, this.alarmFor100);
            this.CopyValues(intermediate.alarmFor0, this.alarmFor0);
            this.CopyValues(intermediate.inputNumber, this.inputNumber);
            this.CopyValues(intermediate.minTransmitValue, this.minTransmitValue);
            this.CopyValues(intermediate.maxTransmitValue, this.maxTransmitValue);
            this.CopyValues(intermediate.fanspeed1, this.fanspeed1);
            this.CopyValues(intermediate.fanspeed2, this.fanspeed2);
            this.CopyValues(intermediate.fanspeed3, this.fanspeed3);
            this.CopyValues(intermediate.setbackOnAlarm, this.setbackOnAlarm);
            this.CopyValues(intermediate.overrideModeEnable, this.overrideModeEnable);
            this.CopyValues(intermediate.AOSetPoint, this.AOSetPoint);
            // With a manager, transmit limits are recomputed for the loaded source and input, and
            // the manager is told whether this AO is in use, as setSourceType does.
            if (uom != null)
            {
                rangeChange();
                if (sourceType.enumIndex != 0)
                {
                    uom.notifyActiveAO(Index);
                }
                else
                {
                    uom.notifyInactiveAO(Index);
                }
            }
        }

        /// <summary>
        /// Writes in the element names loadXML reads. The base part goes first through SaveXML,
        /// then each point, then the four counts, then any elements kept from the last load.
        /// </summary>
        public XDocument GetXDocument()
        {
            XDocument doc = new XDocument();
            // typeof(AO).Name yields "AO", the root name loadXML requires.
            XElement root = new XElement(typeof(AO).Name);
            SaveXML(root);
            Util.WriteObjectSingleOrArray(root, sourceType, "sourceType");
            Util.WriteObjectSingleOrArray(root, sourceDetail, "sourceDetail");
            Util.WriteObjectSingleOrArray(root, signalType, "signalType");
            Util.WriteObjectSingleOrArray(root, minimumHeatOutput, "minimumHeatOutput");
            Util.WriteObjectSingleOrArray(root, maximumHeatOutput, "maximumHeatOutput");
            Util.WriteObjectSingleOrArray(root, minimumCoolOutput, "minimumCoolOutput");
            Util.WriteObjectSingleOrArray(root, maximumCoolOutput, "maximumCoolOutput");
            Util.WriteObjectSingleOrArray(root, alarmFor100, "alarmFor100");
            Util.WriteObjectSingleOrArray(root, alarmFor0, "alarmFor0");
            Util.WriteObjectSingleOrArray(root, inputNumber, "inputNumber");
            Util.WriteObjectSingleOrArray(root, minTransmitValue, "minTransmitValue");
            Util.WriteObjectSingleOrArray(root, maxTransmitValue, "maxTransmitValue");
            Util.WriteObjectSingleOrArray(root, fanspeed1, "fanspeed1");
            Util.WriteObjectSingleOrArray(root, fanspeed2, "fanspeed2");
            Util.WriteObjectSingleOrArray(root, fanspeed3, "fanspeed3");
            Util.WriteObjectSingleOrArray(root, setbackOnAlarm, "setbackOnAlarm");
            Util.WriteObjectSingleOrArray(root, overrideModeEnable, "overrideModeEnable");
            Util.WriteObjectSingleOrArray(root, AOSetPoint, "AOSetPoint");
            Util.WriteObjectSingleOrArray(root, UICount, "UICount");
            Util.WriteObjectSingleOrArray(root, VICount, "VICount");
            Util.WriteObjectSingleOrArray(root, CLCount, "CLCount");
            Util.WriteObjectSingleOrArray(root, ALCount, "ALCount");
            // XContainer.Add ignores null, so nothing is appended when no extra elements were
            // kept.
            root.Add(ExtraElements);
            doc.Add(root);

            return doc;
        }
        

        /// <summary>
        /// The as cast turns any argument that is not an AO into null, which the typed overload
        /// rejects.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as AO);
        }

        /// <summary>
        /// Two AOs are equal when the base part, every point, the set point's inner point, the
        /// header and all four counts match. Checks run in declaration order, and the first
        /// difference returns false.
        /// </summary>
        public bool Equals(AO obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (!base.Equals(obj))
            {
                return false;
            }

            if (!this.sourceType.Equals(obj.sourceType))
            {
                return false;
            }

            // The array points are compared through Comparer.AreEqualUnordered rather than by the
            // point's own Equals.
            if (!MileMex.EasySet.Core.Data.Comparer.AreEqualUnordered<MileMex.EasySet.Core.Data.EnumPoint>(this.sourceDetail, obj.sourceDetail))
            {
                return false;
            }

            if (!this.signalType.Equals(obj.signalType))
            {
                return false;
            }

            if (!this.minimumHeatOutput.Equals(obj.minimumHeatOutput))
            {
                return false;
            }

            if (!this.maximumHeatOutput.Equals(obj.maximumHeatOutput))
            {
                return false;
            }

            if (!this.minimumCoolOutput.Equals(obj.minimumCoolOutput))
            {
                return false;
            }

            if (!this.maximumCoolOutput.Equals(obj.maximumCoolOutput))
            {
                return false;
            }

            if (!this.alarmFor100.Equals(obj.alarmFor100))
            {
                return false;
            }

            if (!this.alarmFor0.Equals(obj.alarmFor0))
            {
                return false;
            }

            if (!this.inputNumber.Equals(obj.inputNumber))
            {
                return false;
            }

            if (!this.minTransmitValue.Equals(obj.minTransmitValue))
            {
                return false;
            }

            if (!this.maxTransmitValue.Equals(obj.maxTransmitValue))
            {
                return false;
            }

            if (!MileMex.EasySet.Core.Data.Comparer.AreEqualUnordered<MileMex.EasySet.Core.Data.FloatPoint>(this.fanspeed1, obj.fanspeed1))
            {
                return false;
            }

            if (!this.fanspeed2.Equals(obj.fanspeed2))
            {
                return false;
            }

            if (!MileMex.EasySet.Core.Data.Comparer.AreEqualUnordered<MileMex.EasySet.Core.Data.FloatPoint>(this.fanspeed3, obj.fanspeed3))
            {
                return false;
            }

            if (!this.setbackOnAlarm.Equals(obj.setbackOnAlarm))
            {
                return false;
            }

            if (!this.overrideModeEnable.Equals(obj.overrideModeEnable))
            {
                return false;
            }

            // SetPoint compares only its parameter id, so the inner points are compared.
            if (!this.AOSetPoint.floatinternal.Equals(obj.AOSetPoint.floatinternal))
            {
                return false;
            }

            // The header is built from the index, so AOs built at different indexes differ here
            // even when all their settings match.
            if (!ParameterHeader.Equals(obj.ParameterHeader))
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

            if (!CLCount.Equals(obj.CLCount))
            {
                return false;
            }

            if (!ALCount.Equals(obj.ALCount))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Hashes only the header, which Equals also requires to match, so equal AOs hash alike.
        /// Point values are left out, so editing settings does not change the hash.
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
        /// Read-only view of state: 3209 by default and 3205 after setIsFans(true). The wizard's
        /// second alarm step sends the user to the fan speed steps when state is 3205.
        /// </summary>
        public int State
        {
            get
            {
                return state;
            }
        }
        private int state = 3209;
        internal void setIsFans(bool value)
        {
            if (value)
            {
                state = 3205;
            }
            else
            {
                state = 3209;
            }
        }

        /// <summary>
        /// Makes loop slot cl selectable as a source. It accepts 1 up to one below the option
        /// count, leaves 0 alone because it is valid from the start, and skips values already
        /// present, so repeated calls add no duplicates.
        /// </summary>
        internal void clOn(int cl)
        {
            if (!sourceType.validOptions.Contains(cl) && cl < sourceType.enumPoints.Length && cl > 0)
            {
                sourceType.validOptions.Add(cl);
            }
        }
        /// <summary>
        /// Withdraws slot cl. If it was the current source, the source falls back to
        /// sourceType.defaultValue by direct assignment, so setSourceType's label switching and
        /// manager notification do not run.
        /// </summary>
        internal void clOff(int cl)
        {
            if (sourceType.validOptions.Contains(cl) && cl > 0)
            {
                sourceType.validOptions.Remove(cl);
                if (sourceType.enumIndex == cl)
                {
                    sourceType.enumIndex = sourceType.defaultValue;
                }
            }
        }

        /// <summary>
        /// Position i of getActiveCL maps to slot i + 1, so {true, false, true} enables slots 1 and
        /// 3. Positions that are false are left as they are, and clOn drops slots past the option
        /// list.
        /// </summary>
        internal void loopAll()
        {
            bool[] active = uom.getActiveCL();
            for (int i = 0; i < active.Length; i++)
            {
                if (active[i])
                {
                    clOn(i + 1);
                }
            }
        }

        //IN
        internal void inputOn(int input)
        {
            // Same pattern as clOn, applied to inputNumber. Inputs 1 up to the option count minus
            // one are added once; 0 stays valid from defaultInputNumber.
            if (!inputNumber.validOptions.Contains(input) && input < inputNumber.enumPoints.Length && input > 0)
            {
                inputNumber.validOptions.Add(input);
            }

        }
        /// <summary>
        /// Removes the input from the selectable list. If it was selected, the selection resets to
        /// inputNumber.defaultValue without running rangeChange.
        /// </summary>
        internal void inputOff(int input)
        {
            if (inputNumber.validOptions.Contains(input) && input > 0)
            {
                inputNumber.validOptions.Remove(input);
                if (inputNumber.enumIndex == input)
                {
                    inputNumber.enumIndex = inputNumber.defaultValue;
                }
            }
        }

        /// <summary>
        /// Position i of the manager's getActiveUI array maps to input option i + 1. Positions
        /// beyond the option list are dropped by inputOn's length check.
        /// </summary>
        internal void inputAll()
        {
            bool[] active = uom.getActiveUI();
            for (int i = 0; i < active.Length; i++)
            {
                if (active[i])
                {
                    inputOn(i + 1);
                }
            }
        }

        /// <summary>
        /// Gives both transmit points the same bounds, with range[0] as ceiling and range[1] as
        /// floor. Source 7 asks for the range of the selected input, any other source for the loop
        /// range of its source index. The points store a 0 to 1 fraction, so new bounds rescale the
        /// reported value: stored 0.5 reads 77.5 with bounds 205 and -50, and 50 with 100 and 0.
        /// </summary>
        internal void rangeChange()
        {
            float[] range;

            if (sourceType.enumIndex == 7)
            {
                range = uom.getUIRange(inputNumber.enumIndex);

                maxTransmitValue.valueCeiling = range[0];
                maxTransmitValue.valueFloor = range[1];

                minTransmitValue.valueCeiling = range[0];
                minTransmitValue.valueFloor = range[1];
            }
            else
            {
                range = uom.getCLRange(sourceType.enumIndex);

                maxTransmitValue.valueCeiling = range[0];
                maxTransmitValue.valueFloor = range[1];

                minTransmitValue.valueCeiling = range[0];
                minTransmitValue.valueFloor = range[1];
            }
        }

        /// <summary>
        /// al is a zero-based alarm position below ALCount. Both alarm points receive it together,
        /// although only alarmFor0's list is checked; alOn and alOff are what keep the two lists in
        /// step.
        /// </summary>
        internal void alOn(int al)
        {
            if (!alarmFor0.validOptions.Contains(al) && al < alarmFor0.isOn.Length && al >= 0)
            {
                alarmFor0.validOptions.Add(al);
                alarmFor100.validOptions.Add(al);
            }

        }
        /// <summary>
        /// Withdraws alarm position al from both points and clears its flag in each, so the
        /// withdrawn position is left switched off in both.
        /// </summary>
        internal void alOff(int al)
        {
            if (alarmFor0.validOptions.Contains(al) && al >= 0)
            {
                alarmFor0.validOptions.Remove(al);
                if (alarmFor0.isOn[al])
                {
                    alarmFor0.isOn[al] = false;
                }
                alarmFor100.validOptions.Remove(al);
                if (alarmFor100.isOn[al])
                {
                    alarmFor100.isOn[al] = false;
                }
            }
        }

        

        //sourceType
        public EnumPoint getSourceType()
        {
            // Getters hand out the point's Clone() rather than the field. Changes go through the
            // set methods, which check option lists or bounds and return false on rejection.
            return (EnumPoint)sourceType.Clone();
        }

        internal void defaultSourceType()
        {
            // Nine options: 0, loop slots 1 to 4, and fixed sources 5 to 8. Example with CLCount
            // 2: options 1 and 2 get labels 2480 and 2481, and slots 3 and 4 get 2308. At first
            // only 0 and 5 to 8 are valid; loop slots are enabled through clOn or loopAll. CLCount
            // must not exceed 8, or the loop overruns the array.
            int numberOfOptions = 9;
            Data.Option[] options = new Data.Option[numberOfOptions];
            List<int> validOptions = new List<int>();

            options[0] = new Data.Option() { value = 0, langIndex = 3012 };
            validOptions.Add(0);
            for (int i = 1; i <= CLCount; i++)
            {
                options[i] = new Data.Option() { value = i, langIndex = 2479+i };
            }
            for (int i = CLCount + 1; i <= LOOPSLOTS; i++)
			{
                options[i] = new Data.Option() { value = i, langIndex = 2308 };
            }
            // Fixed sources 5 to 8 get labels 3014 to 3017: source 5 maps to 3014 + 0 and source 8
            // to 3014 + 3.
            for (int i = LOOPSLOTS + 1; i < numberOfOptions; i++)
            {
                options[i] = new Data.Option() { value = i, langIndex = 3014 + (i - (LOOPSLOTS + 1)) };
                validOptions.Add(i);
            }

            sourceType = new EnumPoint(
            0,
            0,
            options,
            validOptions,
            ParameterHeader + "00",
            3010,
            3011);
        }

        /// <summary>
        /// Accepts only a value in sourceType.validOptions; anything else returns false and changes
        /// nothing. On success it chooses which labels the transmit and fan speed points show, then
        /// reports the output active (nonzero) or inactive (0) to the manager if one is set.
        /// Transmit bounds are not recomputed here; rangeChange runs from setSourceDetail,
        /// setInputNumber and loadSingle.
        /// </summary>
        public bool setSourceType(int value)
        {
            if (sourceType.validOptions.Contains(value))
            {
                sourceType.enumIndex = value;
                // Source 7, or a loop slot whose loop detail is 5, uses the transmit points, and
                // label 4223 goes on element [0] of each fan speed pair. ConnectionWrite applies
                // the same test. The detail tested is the one current at this call;
                // setSourceDetail does not touch these labels.
                if (value == 7 || (value > 0 && value <= LOOPSLOTS && sourceDetail[0].enumIndex == 5))
                {
                    minTransmitValue.LangIndex = 3083;
                    minTransmitValue.HelpIndex = 3084;
                    maxTransmitValue.LangIndex = 3085;
                    maxTransmitValue.HelpIndex = 3086;
                    fanspeed1[0].LangIndex = 4223;
                    fanspeed1[0].HelpIndex = 4223;
                    fanspeed3[0].LangIndex = 4223;
                    fanspeed3[0].HelpIndex = 4223;
                }
                else
                {
                    minTransmitValue.LangIndex = 4223;
                    minTransmitValue.HelpIndex = 4223;
                    maxTransmitValue.LangIndex = 4223;
                    maxTransmitValue.HelpIndex = 4223;
                    fanspeed1[0].LangIndex = 3087;
                    fanspeed1[0].HelpIndex = 3088;
                    fanspeed3[0].LangIndex = 3093;
                    fanspeed3[0].HelpIndex = 3094;
                }
                if (uom != null)
                {
                    if (value != 0)
                    {
                        uom.notifyActiveAO(Index);
                    }
                    else
                    {
                        uom.notifyInactiveAO(Index);
                    }
                }
                return true;
            }
            return false;
        }

        //sourceDetail
        public EnumPoint getSourceDetail()
        {
            // Loop slots 1 to 4 give [0], source 5 gives [1], 6 gives [2] and 8 gives [3], while 0
            // and 7 fall through to [4]. Example: source 3 returns the loop detail, and source 7
            // the single-option constant point.
            if (sourceType.enumIndex <= LOOPSLOTS && sourceType.enumIndex > 0)
            {
                return (EnumPoint)sourceDetail[0].Clone();
            }
            if (sourceType.enumIndex == 5)
            {
                return (EnumPoint)sourceDetail[1].Clone();
            }
            if (sourceType.enumIndex == 6)
            {
                return (EnumPoint)sourceDetail[2].Clone();
            }
            if (sourceType.enumIndex == 8)
            {
                return (EnumPoint)sourceDetail[3].Clone();
            }
            return (EnumPoint)sourceDetail[4].Clone();
        }

        /// <summary>
        /// Builds the five detail alternatives in the order getSourceDetail indexes them. All share
        /// suffix "01", so a device read or write of parameter 1 concerns whichever alternative the
        /// current source selects.
        /// </summary>
        internal void defaultSourceDetail()
        {
            //CL detail
            Data.Option[] CLoptions = new Data.Option[]    
            {
                new Data.Option(){value=0, langIndex = 3030},
                new Data.Option(){value=1, langIndex = 3031},
                new Data.Option(){value=2, langIndex = 3032},
                new Data.Option(){value=3, langIndex = 3033},
                new Data.Option(){value=4, langIndex = 3034},
                new Data.Option(){value=5, langIndex = 3035},
                new Data.Option(){value=6, langIndex = 3036},
                new Data.Option(){value=7, langIndex = 3037},
                new Data.Option(){value=8, langIndex = 3038},
            };

            List<Int32> CLvalidOptions = new List<Int32> { 0, 1, 2, 3, 4, 5, 6, 7, 8 };

            // On firmware below 1.5, loop details 6 to 8 take their labels from NOT_ALLOWED_INDEX
            // but stay in the valid list, so setSourceDetail still accepts them.
            if (!FirmwareVersionAtLeast(1, 5))
            {
                CLoptions[6].langIndex = NOT_ALLOWED_INDEX[6];
                CLoptions[7].langIndex = NOT_ALLOWED_INDEX[7];
                CLoptions[8].langIndex = NOT_ALLOWED_INDEX[8];
            }

            EnumPoint CL = new EnumPoint(
            0,
            0,
            CLoptions,
            CLvalidOptions,
            ParameterHeader + "01",
            3020,
            3021);

            //INDetail Options

            Data.Option[] INoptions = new Data.Option[]    
            { 
                new Data.Option(){value=0, langIndex = 3040},
                new Data.Option(){value=1, langIndex = 3041},
                new Data.Option(){value=2, langIndex = 3042},
            };

            List<Int32> INvalidOptions = new List<Int32> { 0, 1, 2 };

            EnumPoint IN = new EnumPoint(
            0,
            0,
            INoptions,
            INvalidOptions,
            ParameterHeader + "01",
            3022,
            3023);

            Data.Option[] heatOptions = new Data.Option[]
            {
                new Data.Option(){value = 0, langIndex = 3045},
                new Data.Option(){value = 1, langIndex = 3046},
                new Data.Option(){value = 2, langIndex = 3739},
                new Data.Option(){value = 3, langIndex = 3740},
            };

            // Heating details 2 and 3 are in the option array for every firmware, but become
            // selectable only from 1.7 on.
            List<Int32> heatValidOptions = new List<Int32> { 0, 1 };

            if (FirmwareVersionAtLeast(1, 7)){
                heatValidOptions.Add(2);
                heatValidOptions.Add(3);
            }

            EnumPoint heating = new EnumPoint(
            0,
            0,
            heatOptions,
            heatValidOptions,
            ParameterHeader + "01",
            3024,
            3025);

            Data.Option[] coolOptions = new Data.Option[]    
            { 
                new Data.Option(){value=0, langIndex = 3050},
                new Data.Option(){value=1, langIndex = 3051},
                new Data.Option(){value=2, langIndex = 3052},
                new Data.Option(){value=3, langIndex = 3053},
                new Data.Option(){value=4, langIndex = 3054},
                new Data.Option(){value=5, langIndex = 3055},               
            };

            List<Int32> coolValidOptions = new List<Int32> { 0, 1, 2, 3, 4, 5 };

            EnumPoint cooling = new EnumPoint(
            0,
            0,
            coolOptions,
            coolValidOptions,
            ParameterHeader + "01",
            3026,
            3027);

            //constOptions

            Data.Option[] constOptions = new Data.Option[]    
            { 
                new Data.Option(){value=0, langIndex = 3057},
            };

            List<Int32> constValidOptions = new List<Int32> { 0 };

            EnumPoint constant = new EnumPoint(
            0,
            0,
            constOptions,
            constValidOptions,
            ParameterHeader + "01",
            3028,
            3029);

            sourceDetail = new EnumPoint[] { CL, IN, heating, cooling, constant };
        }

        /// <summary>
        /// Writes the detail point that getSourceDetail would return. The test enumIndex &lt; 5
        /// &amp;&amp; &gt; 0 matches loop slots 1 to LOOPSLOTS while LOOPSLOTS is 4. A value
        /// outside that point's valid list returns false and leaves it unchanged.
        /// </summary>
        public bool setSourceDetail(int value)
        {
            if (sourceType.enumIndex < 5 && sourceType.enumIndex > 0)
            {
                if (sourceDetail[0].validOptions.Contains(value))
                {
                    sourceDetail[0].enumIndex = value;
                    // Loop detail 5 is the case where the transmit values apply, so with a manager
                    // present their bounds are refreshed from the current loop's range.
                    if (value == 5 && uom!=null)
                    {
                        rangeChange();
                    }
                    return true;
                }
                return false;
            }
            else if (sourceType.enumIndex == 5)
            {
                if (sourceDetail[1].validOptions.Contains(value))
                {
                    sourceDetail[1].enumIndex = value;
                    return true;
                }
                return false;
            }
            else if (sourceType.enumIndex == 6)
            {
                if (sourceDetail[2].validOptions.Contains(value))
                {
                    sourceDetail[2].enumIndex = value;
                    return true;
                }
                return false;
            }
            else if (sourceType.enumIndex == 8)
            {
                if (sourceDetail[3].validOptions.Contains(value))
                {
                    sourceDetail[3].enumIndex = value;
                    return true;
                }
                return false;
            }
            // Sources 0 and 7 use the single-option constant detail, so any value is accepted here
            // without a write.
            return true;
        }

        //signalType
        public EnumPoint getSignalType()
        {
            return (EnumPoint)signalType.Clone();
        }

        /// <summary>
        /// Two options, 0 and 1, under suffix "02". On the wire this point travels as a bool:
        /// findType writes enumIndex == 1, and ConnectionRead turns the bool back into 1 or 0.
        /// </summary>
        internal void defaultSignalType()
        {
            Data.Option[] options = new Data.Option[]    
            { 
                new Data.Option(){value=0, langIndex = 3061},
                new Data.Option(){value=1, langIndex = 3062},
            };

            List<Int32> validOptions = new List<Int32> { 0, 1 };

            signalType = new EnumPoint(
            0,
            0,
            options,
            validOptions,
            ParameterHeader + "02",
            3059,
            3060);
        }

        public bool setSignalType(int value)
        {
            if (signalType.validOptions.Contains(value))
            {
                signalType.enumIndex = value;
                return true;
            }
            return false;
        }

        //minimumHeatOutput
        public FloatPoint getMinimumHeatOutput()
        {
            return (FloatPoint)minimumHeatOutput.Clone();
        }

        /// <summary>
        /// The four output limits each get their own suffix, "03" to "06". Their set methods check
        /// the point's own floor and ceiling.
        /// </summary>
        internal void defaultMinimumHeatOutput()
        {
            minimumHeatOutput = new FloatPoint(0, 0, 100, 0, 111, ParameterHeader + "03", 3064, 3065);
        }

        /// <summary>
        /// Bounds are checked inclusively before rounding, then the value is stored rounded to one
        /// decimal. So 42.36 is stored as 42.4, while 100.04 is rejected even though it would round
        /// to 100.0. The other float setters follow this pattern, except the two transmit values.
        /// </summary>
        public bool setMinimumHeatOutput(float value)
        {
            if (value >= minimumHeatOutput.valueFloor && value <= minimumHeatOutput.valueCeiling)
            {
                minimumHeatOutput.value = (float)Math.Round(value, 1);
                return true;
            }
            return false;
        }

        //maximumHeatOutput
        public FloatPoint getMaximumHeatOutput()
        {
            return (FloatPoint)maximumHeatOutput.Clone();
        }

        internal void defaultMaximumHeatOutput()
        {
            maximumHeatOutput = new FloatPoint(100, 100, 100, 0, 111, ParameterHeader + "04", 3066, 3067);
        }

        public bool setMaximumHeatOutput(float value)
        {
            if (value >= maximumHeatOutput.valueFloor && value <= maximumHeatOutput.valueCeiling)
            {
                maximumHeatOutput.value = (float)Math.Round(value, 1);
                return true;
            }
            return false;
        }

        //minimumCoolOutput
        public FloatPoint getMinimumCoolOutput()
        {
            return (FloatPoint)minimumCoolOutput.Clone();
        }

        internal void defaultMinimumCoolOutput()
        {
            minimumCoolOutput = new FloatPoint(0, 0, 100, 0, 111, ParameterHeader + "05", 3068, 3069);
        }

        public bool setMinimumCoolOutput(float value)
        {
            if (value >= minimumCoolOutput.valueFloor && value <= minimumCoolOutput.valueCeiling)
            {
                minimumCoolOutput.value = (float)Math.Round(value, 1);
                return true;
            }
            return false;
        }

        //maximumCoolOutput
        public FloatPoint getMaximumCoolOutput()
        {
            return (FloatPoint)maximumCoolOutput.Clone();
        }

        internal void defaultMaximumCoolOutput()
        {
            maximumCoolOutput = new FloatPoint(100, 100, 100, 0, 111, ParameterHeader + "06", 3070, 3071);
        }

        public bool setMaximumCoolOutput(float value)
        {
            if (value >= maximumCoolOutput.valueFloor && value <= maximumCoolOutput.valueCeiling)
            {
                maximumCoolOutput.value = (float)Math.Round(value, 1);
                return true;
            }
            return false;
        }

        //alarmFor100
        public BoolArrayPoint getAlarmFor100()
        {
            return (BoolArrayPoint)alarmFor100.Clone();
        }

        /// <summary>
        /// One flag per alarm, ALCount long, all off and all selectable at first. Alarm i is
        /// labelled 4380 + i, so with ALCount 3 the labels are 4380 to 4382 and the valid positions
        /// 0 to 2. alOff later narrows the valid list.
        /// </summary>
        internal void defaultAlarmFor100()
        {
            int length = ALCount;

            bool[] states = new bool[length];
            bool[] defaults = new bool[length];
            int[] langs = new int[length];
            List<int> validOptions = new List<int>();

            for (int i = 0; i < length; i++)
            {
                states[i] = false;
                defaults[i] = false;
                langs[i] = 4380 + i;
                validOptions.Add(i);
            }

            alarmFor100 = new BoolArrayPoint(
            states,
            defaults,
            langs,
            validOptions,
            ParameterHeader + "07",
            3073,
            3074);
        }

        /// <summary>
        /// Requires exactly ALCount entries. A true flag at a position missing from validOptions
        /// rejects the whole array, while false flags are accepted anywhere. On success the
        /// caller's array itself is stored, so later changes the caller makes to that array reach
        /// this point.
        /// </summary>
        public bool setAlarmFor100(bool[] value)
        {
            if (value.Length == alarmFor100.isOn.Length)
            {
                Boolean safe = true;
                for (int i = 0; safe && i < alarmFor100.isOn.Length; i++)
                {
                    if (value[i] && !alarmFor100.validOptions.Contains(i))
                    {
                        safe = false;
                    }
                }
                if (safe)
                {
                    alarmFor100.isOn = value;
                    return true;
                }
                return false;
            }
            return false;
        }

        //alarmFor0
        public BoolArrayPoint getAlarmFor0()
        {
            return (BoolArrayPoint)alarmFor0.Clone();
        }

        /// <summary>
        /// Same layout as alarmFor100, under suffix "08". alOn and alOff change both valid lists
        /// together.
        /// </summary>
        internal void defaultAlarmFor0()
        {
            int length = ALCount;

            bool[] states = new bool[length];
            bool[] defaults = new bool[length];
            int[] langs = new int[length];
            List<int> validOptions = new List<int>();

            for (int i = 0; i < length; i++)
            {
                states[i] = false;
                defaults[i] = false;
                langs[i] = 4380 + i;
                validOptions.Add(i);
            }

            alarmFor0 = new BoolArrayPoint(
            states,
            defaults,
            langs,
            validOptions,
            ParameterHeader + "08",
            3075,
            3076);
        }

        public bool setAlarmFor0(bool[] value)
        {
            if (value.Length == alarmFor0.isOn.Length)
            {
                Boolean safe = true;
                for (int i = 0; safe && i < alarmFor0.isOn.Length; i++)
                {
                    if (value[i] && !alarmFor0.validOptions.Contains(i))
                    {
                        safe = false;
                    }
                }
                if (safe)
                {
                    alarmFor0.isOn = value;
                    return true;
                }
                return false;
            }
            return false;
        }

        //inputNumber
        public EnumPoint getInputNumber()
        {
            return (EnumPoint)inputNumber.Clone();
        }

        /// <summary>
        /// Option 0 comes first, then physical inputs 1 to UICount labelled 2069 + i, then virtual
        /// inputs labelled 2084 + i. With UICount 4 and VICount 2 there are seven options: 1 to 4
        /// get 2070 to 2073, and 5 and 6 get 2089 and 2090.
        /// </summary>
        internal void defaultInputNumber()
        {
            int numberOfOptions = 1 + VICount + UICount;

            Data.Option[] options = new Data.Option[numberOfOptions];

            options[0] = new Data.Option() { value = 0, langIndex = 3081 };

            for (int i = 1; i <= UICount; i++)
            {
                options[i] = new Data.Option() { value = i, langIndex = 2069+i };
            }

            for (int i = UICount + 1; i < numberOfOptions; i++)
            {
                options[i] = new Data.Option() { value = i, langIndex = 2084 + i };
            }

            // Only option 0 is selectable at first; inputOn or inputAll adds the inputs the
            // manager reports active.
            List<Int32> validOptions = new List<Int32> { 0 };

            inputNumber = new EnumPoint(
            0,
            0,
            options,
            validOptions,
            ParameterHeader + "09",
            3079,
            3080);
        }

        /// <summary>
        /// With a manager present, a new input refreshes the transmit bounds. rangeChange reads the
        /// input only when the source is 7.
        /// </summary>
        public bool setInputNumber(int value)
        {
            if (inputNumber.validOptions.Contains(value))
            {
                inputNumber.enumIndex = value;
                if (uom != null)
                {
                    rangeChange();
                }
                return true;
            }
            return false;
        }
        //minTransmitValue
        public FloatPoint getMinTransmitValue()
        {
            // Reports the stored fraction in engineering units: value times (ceiling - floor) plus
            // floor, rounded to one decimal, with the default converted the same way. Example:
            // stored 0.25 with ceiling 205 and floor -50 gives 0.25 * 255 - 50 = 13.75, reported
            // as 13.8.
            FloatPoint ret = (FloatPoint)minTransmitValue.Clone();

            // A zero-width range reports its single bound directly and skips the scaling; in this
            // branch the default is left unconverted.
            if (ret.valueCeiling == ret.valueFloor)
            {
                ret.value = ret.valueCeiling;
                return ret;
            }

            ret.value = (float)Math.Round(ret.value * (ret.valueCeiling - ret.valueFloor) + ret.valueFloor, 1);
            ret.defaultValue = (float)Math.Round(ret.defaultValue * (ret.valueCeiling - ret.valueFloor) + ret.valueFloor, 1);

            // A result past either bound is pulled back to that bound, and the default is set to
            // the same bound.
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

        internal void defaultMinTransmitValue()
        {
            // The stored value is a fraction of the span between valueFloor and valueCeiling, in
            // the form setMinTransmitValue writes it. rangeChange overwrites these bounds once a
            // manager is present.
            minTransmitValue = new FloatPoint(0, 0, 205, -50, 116, ParameterHeader + "10", 3083, 3084);
        }

        /// <summary>
        /// Checks the engineering value against the current bounds, then stores its position in the
        /// range without rounding. Example: 77.5 with floor -50 and ceiling 205 stores (77.5 + 50)
        /// / 255 = 0.5.
        /// </summary>
        public bool setMinTransmitValue(float value)
        {
            if (value <= minTransmitValue.valueCeiling && value >= minTransmitValue.valueFloor)
            {
                minTransmitValue.value = (value - minTransmitValue.valueFloor) / (minTransmitValue.valueCeiling - minTransmitValue.valueFloor);
                return true;
            }
            return false;
        }

        //maxTransmitValue
        public FloatPoint getMaxTransmitValue()
        {
            // Same conversion and clamping as getMinTransmitValue, applied to the upper transmit
            // point.
            FloatPoint ret = (FloatPoint)maxTransmitValue.Clone();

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

        internal void defaultMaxTransmitValue()
        {
            maxTransmitValue = new FloatPoint(1, 1, 205, -50, 116, ParameterHeader + "11", 3085, 3086);
        }

        /// <summary>
        /// Same fraction encoding as setMinTransmitValue, computed against this point's own bounds.
        /// </summary>
        public bool setMaxTransmitValue(float value)
        {
            if (value <= maxTransmitValue.valueCeiling && value >= maxTransmitValue.valueFloor)
            {
                maxTransmitValue.value = (value - maxTransmitValue.valueFloor) / (maxTransmitValue.valueCeiling - maxTransmitValue.valueFloor);
                return true;
            }
            return false;
        }

        //FanSpeed 1
        public FloatPoint getFanspeed1()
        {

            // Chooses element [1] when the source is a loop slot or source 8 and the loop detail
            // sourceDetail[0] is below 3, and element [0] otherwise. Example: source 2 with loop
            // detail 1 gives [1]; source 6, or source 2 with loop detail 5, gives [0]. The loop
            // detail is read even when the source is 8.
            if (((sourceType.enumIndex <= LOOPSLOTS && sourceType.enumIndex > 0) || sourceType.enumIndex == 8) && sourceDetail[0].enumIndex < 3)
            {
                return (FloatPoint)fanspeed1[1].Clone();
            }

            return (FloatPoint)fanspeed1[0].Clone();
        }

        /// <summary>
        /// Both elements share suffix "12" and differ only in their labels, so the device sees one
        /// parameter whichever element is active.
        /// </summary>
        internal void defaultFanspeed1()
        {
            fanspeed1 = new FloatPoint[2];
            fanspeed1[0] = new FloatPoint(0, 0, 100, 0, 111, ParameterHeader + "12", 3087, 3088);
            fanspeed1[1] = new FloatPoint(0, 0, 100, 0, 111, ParameterHeader + "12", 3089, 3090);
        }

        /// <summary>
        /// Writes whichever element getFanspeed1 would return, checks that element's own bounds,
        /// and rounds to one decimal.
        /// </summary>
        public bool setFanspeed1(float value)
        {
            if (((sourceType.enumIndex <= LOOPSLOTS && sourceType.enumIndex > 0) || sourceType.enumIndex == 8) && sourceDetail[0].enumIndex < 3)
            {
                if (value <= fanspeed1[1].valueCeiling && value >= fanspeed1[1].valueFloor)
                {
                    fanspeed1[1].value = (float)Math.Round(value, 1);
                    return true;
                }
                return false;
            }
            if (value <= fanspeed1[0].valueCeiling && value >= fanspeed1[0].valueFloor)
            {
                fanspeed1[0].value = (float)Math.Round(value, 1);
                return true;
            }
            return false;
        }

        //FanSpeed 2
        public FloatPoint getFanspeed2()
        {
            return (FloatPoint)fanspeed2.Clone();
        }

        internal void defaultFanspeed2()
        {
            // Single point under suffix "13"; unlike fan speeds 1 and 3, it does not depend on the
            // source.
            fanspeed2 = new FloatPoint(50, 50, 100, 0, 111, ParameterHeader + "13", 3091, 3092);
        }

        public bool setFanspeed2(float value)
        {
            if (value >= fanspeed2.valueFloor && value <= fanspeed2.valueCeiling)
            {
                fanspeed2.value = (float)Math.Round(value, 1);
                return true;
            }
            return false;
        }

        //FanSpeed 3
        public FloatPoint getFanspeed3()
        {
            // Same element choice as getFanspeed1.
            if (((sourceType.enumIndex <= LOOPSLOTS && sourceType.enumIndex > 0) || sourceType.enumIndex == 8) && sourceDetail[0].enumIndex < 3)
            {
                return (FloatPoint)fanspeed3[1].Clone();
            }

            return (FloatPoint)fanspeed3[0].Clone();
        }

        internal void defaultFanspeed3()
        {
            fanspeed3 = new FloatPoint[2];
            // Both elements share suffix "14", like the fanspeed1 pair.
            fanspeed3[0] = new FloatPoint(78.5f, 78.5f, 100, 0, 111, ParameterHeader + "14", 3093, 3094);
            fanspeed3[1] = new FloatPoint(78.5f, 78.5f, 100, 0, 111, ParameterHeader + "14", 3095, 3096);
        }

        public bool setFanspeed3(float value)
        {
            if (((sourceType.enumIndex <= LOOPSLOTS && sourceType.enumIndex > 0) || sourceType.enumIndex == 8) && sourceDetail[0].enumIndex < 3)
            {
                if (value <= fanspeed3[1].valueCeiling && value >= fanspeed3[1].valueFloor)
                {
                    fanspeed3[1].value = (float)Math.Round(value, 1);
                    return true;
                }
                return false;
            }
            if (value <= fanspeed3[0].valueCeiling && value >= fanspeed3[0].valueFloor)
            {
                fanspeed3[0].value = (float)Math.Round(value, 1);
                return true;
            }
            return false;
        }

        //SetBackOnAlarm
        public FloatPoint getSetbackOnAlarm()
        {
            return (FloatPoint)setbackOnAlarm.Clone();
        }

        /// <summary>
        /// Suffix "15". The wizard reaches this step only when some alarm position is on in both
        /// alarm arrays.
        /// </summary>
        internal void defaultSetbackOnAlarm()
        {
            setbackOnAlarm = new FloatPoint(50, 50, 100, 0, 111, ParameterHeader + "15", 3097, 3098);
        }

        public bool setSetbackOnAlarm(float value)
        {
            if (value >= setbackOnAlarm.valueFloor && value <= setbackOnAlarm.valueCeiling)
            {
                setbackOnAlarm.value = (float)Math.Round(value, 1);
                return true;
            }
            return false;
        }

        //OverrideModeEnable
        public BoolPoint getOverrideModeEnable()
        {
            return (BoolPoint)overrideModeEnable.Clone();
        }

        /// <summary>
        /// Suffix "16". Below firmware 1.7 its label and help are both set to 3028, and
        /// ConnectionWrite folds this flag into the parameter 2 record only from 1.7 on.
        /// </summary>
        internal void defaultOverrideModeEnable()
        {

            overrideModeEnable = new BoolPoint(false, false, ParameterHeader + "16", 3115, 3116);

            if (!FirmwareVersionAtLeast(1, 7))
            {
                overrideModeEnable.LangIndex = 3028;
                overrideModeEnable.HelpIndex = 3028;
            }
        }

        /// <summary>
        /// Every bool is accepted, so this always returns true.
        /// </summary>
        public bool setOverrideModeEnable(bool value)
        {
            overrideModeEnable.isOn = value;
            return true;
        }

        //AOSetPoint
        public FloatPoint getAOSetPoint()
        {
            return (FloatPoint)AOSetPoint.floatinternal.Clone();
        }

        internal void defaultAOSetPoint()
        {
            // The inner point's id ends in "SP" rather than a number. It is the last entry of
            // AdvancedSteps and is absent from wizardSteps.
            AOSetPoint = new SetPoint(new FloatPoint(50, 50, 100, 0, 0, ParameterHeader + "SP", 760, 761), "030");
        }

        /// <summary>
        /// Checks and rounds against the inner point only.
        /// </summary>
        public bool setAOSetPoint(float value)
        {
            if (value <= AOSetPoint.floatinternal.valueCeiling && value >= AOSetPoint.floatinternal.valueFloor)
            {
                AOSetPoint.floatinternal.value = (float)Math.Round(value, 1);
                return true;
            }
            return false;
        }


        /// <summary>
        /// The cast throws InvalidCastException for any Manager that is not a UOManager. Storing
        /// the manager enables no options; UpdateOptionAvailability does that.
        /// </summary>
        internal override void setManager(Manager manager)
        {
            uom = (UOManager)manager;
        }

        /// <summary>
        /// Applies device records to the points through AdvancedSteps. data[0] is passed to
        /// parameterRead with each following record, byte 2 of a record is its parameter number,
        /// and record i + 1 pairs with advanced step i. Records run in array order, so source type
        /// (step 0) is set before source detail (step 1), whose setter depends on the source. A
        /// failed Set makes the result false but the loop goes on.
        /// </summary>
        public override bool ConnectionRead(byte[][] data)
        {
            // if data is null quit here
            if (data == null )
            {
                return false;
            }

            Object temp;
            Point p;
            int param;

            bool goodReturn = true;
            for (int i = 0; i < data.Length - 1; i++)
            {
                temp = PointCollection.parameterRead(data[i + 1], data[0]);
                param = (int)data[i + 1][2];
                p = Wizard.AdvancedSteps[i].Get();

                // A record is applied only when its parameter number equals the step's suffix,
                // read after the three-character header; for header "1A " the id "1A 07" gives 7.
                // Records that do not match are skipped and leave the result unchanged.
                if (param == Convert.ToInt16(p.Parameter.Substring(3)))
                {
                    // Parameter 2 is the signal type. It arrives as a bool and is stored as option
                    // 1 or 0, and its Set result is not checked.
                    if (param == 2)
                    {
                        // if we are just getting a bool point back for IO readback
                        if ((bool)temp)
                        {
                            Wizard.AdvancedSteps[i].Set(1);
                        }
                        else
                        {
                            Wizard.AdvancedSteps[i].Set(0);
                        }
                    }
                    else if (p.GetType().Equals(typeof(EnumPoint)) &&
                        temp.GetType().Equals(typeof(Int32))) 
                    {
                        bool success = Wizard.AdvancedSteps[i].Set((Int32)temp);
                        if (!success)
                        {
                            goodReturn = success;
                        }
                    }
                    else if (p.GetType().Equals(typeof(IntPoint)) &&
                        temp.GetType().Equals(typeof(Int32)))
                    {
                        bool success = Wizard.AdvancedSteps[i].Set((Int32)temp);
                        if (!success)
                        {
                            goodReturn = success;
                        }
                    }
                    else if ((p.GetType().Equals(typeof(FloatPoint))) &&
                        (temp.GetType().Equals(typeof(float)) || temp.GetType().Equals(typeof(Int32))))
                    {
                        // A whole number read for a float point is widened to float before Set.
                        float value;
                        if (temp.GetType().Equals(typeof(Int32)))
                        {
                            value = Convert.ToSingle((Int32)temp);
                        }
                        else
                        {
                            value = (float)temp;
                        }
                        bool success = Wizard.AdvancedSteps[i].Set(value);
                        if (!success)
                        {
                            goodReturn = success;
                        }
                    }
                    else if (p.GetType().Equals(typeof(BoolPoint)) &&
                        temp.GetType().Equals(typeof(bool)))
                    {
                        bool success = Wizard.AdvancedSteps[i].Set((bool)temp);
                        if (!success)
                        {
                            goodReturn = success;
                        }
                    }
                    else if (p.GetType().Equals(typeof(BoolArrayPoint)) &&
                        temp.GetType().Equals(typeof(bool[])))
                    {
                        bool success = Wizard.AdvancedSteps[i].Set((bool[])temp);
                        if (!success)
                        {
                            goodReturn = success;
                        }
                    }
                }
            }

            // A value whose type matches no branch above is ignored. A null array returns false;
            // an array of length 0 or 1 returns true.
            return goodReturn;
        }

        /// <summary>
        /// Builds five-byte records, each beginning with this AO's index and a parameter number,
        /// then format and value bytes taken from findType. Several points can share one record by
        /// OR-ing the second byte of their findType results. The returned array has formats.Length
        /// - 1 slots, filled at the positions assigned below.
        /// </summary>
        public override Byte[][] ConnectionWrite(Byte[] ui, Int32[] formats)
        {
            Byte[] joined = new Byte[3];
            Byte[][] returnValue = new Byte[formats.Length - 1][];

            // Record 0 carries parameter 0 with formats[0] as its format byte; its value byte is
            // source type OR source detail.
            returnValue[0] = new Byte[5];
            returnValue[0][0] = (Byte)this.Index;
            returnValue[0][1] = 0;
            returnValue[0][2] = (Byte)formats[0];
            returnValue[0][4] = 0;
            returnValue[0][3] = (Byte)(this.findType(0, formats, ui)[1] | (this.findType(1, formats, ui)[1]));

            // Record 1 carries parameter 2. Byte 3 combines the signal type bool and the input
            // number and, from firmware 1.7, the override flag as well.
            returnValue[1] = new Byte[5];
            returnValue[1][0] = (Byte)this.Index;
            returnValue[1][1] = 2;
            returnValue[1][2] = (Byte)formats[2];
            returnValue[1][4] = 0;
            returnValue[1][3] = (Byte)((this.findType(2, formats, ui)[1]) | (this.findType(9, formats, ui)[1]));
            if (FirmwareVersionAtLeast(1, 7)){
                returnValue[1][3] = (Byte)((returnValue[1][3])|(this.findType(16, formats, ui)[1]));
            }

            // Records 3 to 8 carry the heat and cool limits and the two alarm arrays. The whole
            // findType result is copied from byte 2 onward, so it must be at most three bytes long
            // to fit.
            for (int i = 3; i < 9; i++)
            {
                returnValue[i] = new Byte[5];
                returnValue[i][0] = (Byte)this.Index;
                returnValue[i][1] = (Byte)i;
                if (i != 9){
                    joined = this.findType(i, formats,ui);
                }
                else{
                    joined = null;
                }
				
                if (joined != null)
                {
                    for (int j = 0; j < joined.Length; j++)
                    {
                        returnValue[i][j + 2] = joined[j];
                    }
                }
                else
                {
                    returnValue[i] = null;
                }
            }

            // Records 10 and 11 are shared by the transmit values and fan speeds 1 and 3, and byte
            // 1 says 10 and 11 in both cases. With source 7, or a loop slot with loop detail 5,
            // they carry parameters 10 and 11 with their formats; otherwise they carry the values
            // and formats of parameters 12 and 14.
            returnValue[10] = new Byte[5];
            returnValue[10][0] = (Byte)this.Index;
            returnValue[10][1] = 10;
            returnValue[10][4] = 0;
            returnValue[11] = new Byte[5];
            returnValue[11][0] = (Byte)this.Index;
            returnValue[11][1] = 11;
            returnValue[11][4] = 0;
            if (sourceType.enumIndex == 7 || ((sourceType.enumIndex > 0 && sourceType.enumIndex <= LOOPSLOTS) && sourceDetail[0].enumIndex == 5))
            {
                returnValue[10][2] = (Byte)formats[10];
                returnValue[10][3] = this.findType(10, formats, ui)[1];
                returnValue[11][2] = (Byte)formats[11];
                returnValue[11][3] = this.findType(11, formats, ui)[1];
            }
            else
            {
                returnValue[10][2] = (Byte)formats[12];
                returnValue[10][3] = this.findType(12, formats, ui)[1];
                returnValue[11][2] = (Byte)formats[14];
                returnValue[11][3] = this.findType(14, formats, ui)[1];
            }

            // Record 13 carries fan speed 2, parameter 13.
            returnValue[13] = new Byte[5];
            returnValue[13][0] = (Byte)this.Index;
            returnValue[13][1] = 13;
            returnValue[13][2] = (Byte)formats[13];
            returnValue[13][3] = this.findType(13, formats, ui)[1];
            returnValue[13][4] = 0;

            // Record 14 carries the setback value, labelled parameter 15 in byte 1 and written
            // with formats[15].
            returnValue[14] = new Byte[5];
            returnValue[14][0] = (Byte)this.Index;
            returnValue[14][1] = 15;
            returnValue[14][2] = (Byte)formats[15];
            returnValue[14][3] = this.findType(15, formats, ui)[1];
            returnValue[14][4] = 0;

            return returnValue;
        }

        /// <summary>
        /// Turns the point of advanced step index into device bytes through parameterWrite, with
        /// formats[index] as the format; the step position doubles as the parameter number.
        /// Parameter 2 is written as a bool (signal type equals 1). Every other step is dispatched
        /// on the runtime type of the point its Get returns, calling the getter again for each
        /// test, and an unknown type throws.
        /// </summary>
        private byte[] findType(int index, Int32[] formats, byte[] ui){
            if (index == 2) { return PointCollection.parameterWrite(((EnumPoint)Wizard.AdvancedSteps[2].Get()).enumIndex == 1, formats[index], ui, false); }
            else if (Wizard.AdvancedSteps[index].Get().GetType().Equals(typeof(IntPoint)))
			{
				return PointCollection.parameterWrite(((IntPoint)Wizard.AdvancedSteps[index].Get()).value, formats[index], ui, false);
			}
			else if (Wizard.AdvancedSteps[index].Get().GetType().Equals(typeof(EnumPoint)))
			{
				return PointCollection.parameterWrite(((EnumPoint)Wizard.AdvancedSteps[index].Get()).enumIndex, formats[index], ui, false);
			}
			else if (Wizard.AdvancedSteps[index].Get().GetType().Equals(typeof(FloatPoint)))
			{
                return PointCollection.parameterWrite(((FloatPoint)Wizard.AdvancedSteps[index].Get()).value, formats[index], ui, false);
			}
			else if (Wizard.AdvancedSteps[index].Get().GetType().Equals(typeof(BoolPoint)))
			{
                return PointCollection.parameterWrite(((BoolPoint)Wizard.AdvancedSteps[index].Get()).isOn, formats[index], ui, false);
			}
			else if (Wizard.AdvancedSteps[index].Get().GetType().Equals(typeof(BoolArrayPoint)))
			{
                return PointCollection.parameterWrite(((BoolArrayPoint)Wizard.AdvancedSteps[index].Get()).isOn, formats[index], ui, false);
			}
            throw new Exception("AO Advanced " + index + " type couldnt be found: " + Wizard.AdvancedSteps[index].Get().GetType());
        }

        /// <summary>
        /// Guided setup for one AO. Its wizardSteps list inserts a jumper step at position 3, so
        /// from there on a wizard step number is one more than the parameter number. AdvancedSteps
        /// has no jumper and adds override and set point, so its positions match parameter numbers
        /// 0 to 16.
        /// </summary>
        public class AOWizard : Wizard
        {
            AO _ao;
            Object placeholder;
            /// <summary>
            /// Jumper data lives in the wizard rather than the AO. It has no AO parameter suffix,
            /// GetXDocument does not save it and ConnectionWrite does not send it.
            /// </summary>
            internal Data.IntPoint jumperInfo;

            public AOWizard(AO reference)
            {
                _ao = reference;
                placeholder = new object();

                // Navigation starts at step 0 with an empty history.
                this.stepHistory = new List<int>();
                this.CurrentStep = 0;

                defaultJumperInfo();

                // Set's case numbers refer to positions in this list, which has 17 entries, 0 to
                // 16.
                wizardSteps = new Step[]
                {
                    new Step { Get = () => { return _ao.getSourceType(); }, Set = (placeholder) => { return _ao.setSourceType((int)placeholder); } },
                    new Step { Get = () => { return _ao.getSourceDetail(); }, Set = (placeholder) => { return _ao.setSourceDetail((int)placeholder); } },
                    new Step { Get = () => { return _ao.getSignalType(); }, Set = (placeholder) => { return _ao.setSignalType((int)placeholder); } },
                    new Step { Get = () => { return getJumperInfo(); }, Set = (placeholder) => { return setJumperInfo((int)placeholder); } },
                    new Step { Get = () => { return _ao.getMinimumHeatOutput(); }, Set = (placeholder) => { return _ao.setMinimumHeatOutput((float)placeholder); } },
                    new Step { Get = () => { return _ao.getMaximumHeatOutput(); }, Set = (placeholder) => { return _ao.setMaximumHeatOutput((float)placeholder); } },
                    new Step { Get = () => { return _ao.getMinimumCoolOutput(); }, Set = (placeholder) => { return _ao.setMinimumCoolOutput((float)placeholder); } },
                    new Step { Get = () => { return _ao.getMaximumCoolOutput(); }, Set = (placeholder) => { return _ao.setMaximumCoolOutput((float)placeholder); } },
                    new Step { Get = () => { return _ao.getAlarmFor100(); }, Set = (placeholder) => { return _ao.setAlarmFor100((bool[])placeholder); } },
                    new Step { Get = () => { return _ao.getAlarmFor0(); }, Set = (placeholder) => { return _ao.setAlarmFor0((bool[])placeholder); } },
                    new Step { Get = () => { return _ao.getInputNumber(); }, Set = (placeholder) => { return _ao.setInputNumber((int)placeholder); } },
                    new Step { Get = () => { return _ao.getMinTransmitValue(); }, Set = (placeholder) => { return _ao.setMinTransmitValue((float)placeholder); } },
                    new Step { Get = () => { return _ao.getMaxTransmitValue(); }, Set = (placeholder) => { return _ao.setMaxTransmitValue((float)placeholder); } },
                    new Step { Get = () => { return _ao.getFanspeed1(); }, Set = (placeholder) => { return _ao.setFanspeed1((float)placeholder); } },
                    new Step { Get = () => { return _ao.getFanspeed2(); }, Set = (placeholder) => { return _ao.setFanspeed2((float)placeholder); } },
                    new Step { Get = () => { return _ao.getFanspeed3(); }, Set = (placeholder) => { return _ao.setFanspeed3((float)placeholder); } },
                    new Step { Get = () => { return _ao.getSetbackOnAlarm(); }, Set = (placeholder) => { return _ao.setSetbackOnAlarm((float)placeholder); } },
                };

                // findType and ConnectionRead index this list by parameter number, so its order
                // must stay aligned with the suffixes "00" to "16".
                AdvancedSteps = new Step[]
                {
                    new Step { Get = () => { return _ao.getSourceType(); }, Set = (placeholder) => { return _ao.setSourceType((int)placeholder); } },
                    new Step { Get = () => { return _ao.getSourceDetail(); }, Set = (placeholder) => { return _ao.setSourceDetail((int)placeholder); } },
                    new Step { Get = () => { return _ao.getSignalType(); }, Set = (placeholder) => { return _ao.setSignalType((int)placeholder); } },
                    new Step { Get = () => { return _ao.getMinimumHeatOutput(); }, Set = (placeholder) => { return _ao.setMinimumHeatOutput((float)placeholder); } },
                    new Step { Get = () => { return _ao.getMaximumHeatOutput(); }, Set = (placeholder) => { return _ao.setMaximumHeatOutput((float)placeholder); } },
                    new Step { Get = () => { return _ao.getMinimumCoolOutput(); }, Set = (placeholder) => { return _ao.setMinimumCoolOutput((float)placeholder); } },
                    new Step { Get = () => { return _ao.getMaximumCoolOutput(); }, Set = (placeholder) => { return _ao.setMaximumCoolOutput((float)placeholder); } },
                    new Step { Get = () => { return _ao.getAlarmFor100(); }, Set = (placeholder) => { return _ao.setAlarmFor100((bool[])placeholder); } },
                    new Step { Get = () => { return _ao.getAlarmFor0(); }, Set = (placeholder) => { return _ao.setAlarmFor0((bool[])placeholder); } },
                    new Step { Get = () => { return _ao.getInputNumber(); }, Set = (placeholder) => { return _ao.setInputNumber((int)placeholder); } },
                    new Step { Get = () => { return _ao.getMinTransmitValue(); }, Set = (placeholder) => { return _ao.setMinTransmitValue((float)placeholder); } },
                    new Step { Get = () => { return _ao.getMaxTransmitValue(); }, Set = (placeholder) => { return _ao.setMaxTransmitValue((float)placeholder); } },
                    new Step { Get = () => { return _ao.getFanspeed1(); }, Set = (placeholder) => { return _ao.setFanspeed1((float)placeholder); } },
                    new Step { Get = () => { return _ao.getFanspeed2(); }, Set = (placeholder) => { return _ao.setFanspeed2((float)placeholder); } },
                    new Step { Get = () => { return _ao.getFanspeed3(); }, Set = (placeholder) => { return _ao.setFanspeed3((float)placeholder); } },
                    new Step { Get = () => { return _ao.getSetbackOnAlarm(); }, Set = (placeholder) => { return _ao.setSetbackOnAlarm((float)placeholder); } },
                    new Step { Get = () => { return _ao.getOverrideModeEnable(); }, Set = (placeholder) => { return _ao.setOverrideModeEnable((bool)placeholder); } },
                    new Step { Get = () => { return _ao.getAOSetPoint(); }, Set = (placeholder) => { return _ao.setAOSetPoint((float)placeholder); } },
                };
            }
            /// <summary>
            /// Applies value to the current step through processInt, processFloat or
            /// processBoolArray after checking its runtime type, and may then override the next
            /// step. Null is accepted only at the jumper step. The explicit jumps are: source 7 to
            /// step 10, source 0 to 17, loop detail 5 to 11, from the upper transmit value back to
            /// 2, and from the second alarm step to 13, 16 or 17.
            /// </summary>
            public override bool Set(object value)
            {
                if (value == null && this.CurrentStep != 3)
                {
                    return false;
                }
                switch (this.CurrentStep)
                {
                    //sourceType
                    case 0:
                        // The value must be a boxed Int32; a boxed short, long or float is
                        // rejected rather than converted.
                        if (value.GetType().Equals(typeof(Int32)))
                        {
                            result = processInt(Convert.ToInt16(value));
                            if (result)
                            {
                                Int32 temp = Convert.ToInt16(value);
                                // These jumps are assigned after processInt, so they replace
                                // whatever step it moved to. Step 17 lies past the last case, so
                                // Set returns false there.
                                if (temp == 7)
                                {
                                    CurrentStep = 10;
                                }
                                else if(temp == 0)
                                {
                                    CurrentStep = 17;
                                }
                            }
                            return result;
                        }
                        return false;

                    //sourceDetail
                    case 1:
                        if (value.GetType().Equals(typeof(Int32)))
                        {
                            result = processInt(Convert.ToInt32(value));
                            // Loop detail 5 jumps to the lower transmit value and skips the input
                            // number step, which rangeChange reads only for source 7.
                            if (result && Convert.ToInt16(value) == 5)
                            {
                                CurrentStep = 11;
                            }
                            return result;
                        }
                        return false;

                    //signalType
                    case 2:
                        if (value.GetType().Equals(typeof(Int32)))
                        {
                            result = processInt(Convert.ToInt32(value));
                            return result;
                        }
                        return false;

                    //non point, jumper
                    case 3:
                        // The jumper step stores nothing; it records itself in stepHistory and
                        // moves on by one.
                        this.stepHistory.Add(this.CurrentStep);
                        CurrentStep++;
                        return true;
                    
                    //minHeat
                    case 4:
                        // Float steps accept only a boxed float; a double or an int is rejected.
                        if (value.GetType().Equals(typeof(float)))
                        {
                            result = processFloat(Convert.ToSingle(value));
                            return result;
                        }
                        return false;

                    //maxHeat
                    case 5:
                        if (value.GetType().Equals(typeof(float)))
                        {
                            result = processFloat(Convert.ToSingle(value));
                            return result;
                        }
                        return false;
                    
                    //minCool
                    case 6:
                        if (value.GetType().Equals(typeof(float)))
                        {
                            result = processFloat(Convert.ToSingle(value));
                            return result;
                        }
                        return false;

                    //maxCool
                    case 7:
                        if (value.GetType().Equals(typeof(float)))
                        {
                            result = processFloat(Convert.ToSingle(value));
                            return result;
                        }
                        return false;

                    //alarm100
                    case 8:
                        if (value.GetType().Equals(typeof(bool[])))
                        {
                            IEnumerable<bool> e = value as IEnumerable<bool>;
                            BoolArrayPoint point = (BoolArrayPoint)wizardSteps[this.CurrentStep].Get();
                            // The incoming array is fitted to the point's length: extra entries
                            // are dropped and missing ones stay false. With ALCount 3, {true}
                            // becomes {true, false, false} and {true, true, true, true} becomes
                            // {true, true, true}.
                            bool[] values = new bool[point.isOn.Length];
                            int index = 0;
                            foreach (bool b in e)
                            {
                                if(index<point.isOn.Length)
                                {
                                    values[index] = b;
                                    index++;
                                }
                            }
                            return processBoolArray(values);
                        }
                        return false;
                        

                    //alarm0
                    case 9:
                        if (value.GetType().Equals(typeof(bool[])))
                        {
                            IEnumerable<bool> e = value as IEnumerable<bool>;
                            BoolArrayPoint point = (BoolArrayPoint)wizardSteps[this.CurrentStep].Get();
                            bool[] values = new bool[point.isOn.Length];
                            int index = 0;
                            foreach (bool b in e)
                            {
                                if(index<point.isOn.Length)
                                {
                                    values[index] = b;
                                    index++;
                                }
                            }
                            result = processBoolArray(values);
                            if (result)
                            {
                                // After the alarms the wizard goes to the fan speed steps when
                                // state is 3205, or when the source index is at most LOOPSLOTS and
                                // the loop detail is below 3. Otherwise the setback step follows
                                // if some alarm position is on in both arrays, and the wizard
                                // moves to 17 if none is.
                                if( _ao.state == 3205 || (_ao.sourceType.enumIndex <=LOOPSLOTS && _ao.sourceDetail[0].enumIndex < 3))
                                {
                                    CurrentStep = 13;
                                }
                                else
                                {
                                    bool safe = false;
                                    for (int i = 0; i < _ao.alarmFor100.isOn.Length; i++)
                                    {
                                        if (_ao.alarmFor100.isOn[i] && _ao.alarmFor0.isOn[i])
                                        {
                                            safe = true;
                                        }
                                    }
                                    if (safe)
                                    {
                                        CurrentStep = 16;
                                    }
                                    else
                                    {
                                        CurrentStep = 17;
                                    }
                                }
                                
                            }
                            return result;
                        }
                        return false;
                        

                    //inputNumber
                    case 10:
                        if (value.GetType().Equals(typeof(Int32)))
                        {
                            result = processInt(Convert.ToInt32(value));
                            return result;
                        }
                        return false;

                    //minTransmit
                    case 11:
                        if (value.GetType().Equals(typeof(float)))
                        {
                            result = processFloat(Convert.ToSingle(value));
                            return result;
                        }
                        return false;

                    //maxTransmit
                    case 12:
                        if (value.GetType().Equals(typeof(float)))
                        {
                            result = processFloat(Convert.ToSingle(value));
                            if (result)
                            {
                                // After the upper transmit value the wizard returns to step 2, the
                                // signal type.
                                CurrentStep = 2;
                            }
                            return result;
                        }
                        return false;
                        

                    //fanspeed1
                    case 13:
                        if (value.GetType().Equals(typeof(float)))
                        {
                            result = processFloat(Convert.ToSingle(value));
                            return result;
                        }
                        return false;

                    //fanspeed2
                    case 14:
                        if (value.GetType().Equals(typeof(float)))
                        {
                            result = processFloat(Convert.ToSingle(value));
                            return result;
                        }
                        return false;

                    //fanspeed3
                    case 15:
                        if (value.GetType().Equals(typeof(float)))
                        {
                            result = processFloat(Convert.ToSingle(value));
                            return result;
                        }
                        return false;
                    

                    //SetBackOnAlarm
                    case 16:
                        if (value.GetType().Equals(typeof(float)))
                        {
                            result = processFloat(Convert.ToSingle(value));
                            return result;
                        }
                        return false;
                    
                    // Step 17, reached after source 0 or from the alarm routing, and any other
                    // number land here and return false.
                    default:
                        return false;
                }
            }
            //JumperInfo
            
            public Data.IntPoint getJumperInfo()
            {
                return (Data.IntPoint)jumperInfo.Clone();
            }

            internal void defaultJumperInfo()
            {
                // The parameter id "AO_Jumper_Settings" carries no header, so it is unrelated to
                // the AO's numbered parameters.
                jumperInfo = new Data.IntPoint(0, 0, 0, 0, 119, "AO_Jumper_Settings", 3110, 3111);
            }


            /// <summary>
            /// Accepts any object and changes nothing, so the jumper step always succeeds.
            /// </summary>
            public bool setJumperInfo(Object obj)
            {
                return true;
            }
        }
    }
}
