using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using MileMex.EasySet.Core.Data;
using MileMex.EasySet.Core.Properties;

namespace MileMex.EasySet.Core.Hardware.Output
{
    /// <summary>
    /// This class stores data connected to a Binary Output in an Easy Set application.
    /// </summary>
    /// <remarks>This class is to be created with a <see cref="HardwareBuilder"/>, and it's 
    /// values and capability will depend upon the <see cref="HardwareBuilder"/> used. You may
    /// copy or clone it to another target hardware.</remarks>
    public class BO : PointCollection, IEquatable<BO>
    {
        #region FIELDS
        /// <summary>
        /// Most settings are kept as arrays of alternative points that share one parameter code. A
        /// getter picks the slot to show from enableFO, controlInput or PWMCycle, and the setters
        /// write every slot so the value survives a mode change. enableFO, controlInput, the
        /// alarms, overrideModeEnable and BOSetPoint have a single form.
        /// </summary>
        private BoolPoint enableFO;
        private EnumPoint controlInput;
        private EnumPoint[] inputConfiguration;
        private EnumPoint[] sequenceOrReaction;
        private IntPoint[] switchOffDelay;
        private IntPoint[] switchOnDelay;
        private IntPoint[] PWMCycle;
        private BoolArrayPoint alarmOn;
        private BoolArrayPoint alarmOff;
        private BoolPoint[] runtime;
        private Point[] runtimeAlarm;
        private BoolPoint[] usePI;
        private FloatPoint[] activationLimitPI;
        private FloatPoint[] deactivationLimitPI;
        private FloatPoint[] activationLimitUI;
        private FloatPoint[] deactivationLimitUI;
        private BoolPoint overrideModeEnable;
        private SetPoint BOSetPoint;
        /// <summary>
        /// Control input options 1 to LOOPSLOTS are control loops. The options above LOOPSLOTS are
        /// fixed input and FO modes, which the getters and the wizard test by number (5 to 10).
        /// </summary>
        private const int LOOPSLOTS = 4;
        /// <summary>
        /// These four counts size the option and alarm arrays built by the default methods. They
        /// must be set before DefaultAllPoints runs, and they are saved with the XML so a load
        /// rebuilds arrays of the same length.
        /// </summary>
        private int CLCount;
        private int UICount;
        private int VICount;
        private int ALCount;
        private UOManager uom;
        #endregion FIELDS

        #region PROPERTIES
        /// <summary>
        /// Gets the current state of the Binary Output. Only use when trying to find
        /// the appropriate write format.
        /// </summary>
        /// <remarks>Not actually part of stored data, so will not write to gateway.</remarks>
        public int State
        {
            get { return state; }
        }
        /// <summary>
        /// Starts at the value setIsFO(false) would give, since a new output has enableFO off.
        /// </summary>
        private int state = 3208;
        #endregion PROPERTIES

        #region INIT
        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="index">The index to store this Binary Output as.</param>
        /// <param name="builder">The hardware type of this Binary Output.</param>
        public BO(int index, HardwareBuilder builder)
        {
            Index = index;
            Notes = null;
            // Resource keys start at "_3379" for index 0, so index 2 reads "_3381".
            Name = Resources.ResourceManager.GetString("_" + (3379 + Index));
            // The counts must be in place before DefaultAllPoints, because defaultControlInput,
            // defaultInputConfiguration and the alarm defaults size their arrays from them.
            CLCount = builder._CLCOUNT;
            UICount = builder.GetTotalPhysicalInputs();
            VICount = builder.GetTotalVirtualInputs();
            ALCount = builder._ALCOUNT;
            // Every point code is this header plus two characters, so index 3 gives "3d 04".
            // readSet recovers the parameter number with Substring(3), which lines up only while
            // the index has one digit.
            ParameterHeader = Index.ToString() + "d "; // b hardware is index "d"
            // The wizard's steps call back into this object only when used, so creating it before
            // the points exist does no harm.
            Wizard = new BOWizard(this);
            // New points carry no options driven by the manager. Loops 1 to 4 and all single
            // inputs stay unavailable until inputAll and loopAll, or clOn and inputOn, add them.
            DefaultAllPoints();
        }

        /// <summary>
        /// Resets the Binary Output to factory defaults.
        /// </summary>
        public override void DefaultAllPoints()
        {
            // Each default method builds fresh point objects from the counts, the header and the
            // firmware version only, so their order here does not matter. Clones handed out
            // earlier keep the old values. Options added by inputAll and loopAll are lost and must
            // be added again, as UpdateOptionAvailability does.
            defaultEnableFO();
            defaultControlInput();
            defaultInputConfiguration();
            defaultSequenceOrReaction();
            defaultSwitchOffDelay();
            defaultSwitchOnDelay();
            defaultPWMCycle();
            defaultAlarmOn();
            defaultAlarmOff();
            defaultRuntime();
            defaultRuntimeAlarm();
            defaultUsePI();
            defaultActivationLimitPI();
            defaultDeactivationLimitPI();
            defaultActivationLimitUI();
            defaultDeactivationLimitUI();
            defaultOverrideModeEnable();
            defaultBOSetPoint();
        }

        /// <summary>
        /// Updates the availability of input and loop type controls based on current settings.
        /// </summary>
        internal override void UpdateOptionAvailability()
        {
            // Without a manager there is no source for the active loops and inputs, so the
            // defaults are left as they are.
            if (uom != null)
            {
                inputAll();
                loopAll();
            }
        }
        /// <summary>
        /// Reads an XML saved copy of an Binary Output data and returns the equivalent class.
        /// If xmlFlags is 0, this sets all data of this Binary Output to that of the data stored 
        /// in the XML. Otherwise it generates a new Binary Output stored at this['index'] filled 
        /// with default data, then sets data in the generated Binary Output based on the set bits 
        /// of xmlFlags. If an existing Binary Output is provided, the generated Binary Output is 
        /// instead stored at that Binary Outputs index and allows Binary Output specific errors to 
        /// be handled.
        /// </summary>
        /// <param name="doc">The XDocument containing XML saved Binary Output data.</param>
        /// <param name="includeMeta">Value indicating whether meta xml attributes were included.</param>
        /// <param name="manager">Existing <see cref="UOManager"/>.</param>
        public BO(XDocument doc, bool includeMeta, UOManager manager)
        {
            // The temporary output is read only for its index, header and counts. Loading the XML
            // into it gives the counts the stored arrays were built with.
            BO temp = new BO(this.Index, new HardwareBuilder().fromHardware(Hardware));
            temp.loadXML(doc, includeMeta);
            this.uom = manager;
            this.Index = temp.Index;
            this.ParameterHeader = temp.ParameterHeader;
            // The counts are taken before DefaultAllPoints so the rebuilt arrays match the stored
            // data.
            this.UICount = temp.UICount;
            this.VICount = temp.VICount;
            this.ALCount = temp.ALCount;
            this.CLCount = temp.CLCount;
            // Points are rebuilt at their defaults, then the manager's options are added, and only
            // after that does loadSingle copy in the stored values.
            DefaultAllPoints();
            if (manager != null)
            {
                inputAll();
                loopAll();
            }
            loadSingle(doc, includeMeta);
            // Built last so it wraps the final point objects.
            this.Wizard = new BOWizard(this);
        }
        /// <summary>
        /// Reads an XML saved copy of an Binary Output data and returns the equivalent class.
        /// </summary>
        /// <param name="doc">The XDocument containing XML saved Binary Output data.</param>
        /// <param name="includeMeta">Value indicating whether meta xml attributes were included.</param>
        public void loadXML(XDocument doc, bool includeMeta)
        {
            // A null document throws before anything is changed.
            if (doc == null) 
            {
                throw new NullReferenceException("XDocument cannot be null.");
            }

            XElement root = doc.Root;

            // The root element name must be "BO", the name GetXDocument writes.
            if (root.Name.ToString() != typeof(BO).Name)
            {
                throw new Exception("Element type must be 'BO'");
            }

            // Base fields are read first. Each point below is then replaced by the stored object,
            // so arrays take whatever length the XML holds, and the element names must match those
            // GetXDocument writes.
            base.LoadXML(doc);

            //Load all base Points
            object returned;

            Util.ReadObjectSingleOrArray(root, "enableFO", typeof(BoolPoint), out returned);
            enableFO = (BoolPoint)returned;

            Util.ReadObjectSingleOrArray(root, "controlInput", typeof(EnumPoint), out returned);
            controlInput = (EnumPoint)returned;

            Util.ReadObjectSingleOrArray(root, "inputConfiguration", typeof(EnumPoint[]), out returned);
            inputConfiguration = (EnumPoint[])returned;

            Util.ReadObjectSingleOrArray(root, "sequenceOrReaction", typeof(EnumPoint[]), out returned);
            sequenceOrReaction = (EnumPoint[])returned;
            
            Util.ReadObjectSingleOrArray(root, "switchOffDelay", typeof(IntPoint[]), out returned);
            switchOffDelay = (IntPoint[])returned;
                       
            Util.ReadObjectSingleOrArray(root, "switchOnDelay", typeof(IntPoint[]), out returned);
            switchOnDelay = (IntPoint[])returned;
            
            Util.ReadObjectSingleOrArray(root, "PWMCycle", typeof(IntPoint[]), out returned);
            PWMCycle = (IntPoint[])returned;

            Util.ReadObjectSingleOrArray(root, "alarmOn", typeof(BoolArrayPoint), out returned);
            alarmOn = (BoolArrayPoint)returned;

            Util.ReadObjectSingleOrArray(root, "alarmOff", typeof(BoolArrayPoint), out returned);
            alarmOff = (BoolArrayPoint)returned;

            Util.ReadObjectSingleOrArray(root, "runtime", typeof(BoolPoint[]), out returned);
            runtime = (BoolPoint[])returned;

            Util.ReadObjectSingleOrArray(root, "runtimeAlarm", typeof(Point[]), out returned);
            runtimeAlarm = (Point[])returned;

            Util.ReadObjectSingleOrArray(root, "usePI", typeof(BoolPoint[]), out returned);
            usePI = (BoolPoint[])returned;

            Util.ReadObjectSingleOrArray(root, "activationLimitPI", typeof(FloatPoint[]), out returned);
            activationLimitPI = (FloatPoint[])returned;

            Util.ReadObjectSingleOrArray(root, "deactivationLimitPI", typeof(FloatPoint[]), out returned);
            deactivationLimitPI = (FloatPoint[])returned;

            Util.ReadObjectSingleOrArray(root, "activationLimitUI", typeof(FloatPoint[]), out returned);
            activationLimitUI = (FloatPoint[])returned;

            Util.ReadObjectSingleOrArray(root, "deactivationLimitUI", typeof(FloatPoint[]), out returned);
            deactivationLimitUI = (FloatPoint[])returned;

            Util.ReadObjectSingleOrArray(root, "overrideModeEnable", typeof(BoolPoint), out returned);
            overrideModeEnable = (BoolPoint)returned;

            Util.ReadObjectSingleOrArray(root, "BOSetPoint", typeof(SetPoint), out returned);
            BOSetPoint = (SetPoint)returned;

            // Each count element is optional, and when it is absent the count from construction is
            // kept. int.Parse throws FormatException on text that is not an integer.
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
            if (root.Element("ALCount") != null)
            {
                ALCount = int.Parse(root.Element("ALCount").Value);
            }

            // ExtraElements is cleared first so the comparison document from GetXDocument does not
            // already contain the old extras. What remains are root elements this class does not
            // write, which GetXDocument adds back on save.
            ExtraElements = null;
            ExtraElements = Util.GetExtraXElements(doc.Root, GetXDocument().Root);
        }
        /// <summary>
        /// Sets all values based on an existing XML. Designed for when referenced
        /// Binary Output is less capable than the XML Binary Output.
        /// </summary>
        /// <param name="doc">XDocument that Binary Output reads from.</param>
        /// <param name="includeMeta">Indicates whether XML contains meta attributes.</param>
        public void loadSingle(XDocument doc, bool includeMeta)
        {
            // Stored values are copied into this output's existing points rather than replacing
            // them. This output therefore keeps its own option lists and ranges when the XML came
            // from a more capable output.
            if (doc == null)
            {
                throw new NullReferenceException("XDocument cannot be null.");
            }

            //Prepare an object set how it 
            //is arranged in the desired constructor
            BO temp = new BO(Index, new HardwareBuilder().fromHardware(Hardware));
            // The temporary output is built with this output's index and hardware, so its header
            // and array sizes match the points being copied into.
            temp.loadXML(doc, true);

            //Name is simple matching 
            Name = temp.Name;
            Notes = temp.Notes;

            //load properties: same as desired-constructor

            CopyValues(temp.enableFO, enableFO);
            // Each call copies from the stored point (first argument) into the live one (second).
            CopyValues(temp.controlInput, controlInput);
            CopyValues(temp.inputConfiguration, inputConfiguration);
            CopyValues(temp.sequenceOrReaction, sequenceOrReaction);
            CopyValues(temp.switchOffDelay, switchOffDelay);
            CopyValues(temp.switchOnDelay, switchOnDelay);
            CopyValues(temp.PWMCycle, PWMCycle);
            CopyValues(temp.alarmOn, alarmOn);
            CopyValues(temp.alarmOff, alarmOff);
            CopyValues(temp.runtime, runtime);
            CopyValues(temp.runtimeAlarm, runtimeAlarm);
            CopyValues(temp.usePI, usePI);
            CopyValues(temp.activationLimitPI, activationLimitPI);
            CopyValues(temp.deactivationLimitPI, deactivationLimitPI);
            CopyValues(temp.activationLimitUI, activationLimitUI);
            CopyValues(temp.deactivationLimitUI, deactivationLimitUI);
            CopyValues(temp.overrideModeEnable, overrideModeEnable);
            CopyValues(temp.BOSetPoint,BOSetPoint);

            // The manager is told this output is in use once the values are in place. setIsFO then
            // recomputes State from the loaded enableFO, and a 3205 from setIsFans is kept.
            if (uom != null) {
                uom.notifyActiveBO(Index);
            }

            // Validate enableFO affects
            this.setIsFO(enableFO.isOn);
        }
        #endregion INIT

        #region XML
        /// <summary>
        /// Generates an XML document containing the Binary Output data. Uses one <see cref="BoolPoint">BoolPoint</see> tag to contain a
        /// Point for each set needed for the Binary Output. This <see cref="BoolPoint">BoolPoint</see> tag contains several
        /// <see cref="Point">Point</see> tags containing the individual child Point data.
        /// </summary>
        /// <returns>
        /// An XDocument containing the Binary Output data.
        /// </returns>
        public XDocument GetXDocument()
        {
            XDocument doc = new XDocument();
            // The element name comes from the type name, "BO", which loadXML checks.
            XElement root = new XElement(typeof(BO).Name);

            SaveXML(root);

            Util.WriteObjectSingleOrArray(root, enableFO, "enableFO");
            Util.WriteObjectSingleOrArray(root, controlInput, "controlInput");
            Util.WriteObjectSingleOrArray(root, inputConfiguration, "inputConfiguration");
            Util.WriteObjectSingleOrArray(root, sequenceOrReaction, "sequenceOrReaction");
            Util.WriteObjectSingleOrArray(root, switchOffDelay, "switchOffDelay");
            Util.WriteObjectSingleOrArray(root, switchOnDelay, "switchOnDelay");
            Util.WriteObjectSingleOrArray(root, PWMCycle, "PWMCycle");
            Util.WriteObjectSingleOrArray(root, alarmOn, "alarmOn");
            Util.WriteObjectSingleOrArray(root, alarmOff, "alarmOff");
            Util.WriteObjectSingleOrArray(root, runtime, "runtime");
            Util.WriteObjectSingleOrArray(root, runtimeAlarm, "runtimeAlarm");
            Util.WriteObjectSingleOrArray(root, usePI, "usePI");
            Util.WriteObjectSingleOrArray(root, activationLimitPI, "activationLimitPI");
            Util.WriteObjectSingleOrArray(root, deactivationLimitPI, "deactivationLimitPI");
            Util.WriteObjectSingleOrArray(root, activationLimitUI, "activationLimitUI");
            Util.WriteObjectSingleOrArray(root, deactivationLimitUI, "deactivationLimitUI");
            Util.WriteObjectSingleOrArray(root, overrideModeEnable, "overrideModeEnable");
            Util.WriteObjectSingleOrArray(root, BOSetPoint, "BOSetPoint");

            // The counts are saved so loadXML can rebuild arrays of the same size before values
            // are copied in.
            Util.WriteObjectSingleOrArray(root, CLCount, "CLCount");
            Util.WriteObjectSingleOrArray(root, UICount, "UICount");
            Util.WriteObjectSingleOrArray(root, VICount, "VICount");
            Util.WriteObjectSingleOrArray(root, ALCount, "ALCount");

            // Unknown elements kept by loadXML are written back, so a load followed by a save
            // keeps them. A null ExtraElements adds nothing.
            root.Add(ExtraElements);
            doc.Add(root);

            return doc;
        }
        #endregion XML

        #region FUNCTIONS
        /// <summary>
        /// Compares this <see cref="BO">Binary Output</see> to another object to 
        /// determine whether they are equal. This does not take <see cref="PointCollection.Index">Index</see> 
        /// into account.
        /// </summary>
        /// <param name="obj">Variable being compared.</param>
        /// <returns>Boolean indicating whether this <see cref="BO">Binary Output</see> is
        /// equal to the comparison argument.</returns>
        public override bool Equals(Object obj)
        {
            // Objects that are not a BO, and null, become null here and compare unequal.
            return Equals(obj as BO);
        }

        /// <summary>
        /// Compares this <see cref="BO">Binary Output</see> to another <see cref="BO">Binary Output</see> 
        /// to determine whether they are equal. This does not take <see cref="PointCollection.Index">Index</see> 
        /// into account.
        /// </summary>
        /// <param name="obj">BO being compared.</param>
        /// <returns>Boolean indicating whether this <see cref="BO">Binary Output</see> is
        /// equal to the comparison argument.</returns>
        public bool Equals(BO obj)
        {
            // Check null
            if (obj == null)
            {
                return false;
            }

            // Check for base class variable inequality
            if (!base.Equals(obj))
            {
                return false;
            }

            // Check for point inequality
            if (!enableFO.Equals(obj.enableFO))
            {
                return false;
            }
            if (!controlInput.Equals(obj.controlInput))
            {
                return false;
            }
            // Points held in arrays are compared without regard to their order.
            if (!Comparer.AreEqualUnordered(inputConfiguration, obj.inputConfiguration))
            {
                return false;
            }
            if (!Comparer.AreEqualUnordered(sequenceOrReaction, obj.sequenceOrReaction))
            {
                return false;
            }
            if (!Comparer.AreEqualUnordered(switchOffDelay, obj.switchOffDelay))
            {
                return false;
            }
            if (!Comparer.AreEqualUnordered(switchOnDelay, obj.switchOnDelay))
            {
                return false;
            }
            if (!Comparer.AreEqualUnordered(PWMCycle, obj.PWMCycle))
            {
                return false;
            }
            if (!alarmOn.Equals(obj.alarmOn))
            {
                return false;
            }
            if (!alarmOff.Equals(obj.alarmOff))
            {
                return false;
            }
            if (!Comparer.AreEqualUnordered(runtime, obj.runtime))
            {
                return false;
            }
            if (!Comparer.AreEqualUnordered(runtimeAlarm, obj.runtimeAlarm))
            {
                return false;
            }
            if (!Comparer.AreEqualUnordered(usePI, obj.usePI))
            {
                return false;
            }
            if (!Comparer.AreEqualUnordered(activationLimitPI, obj.activationLimitPI))
            {
                return false;
            }
            if (!Comparer.AreEqualUnordered(deactivationLimitPI, obj.deactivationLimitPI))
            {
                return false;
            }
            if (!Comparer.AreEqualUnordered(activationLimitUI, obj.activationLimitUI))
            {
                return false;
            }
            if (!Comparer.AreEqualUnordered(deactivationLimitUI, obj.deactivationLimitUI))
            {
                return false;
            }
            if (!overrideModeEnable.Equals(obj.overrideModeEnable))
            {
                return false;
            }
            // SetPoint compares only its parameter id, so the inner points are compared.
            if (!BOSetPoint.floatinternal.Equals(obj.BOSetPoint.floatinternal))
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
            if (!UICount.Equals(obj.UICount))
            {
                return false;
            }
            if (!VICount.Equals(obj.VICount))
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
        /// Generates a hash code for the <see cref="BO">Binary Output</see>.
        /// </summary>
        /// <returns>An integer representing the hash code.</returns>
        public override int GetHashCode()
        {
            // Equals requires equal ParameterHeader values, so hashing the header alone gives
            // equal outputs equal hash codes.
            if (ParameterHeader != null)
            {
                return ParameterHeader.GetHashCode();
            }
            else
            {
                return base.GetHashCode();
            }
        }

        /// <summary>
        /// Sets this <see cref="BO">Binary Output</see> to Fans.
        /// </summary>
        /// <param name="value">Value indicating whether to set the Binary Output to Fans.</param>
        internal void setIsFans(bool value)
        {
            // setIsFans(true) sets 3205, which setIsFO then leaves alone; only setIsFans(false)
            // replaces it.
            if (value)
            {
                // Fans takes precedence
                state = 3205;
            }
            else
            {
                // With FO enabled the value depends on index parity: index 3 gives 3206 and index
                // 4 gives 3207. With FO off it is 3208.
                if (enableFO.isOn)
                {
                    // Even output 2 is no fan, odd output 1 is no fan
                    if (Index % 2 == 1)
                    {
                        state = 3206;
                    }
                    else
                    {
                        state = 3207;
                    }
                }
                else
                {
                    state = 3208;
                }
            }

        }

        /// <summary>
        /// Sets this <see cref="BO">Binary Output</see> to fans only.
        /// </summary>
        /// <param name="value">Value indicating whether to set the Binary Output to FO Only.</param>
        internal void setIsFO(bool value)
        {
            // Sets the flag directly, without the option-list and label changes that setEnableFO
            // makes.
            enableFO.isOn = value;

            // A State of 3205 from setIsFans is kept. Otherwise State follows enableFO and index
            // parity as in setIsFans.
            if (state != 3205)
            {
                if (enableFO.isOn)
                {
                    // Even output 2 is no fan, odd output 1 is no fan
                    if (Index % 2 == 1)
                    {
                        state = 3206;
                    }
                    else
                    {
                        state = 3207;
                    }
                }
                else
                {
                    state = 3208;
                }
            }
        }

        /// <summary>
        /// Enables the user to enable Control Input options for specified loops, while disabling all others. 
        /// </summary>
        /// <param name="cl">An int ranging from 1 to 4 inclusive to represent the loops to enable.</param>
        internal void clOn(int cl)
        {
            // Ignore invalid loops
            if ((!controlInput.validOptions.Contains(cl)) && (cl < controlInput.enumPoints.Length)
                && cl > 0)
            {
                // Accepted values run from 1 to enumPoints.Length - 1, which is 1 to 10 with the
                // default 11 options. 0 and values already present are ignored.
                controlInput.validOptions.Add(cl);
            }
        }

        /// <summary>
        /// Enables the user to disable Control Input options for specified loops, while enabling all others. 
        /// </summary>
        /// <param name="cl">An int ranging from 1 to 4 inclusive to represent the loops to disable.</param>
        internal void clOff(int cl)
        {
            // Ignore invalid loops
            if (controlInput.validOptions.Contains(cl) && cl > 0)
            {
                // Option 0 is never removed by this method. If the removed loop was selected, the
                // selection falls back to defaultValue.
                controlInput.validOptions.Remove(cl);
                if (controlInput.enumIndex == cl)
                {
                    controlInput.enumIndex = controlInput.defaultValue;
                }
            }
        }

        /// <summary>
        /// Determines input and loop type availability based on set PI Polling channels.
        /// </summary>
        internal void loopAll()
        {
            // A manager is required, and both callers check uom first. active[i] maps to option i
            // + 1, so the first entry enables loop 1. Options are only added here, never removed.
            bool[] active = uom.getActiveCL();
            for (int i = 0; i < active.Length; i++)
            {
                if (active[i])
                {
                    clOn(i + 1);
                }
            }
        }

        /// <summary>
        /// Enables the user to enable Input Configuration options for specified inputs, while disabling all others. 
        /// </summary>
        /// <param name="input">An int representing the inputs to enable.</param>
        internal void inputOn(int input)
        {
            // Ignore invalid loops
            if ((!inputConfiguration[5].validOptions.Contains(input))
                && (input < inputConfiguration[5].enumPoints.Length) && input > 0)
            {
                // Same rules as clOn, applied to the single-input configuration in
                // inputConfiguration[5]. Valid values run from 1 to UICount + VICount.
                inputConfiguration[5].validOptions.Add(input);
            }
        }

        /// <summary>
        /// Enables the user to disable Input Configuration options for specified inputs, while enabling all others. 
        /// </summary>
        /// <param name="input">An int representing the inputs to disable.</param>
        internal void inputOff(int input)
        {
            // Ignore invalid loops
            if (inputConfiguration[5].validOptions.Contains(input) && input > 0)
            {
                // Option 0 is never removed here. If the removed input was selected, the selection
                // falls back to defaultValue.
                inputConfiguration[5].validOptions.Remove(input);
                if (inputConfiguration[5].enumIndex == input)
                {
                    inputConfiguration[5].enumIndex = inputConfiguration[5].defaultValue;
                }
            }
        }

        /// <summary>
        /// Determines input and loop type availability based on set Physical and Virtual inputs.
        /// </summary>
        internal void inputAll()
        {
            // A manager is required, and both callers check uom first. Entry i maps to option i +
            // 1, the same numbering defaultInputConfiguration gives physical inputs and then
            // virtual ones.
            bool[] active = uom.getActiveUI();
            for (int i = 0; i < active.Length; i++)
            {
                // Loops should be 1-indexed
                if (active[i])
                {
                    inputOn(i + 1);
                }
            }
        }

        /// <summary>
        /// Updates limits based on physical input range.
        /// </summary>
        internal void rangeChange()
        {
            if (uom != null) {
                // The range is looked up for the selected single input. range[0] becomes the
                // ceiling and range[1] the floor, in both slots of both UI limits. Because the
                // limits are stored as fractions of the range, the absolute values shown move with
                // it.
                float[] range = uom.getUIRange(inputConfiguration[5].enumIndex);
                // Update edit characteristics
                this.activationLimitUI[0].valueCeiling = range[0];
                this.activationLimitUI[0].valueFloor = range[1];
                this.activationLimitUI[1].valueCeiling = range[0];
                this.activationLimitUI[1].valueFloor = range[1];


                this.deactivationLimitUI[0].valueCeiling = range[0];
                this.deactivationLimitUI[0].valueFloor = range[1];
                this.deactivationLimitUI[1].valueCeiling = range[0];
                this.deactivationLimitUI[1].valueFloor = range[1];
            }
        }

        /// <summary>
        /// Enables an alarm for possible use.
        /// </summary>
        /// <param name="al">An int representing the alarm to enable.</param>
        internal void alOn(int al)
        {
            // Ignore invalid loops
            if ((!alarmOn.validOptions.Contains(al))
                    && (al < alarmOn.isOn.Length) && al >= 0)
            {
                // Only alarmOn's list is checked. The two lists are kept in step because alOn and
                // alOff always change both. Accepted values run from 0 to ALCount - 1.
                alarmOn.validOptions.Add(al);
                alarmOff.validOptions.Add(al);
            }
        }

        /// <summary>
        /// Disables an alarm.
        /// </summary>
        /// <param name="al">An int representing the alarm to disable.</param>
        internal void alOff(int al)
        {
            // Ignore invalid loops
            if (alarmOn.validOptions.Contains(al) && al >= 0)
            {
                // Any flag set for the removed alarm is cleared as well, so no flag is left on for
                // an alarm that is no longer offered.
                alarmOn.validOptions.Remove(al);
                if (alarmOn.isOn[al])
                {
                    alarmOn.isOn[al] = false;
                }

                alarmOff.validOptions.Remove(al);
                if (alarmOff.isOn[al])
                {
                    alarmOff.isOn[al] = false;
                }
            }
        }

        #endregion FUNCTIONS

        #region GETTERS

        /// <summary>
        /// Gets the enableFO <see cref="Point">Point</see> from the Binary Output.
        /// </summary>
        /// <returns>Clone of the enableFO <see cref="Point">Point</see>.</returns>
        /// <remarks>Copy of Point is made for modification, as the Binary Output 
        /// Point with its current value is kept until the value is set. This
        /// also ensures external changes to the copy may not affect the Binary 
        /// Output.</remarks>
        public BoolPoint getEnableFO()
        {
            // A clone is returned so callers edit a copy; changes reach this output only through
            // the setters.
            return (BoolPoint)enableFO.Clone();
        }

        #endregion GETTERS
        #region SETTERS

        /// <summary>
        /// Sets the Binary Output to factory defaults.
        /// </summary>
        internal void defaultEnableFO()
        {
            enableFO = new BoolPoint(false, false, ParameterHeader + "00", 3410, 3411);
        }

        /// <summary>
        /// Sets the enableFO <see cref="Point">Point</see> of the Binary Output
        /// </summary>
        /// <returns>Whether the set was successful.</returns>
        public bool setEnableFO(bool value)
        {
            // With FO on, option 10 (FO Only) is withdrawn from the control input. If it was
            // selected, the control input drops to 0 through setControlInput, so the PI labels and
            // the manager notice follow. With FO off, option 10 is offered again. State is not
            // recomputed here.
            enableFO.isOn = value;

            if (value)
            {
                // FO Only
                if (controlInput.validOptions.Contains(10))
                {
                    controlInput.validOptions.Remove(10);
                    if (controlInput.enumIndex == 10)
                    {
                        setControlInput(0);
                    }
                }

                // Option 5 of inputConfiguration[0] gets a different label depending on FO. Only
                // the text changes, not the option list.
                inputConfiguration[0].enumPoints[5].langIndex = 3241;
            }
            else
            {
                if (!controlInput.validOptions.Contains(10))
                {
                    controlInput.validOptions.Add(10);
                }

                inputConfiguration[0].enumPoints[5].langIndex = 3240;
            }

            return true;
        }

        /// <summary>
        /// Gets the controlInput <see cref="Point">Point</see> from the Binary Output.
        /// </summary>
        /// <returns>Clone of the controlInput <see cref="Point">Point</see>.</returns>
        /// <remarks>Copy of Point is made for modification, as the Binary Output 
        /// Point with its current value is kept until the value is set. This
        /// also ensures external changes to the copy may not affect the Binary 
        /// Output.</remarks>
        public EnumPoint getControlInput()
        {
            return (EnumPoint)controlInput.Clone();
        }

        /// <summary>
        /// Sets the Binary Output to factory defaults.
        /// </summary>
        internal void defaultControlInput()
        {
            // There are 11 options: 0, the loops 1 to LOOPSLOTS, then six fixed modes 5 to 10.
            // With CLCount 2, options 1 and 2 get labels 2480 and 2481, options 3 and 4 share
            // 2308, and options 5 to 10 get 3213 to 3218.
            int length = 11;

            Option[] options = new Option[length];
            List<int> validOptions = new List<int>();

            options[0] = new Option { value = 0, langIndex = 3212 };
            validOptions.Add(0);
            // CLCount is expected to be no more than LOOPSLOTS, because slots 5 onward are
            // overwritten by the fixed modes below.
            for (int i = 1; i <= CLCount; i++)
            {
                options[i] = new Option { value = i, langIndex = 2479 + i };
            }
            for (int i = (CLCount + 1); i <= LOOPSLOTS; i++)
            {
                options[i] = new Option { value = i, langIndex = 2308 };
            }

            // Only 0 and the fixed modes 5 to 10 start valid. Loop options are added later by
            // loopAll or clOn.
            for (int i = 5; i < length; i++)
            {
                options[i] = new Option { value = i, langIndex = (3213 + (i - LOOPSLOTS-1)) };
                validOptions.Add(i);
            }

            controlInput = new EnumPoint(0, 0, options, validOptions,
        ParameterHeader + "01", 3210, 3211);
        }

        /// <summary>
        /// Sets the controlInput <see cref="Point">Point</see> of the Binary Output.
        /// </summary>
        /// <param name="value">Value to set the controlInput <see cref="Point">Point</see> to.</param>
        /// <returns>Whether the set was successful.</returns>
        public bool setControlInput(int value)
        {
            // A value outside validOptions returns false and changes nothing, including labels and
            // manager notices.
            if (controlInput.validOptions.Contains(value))
            {
                controlInput.enumIndex = value;
                
                // Special PI combination
                if (value == 9 && !enableFO.isOn)
                {
                    // Single input (9) with FO off changes which limits get their own labels. The
                    // UI limits get their own texts and the PI points all use 4223; every other
                    // case does the reverse.
                    usePI[0].LangIndex = 4223;
                    usePI[0].HelpIndex = 4223;

                    activationLimitPI[0].LangIndex = 4223;
                    activationLimitPI[0].HelpIndex = 4223;

                    deactivationLimitPI[0].LangIndex = 4223;
                    deactivationLimitPI[0].HelpIndex = 4223;

                    activationLimitUI[0].LangIndex = 3323;
                    activationLimitUI[0].HelpIndex = 3324;

                    deactivationLimitUI[0].LangIndex = 3327;
                    deactivationLimitUI[0].HelpIndex = 3338;
                }
                else
                {
                    usePI[0].LangIndex = 3311;
                    usePI[0].HelpIndex = 3312;

                    activationLimitPI[0].LangIndex = 3315;
                    activationLimitPI[0].HelpIndex = 3316;

                    deactivationLimitPI[0].LangIndex = 3319;
                    deactivationLimitPI[0].HelpIndex = 3320;

                    activationLimitUI[0].LangIndex = 4223;
                    activationLimitUI[0].HelpIndex = 4223;

                    deactivationLimitUI[0].LangIndex = 4223;
                    deactivationLimitUI[0].HelpIndex = 4223;
                }

                // Notify UM of inputs usage
                if (uom != null)
                {
                    // Any control source other than 0 marks the output as using inputs, and 0
                    // releases it.
                    if (value != 0) {
                        uom.notifyActiveBO(this.Index);
                    } else {
                        uom.notifyInactiveBO(this.Index);
                    }
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the inputConfiguration <see cref="Point">Point</see> from the Binary Output.
        /// </summary>
        /// <returns>Clone of the inputConfiguration <see cref="Point">Point</see>.</returns>
        /// <remarks>Copy of Point is made for modification, as the Binary Output 
        /// Point with its current value is kept until the value is set. This
        /// also ensures external changes to the copy may not affect the Binary 
        /// Output.</remarks>
        public EnumPoint getInputConfiguration()
        {
            // The control input decides which of the eight configuration points is shown: 0 uses
            // [7], 5 to 10 use [1] to [6], and the loops 1 to 4 use [0]. setInputConfiguration
            // must follow the same mapping.
            if (this.controlInput.enumIndex == 0) // If controlled by None
            {
                return (EnumPoint)inputConfiguration[7].Clone();
            }
            else if (this.controlInput.enumIndex == 5)
            {
                return (EnumPoint)inputConfiguration[1].Clone();
            }
            else if (this.controlInput.enumIndex == 6)
            {
                return (EnumPoint)inputConfiguration[2].Clone();
            }
            else if (this.controlInput.enumIndex == 7)
            {
                return (EnumPoint)inputConfiguration[3].Clone();
            }
            else if (this.controlInput.enumIndex == 8)
            {
                return (EnumPoint)inputConfiguration[4].Clone();
            }
            else if (this.controlInput.enumIndex == 9) // If controlled by Single Input
            {
                return (EnumPoint)inputConfiguration[5].Clone();
            }
            else if (this.controlInput.enumIndex == 10)
            {
                return (EnumPoint)inputConfiguration[6].Clone();
            }
            else
            {
                return (EnumPoint)inputConfiguration[0].Clone();
            }
        }

        /// <summary>
        /// Sets the Binary Output to factory defaults.
        /// </summary>
        internal void defaultInputConfiguration()
        {
            // All eight points share parameter "02". They are alternative option sets for one
            // device parameter, chosen by the control input.
            inputConfiguration = new EnumPoint[8];

            // Six options
            Option[] options1 = new Option[6];
            for (int i = 0; i < 6; i++)
            {
                options1[i] = new Option { value = i, langIndex = 3235 + i };
            }
            List<int> validOptions1 = new List<int>();
            validOptions1.Add(0);
            validOptions1.Add(1);
            validOptions1.Add(2);
            validOptions1.Add(3);
            validOptions1.Add(4);
            validOptions1.Add(5);
            inputConfiguration[0] = new EnumPoint(0, 0, options1, validOptions1,
        ParameterHeader + "02", 3220, 3221);

            // Three options
            Option[] options2 = new Option[3];
            for (int i = 0; i < 3; i++)
            {
                options2[i] = new Option { value = i, langIndex = (3242 + i) };
            }
            List<int> validOptions2 = new List<int>();
            validOptions2.Add(0);
            validOptions2.Add(1);
            validOptions2.Add(2);

            inputConfiguration[1] = new EnumPoint(0, 0, options2, validOptions2,
        ParameterHeader + "02", 3222, 3223);

            // Four options
            Option[] options3 = new Option[4];
            for (int i = 0; i < 2; i++)
            {
                options3[i] = new Option { value = i, langIndex = (3246 + i) };
            }
            options3[2] = new Option { value = 2, langIndex = 3739 };
            options3[3] = new Option { value = 3, langIndex = 3740 };
            List<int> validOptions3 = new List<int>();
            validOptions3.Add(0);
            validOptions3.Add(1);
            // Options 2 and 3 exist on every firmware but become selectable only from firmware
            // 1.7.
            if (FirmwareVersionAtLeast(1,7))
            {
                validOptions3.Add(2);
                validOptions3.Add(3);
            }
            inputConfiguration[2] = new EnumPoint(0, 0, options3, validOptions3,
        ParameterHeader + "02", 3224, 3225);

            // Five options
            Option[] options4 = new Option[5];
            for (int i = 0; i < 5; i++)
            {
                options4[i] = new Option { value = i, langIndex = (3249 + i) };
            }
            List<int> validOptions4 = new List<int>();
            validOptions4.Add(0);
            validOptions4.Add(1);
            validOptions4.Add(2);
            validOptions4.Add(3);
            validOptions4.Add(4);

            inputConfiguration[3] = new EnumPoint(0, 0, options4, validOptions4,
        ParameterHeader + "02", 3226, 3227);

            // Six options
            Option[] options5 = new Option[6];
            for (int i = 0; i < 6; i++)
            {
                options5[i] = new Option { value = i, langIndex = (3255 + i) };
            }
            List<int> validOptions5 = new List<int>();
            validOptions5.Add(0);
            validOptions5.Add(1);
            validOptions5.Add(2);
            validOptions5.Add(3);
            validOptions5.Add(4);
            validOptions5.Add(5);

            inputConfiguration[4] = new EnumPoint(0, 0, options5, validOptions5,
        ParameterHeader + "02", 3228, 3229);

            // 1 + size(UI) + size(VI) options
            int length6 = 1 + UICount + VICount;
            // The size is 1 + UICount + VICount, so 4 physical and 2 virtual inputs give 7.
            // Physical inputs 1 to 4 get labels 2070 to 2073, and virtual inputs 5 and 6 get 2089
            // and 2090.
            Option[] options6 = new Option[length6];
            options6[0] = new Option { value = 0, langIndex = 3262 };
            for (int i = 1; i < (UICount + 1); i++)
            {
                options6[i] = new Option { value = i, langIndex = 2069 + i };
            }
            for (int i = (UICount + 1); i < length6; i++)
            {
                options6[i] = new Option { value = i, langIndex = 2084 + i };
            }
            List<int> validOptions6 = new List<int>();
            // Only option 0 starts valid. Inputs are added by inputAll or inputOn once the manager
            // reports them active.
            validOptions6.Add(0);

            // Single Input
            inputConfiguration[5] = new EnumPoint(0, 0, options6, validOptions6,
        ParameterHeader + "02", 3230, 3231);

            // Eight options
            Option[] options7 = new Option[8];
            List<int> validOptions7 = new List<int>();
            for (int i = 0; i < options7.Length; i++)
            {
                options7[i] = new Option { value = i, langIndex = 3333 + i };
                validOptions7.Add(i);
            }
            inputConfiguration[6] = new EnumPoint(0, 0, options7, validOptions7,
        ParameterHeader + "02", 3331, 3332);

            // One option
            Option[] options8 = new Option[1];
            options8[0] = new Option { value = 0, langIndex = 3264 };
            List<int> validOptions8 = new List<int>();
            validOptions8.Add(0);

            // No Input
            inputConfiguration[7] = new EnumPoint(0, 0, options8, validOptions8,
        ParameterHeader + "02", 3232, 3233);
        }

        /// <summary>
        /// Sets the inputConfiguration <see cref="Point">Point</see> of the Binary Output.
        /// </summary>
        /// <param name="value">Value to set the inputConfiguration <see cref="Point">Point</see> to.</param>
        /// <returns>Whether the set was successful.</returns>
        public bool setInputConfiguration(int value)
        {
            // With no control source there is nothing to configure, so any value is accepted and
            // nothing is stored.
            if (this.controlInput.enumIndex == 0)
            {
                // No effect
                return true;
            }
            else if (this.controlInput.enumIndex == 5)
            {
                if (this.inputConfiguration[1].validOptions.Contains(value))
                {
                    this.inputConfiguration[1].enumIndex = value;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (this.controlInput.enumIndex == 6)
            {
                if (this.inputConfiguration[2].validOptions.Contains(value))
                {
                    this.inputConfiguration[2].enumIndex = value;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (this.controlInput.enumIndex == 7)
            {
                if (this.inputConfiguration[3].validOptions.Contains(value))
                {
                    this.inputConfiguration[3].enumIndex = value;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (this.controlInput.enumIndex == 8)
            {
                if (this.inputConfiguration[4].validOptions.Contains(value))
                {
                    this.inputConfiguration[4].enumIndex = value;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (this.controlInput.enumIndex == 9) // Single Input
            {
                if (this.inputConfiguration[5].validOptions.Contains(value))
                {
                    this.inputConfiguration[5].enumIndex = value;
                    // A new single input can have a different range, so the bounds of the UI
                    // limits are refreshed.
                    rangeChange();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (this.controlInput.enumIndex == 10)
            {
                if (this.inputConfiguration[6].validOptions.Contains(value))
                {
                    this.inputConfiguration[6].enumIndex = value;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (this.inputConfiguration[0].validOptions.Contains(value))
                {
                    this.inputConfiguration[0].enumIndex = value;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Gets the sequenceOrReaction <see cref="Point">Point</see> from the Binary Output.
        /// </summary>
        /// <returns>Clone of the sequenceOrReaction <see cref="Point">Point</see>.</returns>
        /// <remarks>Copy of Point is made for modification, as the Binary Output 
        /// Point with its current value is kept until the value is set. This
        /// also ensures external changes to the copy may not affect the Binary 
        /// Output.</remarks>
        public EnumPoint getSequenceOrReaction()
        {
            // Control inputs are tested before enableFO, so inputs 6, 7 and 9 and FO Only (10)
            // keep their own option sets even with FO on.
            if (this.controlInput.enumIndex == 6 || this.controlInput.enumIndex == 7
                || this.controlInput.enumIndex == 9) // Inputs, 1-3 1-4, or Single input
            {
                // There are three options
                return (EnumPoint)sequenceOrReaction[1].Clone();
            }
            else if (this.controlInput.enumIndex == 10) // FO Only
            {
                // There are four options
                return (EnumPoint)sequenceOrReaction[3].Clone();
            }
            else if (enableFO.isOn) // FO, no input control
            {
                // There is one option
                return (EnumPoint)sequenceOrReaction[2].Clone();
            }
            else
            {
                // There are seven options
                return (EnumPoint)sequenceOrReaction[0].Clone();
            }
        }

        /// <summary>
        /// Sets the Binary Output to factory defaults.
        /// </summary>
        internal void defaultSequenceOrReaction()
        {
            // The four alternatives share parameter "03" and are chosen by getSequenceOrReaction.
            sequenceOrReaction = new EnumPoint[4];

            // Seven options
            Option[] options1 = new Option[7];
            for (int i = 0; i < 7; i++)
            {
                options1[i] = new Option { value = i, langIndex = 3270 + i };
            }
            List<int> validOptions1 = new List<int>();
            validOptions1.Add(0);
            validOptions1.Add(1);
            validOptions1.Add(2);
            validOptions1.Add(3);
            validOptions1.Add(4);
            validOptions1.Add(5);
            validOptions1.Add(6);

            // Normal
            sequenceOrReaction[0] = new EnumPoint(0, 0, options1, validOptions1,
        ParameterHeader + "03", 3266, 3267);

            // Three options
            Option[] options2 = new Option[3];
            for (int i = 0; i < 3; i++)
            {
                options2[i] = new Option { value = i, langIndex = (3278 + i) };
            }
            List<int> validOptions2 = new List<int>();
            validOptions2.Add(0);
            validOptions2.Add(1);
            validOptions2.Add(2);

            // Input control
            sequenceOrReaction[1] = new EnumPoint(0, 0, options2, validOptions2,
        ParameterHeader + "03", 3268, 3269);

            // One Option
            Option[] options3 = new Option[1];
            options3[0] = new Option { value = 0, langIndex = 3233 };
            List<int> validOptions3 = new List<int>();
            validOptions3.Add(0);
            // With fan engaged
            sequenceOrReaction[2] = new EnumPoint(0, 0, options3, validOptions3,
        ParameterHeader + "03", 3232, 3232);

            // Four options
            Option[] options4 = new Option[4];
            List<int> validOptions4 = new List<int>();
            for (int i = 0; i < options4.Length; i++)
            {
                options4[i] = new Option { value = i, langIndex = 3345 + i };
                validOptions4.Add(i);
            }
            // FO Only
            sequenceOrReaction[3] = new EnumPoint(0, 0, options4, validOptions4,
        ParameterHeader + "03", 3343, 3344);
        }

        /// <summary>
        /// Sets the sequenceOrReaction <see cref="Point">Point</see> of the Binary Output.
        /// </summary>
        /// <param name="value">Value to set the sequenceOrReaction <see cref="Point">Point</see> to.</param>
        /// <returns>Whether the set was successful.</returns>
        public bool setSequenceOrReaction(int value)
        {
            // Mirrors getSequenceOrReaction, and the two must choose the same slot. With FO on and
            // no input control there is only one option, so any value is accepted and nothing is
            // stored.
            if (this.controlInput.enumIndex == 6 || this.controlInput.enumIndex == 7
                || this.controlInput.enumIndex == 9) // Inputs, 1-3 1-4, or Single input
            {
                // There are three options
                if (this.sequenceOrReaction[1].validOptions.Contains(value))
                {
                    this.sequenceOrReaction[1].enumIndex = value;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (this.controlInput.enumIndex == 10) // FO Only
            {
                // There are four options
                if (this.sequenceOrReaction[3].validOptions.Contains(value))
                {
                    this.sequenceOrReaction[3].enumIndex = value;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (enableFO.isOn) // FO, no input control
            {
                // There is one option
                return true;
            }
            else
            {
                // There are seven options
                if (this.sequenceOrReaction[0].validOptions.Contains(value))
                {
                    this.sequenceOrReaction[0].enumIndex = value;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Gets the switchOffDelay <see cref="Point">Point</see> from the Binary Output.
        /// </summary>
        /// <returns>Clone of the switchOffDelay <see cref="Point">Point</see>.</returns>
        /// <remarks>Copy of Point is made for modification, as the Binary Output 
        /// Point with its current value is kept until the value is set. This
        /// also ensures external changes to the copy may not affect the Binary 
        /// Output.</remarks>
        public IntPoint getSwitchOffDelay()
        {
            // Order matters, PWM is main; FO is in devint, not pwm
            if (this.enableFO.isOn)
            {
                // FO is tested before PWM: FO on uses [2], otherwise a PWM of 0 uses [0],
                // otherwise [1]. The PWM value therefore decides the slot, which is why the wizard
                // asks for PWM before the delays when FO is off.
                return (IntPoint)switchOffDelay[2].Clone();
            }
            else if (this.PWMCycle[0].value == 0) // When PWM is 0, FO will not have been set
            {
                return (IntPoint)switchOffDelay[0].Clone();
            }
            else
            {
                return (IntPoint)switchOffDelay[1].Clone();
            }
        }

        /// <summary>
        /// Sets the Binary Output to factory defaults.
        /// </summary>
        internal void defaultSwitchOffDelay()
        {
            switchOffDelay = new IntPoint[3];

            // The three slots share the same default, range and format and differ only in their
            // labels. The setters keep their values equal.
            switchOffDelay[0] = new IntPoint(90, 90, 0, 54600, 112,
                ParameterHeader + "04", 3282, 3283);
            switchOffDelay[1] = new IntPoint(90, 90, 0, 54600, 112,
                ParameterHeader + "04", 3284, 3285);
            switchOffDelay[2] = new IntPoint(90, 90, 0, 54600, 112,
                ParameterHeader + "04", 3425, 3426);
        }

        /// <summary>
        /// Sets the switchOffDelay <see cref="Point">Point</see> of the Binary Output.
        /// </summary>
        /// <param name="value">Value to set the switchOffDelay <see cref="Point">Point</see> to.</param>
        /// <returns>Whether the set was successful.</returns>
        public bool setSwitchOffDelay(int value)
        {
            if (this.enableFO.isOn)
            {
                // The range check uses the slot being shown, but the rounded value goes to all
                // three slots so it holds across FO and PWM changes.
                if (value <= this.switchOffDelay[2].valueCeiling && value >= this.switchOffDelay[2].valueFloor)
                {
                    // Rounded by RoundTimeFormat112, matching the format 112 given to these
                    // points.
                    int temp = RoundTimeFormat112(value);
                    this.switchOffDelay[0].value = temp;
                    this.switchOffDelay[1].value = temp;
                    this.switchOffDelay[2].value = temp;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (this.PWMCycle[0].value == 0)
            {
                if (value <= this.switchOffDelay[0].valueCeiling && value >= this.switchOffDelay[0].valueFloor)
                {
                    int temp = RoundTimeFormat112(value);
                    this.switchOffDelay[0].value = temp;
                    this.switchOffDelay[1].value = temp;
                    this.switchOffDelay[2].value = temp;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (value <= this.switchOffDelay[1].valueCeiling && value >= this.switchOffDelay[1].valueFloor)
                {
                    int temp = RoundTimeFormat112(value);
                    this.switchOffDelay[0].value = temp;
                    this.switchOffDelay[1].value = temp;
                    this.switchOffDelay[2].value = temp;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Gets the switchOnDelay <see cref="Point">Point</see> from the Binary Output.
        /// </summary>
        /// <returns>Clone of the switchOnDelay <see cref="Point">Point</see>.</returns>
        /// <remarks>Copy of Point is made for modification, as the Binary Output 
        /// Point with its current value is kept until the value is set. This
        /// also ensures external changes to the copy may not affect the Binary 
        /// Output.</remarks>
        public IntPoint getSwitchOnDelay()
        {
            // Order matters, PWM is main; FO is in devint, not pwm
            if (this.enableFO.isOn)
            {
                return (IntPoint)switchOnDelay[2].Clone();
            }
            else if (this.PWMCycle[0].value == 0) // When PWM is 0, FO will not have been set
            {
                return (IntPoint)switchOnDelay[0].Clone();
            }
            else
            {
                return (IntPoint)switchOnDelay[1].Clone();
            }
        }

        /// <summary>
        /// Sets the Binary Output to factory defaults.
        /// </summary>
        internal void defaultSwitchOnDelay()
        {
            switchOnDelay = new IntPoint[3];

            switchOnDelay[0] = new IntPoint(5, 5, 0, 54600, 112,
                ParameterHeader + "05", 3288, 3289);
            switchOnDelay[1] = new IntPoint(5, 5, 0, 54600, 112,
                ParameterHeader + "05", 3290, 3291);
            switchOnDelay[2] = new IntPoint(5, 5, 0, 54600, 112,
                ParameterHeader + "05", 3429, 3430);
        }

        /// <summary>
        /// Sets the switchOnDelay <see cref="Point">Point</see> of the Binary Output.
        /// </summary>
        /// <param name="value">Value to set the switchOnDelay <see cref="Point">Point</see> to.</param>
        /// <returns>Whether the set was successful.</returns>
        public bool setSwitchOnDelay(int value)
        {
            // Same rules as setSwitchOffDelay: the check uses the slot shown, and all three slots
            // get the rounded value.
            if (enableFO.isOn)
            {
                if (value <= this.switchOnDelay[2].valueCeiling && value >= this.switchOnDelay[2].valueFloor)
                {
                    int temp = RoundTimeFormat112(value);
                    this.switchOnDelay[0].value = temp;
                    this.switchOnDelay[1].value = temp;
                    this.switchOnDelay[2].value = temp;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (this.PWMCycle[0].value == 0)
            {
                if (value <= this.switchOnDelay[0].valueCeiling && value >= this.switchOnDelay[0].valueFloor)
                {
                    int temp = RoundTimeFormat112(value);
                    this.switchOnDelay[0].value = temp;
                    this.switchOnDelay[1].value = temp;
                    this.switchOnDelay[2].value = temp;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (value <= this.switchOnDelay[1].valueCeiling && value >= this.switchOnDelay[1].valueFloor)
                {
                    int temp = RoundTimeFormat112(value);
                    this.switchOnDelay[0].value = temp;
                    this.switchOnDelay[1].value = temp;
                    this.switchOnDelay[2].value = temp;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Gets the PWMCycle <see cref="IntPoint">IntPoint</see> from the Binary Output.
        /// </summary>
        /// <returns>Clone of the PWMCycle <see cref="IntPoint">IntPoint</see>.</returns>
        /// <remarks>Copy of Point is made for modification, as the Binary Output 
        /// IntPoint with its current value is kept until the value is set. This
        /// also ensures external changes to the copy may not affect the Binary 
        /// Output.</remarks>
        public IntPoint getPWMCycle()
        {
            // Order matters, PWM is main
            if (this.enableFO.isOn)
            {
                // Both slots hold the same value; [1] only gives FO mode its own labels.
                return (IntPoint)PWMCycle[1].Clone();
            }
            else // When PWM is 0, FO will not have been set
            {
                return (IntPoint)PWMCycle[0].Clone();
            }
        }

        /// <summary>
        /// Sets the Binary Output to factory defaults.
        /// </summary>
        internal void defaultPWMCycle()
        {
            PWMCycle = new IntPoint[2];

            PWMCycle[0] = new IntPoint(0, 0, 0, 54600, 112,
                ParameterHeader + "06", 3294, 3295);
            PWMCycle[1] = new IntPoint(0, 0, 0, 54600, 112,
                ParameterHeader + "06", 3232, 3232);
        }

        /// <summary>
        /// Sets the BOPWMCycle <see cref="IntPoint">IntPoint</see> of the Binary Output.
        /// </summary>
        /// <param name="value">Value to set the PWMCycle <see cref="IntPoint">IntPoint</see> to.</param>
        /// <returns>Whether the set was successful.</returns>
        public bool setPWMCycle(int value)
        {
            // No rounding is applied here, unlike the delays. Any value other than 0 moves the
            // delays to slot [1], and from firmware 1.5 it also moves the runtime alarm to its
            // fractional form. It also lets the set point keep fractions.
            if (value <= this.PWMCycle[0].valueCeiling && value >= this.PWMCycle[0].valueFloor)
            {
                this.PWMCycle[0].value = value;
                this.PWMCycle[1].value = value;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the alarmOn <see cref="Point">Point</see> from the Binary Output.
        /// </summary>
        /// <returns>Clone of the alarmOn <see cref="Point">Point</see>.</returns>
        /// <remarks>Copy of Point is made for modification, as the Binary Output 
        /// Point with its current value is kept until the value is set. This
        /// also ensures external changes to the copy may not affect the Binary 
        /// Output.</remarks>
        public BoolArrayPoint getAlarmOn()
        {
            return (BoolArrayPoint)alarmOn.Clone();
        }

        /// <summary>
        /// Sets the Binary Output to factory defaults.
        /// </summary>
        internal void defaultAlarmOn()
        {
            // An ALCount of 0 gives empty arrays, and then setAlarmOn accepts only an empty array.
            // Labels start at 4380 for the first alarm, and every alarm starts valid.
            int length = ALCount;
            bool[] options = new bool[length];
            bool[] subText = new bool[length];
            int[] langIndexes = new int[length];
            List<int> isValid = new List<int>();
            for (int i = 0; i < length; i++)
            {
                options[i] = false;
                subText[i] = false;
                langIndexes[i] = 4380 + i; // 4380 is alarm 1
                isValid.Add(i);
            }
            alarmOn = new BoolArrayPoint(options, subText, langIndexes, isValid,
        ParameterHeader + "07", 3298, 3299);
        }

        /// <summary>
        /// Sets the alarmOn <see cref="Point">Point</see> of the Binary Output.
        /// </summary>
        /// <param name="value">Value to set the alarmOn <see cref="Point">Point</see> to.</param>
        /// <returns>Whether the set was successful.</returns>
        public bool setAlarmOn(bool[] value)
        {
            // The array length must match exactly, and every true entry must be a valid alarm;
            // false entries at invalid positions are allowed. A null array throws
            // NullReferenceException.
            if (value.Length == alarmOn.isOn.Length)
            {
                bool OK = true;
                for (int i = 0; OK && (i < alarmOn.isOn.Length); i++)
                {
                    if (value[i] && !alarmOn.validOptions.Contains(i))
                    {
                        OK = false;
                    }
                }
                if (OK)
                {
                    // The caller's array is stored as it is, not copied, so later changes the
                    // caller makes to it show up in this point.
                    alarmOn.isOn = value;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the alarmOff <see cref="Point">Point</see> from the Binary Output.
        /// </summary>
        /// <returns>Clone of the alarmOff <see cref="Point">Point</see>.</returns>
        /// <remarks>Copy of Point is made for modification, as the Binary Output 
        /// Point with its current value is kept until the value is set. This
        /// also ensures external changes to the copy may not affect the Binary 
        /// Output.</remarks>
        public BoolArrayPoint getAlarmOff()
        {
            return (BoolArrayPoint)alarmOff.Clone();
        }

        /// <summary>
        /// Sets the Binary Output to factory defaults.
        /// </summary>
        internal void defaultAlarmOff()
        {
            int length = ALCount;
            bool[] options = new bool[length];
            bool[] subText = new bool[length];
            int[] langIndexes = new int[length];
            List<int> isValid = new List<int>();
            for (int i = 0; i < length; i++)
            {
                options[i] = false;
                subText[i] = false;
                langIndexes[i] = 4380 + i;
                isValid.Add(i);
            }
            alarmOff = new BoolArrayPoint(options, subText, langIndexes, isValid,
        ParameterHeader + "08", 3301, 3302);
        }

        /// <summary>
        /// Sets the alarmOff <see cref="Point">Point</see> of the Binary Output.
        /// </summary>
        /// <param name="value">Value to set the alarmOff <see cref="Point">Point</see> to.</param>
        /// <returns>Whether the set was successful.</returns>
        public bool setAlarmOff(bool[] value)
        {
            // Same rules as setAlarmOn: matching length, true entries only where valid, and the
            // array kept without copying.
            if (value.Length == alarmOff.isOn.Length)
            {
                bool OK = true;
                for (int i = 0; OK && (i < alarmOff.isOn.Length); i++)
                {
                    if (value[i] && !alarmOff.validOptions.Contains(i))
                    {
                        OK = false;
                    }
                }
                if (OK)
                {
                    alarmOff.isOn = value;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the runtime <see cref="BoolPoint">BoolPoint</see> from the Binary Output.
        /// </summary>
        /// <returns>Clone of the runtime <see cref="BoolPoint">BoolPoint</see>.</returns>
        /// <remarks>Copy of Point is made for modification, as the Binary Output 
        /// BoolPoint with its current value is kept until the value is set. This
        /// also ensures external changes to the copy may not affect the Binary 
        /// Output.</remarks>
        public BoolPoint getRuntime()
        {
            // Order matters, FO on top
            if (this.enableFO.isOn)
            {
                return (BoolPoint)runtime[1].Clone();
            }
            else
            {
                return (BoolPoint)runtime[0].Clone();
            }
        }

        /// <summary>
        /// Sets the Binary Output to factory defaults.
        /// </summary>
        internal void defaultRuntime()
        {
            runtime = new BoolPoint[2];

            runtime[0] = new BoolPoint(false, false,
                ParameterHeader + "09", 3304, 3305);
            runtime[1] = new BoolPoint(false, false,
                ParameterHeader + "09", 3232, 3232);
        }

        /// <summary>
        /// Sets the runtime <see cref="BoolPoint">BoolPoint</see> of the Binary Output.
        /// </summary>
        /// <param name="value">Value to set the runtime <see cref="BoolPoint">BoolPoint</see> to.</param>
        /// <remarks>To retrieve the Binary Output's current value, use <see cref="getRuntime()">getRuntime</see>
        /// and inspect the 'value' property of resulting Binary Output.</remarks>
        /// <returns>Whether the set was successful.</returns>
        public bool setRuntime(bool value)
        {
            // Both slots always hold the same flag; [1] only supplies the FO-mode labels.
            this.runtime[0].isOn = value;
            this.runtime[1].isOn = value;

            return true;
        }

        /// <summary>
        /// Gets the runtimeAlarm <see cref="Point">Point</see> from the Binary Output.
        /// </summary>
        /// <returns>Clone of the runtimeAlarm <see cref="Point">Point</see>.</returns>
        /// <remarks>Copy of Point is made for modification, as the Binary Output 
        /// Point with its current value is kept until the value is set. This
        /// also ensures external changes to the copy may not affect the Binary 
        /// Output.</remarks>
        public Point getRuntimeAlarm()
        {
            // From firmware 1.5, FO or a non-zero PWM cycle uses the fractional alarm in [2].
            // Otherwise, and on older firmware, the whole-number alarm in [1] (FO) or [0] is used.
            // The point returned is a FloatPoint in the first case and an IntPoint in the others.
            if (this.enableFO.isOn || this.getPWMCycle().value > 0)
            {
                if (FirmwareVersionAtLeast(1, 5))
                {
                    return (FloatPoint)runtimeAlarm[2].Clone();
                }
            }
            if (enableFO.isOn)
            {
                return (IntPoint)runtimeAlarm[1].Clone();
            }
            else
            {
                return (IntPoint)runtimeAlarm[0].Clone();
            }
        }

        /// <summary>
        /// Sets the Binary Output to factory defaults.
        /// </summary>
        internal void defaultRuntimeAlarm()
        {
            runtimeAlarm = new Point[3];

            runtimeAlarm[0] = new IntPoint(0, 0, 0, 12750, 114,
                ParameterHeader + "10", 3307, 3308);
            runtimeAlarm[1] = new IntPoint(0, 0, 0, 12750, 114,
                ParameterHeader + "10", 3232, 3232);
            // [2] is a FloatPoint that keeps its own value, separate from the two IntPoint slots.
            runtimeAlarm[2] = new FloatPoint(50, 50, 100, 0, 111,
                ParameterHeader + "10", 3360, 3361);
        }

        /// <summary>
        /// Sets the runtimeAlarm <see cref="Point">Point</see> of the Binary Output.
        /// </summary>
        /// <param name="value">Value to set the runtimeAlarm <see cref="Point">Point</see> to.</param>
        /// <returns>Whether the set was successful.</returns>
        public bool setRuntimeAlarm(object value)
        {

            // This uses the same test as getRuntimeAlarm, so the value goes to the slot being
            // shown. On firmware before 1.5 the whole-number path below is used even in FO or PWM
            // mode.
            if (this.enableFO.isOn || this.getPWMCycle().value > 0)
            {
                if (FirmwareVersionAtLeast(1,5))
                {
                    // .5 increment, to 100, float
                    float tempFloversized = System.Convert.ToSingle(value);
                    // Rounds to the nearest 0.5, so 37.3 becomes 75 / 2 = 37.5. Math.Round sends
                    // midpoints to the even number, so 37.25 becomes 74 / 2 = 37.0.
                    tempFloversized = (float)Math.Round(tempFloversized * 2) ;
                    tempFloversized /= 2;
                    // Only [2] is written on this path; the whole-number slots keep their values.
                    if (tempFloversized <= ((FloatPoint)runtimeAlarm[2]).valueCeiling && tempFloversized >= ((FloatPoint)runtimeAlarm[2]).valueFloor)
                    {
                        ((FloatPoint)runtimeAlarm[2]).value = tempFloversized;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            // Multiples of 50, to 12750
            int tempValue = System.Convert.ToInt32(value);
            // Convert.ToInt32 throws for values it cannot convert. A value in range is cut down to
            // a multiple of 50, so 1234 becomes 24 * 50 = 1200. Both IntPoint slots get it, and
            // [2] is left unchanged.
            if (tempValue <= ((IntPoint)runtimeAlarm[0]).valueCeiling && tempValue >= ((IntPoint)runtimeAlarm[0]).valueFloor)
            {
                //insures value conforms to proper format
                int tempInt = tempValue / 50;
                ((IntPoint)runtimeAlarm[0]).value = tempInt * 50;
                ((IntPoint)runtimeAlarm[1]).value = tempInt * 50;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the usePI <see cref="BoolPoint">BoolPoint</see> from the Binary Output.
        /// </summary>
        /// <returns>Clone of the usePI <see cref="BoolPoint">BoolPoint</see>.</returns>
        /// <remarks>Copy of Point is made for modification, as the Binary Output 
        /// BoolPoint with its current value is kept until the value is set. This
        /// also ensures external changes to the copy may not affect the Binary 
        /// Output.</remarks>
        public BoolPoint getUsePI()
        {
            // Order matters, FO on top
            if (this.enableFO.isOn)
            {
                return (BoolPoint)usePI[1].Clone();
            }
            else
            {
                return (BoolPoint)usePI[0].Clone();
            }
        }

        /// <summary>
        /// Sets the Binary Output to factory defaults.
        /// </summary>
        internal void defaultUsePI()
        {
            usePI = new BoolPoint[2];

            usePI[0] = new BoolPoint(false, false,
                ParameterHeader + "11", 3311, 3312);
            usePI[1] = new BoolPoint(false, false,
                ParameterHeader + "11", 3232, 3232);
        }

        /// <summary>
        /// Sets the usePI <see cref="BoolPoint">BoolPoint</see> of the Binary Output.
        /// </summary>
        /// <param name="value">Value to set the usePI <see cref="BoolPoint">BoolPoint</see> to.</param>
        /// <remarks>To retrieve the Binary Output's current value, use <see cref="getUsePI()">getUsePI</see>
        /// and inspect the 'value' property of resulting Binary Output.</remarks>
        /// <returns>Whether the set was successful.</returns>
        public bool setUsePI(bool value)
        {
            this.usePI[0].isOn = value;
            this.usePI[1].isOn = value;

            return true;
        }

        /// <summary>
        /// Gets the activationLimitPI <see cref="FloatPoint">FloatPoint</see> from the Binary Output.
        /// </summary>
        /// <returns>Clone of the activationLimitPI <see cref="FloatPoint">FloatPoint</see>.</returns>
        /// <remarks>Copy of FloatPoint is made for modification, as the Binary Output 
        /// FloatPoint with its current value is kept until the value is set. This
        /// also ensures external changes to the copy may not affect the Binary 
        /// Output.</remarks>
        public FloatPoint getActivationLimitPI()
        {
            // Order matters, FO on top
            if (this.enableFO.isOn)
            {
                return (FloatPoint)this.activationLimitPI[1].Clone();
            }
            else
            {
                return (FloatPoint)this.activationLimitPI[0].Clone();
            }
        }

        /// <summary>
        /// Sets the Binary Output to factory defaults.
        /// </summary>
        internal void defaultActivationLimitPI()
        {
            this.activationLimitPI = new FloatPoint[2];

            this.activationLimitPI[0] = new FloatPoint(50, 50, 100, 0, 111,
                ParameterHeader + "12", 3315, 3316);
            this.activationLimitPI[1] = new FloatPoint(50, 50, 100, 0, 111,
                ParameterHeader + "12", 3232, 3232);
        }

        /// <summary>
        /// Sets the activationLimitPI <see cref="FloatPoint">FloatPoint</see> of the Binary Output.
        /// </summary>
        /// <param name="value">Value to set the activationLimitPI <see cref="FloatPoint">FloatPoint</see> to.</param>
        /// <returns>Whether the set was successful.</returns>
        public bool setActivationLimitPI(float value)
        {
            if (value <= this.activationLimitPI[0].valueCeiling
                    && value >= this.activationLimitPI[0].valueFloor)
            {
                // Rounded to one decimal in both slots, so 42.37 becomes 42.4.
                this.activationLimitPI[0].value = (float)(Math.Round(value, 1));
                this.activationLimitPI[1].value = (float)(Math.Round(value, 1));
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the deactivationLimitPI <see cref="FloatPoint">FloatPoint</see> from the Binary Output.
        /// </summary>
        /// <returns>Clone of the deactivationLimitPI <see cref="FloatPoint">FloatPoint</see>.</returns>
        /// <remarks>Copy of FloatPoint is made for modification, as the Binary Output 
        /// FloatPoint with its current value is kept until the value is set. This
        /// also ensures external changes to the copy may not affect the Binary 
        /// Output.</remarks>
        public FloatPoint getDeactivationLimitPI()
        {
            // Order matters, FO on top
            if (this.enableFO.isOn)
            {
                return (FloatPoint)this.deactivationLimitPI[1].Clone();
            }
            else
            {
                return (FloatPoint)this.deactivationLimitPI[0].Clone();
            }
        }

        /// <summary>
        /// Sets the Binary Output to factory defaults.
        /// </summary>
        internal void defaultDeactivationLimitPI()
        {
            this.deactivationLimitPI = new FloatPoint[2];

            this.deactivationLimitPI[0] = new FloatPoint(40, 40, 100, 0, 111,
                ParameterHeader + "13", 3319, 3320);
            this.deactivationLimitPI[1] = new FloatPoint(40, 40, 100, 0, 111,
                ParameterHeader + "13", 3232, 3232);
        }

        /// <summary>
        /// Sets the deactivationLimitPI <see cref="FloatPoint">FloatPoint</see> of the Binary Output.
        /// </summary>
        /// <param name="value">Value to set the deactivationLimitPI <see cref="FloatPoint">FloatPoint</see> to.</param>
        /// <returns>Whether the set was successful.</returns>
        public bool setDeactivationLimitPI(float value)
        {
            if (value <= this.deactivationLimitPI[0].valueCeiling
                    && value >= this.deactivationLimitPI[0].valueFloor)
            {
                // Rounded to one decimal in both slots, as in setActivationLimitPI.
                this.deactivationLimitPI[0].value = (float)(Math.Round(value, 1));
                this.deactivationLimitPI[1].value = (float)(Math.Round(value, 1));
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Gets the activationLimitUI <see cref="FloatPoint">FloatPoint</see> from the Binary Output.
        /// </summary>
        /// <returns>Clone of the activationLimitUI <see cref="FloatPoint">FloatPoint</see>.</returns>
        /// <remarks>Copy of FloatPoint is made for modification, as the Binary Output 
        /// FloatPoint with its current value is kept until the value is set. This
        /// also ensures external changes to the copy may not affect the Binary 
        /// Output.</remarks>
        public FloatPoint getActivationLimitUI()
        {
            // Order matters, FO on top
            if (this.enableFO.isOn)
            {
                FloatPoint toMod = (FloatPoint)this.activationLimitUI[1].Clone();
                // A range whose floor equals its ceiling allows only one value, so that value is
                // returned without scaling.
                if (toMod.valueCeiling == toMod.valueFloor)
                {
                    toMod.value = toMod.valueCeiling;
                    return toMod;
                }

                // Stored values are fractions of the range, and here they are turned back into
                // absolute values. With the default floor -50 and ceiling 205, a stored 0.3 shows
                // as 0.3 * 255 - 50 = 26.5, and the stored default 0 shows as -50. Results outside
                // the range are clamped to the nearer bound, and the default value is clamped with
                // them.
                toMod.value = (float)Math.Round((double)(toMod.value * (toMod.valueCeiling - toMod.valueFloor) + toMod.valueFloor), 1);
                toMod.defaultValue = (float)Math.Round((double)(toMod.defaultValue * (toMod.valueCeiling - toMod.valueFloor) + toMod.valueFloor), 1);
                if (toMod.value > toMod.valueCeiling)
                {
                    toMod.value = toMod.valueCeiling;
                    toMod.defaultValue = toMod.valueCeiling;
                }
                else if (toMod.value < toMod.valueFloor)
                {
                    toMod.value = toMod.valueFloor;
                    toMod.defaultValue = toMod.valueFloor;
                }
                return toMod;
            }
            else
            {
                FloatPoint toMod = (FloatPoint)this.activationLimitUI[0].Clone();
                if (toMod.valueCeiling == toMod.valueFloor)
                {
                    toMod.value = toMod.valueCeiling;
                    return toMod;
                }

                // Same conversion and clamping as the FO branch, applied to slot [0].
                toMod.value = (float)Math.Round((double)(toMod.value * (toMod.valueCeiling - toMod.valueFloor) + toMod.valueFloor), 1);
                toMod.defaultValue = (float)Math.Round((double)(toMod.defaultValue * (toMod.valueCeiling - toMod.valueFloor) + toMod.valueFloor), 1);
                if (toMod.value > toMod.valueCeiling)
                {
                    toMod.value = toMod.valueCeiling;
                    toMod.defaultValue = toMod.valueCeiling;
                }
                else if (toMod.value < toMod.valueFloor)
                {
                    toMod.value = toMod.valueFloor;
                    toMod.defaultValue = toMod.valueFloor;
                }
                return toMod;
            }            
        }

        /// <summary>
        /// Sets the Binary Output to factory defaults.
        /// </summary>
        internal void defaultActivationLimitUI()
        {
            this.activationLimitUI = new FloatPoint[2];

            // The default range of -50 to 205 holds until rangeChange sets it from the selected
            // single input. Stored values are fractions of the range and start at 0.
            this.activationLimitUI[0] = new FloatPoint(0, 0, 205, -50, 111,
                ParameterHeader + "14", 3323, 3324);
            this.activationLimitUI[1] = new FloatPoint(0, 0, 205, -50, 111,
                ParameterHeader + "14", 3437, 3438);
        }

        /// <summary>
        /// Sets the ActivationLimitUI <see cref="FloatPoint">FloatPoint</see> of the Binary Output.
        /// </summary>
        /// <param name="value">Value to set the ActivationLimitUI <see cref="FloatPoint">FloatPoint</see> to.</param>
        /// <returns>Whether the set was successful.</returns>
        public bool setActivationLimitUI(float value)
        {
            if (value <= this.activationLimitUI[0].valueCeiling
                    && value >= this.activationLimitUI[0].valueFloor)
            {
                // The value is stored as a fraction of the range, so 26.5 with floor -50 and
                // ceiling 205 becomes 76.5 / 255 = 0.3. Both slots get the fraction worked out
                // from the bounds of [0]; rangeChange keeps the bounds of both slots equal.
                this.activationLimitUI[0].value = (value - this.activationLimitUI[0].valueFloor) / (this.activationLimitUI[0].valueCeiling - this.activationLimitUI[0].valueFloor);
                this.activationLimitUI[1].value = (value - this.activationLimitUI[0].valueFloor) / (this.activationLimitUI[0].valueCeiling - this.activationLimitUI[0].valueFloor);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the deactivationLimitUI <see cref="FloatPoint">FloatPoint</see> from the Binary Output.
        /// </summary>
        /// <returns>Clone of the deactivationLimitUI <see cref="FloatPoint">FloatPoint</see>.</returns>
        /// <remarks>Copy of FloatPoint is made for modification, as the Binary Output 
        /// FloatPoint with its current value is kept until the value is set. This
        /// also ensures external changes to the copy may not affect the Binary 
        /// Output.</remarks>
        public FloatPoint getDeactivationLimitUI()
        {
            // Order matters, FO on top
            if (this.enableFO.isOn)
            {  
                FloatPoint toMod = (FloatPoint)this.deactivationLimitUI[1].Clone();
                if (toMod.valueCeiling == toMod.valueFloor)
                {
                    toMod.value = toMod.valueCeiling;
                    return toMod;
                }

                // Same conversion and clamping as getActivationLimitUI.
                toMod.value = (float)Math.Round((double)(toMod.value * (toMod.valueCeiling - toMod.valueFloor) + toMod.valueFloor), 1);
                toMod.defaultValue = (float)Math.Round((double)(toMod.defaultValue * (toMod.valueCeiling - toMod.valueFloor) + toMod.valueFloor), 1);
                if (toMod.value > toMod.valueCeiling)
                {
                    toMod.value = toMod.valueCeiling;
                    toMod.defaultValue = toMod.valueCeiling;
                }
                else if (toMod.value < toMod.valueFloor)
                {
                    toMod.value = toMod.valueFloor;
                    toMod.defaultValue = toMod.valueFloor;
                }
                return toMod;
            }
            else
            {
                FloatPoint toMod = (FloatPoint)this.deactivationLimitUI[0].Clone();
                if (toMod.valueCeiling == toMod.valueFloor)
                {
                    toMod.value = toMod.valueCeiling;
                    return toMod;
                }

                toMod.value = (float)Math.Round((double)(toMod.value * (toMod.valueCeiling - toMod.valueFloor) + toMod.valueFloor), 1);
                toMod.defaultValue = (float)Math.Round((double)(toMod.defaultValue * (toMod.valueCeiling - toMod.valueFloor) + toMod.valueFloor), 1);
                if (toMod.value > toMod.valueCeiling)
                {
                    toMod.value = toMod.valueCeiling;
                    toMod.defaultValue = toMod.valueCeiling;
                }
                else if (toMod.value < toMod.valueFloor)
                {
                    toMod.value = toMod.valueFloor;
                    toMod.defaultValue = toMod.valueFloor;
                }
                return toMod;
            }
        }

        /// <summary>
        /// Sets the Binary Output to factory defaults.
        /// </summary>
        internal void defaultDeactivationLimitUI()
        {
            this.deactivationLimitUI = new FloatPoint[2];

            this.deactivationLimitUI[0] = new FloatPoint(0, 0, 205, -50, 111,
                ParameterHeader + "15", 3327, 3328);
            this.deactivationLimitUI[1] = new FloatPoint(0, 0, 205, -50, 111,
                ParameterHeader + "15", 3441, 3442);
        }

        /// <summary>
        /// Sets the deactivationLimitUI <see cref="FloatPoint">FloatPoint</see> of the Binary Output.
        /// </summary>
        /// <param name="value">Value to set the deactivationLimitUI <see cref="FloatPoint">FloatPoint</see> to.</param>
        /// <returns>Whether the set was successful.</returns>
        public bool setDeactivationLimitUI(float value)
        {
            if (value <= this.deactivationLimitUI[0].valueCeiling
                    && value >= this.deactivationLimitUI[0].valueFloor)
            {
                // Same fraction as setActivationLimitUI, worked out from the bounds of slot [0]
                // and written to both slots.
                this.deactivationLimitUI[0].value = (value - this.deactivationLimitUI[0].valueFloor) / (this.deactivationLimitUI[0].valueCeiling - this.deactivationLimitUI[0].valueFloor);
                this.deactivationLimitUI[1].value = (value - this.deactivationLimitUI[0].valueFloor) / (this.deactivationLimitUI[0].valueCeiling - this.deactivationLimitUI[0].valueFloor);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the overrideModeEnable <see cref="BoolPoint">BoolPoint</see> from the Binary Output.
        /// </summary>
        /// <returns>Clone of the overrideModeEnable <see cref="BoolPoint">BoolPoint</see>.</returns>
        /// <remarks>Copy of Point is made for modification, as the Binary Output 
        /// BoolPoint with its current value is kept until the value is set. This
        /// also ensures external changes to the copy may not affect the Binary 
        /// Output.</remarks>
        public BoolPoint getOverrideModeEnable()
        {
            return (BoolPoint)overrideModeEnable.Clone();
        }

        /// <summary>
        /// Sets the Binary Output to factory defaults.
        /// </summary>
        internal void defaultOverrideModeEnable()
        {
            overrideModeEnable = new BoolPoint(false, false, 
                ParameterHeader + "16", 3365, 3366);
            // Only with specific firmware or higher
            if (!FirmwareVersionAtLeast(1, 7))
            {
                // Before firmware 1.7 the point keeps its value, but its label and help index are
                // both set to 3028.
                overrideModeEnable.LangIndex = 3028;
                overrideModeEnable.HelpIndex = 3028;
            }
        }

        /// <summary>
        /// Sets the overrideModeEnable <see cref="BoolPoint">BoolPoint</see> of the Binary Output.
        /// </summary>
        /// <param name="value">Value to set the overrideModeEnable <see cref="BoolPoint">BoolPoint</see> to.</param>
        /// <remarks>To retrieve the Binary Output's current value, use <see cref="getOverrideModeEnable()">getOverrideModeEnable</see>
        /// and inspect the 'value' property of resulting Binary Output.</remarks>
        /// <returns>Whether the set was successful.</returns>
        public bool setOverrideModeEnable(bool value)
        {
            this.overrideModeEnable.isOn = value;

            return true;
        }

        /// <summary>
        /// Gets the BOSetPoint. This takes a specific control input
        /// and FO combination into account in order to get the 
        /// correct <see cref="FloatPoint">FloatPoint</see> to pass 
        /// to the UI.
        /// </summary>
        /// <returns>Clone of the BOSetPoint <see cref="FloatPoint">FloatPoint</see>.</returns>
        /// <remarks>Copy of Point is made for modification, as the Binary Output 
        /// Point with its current value is kept until the value is set. This
        /// also ensures external changes to the copy may not affect the Binary 
        /// Output.</remarks>
        public FloatPoint getBOSetPoint()
        {
            return (FloatPoint)BOSetPoint.floatinternal.Clone();
        }

        /// <summary>
        /// Sets the Binary Output to factory defaults.
        /// </summary>
        internal void defaultBOSetPoint()
        {
            BOSetPoint = new SetPoint(
                new FloatPoint(0, 0, 100, 0, 0, ParameterHeader + "SP", 765, 766)
                // This format is binary
                , "050");
        }

        /// <summary>
        /// Sets the BOSetPoint <see cref="FloatPoint">FloatPoint</see> of the output.
        /// </summary>
        /// <param name="value">Value to set the BOSetPoint to.</param>
        /// <returns>Whether the set was successful.</returns>
        public bool setBOSetPoint(float value)
        {
            if (value <= BOSetPoint.floatinternal.valueCeiling
                    && value >= BOSetPoint.floatinternal.valueFloor)
            {
                // Fractional values are kept to one decimal only in FO or PWM mode. Otherwise the
                // set point is snapped to 0 or 100, so 0.5 becomes 0 and 1 becomes 100.
                if (enableFO.isOn || getPWMCycle().value > 0)
                {
                    BOSetPoint.floatinternal.value = (float)Math.Round(value, 1);
                }
                else
                {
                    BOSetPoint.floatinternal.value = value < 1 ? 0 : 100;
                }
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion SETTERS
        #region CONNECTION
        ///<inheritdoc>/>
        internal override void setManager(Manager manager)
        {
            // The cast throws InvalidCastException if a manager of another type is passed.
            this.uom = (UOManager)manager;
        }

        /// <summary>
        /// Updates Points exclusive to a specified firmware, made
        /// during the control loop.
        /// </summary>
        /// <param name="data">Structured read data.</param>
        /// <return>Whether the read was successful; false when hardware 
        /// detail is unavailable.</return>
        public override bool ConnectionRead(byte[][] data)
        {
            // data[0] is a header, not a parameter
            object value;
            int passNum;
            bool didRead = true;
            // A null matrix reads nothing and returns false.
            if (data == null)
            {
                return false;
            }

            // data[0] is the header row passed along with every parameter. Row i feeds
            // AdvancedSteps[i - 1], so rows must arrive in step order. Reading enableFO first
            // matters because it changes which options and slots the later steps accept.
            for (int i = 1; i < data.Length; i++)
            {
                value = parameterRead(data[i], data[0]);
                // Byte 2 of each row is the parameter number that readSet checks against the step.
                passNum = data[i][2];

                // One failed row marks the whole read false, but later rows are still applied.
                if (!readSet(passNum, i-1, value))
                {
                    didRead = false;
                }
            }

            return didRead;
        }

        /// <summary>
        /// A read value is applied through the wizard step so the setter's checks and side effects
        /// run. A row whose parameter number differs from the step's, or whose value type does not
        /// fit the point type, is skipped and still counts as success.
        /// </summary>
        private bool readSet(int parameterNumber, int index, object value)
        {
            bool didWrite = true;

            // Get returns the point for the current mode, so its type and bounds depend on rows
            // already applied. For example, the runtime alarm may come back as an IntPoint or a
            // FloatPoint.
            Point ui = Wizard.AdvancedSteps[index].Get();
            // The parameter number is the text after the 3-character header, so "2d 04" gives 4.
            if (parameterNumber == Convert.ToInt16(ui.Parameter.Substring(3)))
            {
                // Types are compared exactly, so a subclass of a point type matches none of these
                // branches.
                if (ui.GetType().Equals(typeof(EnumPoint)) && value.GetType().Equals(typeof(int)))
                {
                    if (!Wizard.AdvancedSteps[index].Set((int)value))
                    {
                        didWrite = false;
                    } 
                }
                else if (ui.GetType().Equals(typeof(IntPoint)) && value.GetType().Equals(typeof(int)))
                {
                    if (!Wizard.AdvancedSteps[index].Set((int)value))
                    {
                        didWrite = false;
                    }
                }
                else if (ui.GetType().Equals(typeof(FloatPoint)) && (value.GetType().Equals(typeof(float))
                    || value.GetType().Equals(typeof(int))))
                {
                    // An int value is widened to float for float points.
                    float passFloat; 
                    if (value.GetType().Equals(typeof(int)))
                    {
                        passFloat = Convert.ToSingle((int)value);
                    }
                    else
                    {
                        passFloat = (float)value;
                    }
                    // The result of Set is not checked for float points, so a rejected float does
                    // not make the read fail.
                    Wizard.AdvancedSteps[index].Set(passFloat);
                }
                else if (ui.GetType().Equals(typeof(BoolPoint)) && value.GetType().Equals(typeof(bool)))
                {
                    if (!Wizard.AdvancedSteps[index].Set((bool)value))
                    {
                        didWrite = false;
                    }
                }
                else if (ui.GetType().Equals(typeof(BoolArrayPoint)) && value.GetType().Equals(typeof(bool[])))
                {
                    if (!Wizard.AdvancedSteps[index].Set((bool[])value))
                    {
                        didWrite = false;
                    }
                }
            }
            return didWrite;
        }

        /// <summary>
        /// Updates Points exclusive to a specified firmware, made
        /// during the control loop.
        /// </summary>
        /// <param name="ui">Values from UI.</param>
        /// <param name="formats">Formats of parameters connected to</param>
        /// <returns>A matrix to pass through ConnectionBuilder; element [i] will be 
        /// null if cannot be sent alone; all false values means hardware did not built original formats correctly
        /// and remaining elements are null.</returns>
        public override byte[][] ConnectionWrite(byte[] ui, int[] formats)
        {
            byte[] replacement = new byte[3];
            int standardFormat = 7;
            int pwmFormat = 5;

            // The format of parameter 10 follows the choice made in getRuntimeAlarm. From firmware
            // 1.5, FO or a non-zero PWM cycle uses the PWM format 5, otherwise 7. The caller's
            // formats array is changed in place.
            if (FirmwareVersionAtLeast(1, 5) && (enableFO.isOn || PWMCycle[0].value > 0))
            {
                // Make PWM make sense
                formats[10] = pwmFormat;
            }
            else
            {
                formats[10] = standardFormat;
            }

            Queue<int> passQueue = new Queue<int>();
            byte[][] write = new byte[formats.Length][];

            // The last four formats are left out of this loop. A format of 0x40 or more gets no
            // row of its own and stays null. Every other parameter gets a 5-byte row holding the
            // index, the parameter number and three bytes from findType.
            for (int param = 0; param < formats.Length - 4; param++)
            {
                if (formats[param] >= 0x40)
                {
                    // Request is enqueued later for priority
                    passQueue.Enqueue(param);
                    write[param] = null;
                }
                else
                {
                    replacement = findType(param, formats, ui);
                    write[param] = new byte[5];
                    write[param][0] = (byte)(Index);
                    write[param][1] = (byte)(param);
                    for (int k = 0; k < replacement.Length; k++)
                    {
                        write[param][k + 2] = replacement[k];
                    }
                }
            }
            // Above loop may not change these mask arrays
            write[0] = new byte[5];
            // These all have the same index
            write[0][0] = (byte)(Index);
            // Row 0 is rebuilt after the loop, replacing what the loop wrote. It carries parameter
            // 0 and the byte 0x89. Its fourth byte ORs together byte 1 of the findType results for
            // parameters 0, 1, 9 and 11, and also 16 from firmware 1.7.
            write[0][1] = 0;
            write[0][2] = 0x89;
            write[0][3] = (byte)(findType(0, formats, ui)[1] | findType(1, formats, ui)[1]
                | findType(9, formats, ui)[1] | findType(11, formats, ui)[1]);
            if (FirmwareVersionAtLeast(1, 7))
            {
                write[0][3] = (byte)(write[0][3] | findType(16, formats, ui)[1]);
            }
            write[0][4] = 0;

            write[1] = new byte[5];
            write[1][0] = (byte)(Index);
            write[1][1] = 2;
            write[1][2] = 0x89;
            // Row 1 is rebuilt the same way, as parameter 2 combining byte 1 of parameters 2 and
            // 3.
            write[1][3] = (byte)(findType(2, formats, ui)[1] | findType(3, formats, ui)[1]);
            write[1][4] = 0;
            // Stored state is unique to its overlay
            write[13] = new byte[5];
            // Rows 13 and 14 carry parameters 14 and 15. Under single-input control (9) they are
            // filled from the UI limits (14, 15), otherwise from the PI limits (12, 13), matching
            // the labelling done in setControlInput.
            write[13][0] = (byte)(Index);
            write[13][1] = 14;
            write[14] = new byte[5];
            write[14][0] = (byte)(Index);
            write[14][1] = 15;
            byte[] first;
            byte[] second;

            if (controlInput.enumIndex == 9)
            {
                first = findType(14, formats, ui);
                second = findType(15, formats, ui);
            }
            else
            {
                first = findType(12, formats, ui);
                second = findType(13, formats, ui);
            }
            // arrays all have identical structure
            for (int k = 0; k < 3; k++)
            {
                // findType must return at least three bytes for these copies.
                write[13][k + 2] = first[k];
                write[14][k + 2] = second[k];
            }

            return write;
        }
        #endregion CONNECTION

        /// <summary>
        /// This class is designed for a User Interface to generate its controls based off the 
        /// Binary Output's Wizard. The process of including a Binary Output in a Device's 
        /// set is made up of a series of Points that must be configured. The Get and Set methods
        /// called by the UI will be the next Point in question, regardless of branching. There are
        /// methods for each type of result that may be returned by a step. To check if
        /// a Wizard has reached the end, 'CurrentStep' should be checked to be equal to -1. 'result'
        /// can also provide insight on the results of each Set call based upon which Set method was utilized 
        /// to call Set.
        /// </summary>
        public class BOWizard : Wizard
        {
            #region FIELDS

            /// <summary>
            /// Walks through the BO's settings one step at a time. wizardSteps holds steps 0 to 15
            /// for guided setup. AdvancedSteps adds override mode (16) and the set point (17), and
            /// its order is the parameter order ConnectionRead relies on.
            /// </summary>
            private BO _bo;
            private Object placeholder;
            /// <summary>
            /// Steps that accept int values.
            /// </summary>
            private List<int> intList;
            /// <summary>
            /// Steps that accept float values.
            /// </summary>
            private List<int> floatList;
            /// <summary>
            /// Steps that accept bool values.
            /// </summary>
            private List<int> boolList;
            /// <summary>
            /// Steps that accept bool array values.
            /// </summary>
            private List<int> boolArrayList;


            #endregion FIELDS

            #region INIT
            /// <summary>
            /// Default Binary Output constructor.
            /// </summary>
            /// <param name="reference">Specified Binary Output.</param>
            public BOWizard(BO reference)
            {
                _bo = reference;
                result = false;
                placeholder = new Object();
                CurrentStep = 0;
                stepHistory = new List<int>();
                // Step index i matches parameter "i" in the point codes for 0 to 15. The runtime
                // alarm step here casts its value to int, while the advanced one passes the value
                // through unconverted.
                wizardSteps = new Step[]{new Step{Get = delegate() { return _bo.getEnableFO(); }, 
                    Set = delegate(Object placeholder) { return _bo.setEnableFO((bool)placeholder); } },
                new Step{Get = delegate() { return _bo.getControlInput(); }, 
                    Set = delegate(Object placeholder) { return _bo.setControlInput((int)placeholder); } },
                new Step{Get = delegate() { return _bo.getInputConfiguration(); }, 
                    Set = delegate(Object placeholder) { return _bo.setInputConfiguration((int)placeholder); } },
                new Step{Get = delegate() { return _bo.getSequenceOrReaction(); }, 
                    Set = delegate(Object placeholder) { return _bo.setSequenceOrReaction((int)placeholder); } },
                new Step{Get = delegate() { return _bo.getSwitchOffDelay(); }, 
                    Set = delegate(Object placeholder) { return _bo.setSwitchOffDelay((int)placeholder); } },
                new Step{Get = delegate() { return _bo.getSwitchOnDelay(); }, 
                    Set = delegate(Object placeholder) { return _bo.setSwitchOnDelay((int)placeholder); } },
                new Step{Get = delegate() { return _bo.getPWMCycle(); }, 
                    Set = delegate(Object placeholder) { return _bo.setPWMCycle((int)placeholder); } },
                new Step{Get = delegate() { return _bo.getAlarmOn(); }, 
                    Set = delegate(Object placeholder) { return _bo.setAlarmOn((bool[])placeholder); } },
                new Step{Get = delegate() { return _bo.getAlarmOff(); }, 
                    Set = delegate(Object placeholder) { return _bo.setAlarmOff((bool[])placeholder); } },
                new Step{Get = delegate() { return _bo.getRuntime(); }, 
                    Set = delegate(Object placeholder) { return _bo.setRuntime((bool)placeholder); } },
                new Step{Get = delegate() { return _bo.getRuntimeAlarm(); }, 
                    Set = delegate(Object placeholder) { return _bo.setRuntimeAlarm(placeholder); } },
                new Step{Get = delegate() { return _bo.getUsePI(); }, 
                    Set = delegate(Object placeholder) { return _bo.setUsePI((bool)placeholder); } },
                new Step{Get = delegate() { return _bo.getActivationLimitPI(); }, 
                    Set = delegate(Object placeholder) { return _bo.setActivationLimitPI((float)placeholder); } },
                new Step{Get = delegate() { return _bo.getDeactivationLimitPI(); }, 
                    Set = delegate(Object placeholder) { return _bo.setDeactivationLimitPI((float)placeholder); } },
                new Step{Get = delegate() { return _bo.getActivationLimitUI(); }, 
                    Set = delegate(Object placeholder) { return _bo.setActivationLimitUI((float)placeholder); } },
                new Step{Get = delegate() { return _bo.getDeactivationLimitUI(); }, 
                    Set = delegate(Object placeholder) { return _bo.setDeactivationLimitUI((float)placeholder); } }};
                AdvancedSteps = new Step[]{new Step{Get = delegate() { return _bo.getEnableFO(); },
                    Set = delegate(Object placeholder) { return _bo.setEnableFO((bool)placeholder); } },
                new Step{Get = delegate() { return _bo.getControlInput(); },
                    Set = delegate(Object placeholder) { return _bo.setControlInput((int)placeholder); } },
                new Step{Get = delegate() { return _bo.getInputConfiguration(); },
                    Set = delegate(Object placeholder) { return _bo.setInputConfiguration((int)placeholder); } },
                new Step{Get = delegate() { return _bo.getSequenceOrReaction(); },
                    Set = delegate(Object placeholder) { return _bo.setSequenceOrReaction((int)placeholder); } },
                new Step{Get = delegate() { return _bo.getSwitchOffDelay(); },
                    Set = delegate(Object placeholder) { return _bo.setSwitchOffDelay((int)placeholder); } },
                new Step{Get = delegate() { return _bo.getSwitchOnDelay(); },
                    Set = delegate(Object placeholder) { return _bo.setSwitchOnDelay((int)placeholder); } },
                new Step{Get = delegate() { return _bo.getPWMCycle(); },
                    Set = delegate(Object placeholder) { return _bo.setPWMCycle((int)placeholder); } },
                new Step{Get = delegate() { return _bo.getAlarmOn(); },
                    Set = delegate(Object placeholder) { return _bo.setAlarmOn((bool[])placeholder); } },
                new Step{Get = delegate() { return _bo.getAlarmOff(); },
                    Set = delegate(Object placeholder) { return _bo.setAlarmOff((bool[])placeholder); } },
                new Step{Get = delegate() { return _bo.getRuntime(); },
                    Set = delegate(Object placeholder) { return _bo.setRuntime((bool)placeholder); } },
                new Step{Get = delegate() { return _bo.getRuntimeAlarm(); },
                    Set = delegate(Object placeholder) { return _bo.setRuntimeAlarm(placeholder); } },
                new Step{Get = delegate() { return _bo.getUsePI(); },
                    Set = delegate(Object placeholder) { return _bo.setUsePI((bool)placeholder); } },
                new Step{Get = delegate() { return _bo.getActivationLimitPI(); },
                    Set = delegate(Object placeholder) { return _bo.setActivationLimitPI((float)placeholder); } },
                new Step{Get = delegate() { return _bo.getDeactivationLimitPI(); },
                    Set = delegate(Object placeholder) { return _bo.setDeactivationLimitPI((float)placeholder); } },
                new Step{Get = delegate() { return _bo.getActivationLimitUI(); },
                    Set = delegate(Object placeholder) { return _bo.setActivationLimitUI((float)placeholder); } },
                new Step{Get = delegate() { return _bo.getDeactivationLimitUI(); },
                    Set = delegate(Object placeholder) { return _bo.setDeactivationLimitUI((float)placeholder); } },
                new Step{Get = delegate() { return _bo.getOverrideModeEnable(); },
                    Set = delegate(Object placeholder) { return _bo.setOverrideModeEnable((bool)placeholder); } },
                new Step{Get = delegate() { return _bo.getBOSetPoint(); },
                    Set = delegate(Object placeholder) { return _bo.setBOSetPoint((float)placeholder); } }};

                // Steps that trigger intList processing instead of array access
                intList = new List<int>() { 1, 2, 3, 4, 5, 6, 10 };
                // Steps that trigger floatList processing instead of array access
                floatList = new List<int>() { 10, 12, 13, 14, 15 };
                // Steps that trigger boolList processing instead of array access
                boolList = new List<int>() { 0, 9, 11 };
                // Steps that trigger boolArrayList processing instead of array access
                boolArrayList = new List<int>() { 7, 8 };
            }

            #endregion INIT
            #region FUNCTIONS
            ///<inheritdoc>/>
            public override bool Set(object value)
            {
                // Null is refused before any type check.
                if (value == null)
                {
                    return false;
                }

                // Value types are matched exactly, so a boxed long or double is refused.
                // CurrentStep is looked up in the lists built in the constructor: int for steps 1
                // to 6 and 10, float for 10 and 12 to 15, bool for 0, 9 and 11, and bool array for
                // 7 and 8. Step 10 appears in both the int and float lists.
                if (value.GetType().Equals(typeof(int)) && intList.Contains(CurrentStep))
                {
                    result = processInt(Convert.ToInt32(value));
                }
                else if (value.GetType().Equals(typeof(float)) && floatList.Contains(CurrentStep))
                {
                    result = processFloat(Convert.ToSingle(value));
                }
                else if (value.GetType().Equals(typeof(bool)) && boolList.Contains(CurrentStep))
                {
                    result = processBool(Convert.ToBoolean(value));
                }
                else if (value.GetType().Equals(typeof(bool[])) && boolArrayList.Contains(CurrentStep))
                {
                    result = processBoolArray((bool[])value);
                }
                else
                {
                    // It does not match the possibilities
                    return false;
                }

                if (result)
                {
                    // The next step is chosen only after a successful set, so a rejected value
                    // keeps the wizard on the same step.
                    findNextStep();
                }

                return result;
            }

            private void findNextStep()
            {
                // The step just completed is read from the end of stepHistory, and Last() throws
                // InvalidOperationException when it is empty. Steps without a rule below leave
                // CurrentStep unchanged here.
                int lastStep = stepHistory.Last();
                if (_bo.enableFO.isOn)
                {
                    // With FO on, the sequence step (3) follows the input configuration (2) only
                    // for control inputs 6, 7 and 9, the ones getSequenceOrReaction offers a
                    // choice for. Any other input goes straight to the off delay (4).
                    if (lastStep == 2)
                    {
                        if (_bo.controlInput.enumIndex == 6 || _bo.controlInput.enumIndex == 7
                            || _bo.controlInput.enumIndex == 9)
                        {
                            CurrentStep = 3;
                        }
                        else
                        {
                            CurrentStep = 4;
                        }
                    }
                    else if (lastStep == 5)
                    {
                        // PWM (6) is skipped while FO is on, so the wizard goes from the on delay
                        // to alarms on (7).
                        CurrentStep = 7;
                    }
                    else if (lastStep == 8)
                    {
                        // After alarms off (8), the runtime and PI steps are skipped. Single input
                        // (9) goes to the UI activation limit (14) and anything else to 16, one
                        // past the last wizard step.
                        if (_bo.controlInput.enumIndex == 9)
                        {
                            CurrentStep = 14;
                        }
                        else
                        {
                            CurrentStep = 16;
                        }
                    }
                }
                else
                {
                    // With FO off, PWM (6) is asked right after the sequence (3) and before the
                    // delays (4, 5). The PWM value decides which delay slot the delay getters and
                    // setters use, so it has to be known first.
                    if (lastStep == 3)
                    {
                        CurrentStep = 6;
                    }
                    else if (lastStep == 5)
                    {
                        // After the delays, PWM has already been asked, so the wizard goes on to
                        // alarms on (7).
                        CurrentStep = 7;
                    }
                    else if (lastStep == 6)
                    {
                        CurrentStep = 4;
                    }
                    else if (lastStep == 11)
                    {
                        // The PI limits (12, 13) are asked only when PI is on and the control
                        // input is below 5, meaning no source (0) or a loop (1 to 4). Single input
                        // (9) goes to the UI activation limit (14). Everything else goes to 16,
                        // one past the last wizard step.
                        if (_bo.usePI[0].isOn && _bo.controlInput.enumIndex < 5)
                        {
                            CurrentStep = 12;
                        }
                        else
                        {
                            if (_bo.controlInput.enumIndex == 9)
                            {
                                CurrentStep = 14;
                            }
                            else
                            {
                                CurrentStep = 16;
                            }
                        }
                    }
                }
                // ELSE do nothing state handled
            }

            #endregion FUNCTIONS        
        }
    }
}
