/*
 * Holds the settings of a UP as typed points (bool, enum and int points plus one set point) and
 * moves them between defaults, XML documents and five-byte records. The constructors fix the
 * hardware counts first, because DefaultAllPoints sizes the digit and bar-graph source lists from
 * those counts. Loading XML builds a temporary UP, reads the document into it and copies its
 * values into this object's own points. UPWizard wraps each getter and setter pair as a step, and
 * ConnectionRead, ConnectionWrite and findValue reach the points only through the AdvancedSteps
 * table by index, so that table's order is the record order. Installation altitude switches
 * between two ranges in updateRangeFahrenheit, which runs on the Changed event and at the end of
 * ConnectionRead.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using MileMex.EasySet.Core.Data;
using System.Linq;
using MileMex.EasySet.Core.Properties;

namespace MileMex.EasySet.Core.Hardware.User
{
    /// <summary>
    /// Represents a UP, being a type of PointCollection.
    /// </summary>
    public class UP : PointCollection, IEquatable<UP>
    {
        #region Fields

        /// <summary>
        /// Hardware counts. The constructors fill them from HardwareBuilder or from the XML count
        /// elements. defaultLargeDigitSource, defaultSmallDigitSource and
        /// defaultAnalogueDisplaySource size their option lists from them, so the counts must hold
        /// their final values before DefaultAllPoints runs. Changing a count afterwards leaves the
        /// existing source lists at their old length until the defaults are rebuilt. GetXDocument
        /// writes the counts and Equals compares them.
        /// </summary>
        private int UICount;
        private int VICount;
        private int CLCount;
        private int AOCount;
        private int FANCount;
        private int BOCount;
        /// <summary>
        /// Each setting is one point object. Getters hand back what Clone returns. Setters that
        /// take a number check it against the point's validOptions or its valueFloor and
        /// valueCeiling. DefaultAllPoints replaces every one of these fields with a freshly built
        /// point.
        /// </summary>
        private BoolPoint opMode, setPoints, manualFanControl, heatCoolChange, timeAccess;
        private EnumPoint powerFailureSetting;
        private BoolPoint economyMode, setFahrenheit, standardDisplay;
        private EnumPoint largeDigitType;
        /// <summary>
        /// Source lists chosen by largeDigitType: slot n serves type n. Slot 0 holds a single none
        /// option, slot 1 holds UICount plus VICount inputs, slot 2 CLCount loops, slot 3 AOCount
        /// outputs, slot 4 FANCount entries and slot 5 BOCount entries, each list led by a 0 for
        /// none. Type 6 has no slot of its own and reads slot 0.
        /// </summary>
        private EnumPoint[] largeDigitSource;
        private EnumPoint smallDigitType;
        /// <summary>
        /// Built and used the same way as largeDigitSource, but keyed by smallDigitType and
        /// identified as parameter 12.
        /// </summary>
        private EnumPoint[] smallDigitSource;
        private EnumPoint analogueDisplayType;
        /// <summary>
        /// Built and used the same way as largeDigitSource, but keyed by analogueDisplayType and
        /// identified as parameter 14.
        /// </summary>
        private EnumPoint[] analogueDisplaySource;
        private BoolPoint displayHeatCoolState;
        private BoolPoint displayAlarmUntilConfirmed;
        private BoolPoint displayAmPm;
        private IntPoint scheduleOverrideTime;
        private BoolPoint backlightAlwaysOn;
        private BoolPoint showSetpointOnly;
        private BoolPoint daylightSavings;
        private BoolPoint noReplyMode;
        private BoolPoint winkAlways;
        private BoolPoint seasons;
        /// <summary>
        /// colourScheme, idleApplication, screenLanguage and installationAltitude are two-slot
        /// arrays. Slot 0 is read and written when FirmwareVersionAtLeast(1, 7) holds. Slot 1,
        /// labelled 4295, is returned otherwise, and on older firmware the setters leave both slots
        /// untouched.
        /// </summary>
        private EnumPoint[] colourScheme;
        /// <summary>
        /// A single point whose label alone depends on the firmware check made when
        /// defaultPIRBacklight runs. The setter does not check firmware.
        /// </summary>
        private IntPoint pirBacklight;
        private IntPoint[] idleApplication;
        private EnumPoint[] screenLanguage;
        private IntPoint[] installationAltitude;
        /// <summary>
        /// Wraps a BoolPoint; the getter, the setter and Equals all work on its boolinternal rather
        /// than on the wrapper.
        /// </summary>
        private SetPoint controllerState;
        private EnumPoint timeSchedules, heatModeOverride, standbyOverride;
        /// <summary>
        /// parameterLock and the two passwords use the fixed ids "LOCK 1" to "LOCK 3" instead of
        /// ParameterHeader. They travel through lockConnectionRead and lockConnectionWrite rather
        /// than ConnectionWrite, and each password setter refuses a value equal to the other
        /// password.
        /// </summary>
        private BoolPoint fanOnly,parameterLock;
        private IntPoint userParameterPw,controllerParameterPw;

        #endregion

        /// <summary>
        /// Loads a UP's data from a hardware object.
        /// </summary>
        /// <param name="builder">Object containing the hardware.</param>
        public UP(HardwareBuilder builder)
        {
            // Index becomes byte 0 of every record that combine builds.
            Index = 1;
            // The wizard can be built before the points exist, because its steps are lambdas that
            // call the getters only when they run.
            Wizard = new UPWizard(this);
            // Must be set before DefaultAllPoints, since every point id is this header plus a
            // number. ConnectionRead parses the text after the first three characters, so the
            // three-character "UP " gives "UP 05" and then 5.
            ParameterHeader = "UP ";
            UICount = builder.GetTotalPhysicalInputs();
            VICount = builder.GetTotalVirtualInputs();
            CLCount = builder._CLCOUNT;
            AOCount = builder._AOCOUNT;
            FANCount = builder._FANCOUNT;
            // Binary outputs are the DO and TRIAC counts added together. For example, 4 DO plus 2
            // TRIAC gives BOCount 6, and each BO source list then has 7 options, 0 for none and 1
            // to 6.
            BOCount = builder._DOCOUNT + builder._TRIACCOUNT;
            // Runs only after the header and all six counts are in place, because the source lists
            // take their sizes from the counts.
            DefaultAllPoints();
            Name = Resources._2151;//Default name
            // Subscribed after the points exist, because updateRangeFahrenheit reads
            // installationAltitude.
            Changed += updateRangeFahrenheit;
        }

        /// <summary>
        /// Loads a UP's data from an XML document.
        /// </summary>
        /// <param name="doc">Document containing the UP.</param>
        /// <param name="meta">Whether to include the meta data.</param>
        public UP(XDocument doc, bool meta)
        {
            // Parses the document into a temporary UP built from a fresh HardwareBuilder. Counts
            // present in the XML replace that builder's counts.
            UP loaded = new UP(new HardwareBuilder().fromHardware(Hardware));
            loaded.loadXML(doc, meta);
            // Header, index and counts come from the temporary copy first, so the DefaultAllPoints
            // call below builds source lists whose sizes match the loaded document.
            Index = loaded.Index;
            ParameterHeader = loaded.ParameterHeader;
            UICount = loaded.UICount;
            VICount = loaded.VICount;
            AOCount = loaded.AOCount;
            CLCount = loaded.CLCount;
            BOCount = loaded.BOCount;
            FANCount = loaded.FANCount;
            // The source lists are rebuilt with the loaded counts before any values are copied in.
            // Copying first would put values into lists sized for the wrong hardware.
            DefaultAllPoints();
            Changed += updateRangeFahrenheit;
            // loadSingle parses the document again into a second temporary UP and copies its
            // values into the points just created.
            loadSingle(doc, meta);
            // Created last, after the points hold their loaded values.
            Wizard = new UPWizard(this);
        }

        #region Default Values
        /// <summary>
        /// Set all points to default values;
        /// </summary>
        public override void DefaultAllPoints()
        {
            // The order matters in one place: defaultDisplayAmPm clears backlightAlwaysOn, so
            // defaultBacklightAlwaysOn must come later in this sequence. The base Fahrenheit flag
            // is not touched here, even though defaultSetFahrenheit resets its point to false.
            defaultOpMode();
            defaultSetPoints();
            defaultManualFanControl();
            defaultHeatCoolChange();
            defaultTimeAccess();
            defaultPowerFailureSetting();
            defaultEconomyMode();
            defaultSetFahrenheit();
            defaultStandardDisplay();
            defaultLargeDigitType();
            defaultLargeDigitSource();
            defaultSmallDigitType();
            defaultSmallDigitSource();
            defaultAnalogueDisplayType();
            defaultAnalogueDisplaySource();
            defaultDisplayHeatCoolState();
            defaultDisplayAlarm();
            defaultDisplayAmPm();
            defaultScheduleOverrideTime();
            // Must stay after defaultDisplayAmPm, which sets backlightAlwaysOn to null.
            defaultBacklightAlwaysOn();
            defaultShowSetpointOnly();
            defaultDaylightSavings();
            defaultNoReplyMode();
            defaultWinkAlways();
            defaultSeasons();
            defaultColourScheme();
            defaultPIRBacklight();
            defaultIdleApplication();
            defaultScreenLanguage();
            // Resets both altitude slots to the range that updateRangeFahrenheit looks for when
            // Fahrenheit is off.
            defaultInstallationAltitude();
            defaultControllerState();
            defaultTimeSchedules();
            defaultHeatModeOverride();
            defaultStandbyOverride();
            defaultFanOnly();
            defaultParameterLock();
            defaultUserParameterPw();
            defaultControllerParameterPw();
        }
        #endregion

        /// <summary>
        /// Overrides the ToString() method to enable writing the UP data to a plain text file.
        /// </summary>
        public override string ToString()
        {
            // The text is a resource heading line followed by whatever the base ToString produces.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendLine(Resources._210);
            sb.AppendLine(base.ToString());
            return sb.ToString();
        }

        #region XML

        /// <summary>
        /// Reads all of the UP's points and counts from an XML document.
        /// </summary>
        /// <param name="doc">Document containing the UP.</param>
        /// <param name="includeMeta">Whether to include the meta data.</param>
        public void loadXML(XDocument doc, bool includeMeta)
        {
            // Checked before doc.Root is read.
            if (doc == null) throw new NullReferenceException("XDocument cannot be null.");

            object obj;
            XElement root = doc.Root;
            // The root name must be exactly "UP", the name GetXDocument writes through
            // typeof(UP).Name, so a document saved by this class passes this check.
            if (root.Name.ToString() != "UP") throw new Exception("Element type must be 'UP'");

            // The base class reads its own part of the document first.
            LoadXML(doc);

            // Each field is read by its element name and cast to the type requested. The array
            // fields request array types, so each slot comes back as one element of the array.
            Util.ReadObjectSingleOrArray(root, "opMode", typeof(BoolPoint), out obj);
            opMode = (BoolPoint)obj;
            Util.ReadObjectSingleOrArray(root, "setPoints", typeof(BoolPoint), out obj);
            setPoints = (BoolPoint)obj;
            Util.ReadObjectSingleOrArray(root, "manualFanControl", typeof(BoolPoint), out obj);
            manualFanControl = (BoolPoint)obj;
            Util.ReadObjectSingleOrArray(root, "heatCoolChange", typeof(BoolPoint), out obj);
            heatCoolChange = (BoolPoint)obj;
            Util.ReadObjectSingleOrArray(root, "timeAccess", typeof(BoolPoint), out obj);
            timeAccess = (BoolPoint)obj;
            Util.ReadObjectSingleOrArray(root, "powerFailureSetting", typeof(EnumPoint), out obj);
            powerFailureSetting = (EnumPoint)obj;
            Util.ReadObjectSingleOrArray(root, "economyMode", typeof(BoolPoint), out obj);
            economyMode = (BoolPoint)obj;
            Util.ReadObjectSingleOrArray(root, "setFahrenheit", typeof(BoolPoint), out obj);
            setFahrenheit = (BoolPoint)obj;
            Util.ReadObjectSingleOrArray(root, "standardDisplay", typeof(BoolPoint), out obj);
            standardDisplay = (BoolPoint)obj;
            Util.ReadObjectSingleOrArray(root, "largeDigitType", typeof(EnumPoint), out obj);
            largeDigitType = (EnumPoint)obj;
            Util.ReadObjectSingleOrArray(root, "largeDigitSource", typeof(EnumPoint[]), out obj);
            largeDigitSource = (EnumPoint[])obj;
            Util.ReadObjectSingleOrArray(root, "smallDigitType", typeof(EnumPoint), out obj);
            smallDigitType = (EnumPoint)obj;
            Util.ReadObjectSingleOrArray(root, "smallDigitSource", typeof(EnumPoint[]), out obj);
            smallDigitSource = (EnumPoint[])obj;
            Util.ReadObjectSingleOrArray(root, "analogueDisplayType", typeof(EnumPoint), out obj);
            analogueDisplayType = (EnumPoint)obj;
            Util.ReadObjectSingleOrArray(root, "analogueDisplaySource", typeof(EnumPoint[]), out obj);
            analogueDisplaySource = (EnumPoint[])obj;
            Util.ReadObjectSingleOrArray(root, "displayHeatCoolState", typeof(BoolPoint), out obj);
            displayHeatCoolState = (BoolPoint)obj;
            Util.ReadObjectSingleOrArray(root, "displayAlarmUntilConfirmed", typeof(BoolPoint), out obj);
            displayAlarmUntilConfirmed = (BoolPoint)obj;
            Util.ReadObjectSingleOrArray(root, "displayAmPm", typeof(BoolPoint), out obj);
            displayAmPm = (BoolPoint)obj;
            Util.ReadObjectSingleOrArray(root, "scheduleOverrideTime", typeof(IntPoint), out obj);
            scheduleOverrideTime = (IntPoint)obj;
            Util.ReadObjectSingleOrArray(root, "backlightAlwaysOn", typeof(BoolPoint), out obj);
            backlightAlwaysOn = (BoolPoint)obj;
            Util.ReadObjectSingleOrArray(root, "showSetpointOnly", typeof(BoolPoint), out obj);
            showSetpointOnly = (BoolPoint)obj;
            Util.ReadObjectSingleOrArray(root, "daylightSavings", typeof(BoolPoint), out obj);
            daylightSavings = (BoolPoint)obj;
            Util.ReadObjectSingleOrArray(root, "noReplyMode", typeof(BoolPoint), out obj);
            noReplyMode = (BoolPoint)obj;
            Util.ReadObjectSingleOrArray(root, "winkAlways", typeof(BoolPoint), out obj);
            winkAlways = (BoolPoint)obj;
            Util.ReadObjectSingleOrArray(root, "seasons", typeof(BoolPoint), out obj);
            seasons = (BoolPoint)obj;
            Util.ReadObjectSingleOrArray(root, "colourScheme", typeof(EnumPoint[]), out obj);
            colourScheme = (EnumPoint[])obj;
            Util.ReadObjectSingleOrArray(root, "pirBacklight", typeof(IntPoint), out obj);
            pirBacklight = (IntPoint)obj;
            Util.ReadObjectSingleOrArray(root, "idleApplication", typeof(IntPoint[]), out obj);
            idleApplication = (IntPoint[])obj;
            Util.ReadObjectSingleOrArray(root, "screenLanguage", typeof(EnumPoint[]), out obj);
            screenLanguage = (EnumPoint[])obj;
            Util.ReadObjectSingleOrArray(root, "installationAltitude", typeof(IntPoint[]), out obj);
            installationAltitude = (IntPoint[])obj;
            // controllerState is read as a whole SetPoint, wrapper included.
            Util.ReadObjectSingleOrArray(root, "controllerState", typeof(SetPoint), out obj);
            controllerState = (SetPoint)obj;
            Util.ReadObjectSingleOrArray(root, "timeSchedules", typeof(EnumPoint), out obj);
            timeSchedules = (EnumPoint)obj;
            Util.ReadObjectSingleOrArray(root, "heatModeOverride", typeof(EnumPoint), out obj);
            heatModeOverride = (EnumPoint)obj;
            Util.ReadObjectSingleOrArray(root, "standbyOverride", typeof(EnumPoint), out obj);
            standbyOverride = (EnumPoint)obj;
            Util.ReadObjectSingleOrArray(root, "fanOnly", typeof(BoolPoint), out obj);
            fanOnly = (BoolPoint)obj;
            Util.ReadObjectSingleOrArray(root, "parameterLock", typeof(BoolPoint), out obj);
            parameterLock = (BoolPoint)obj;
            Util.ReadObjectSingleOrArray(root, "userParameterPw", typeof(IntPoint), out obj);
            userParameterPw = (IntPoint)obj;
            Util.ReadObjectSingleOrArray(root, "controllerParameterPw", typeof(IntPoint), out obj);
            controllerParameterPw = (IntPoint)obj;

            // Every count element is optional. A missing element keeps the count the temporary UP
            // got from its HardwareBuilder. A present but non-numeric value makes int.Parse throw,
            // and the counts before it are already changed.
            XElement count = root.Element("UICount");
            if (count != null) UICount = int.Parse(count.Value);
            count = root.Element("VICount");
            if (count != null) VICount = int.Parse(count.Value);
            count = root.Element("CLCount");
            if (count != null) CLCount = int.Parse(count.Value);
            count = root.Element("AOCount");
            if (count != null) AOCount = int.Parse(count.Value);
            count = root.Element("FANCount");
            if (count != null) FANCount = int.Parse(count.Value);
            count = root.Element("BOCount");
            if (count != null) BOCount = int.Parse(count.Value);

            // Cleared first because GetXDocument appends ExtraElements to the document it returns.
            // Without this, the comparison document would already contain the extras from an
            // earlier load.
            ExtraElements = null;
            // Keeps whatever GetExtraXElements returns when comparing the loaded root with a
            // freshly written one. GetXDocument adds ExtraElements back on save, so those elements
            // are written out again.
            ExtraElements = Util.GetExtraXElements(doc.Root, GetXDocument().Root);
        }

        /// <summary>
        /// Copies the point values of a UP stored in an XML document into this UP.
        /// </summary>
        /// <param name="doc">Document containing the UP.</param>
        /// <param name="includeMeta">Whether to include the meta data.</param>
        public void loadSingle(XDocument doc, bool includeMeta)
        {
            // Checked before the temporary UP is built.
            if (doc == null) throw new NullReferenceException("XDocument cannot be null.");

            // The temporary copy is always loaded with meta data included, whatever includeMeta
            // says.
            UP loaded = new UP(new HardwareBuilder().fromHardware(Hardware));
            loaded.loadXML(doc, true);
            // Name and Notes come straight from the temporary copy.
            Name = loaded.Name;
            Notes = loaded.Notes;
            // Values are copied into this UP's existing point objects, so the fields keep the
            // objects DefaultAllPoints built, option lists included, and only receive the loaded
            // values.
            CopyValues(loaded.opMode, opMode);
            CopyValues(loaded.setPoints, setPoints);
            CopyValues(loaded.manualFanControl, manualFanControl);
            CopyValues(loaded.heatCoolChange, heatCoolChange);
            CopyValues(loaded.timeAccess, timeAccess);
            CopyValues(loaded.powerFailureSetting, powerFailureSetting);
            CopyValues(loaded.economyMode, economyMode);
            CopyValues(loaded.setFahrenheit, setFahrenheit);
            CopyValues(loaded.standardDisplay, standardDisplay);
            CopyValues(loaded.largeDigitType, largeDigitType);
            CopyValues(loaded.largeDigitSource, largeDigitSource);
            CopyValues(loaded.smallDigitType, smallDigitType);
            CopyValues(loaded.smallDigitSource, smallDigitSource);
            CopyValues(loaded.analogueDisplayType, analogueDisplayType);
            CopyValues(loaded.analogueDisplaySource, analogueDisplaySource);
            CopyValues(loaded.displayHeatCoolState, displayHeatCoolState);
            CopyValues(loaded.displayAlarmUntilConfirmed, displayAlarmUntilConfirmed);
            CopyValues(loaded.displayAmPm, displayAmPm);
            CopyValues(loaded.scheduleOverrideTime, scheduleOverrideTime);
            CopyValues(loaded.backlightAlwaysOn, backlightAlwaysOn);
            CopyValues(loaded.showSetpointOnly, showSetpointOnly);
            CopyValues(loaded.daylightSavings, daylightSavings);
            CopyValues(loaded.noReplyMode, noReplyMode);
            CopyValues(loaded.winkAlways, winkAlways);
            CopyValues(loaded.seasons, seasons);
            CopyValues(loaded.colourScheme, colourScheme);
            CopyValues(loaded.pirBacklight, pirBacklight);
            CopyValues(loaded.idleApplication, idleApplication);
            CopyValues(loaded.screenLanguage, screenLanguage);
            // Fahrenheit is taken from the just-copied setFahrenheit point, before
            // installationAltitude is copied.
            Fahrenheit = setFahrenheit.isOn;
            CopyValues(loaded.installationAltitude, installationAltitude);
            CopyValues(loaded.controllerState, controllerState);
            CopyValues(loaded.timeSchedules, timeSchedules);
            CopyValues(loaded.heatModeOverride, heatModeOverride);
            CopyValues(loaded.standbyOverride, standbyOverride);
            CopyValues(loaded.fanOnly, fanOnly);
            CopyValues(loaded.userParameterPw, userParameterPw);
            CopyValues(loaded.parameterLock, parameterLock);
            CopyValues(loaded.controllerParameterPw, controllerParameterPw);
        }

        /// <summary>
        /// Writes the UP's points and counts into a new XML document.
        /// </summary>
        /// <returns>The document containing the UP.</returns>
        public XDocument GetXDocument()
        {
            // The root is named after the class so that loadXML's "UP" check accepts it. The base
            // class writes its own part first, mirroring LoadXML.
            XDocument doc = new XDocument();
            XElement root = new XElement(typeof(UP).Name);
            SaveXML(root);

            // Each field is written under the same element name loadXML reads it by. The write
            // order here differs from the read order.
            Util.WriteObjectSingleOrArray(root, opMode, "opMode");
            Util.WriteObjectSingleOrArray(root, setPoints, "setPoints");
            Util.WriteObjectSingleOrArray(root, manualFanControl, "manualFanControl");
            Util.WriteObjectSingleOrArray(root, heatCoolChange, "heatCoolChange");
            Util.WriteObjectSingleOrArray(root, timeAccess, "timeAccess");
            Util.WriteObjectSingleOrArray(root, powerFailureSetting, "powerFailureSetting");
            Util.WriteObjectSingleOrArray(root, economyMode, "economyMode");
            Util.WriteObjectSingleOrArray(root, setFahrenheit, "setFahrenheit");
            Util.WriteObjectSingleOrArray(root, standardDisplay, "standardDisplay");
            Util.WriteObjectSingleOrArray(root, largeDigitType, "largeDigitType");
            Util.WriteObjectSingleOrArray(root, largeDigitSource, "largeDigitSource");
            Util.WriteObjectSingleOrArray(root, smallDigitType, "smallDigitType");
            Util.WriteObjectSingleOrArray(root, smallDigitSource, "smallDigitSource");
            Util.WriteObjectSingleOrArray(root, analogueDisplayType, "analogueDisplayType");
            Util.WriteObjectSingleOrArray(root, analogueDisplaySource, "analogueDisplaySource");
            Util.WriteObjectSingleOrArray(root, displayHeatCoolState, "displayHeatCoolState");
            Util.WriteObjectSingleOrArray(root, displayAlarmUntilConfirmed, "displayAlarmUntilConfirmed");
            Util.WriteObjectSingleOrArray(root, displayAmPm, "displayAmPm");
            Util.WriteObjectSingleOrArray(root, scheduleOverrideTime, "scheduleOverrideTime");
            Util.WriteObjectSingleOrArray(root, backlightAlwaysOn, "backlightAlwaysOn");
            Util.WriteObjectSingleOrArray(root, showSetpointOnly, "showSetpointOnly");
            Util.WriteObjectSingleOrArray(root, daylightSavings, "daylightSavings");
            Util.WriteObjectSingleOrArray(root, noReplyMode, "noReplyMode");
            Util.WriteObjectSingleOrArray(root, winkAlways, "winkAlways");
            Util.WriteObjectSingleOrArray(root, controllerState, "controllerState");
            Util.WriteObjectSingleOrArray(root, timeSchedules, "timeSchedules");
            Util.WriteObjectSingleOrArray(root, heatModeOverride, "heatModeOverride");
            Util.WriteObjectSingleOrArray(root, standbyOverride, "standbyOverride");
            Util.WriteObjectSingleOrArray(root, fanOnly, "fanOnly");
            Util.WriteObjectSingleOrArray(root, userParameterPw, "userParameterPw");
            Util.WriteObjectSingleOrArray(root, parameterLock, "parameterLock");
            Util.WriteObjectSingleOrArray(root, controllerParameterPw, "controllerParameterPw");
            Util.WriteObjectSingleOrArray(root, seasons, "seasons");
            Util.WriteObjectSingleOrArray(root, colourScheme, "colourScheme");
            Util.WriteObjectSingleOrArray(root, pirBacklight, "pirBacklight");
            Util.WriteObjectSingleOrArray(root, idleApplication, "idleApplication");
            Util.WriteObjectSingleOrArray(root, screenLanguage, "screenLanguage");
            Util.WriteObjectSingleOrArray(root, installationAltitude, "installationAltitude");
            // The counts are saved so that a reload can rebuild the source lists at the same
            // sizes.
            Util.WriteObjectSingleOrArray(root, UICount, "UICount");
            Util.WriteObjectSingleOrArray(root, VICount, "VICount");
            Util.WriteObjectSingleOrArray(root, CLCount, "CLCount");
            Util.WriteObjectSingleOrArray(root, AOCount, "AOCount");
            Util.WriteObjectSingleOrArray(root, FANCount, "FANCount");
            Util.WriteObjectSingleOrArray(root, BOCount, "BOCount");

            // Adding a null ExtraElements adds nothing, so a UP built from hardware saves without
            // extras.
            root.Add(ExtraElements);
            doc.Add(root);
            return doc;
        }

        #endregion

        #region Public Access/Modifier Methods

        /// <summary>
        /// The user parameters have no manager: HardwareModel keeps them apart from the others.
        /// </summary>
        internal override void setManager(Manager manager)
        {
        }

        /// <summary>
        /// Its override is empty, as its comment says.
        /// </summary>
        internal override void UpdateOptionAvailability()
        {
            //Not used
        }

        /// <summary>
        /// valueCeiling marks which range the altitude is in: 4250 when Fahrenheit is off and 12750
        /// when it is on. Each branch fires only when the ceiling disagrees with Fahrenheit, so
        /// running it twice does not scale the value twice. Both branches check
        /// installationAltitude for null, because Changed can fire before the array exists.
        /// </summary>
        internal void updateRangeFahrenheit()
        {
            if(Fahrenheit && installationAltitude != null && installationAltitude[0].valueCeiling == 4250)
                {
                    // 12750 is 4250 × 3, so the scaled maximum lands exactly on the new ceiling.
                    installationAltitude[0].valueCeiling = 12750;
                    installationAltitude[1].valueCeiling = 12750;
                    // For example, a value of 1000 becomes 3000, and slot 1 is then given the same
                    // 3000. The label of slot 0 switches from 4474 to 4475.
                    installationAltitude[0].value = installationAltitude[0].value*3;
                    installationAltitude[1].value = installationAltitude[0].value;
                    installationAltitude[0].LangIndex = 4475;
                }
            else if(!Fahrenheit && installationAltitude != null && installationAltitude[0].valueCeiling == 12750)
                {
                    installationAltitude[0].valueCeiling = 4250;
                    installationAltitude[1].valueCeiling = 4250;
                    // Integer division rounds down. 3000 returns to 1000, while 3020 becomes 1006.
                    // The label goes back to 4474.
                    installationAltitude[0].value = installationAltitude[0].value/3;
                    installationAltitude[1].value = installationAltitude[0].value;
                    installationAltitude[0].LangIndex = 4474;
                }
        }
        #endregion

        #region Point Broadcasting

        #region OpMode
        /// <summary>
        /// Retrieves the Operating Mode point, which determines whether to operate in automatic or manual mode.
        /// </summary>
        public BoolPoint getOpMode()
        {
            // getOpMode backs AdvancedSteps index 0, which ConnectionWrite reads when it packs the
            // first record.
            return (BoolPoint)opMode.Clone();
        }
        internal void defaultOpMode()
        {
            // The id "UP 00" carries parameter number 0, the same as this point's AdvancedSteps
            // index, and ConnectionRead relies on that match.
            opMode = new BoolPoint(true, true, ParameterHeader + "00", 2160, 2161);
        }
        /// <summary>
        /// Returns true if the operation occurred, Automatic if True, Manual if False.
        /// </summary>
        public bool setOpMode(bool value)
        {
            // The bool setters store any value and always return true. The Set methods of the
            // wizard steps pass that result on.
            opMode.isOn = value; ;
            return true;
        }
        #endregion

        #region setPoints
        /// <summary>
        /// Retrieves the Set Point visibility point, which determines whether to user is able to see the set points.
        /// </summary>
        public BoolPoint getSetPoints()
        {
            // Backs AdvancedSteps index 1. The point's id number 01 matches that index.
            return (BoolPoint)setPoints.Clone();
        }
        internal void defaultSetPoints()
        {
            setPoints = new BoolPoint(true, true, ParameterHeader + "01", 2164, 2165);
        }
        /// <summary>
        /// Rurns true if the operation occurred, AOff if True.
        /// </summary>
        public bool setSetPoints(bool value)
        {
            // No check is made. Any bool is stored and true is returned.
            setPoints.isOn = value; ;
            return true;
        }
        #endregion

        #region Manual Fan Control
        /// <summary>
        /// Retrieves the Manual Fan Control bool point.
        /// </summary>
        public BoolPoint getManualFanControl()
        {
            // Backs AdvancedSteps index 2, id number 02.
            return (BoolPoint)manualFanControl.Clone();
        }
        internal void defaultManualFanControl()
        {
            manualFanControl = new BoolPoint(true, true, ParameterHeader + "02", 2168, 2169);
        }
        /// <summary>
        /// Returns true if the operation occurred, Manual Off if True.
        /// </summary>
        public bool setManualFanControl(bool value)
        {
            manualFanControl.isOn = value; ;
            return true;
        }
        #endregion

        #region Heat/Cool Change
        /// <summary>
        /// Retrieves the Heat/Cool Change point, which determines whether the user is able to change heating/cooling mode.
        /// </summary>
        public BoolPoint getHeatCoolChange()
        {
            // Backs AdvancedSteps index 3, id number 03.
            return (BoolPoint)heatCoolChange.Clone();
        }
        internal void defaultHeatCoolChange()
        {
            heatCoolChange = new BoolPoint(true, true, ParameterHeader + "03", 2172, 2173);
        }
        /// <summary>
        /// Returns true if the operation occurred, Unable if True.
        /// </summary>
        public bool setHeatCoolChange(bool value)
        {
            heatCoolChange.isOn = value; ;
            return true;
        }
        #endregion

        #region Time Access
        /// <summary>
        /// Retrieves the Time Access point, which determines whether the user is able to configure system time settings.
        /// </summary>
        public BoolPoint getTimeAccess()
        {
            // Backs AdvancedSteps index 4, id number 04.
            return (BoolPoint)timeAccess.Clone();
        }
        internal void defaultTimeAccess()
        {
            timeAccess = new BoolPoint(true, true, ParameterHeader + "04", 2176, 2177);
        }
        /// <summary>
        /// Returns true if the operation occurred, Unable if True.
        /// </summary>
        public bool setTimeAccess(bool value)
        {
            timeAccess.isOn = value; ;
            return true;
        }
        #endregion

        #region Power Failure Setting
        /// <summary>
        /// Retrieves the Power Failure Setting enum point, which determines what mode to operate in after a power failure.
        /// </summary>
        public EnumPoint getPowerFailureSetting()
        {
            // Used both as wizardSteps index 0 and as AdvancedSteps index 5. ConnectionWrite
            // places this index in the same record as the display flags at indexes 15 to 17 and
            // 19.
            return (EnumPoint)powerFailureSetting.Clone();
        }
        internal void defaultPowerFailureSetting()
        {
            // Three options, values 0 to 2, labelled 2182 to 2184. vOptions is the list that
            // setPowerFailureSetting checks against.
            Option[] option = new Option[] { new Option() { value = 0, langIndex = 2182 }, new Option() { value = 1, langIndex = 2183 }, new Option() { value = 2, langIndex = 2184 } };
            List<int> vOptions = new List<int>();
            vOptions.Add(0);
            vOptions.Add(1);
            vOptions.Add(2);
            powerFailureSetting = new EnumPoint(2, 2, option, vOptions, ParameterHeader + "05", 2180, 2181);
        }
        /// <summary>
        /// Returns true if the operation occurred.
        /// <para>
        /// Accepted Values:
        /// <para>0: Standby;
        /// <para>1: Auto;
        /// <para>2: Last status.
        /// </para>
        /// </para>
        /// </summary>
        public bool setPowerFailureSetting(int value)
        {
            // The value must appear in validOptions. Anything else, 3 for example, leaves
            // enumIndex unchanged and returns false.
            if (powerFailureSetting.validOptions.Contains(value))
            {
                powerFailureSetting.enumIndex = value;
                return true;
            }
            else return false;
        }
        #endregion

        #region Economy Mode (?)
        /// <summary>
        /// Retrieves the Economy Mode point.
        /// </summary>
        public BoolPoint getEconomyMode()
        {
            return (BoolPoint)economyMode.Clone();
        }
        internal void defaultEconomyMode()
        {
            // Economy mode and the other flags built with false start switched off. OpMode,
            // setPoints and the others built with true start on.
            economyMode = new BoolPoint(false, false, ParameterHeader + "06", 2187, 2188);
        }
        /// <summary>
        /// Returns true if the operation occurred, Prohibit if True.
        /// </summary>
        public bool setEconomyMode(bool value)
        {
            economyMode.isOn = value; ;
            return true;
        }
        #endregion

        #region Set Fahrenheit
        /// <summary>
        /// Retrieves the Set Fahrenheit point, which determines whether the system uses Fahrenheit.
        /// </summary>
        public BoolPoint getSetFahrenheit()
        {
            return (BoolPoint)setFahrenheit.Clone();
        }
        internal void defaultSetFahrenheit()
        {
            // The point starts false. Because DefaultAllPoints does not touch the base Fahrenheit
            // flag, that flag keeps its earlier value until setSetFahrenheit or loadSingle sets
            // it.
            setFahrenheit = new BoolPoint(false, false, ParameterHeader + "07", 2191, 2192);
        }
        /// <summary>
        /// Returns true if the operation occurred, Fahrenheit if True.
        /// </summary>
        public bool setSetFahrenheit(bool value)
        {
            // Both the point and the base Fahrenheit flag are updated. updateRangeFahrenheit
            // compares against the flag, and combine reads the point when it picks its starting
            // byte.
            setFahrenheit.isOn = value;
            Fahrenheit = value;
            return true;
        }
        #endregion

        #region Standard Display
        /// <summary>
        /// Retrieves the Standard Display point, which determines whether the date/time is shown in idle mode.
        /// </summary>
        public BoolPoint getStandardDisplay()
        {
            return (BoolPoint)standardDisplay.Clone();
        }
        internal void defaultStandardDisplay()
        {
            standardDisplay = new BoolPoint(true, true, ParameterHeader + "08", 2195, 2196);
        }
        /// <summary>
        /// Returns true if the operation occurred, As set in application Idle if True.
        /// </summary>
        public bool setStandardDisplay(bool value)
        {
            standardDisplay.isOn = value; ;
            return true;
        }
        #endregion

        #region Large Digit Type
        /// <summary>
        /// Retrieves the Large Digit Type enum point, which determines what value to show in the large digit.
        /// </summary>
        public EnumPoint getLargeDigitType()
        {
            return (EnumPoint)largeDigitType.Clone();
        }
        internal void defaultLargeDigitType()
        {
            // Seven type options, values 0 to 6, labelled 2201 to 2207. defaultSmallDigitType and
            // defaultAnalogueDisplayType build the same list. Type n chooses source slot n in the
            // getters and setters, and 6 chooses slot 0.
            int size = 7;
            List<int> vOption = new List<int>();
            Option[] option = new Option[size];
            for (int i = 0; i < size;i++) { option[i] = new Option() { value = i, langIndex = 2201 + i }; vOption.Add(i); }
            
            // The large digit starts at type 1, so getLargeDigitSource initially returns slot 1,
            // the input list.
            largeDigitType = new EnumPoint(1, 1, option, vOption, ParameterHeader + "09", 2199, 2200);
        }
        /// <summary>
        /// Returns true if the operation occurred.
        /// <para>
        /// Accepted Values:
        /// <para>0: None;
        /// <para>1: Multiple;
        /// <para>2: UI;
        /// <para>3: VI;
        /// <para>4: CLV;
        /// <para>5: A0;
        /// <para>6: Sequence.
        /// </para>
        /// </para>
        /// </summary>
        public bool setLargeDigitType(int value)
        {
            // The type is checked against its own seven options. Changing it does not reset or
            // check the source stored in the newly selected slot.
            if (largeDigitType.validOptions.Contains(value))
            {
                largeDigitType.enumIndex = value;
                return true;
            }
            else return false;
        }
        #endregion

        #region Large Digit Source
        /// <summary>
        /// Retrieves the Large Digit Source enum point, which determines the main point to show in the large digit.
        /// </summary>
        public EnumPoint getLargeDigitSource()
        {
            // Type 6 has no source slot because the array holds only slots 0 to 5, so it is sent
            // to slot 0, the single none option. Every other type indexes the array directly.
            if (largeDigitType.enumIndex == 6) return (EnumPoint)largeDigitSource[0].Clone(); //hardcode for when the source is showing sequence (temperature input)
            else return (EnumPoint)largeDigitSource[largeDigitType.enumIndex].Clone();
        }
        internal void defaultLargeDigitSource()
        {
            // Six slots, indexes 0 to 5, one for each type from 0 to 5.
            int arrayCount = 6;

            largeDigitSource = new EnumPoint[arrayCount];

            //none
            largeDigitSource[0] = new EnumPoint(0, 0, new Option[] { new Option { value = 0, langIndex = 2226 } }, new List<int>() { 0 }, ParameterHeader + "10", 2210, 2211);

            //UI
            int size = UICount + VICount + 1;
            // Worked example with UICount 4 and VICount 2: size is 7. Option 0 is none, labelled
            // 2227. Options 1 to 4 get labels 2070 to 2073, and options 5 and 6 get 2089 and 2090.
            // The input labels start from 2084 plus the option value, so their numbers depend on
            // UICount.
            List<int> hardwareValues = new List<int>();
            hardwareValues.Add(0);

            Option[] hardware = new Option[size]; //the in the extra 1 for a None
            hardware[0] = new Option { value = 0, langIndex = 2227 };
            // The first loop covers values 1 to UICount. The second continues from UICount + 1 up
            // to size − 1, so the values form one unbroken range from 0.
            for (int i = 1; i <= UICount; i++) {
                hardware[i] = new Option { value = i, langIndex = 2069 + i };
                hardwareValues.Add(i);
            }
            for (int i = 1+UICount; i < size; i++) {
                hardware[i] = new Option { value = i, langIndex = 2084 + i };
                hardwareValues.Add(i);
            }

            // Every slot shares the id "UP 10" and differs only in its list and labels, so
            // whichever slot the type selects is sent as parameter 10.
            largeDigitSource[1] = new EnumPoint(0, 0, hardware, hardwareValues, ParameterHeader + "10", 2212, 2213);

            //CL
            size = 1 + CLCount;
            // With CLCount 3, size is 4. Values run from 0 to 3, labelled 2226, then 2480 to 2482.
            // With CLCount 0, only the none option remains.
            List<int> controlValues = new List<int>();
            controlValues.Add(0);

            Option[] controlLoops = new Option[size];
            controlLoops[0] = new Option { value = 0, langIndex = 2226 };
            for (int i = 1; i < size; i++) //start at 1 for none
            {
                controlLoops[i] = new Option { value = i, langIndex = 2479 + i };
                controlValues.Add(i);
            }

            largeDigitSource[2] = new EnumPoint(0, 0, controlLoops, controlValues, ParameterHeader + "10", 2214, 2215);

            //AO
            size = 1 + AOCount;
            // The same pattern applied to AOCount, with the labels counting up from 3180.
            List<int> analogValue = new List<int>();
            analogValue.Add(0);

            Option[] analogOutputs = new Option[size];
            analogOutputs[0] = new Option { value = 0, langIndex = 2226 };
            for (int i = 1; i < size; i++)
            {
                analogOutputs[i] = new Option { value = i, langIndex = 3179 + i };
                analogValue.Add(i);
            }
            largeDigitSource[3] = new EnumPoint(0, 0, analogOutputs, analogValue, ParameterHeader + "10", 2216, 2217);

            //Fan
            List<int> ffunctionValue = new List<int>();
            // The same pattern applied to FANCount, with the labels counting up from 3780.
            ffunctionValue.Add(0);
            size = FANCount+1;//+1 for the none value
            Option[] fanoutputs = new Option[size];
            fanoutputs[0] = new Option { value = 0, langIndex = 2226 };
            for (int i = 1; i < size; i++) { fanoutputs[i] = new Option { value = i, langIndex = i + 3779 }; ffunctionValue.Add(i); }
            largeDigitSource[4] = new EnumPoint(0, 0, fanoutputs, ffunctionValue, ParameterHeader + "10", 2218, 2219);

            //BO
            List<int> functionvalue = new List<int>();
            // The same pattern applied to BOCount, with the labels counting up from 3380.
            functionvalue.Add(0);
            size = BOCount+1;
            Option[] boutoptions = new Option[size]; //+1 for none
            boutoptions[0] = new Option { value = 0, langIndex = 2226 };
            for (int i = 1; i < size; i++) { boutoptions[i] = new Option { value = i, langIndex = 3379 + i }; functionvalue.Add(i); }
            largeDigitSource[5] = new EnumPoint(0, 0, boutoptions, functionvalue, ParameterHeader + "10", 2220, 2221);
        }
        /// <summary>
        /// Returns true if the operation occurred.
        /// </summary>
        public bool setLargeDigitSource(int value)
        {
            // With type 0 or 6 the source is fixed at the none slot, so the call reports success
            // without storing anything.
            if (largeDigitType.enumIndex == 6 || largeDigitType.enumIndex == 0) return true;

            // Only the slot selected by the current type is checked and changed. The value chosen
            // for each other type stays in its own slot and comes back if that type is chosen
            // again.
            if (largeDigitSource[largeDigitType.enumIndex].validOptions.Contains(value))
            {
                largeDigitSource[largeDigitType.enumIndex].enumIndex = value;
                return true;
            }
            else return false;
        }
        #endregion

        #region Small Digit Type
        /// <summary>
        /// Retrieves the Small Digit Type enum point, which determines what value to show in the small digit.
        /// </summary>
        public EnumPoint getSmallDigitType()
        {
            // Backs AdvancedSteps index 11. ConnectionWrite packs it into one record together with
            // the small digit source at index 12.
            return (EnumPoint)smallDigitType.Clone();
        }
        internal void defaultSmallDigitType()
        {
            int size = 7;
            List<int> vOption = new List<int>();
            Option[] option = new Option[size];
            for (int i = 0; i < size; i++) { option[i] = new Option() { value = i, langIndex = 2201 + i }; vOption.Add(i); }
            
            // The small digit starts at type 2, so getSmallDigitSource initially returns slot 2,
            // the loop list.
            smallDigitType = new EnumPoint(2, 2, option, vOption, ParameterHeader + "11", 2230, 2231);
        }
        /// <summary>
        /// Returns true if the operation occurred.
        /// <para>
        /// Accepted Values:
        /// <para>0: None;
        /// <para>1: Multiple;
        /// <para>2: UI;
        /// <para>3: VI;
        /// <para>4: CLV;
        /// <para>5: A0;
        /// <para>6: Sequence.
        /// </para>
        /// </para>
        /// </summary>
        public bool setSmallDigitType(int value)
        {
            // Only the seven type values 0 to 6 are accepted. The stored source slot is not
            // adjusted.
            if (smallDigitType.validOptions.Contains(value))
            {
                smallDigitType.enumIndex = value;
                return true;
            }
            else return false; ;
        }
        #endregion

        #region Small Digit Source
        /// <summary>
        /// Retrieves the Small Digit Source enum point, which determines the main point to show in the small digit.
        /// </summary>
        public EnumPoint getSmallDigitSource()
        {
            // Type 6 falls back to slot 0 here, just as in getLargeDigitSource, because the array
            // has only six slots.
            if (smallDigitType.enumIndex == 6) return (EnumPoint)smallDigitSource[0].Clone(); //hardcode for when the source is showing sequence
            else return (EnumPoint)smallDigitSource[smallDigitType.enumIndex].Clone();
        }
        internal void defaultSmallDigitSource()
        {
            // Built exactly like defaultLargeDigitSource from the same counts, with id "UP 12" and
            // labels 2234 to 2245 for the six slots.
            int arrayCount = 6;

            smallDigitSource = new EnumPoint[arrayCount];

            //none
            smallDigitSource[0] = new EnumPoint(0, 0, new Option[] { new Option { value = 0, langIndex = 2226 } }, new List<int>() { 0 }, ParameterHeader + "12", 2234, 2235);

            //UI
            int size = UICount + VICount + 1;
            List<int> hardwareValues = new List<int>();
            hardwareValues.Add(0);

            Option[] hardware = new Option[size]; //the in the extra 1 for a None
            hardware[0] = new Option { value = 0, langIndex = 2227 };
            for (int i = 1; i <= UICount; i++)
            {
                hardware[i] = new Option { value = i, langIndex = 2069 + i };
                hardwareValues.Add(i);
            }
            for (int i = 1 + UICount; i < size; i++)
            {
                hardware[i] = new Option { value = i, langIndex = 2084 + i };
                hardwareValues.Add(i);
            }

            // Slot 1 is the combined list of UICount plus VICount inputs, with 0 for none.
            smallDigitSource[1] = new EnumPoint(0, 0, hardware, hardwareValues, ParameterHeader + "12", 2236, 2237);

            //CL
            size = 1 + CLCount;
            List<int> controlValues = new List<int>();
            controlValues.Add(0);

            Option[] controlLoops = new Option[size];
            controlLoops[0] = new Option { value = 0, langIndex = 2226 };
            for (int i = 1; i < size; i++) //start at 1 for none
            {
                controlLoops[i] = new Option { value = i, langIndex = 2479 + i };
                controlValues.Add(i);
            }

            smallDigitSource[2] = new EnumPoint(0, 0, controlLoops, controlValues, ParameterHeader + "12", 2238, 2239);

            //AO
            size = 1 + AOCount;
            List<int> analogValue = new List<int>();
            analogValue.Add(0);

            Option[] analogOutputs = new Option[size];
            analogOutputs[0] = new Option { value = 0, langIndex = 2226 };
            for (int i = 1; i < size; i++)
            {
                analogOutputs[i] = new Option { value = i, langIndex = 3179 + i };
                analogValue.Add(i);
            }
            smallDigitSource[3] = new EnumPoint(0, 0, analogOutputs, analogValue, ParameterHeader + "12", 2240, 2241);

            //FAN
            List<int> functionValue = new List<int>();
            functionValue.Add(0);
            size = FANCount+1; //+1 for none
            Option[] fanoutputs = new Option[size];
            fanoutputs[0] = new Option { value = 0, langIndex = 2226 };
            for (int i = 1; i < size; i++) { fanoutputs[i] = new Option { value = i, langIndex = i + 3779 }; functionValue.Add(i); }
            smallDigitSource[4] = new EnumPoint(0, 0, fanoutputs, functionValue, ParameterHeader + "12", 2242, 2243);

            //BO
            List<int> functionvalue = new List<int>();
            functionvalue.Add(0);
            size = BOCount+1;
            Option[] boutoptions = new Option[size]; //+1 for none
            boutoptions[0] = new Option { value = 0, langIndex = 2226 };
            for (int i = 1; i < size; i++) { boutoptions[i] = new Option { value = i, langIndex = 3379 + i }; functionvalue.Add(i); }
            smallDigitSource[5] = new EnumPoint(0, 0, boutoptions, functionvalue, ParameterHeader + "12", 2244, 2245);
        }
        /// <summary>
        /// Returns true if the operation occurred.
        /// </summary>
        public bool setSmallDigitSource(int value)
        {
            // Types 0 and 6 return true without storing, as in setLargeDigitSource.
            if (smallDigitType.enumIndex == 6 || smallDigitType.enumIndex == 0) return true;

            if (smallDigitSource[smallDigitType.enumIndex].validOptions.Contains(value))
            {
                smallDigitSource[smallDigitType.enumIndex].enumIndex = value;
                return true;
            }
            else return false;
        }
        #endregion

        #region Analogue Display Type
        /// <summary>
        /// Retrieves the Analogue Display Type enum point, which determines what value to show in the bar graph.
        /// </summary>
        public EnumPoint getAnalogueDisplayType()
        {
            // Backs AdvancedSteps index 13. ConnectionWrite packs it with the analogue display
            // source at index 14.
            return (EnumPoint)analogueDisplayType.Clone();
        }
        internal void defaultAnalogueDisplayType()
        {
            int size = 7;
            List<int> vOption = new List<int>();
            Option[] option = new Option[size];
            for (int i = 0; i < size; i++) { option[i] = new Option() { value = i, langIndex = 2201 + i }; vOption.Add(i); }
            
            // The bar graph starts at type 3, so getAnalogueDisplaySource initially returns slot
            // 3, the analogue output list.
            analogueDisplayType = new EnumPoint(3, 3, option, vOption, ParameterHeader + "13", 2250, 2251);
        }
        /// <summary>
        /// Returns true if the operation occurred.
        /// <para>
        /// Accepted Values:
        /// <para>0: None;
        /// <para>1: Multiple;
        /// <para>2: UI;
        /// <para>3: VI;
        /// <para>4: CLV;
        /// <para>5: A0;
        /// <para>6: Sequence.
        /// </para>
        /// </para>
        /// </summary>
        public bool setAnalogueDisplayType(int value)
        {
            if (analogueDisplayType.validOptions.Contains(value))
            {
                analogueDisplayType.enumIndex = value;
                return true;
            }
            else return false;
        }
        #endregion

        #region Analogue Display Source
        /// <summary>
        /// Retrieves the Analogue Display Source enum point, which determines what value to show in the bar graph.
        /// </summary>
        public EnumPoint getAnalogueDisplaySource()
        {
            // Type 6 maps to slot 0 here for the same reason as in the digit sources.
            if (analogueDisplayType.enumIndex == 6) return (EnumPoint)analogueDisplaySource[0].Clone(); //hardcode for when the source is showing sequence
            else return (EnumPoint)analogueDisplaySource[analogueDisplayType.enumIndex].Clone();
        }
        internal void defaultAnalogueDisplaySource()
        {
            // Built with the same counts and layout as the digit sources, with id "UP 14" and
            // labels 2254 to 2265. Here slot 1's none option uses label 2226.
            int arrayCount = 6;

            analogueDisplaySource = new EnumPoint[arrayCount];

            //none
            analogueDisplaySource[0] = new EnumPoint(0, 0, new Option[] { new Option { value = 0, langIndex = 2226 } }, new List<int>() { 0 }, ParameterHeader + "14", 2254, 2255);

            //UI
            int size = UICount + VICount + 1;
            List<int> hardwareValues = new List<int>();
            hardwareValues.Add(0);

            Option[] hardware = new Option[size]; //the in the extra 1 for a None
            hardware[0] = new Option { value = 0, langIndex = 2226 };
            for (int i = 1; i <= UICount; i++)
            {
                hardware[i] = new Option { value = i, langIndex = 2069 + i };
                hardwareValues.Add(i);
            }
            for (int i = 1 + UICount; i < size; i++)
            {
                hardware[i] = new Option { value = i, langIndex = 2084 + i };
                hardwareValues.Add(i);
            }

            analogueDisplaySource[1] = new EnumPoint(0, 0, hardware, hardwareValues, ParameterHeader + "14", 2256, 2257);

            //CL
            size = 1 + CLCount;
            List<int> controlValues = new List<int>();
            controlValues.Add(0);

            Option[] controlLoops = new Option[size];
            controlLoops[0] = new Option { value = 0, langIndex = 2226 };
            for (int i = 1; i < size; i++) //start at 1 for none
            {
                controlLoops[i] = new Option { value = i, langIndex = 2479 + i };
                controlValues.Add(i);
            }

            analogueDisplaySource[2] = new EnumPoint(0, 0, controlLoops, controlValues, ParameterHeader + "14", 2258, 2259);

            //AO
            size = 1 + AOCount;
            List<int> analogValue = new List<int>();
            analogValue.Add(0);

            Option[] analogOutputs = new Option[size];
            analogOutputs[0] = new Option { value = 0, langIndex = 2226 };
            for (int i = 1; i < size; i++)
            {
                analogOutputs[i] = new Option { value = i, langIndex = 3179 + i };
                analogValue.Add(i);
            }
            analogueDisplaySource[3] = new EnumPoint(0, 0, analogOutputs, analogValue, ParameterHeader + "14", 2260, 2261);

            //FAN
            List<int> functionValue = new List<int>();
            functionValue.Add(0);
            size = FANCount + 1; //+1 for none
            Option[] fanoutputs = new Option[size];
            fanoutputs[0] = new Option { value = 0, langIndex = 2226 };
            for (int i = 1; i < size; i++) { fanoutputs[i] = new Option { value = i, langIndex = i + 3779 }; functionValue.Add(i); }
            analogueDisplaySource[4] = new EnumPoint(0, 0, fanoutputs, functionValue, ParameterHeader + "14", 2262, 2263);

            //BO
            List<int> functionvalue = new List<int>();
            functionvalue.Add(0);
            size = BOCount + 1;
            Option[] boutoptions = new Option[size]; //+1 for none
            boutoptions[0] = new Option { value = 0, langIndex = 2226 };
            for (int i = 1; i < size; i++) { boutoptions[i] = new Option { value = i, langIndex = 3379 + i }; functionvalue.Add(i); }
            analogueDisplaySource[5] = new EnumPoint(0, 0, boutoptions, functionvalue, ParameterHeader + "14", 2264, 2265);
        }
        /// <summary>
        /// Returns true if the operation occurred.
        /// </summary>
        public bool setAnalogueDisplaySource(int value)
        {
            // Types 0 and 6 return true and leave the source unchanged.
            if (analogueDisplayType.enumIndex == 6 || analogueDisplayType.enumIndex == 0) return true;

            if (analogueDisplaySource[analogueDisplayType.enumIndex].validOptions.Contains(value))
            {
                analogueDisplaySource[analogueDisplayType.enumIndex].enumIndex = value;
                return true;
            }
            else return false;
        }
        #endregion

        #region Display Heat/Cool State
        /// <summary>
        /// Retrieves the Display Heat/Cool State point, which determines whether to the heat/cool state is displayed.
        /// </summary>
        public BoolPoint getDisplayHeatCoolState()
        {
            // Backs AdvancedSteps index 15, one of the flags ConnectionWrite packs in the record
            // led by index 5.
            return (BoolPoint)displayHeatCoolState.Clone();
        }
        internal void defaultDisplayHeatCoolState()
        {
            displayHeatCoolState = new BoolPoint(true, true, ParameterHeader + "15", 2270, 2271);
        }
        /// <summary>
        /// Returns true if the operation occurred, Display if True.
        /// </summary>
        public bool setDisplayHeatCoolState(bool value)
        {
            displayHeatCoolState.isOn = value; ;
            return true;
        }
        #endregion

        #region Display Alarm
        /// <summary>
        /// Retrieves the Display Alarm point, which determines whether the alarm display flashes when there is a current alarm.
        /// </summary>
        public BoolPoint getDisplayAlarm()
        {
            // The getter and setter names drop "UntilConfirmed", but both work on
            // displayAlarmUntilConfirmed. It is AdvancedSteps index 16.
            return (BoolPoint)displayAlarmUntilConfirmed.Clone();
        }
        internal void defaultDisplayAlarm()
        {
            displayAlarmUntilConfirmed = new BoolPoint(true, true, ParameterHeader + "16", 2272, 2273);
        }
        /// <summary>
        /// Returns true if the operation occurred, Display if true.
        /// </summary>
        public bool setDisplayAlarm(bool value)
        {
            displayAlarmUntilConfirmed.isOn = value; ;
            return true;
        }
        #endregion

        #region Display AM/PM
        /// <summary>
        /// Retrieves the Display AM/PM point, which determines whether the AM/PM is displayed with the time.
        /// </summary>
        public BoolPoint getDisplayAmPm()
        {
            return (BoolPoint)displayAmPm.Clone();
        }
        internal void defaultDisplayAmPm()
        {
            // Starts off. AdvancedSteps index 17.
            displayAmPm = new BoolPoint(false, false, ParameterHeader + "17", 2274, 2275);
            // Leaves backlightAlwaysOn null until defaultBacklightAlwaysOn runs, which
            // DefaultAllPoints does later in its sequence.
            backlightAlwaysOn = null;
        }
        /// <summary>
        /// Returns true if the operation occurred, Display if True.
        /// </summary>
        public bool setDisplayAmPm(bool value)
        {
            displayAmPm.isOn = value; ;
            return true;
        }
        #endregion

        #region Schedule Override Time
        /// <summary>
        /// Retrieves the Schedule Override Time point, which determines the length of time the schedule time can be overridden by the UP for.
        /// </summary>
        public IntPoint getScheduleOverrideTime()
        {
            return (IntPoint)scheduleOverrideTime.Clone();
        }
        internal void defaultScheduleOverrideTime()
        {
            // Starts at 60. The setter accepts only values between the point's valueFloor and
            // valueCeiling, limits included.
            scheduleOverrideTime = new IntPoint(60, 60, 0, 255, 113, ParameterHeader + "18", 2276, 2277);
        }
        /// <summary>
        /// Returns true if the operation occurred.
        /// </summary>
        public bool setScheduleOverrideTime(int value)
        {
            // The range check includes both limits. A value outside it returns false and leaves
            // the old value in place.
            if (value <= scheduleOverrideTime.valueCeiling && value >= scheduleOverrideTime.valueFloor)
            {
                scheduleOverrideTime.value = value;
                return true;
            }
            else return false;
        }
        #endregion

        #region Backlight
        /// <summary>
        /// Retrieves the Backlight Always On point.
        /// </summary>
        public BoolPoint getBacklightAlwaysOn()
        {
            // Used both as wizardSteps index 2 and as AdvancedSteps index 19. It needs
            // defaultBacklightAlwaysOn to have run after defaultDisplayAmPm.
            return (BoolPoint)backlightAlwaysOn.Clone();
        }
        internal void defaultBacklightAlwaysOn()
        {
            backlightAlwaysOn = new BoolPoint(false, false, ParameterHeader + "19", 2278, 2279);
        }
        /// <summary>
        /// Returns true if the operation occurred, Always on if True.
        /// </summary>
        public bool setBacklightAlwaysOn(bool value)
        {
            backlightAlwaysOn.isOn = value; ;
            return true;
        }
        #endregion

        #region Show Setpoint Only
        /// <summary>
        /// Retrieves the Show Setpoint Only point.
        /// </summary>
        public BoolPoint getShowSetpointOnly()
        {
            return (BoolPoint)showSetpointOnly.Clone();
        }
        internal void defaultShowSetpointOnly()
        {
            // AdvancedSteps index 20 is the first of the five flags ConnectionWrite packs into the
            // record that starts with setFahrenheit's starting byte.
            showSetpointOnly = new BoolPoint(false, false, ParameterHeader + "20", 2280, 2281);
        }
        /// <summary>
        /// Returns true if the operation occurred, Only set temperature if True.
        /// </summary>
        public bool setShowSetpointOnly(bool value)
        {
            showSetpointOnly.isOn = value; ;
            return true;
        }
        #endregion

        #region Daylight Savings
        /// <summary>
        /// Retrieves the Daylight Savings point.
        /// </summary>
        public BoolPoint getDaylightSavings()
        {
            return (BoolPoint)daylightSavings.Clone();
        }
        internal void defaultDaylightSavings()
        {
            // AdvancedSteps index 21, packed into that same record.
            daylightSavings = new BoolPoint(false, false, ParameterHeader + "21", 2282, 2283);
        }
        /// <summary>
        /// Returns true if the operation occurred, Daylight savings if True.
        /// </summary>
        public bool setDaylightSavings(bool value)
        {
            daylightSavings.isOn = value; ;
            return true;
        }
        #endregion

        #region No Reply Mode
        /// <summary>
        /// Retrieves the No Reply Mode point.
        /// </summary>
        public BoolPoint getNoReplyMode()
        {
            return (BoolPoint)noReplyMode.Clone();
        }
        internal void defaultNoReplyMode()
        {
            // AdvancedSteps index 22, packed into that same record.
            noReplyMode = new BoolPoint(false, false, ParameterHeader + "22", 2284, 2285);
        }
        /// <summary>
        /// Returns true if the operation occurred, No Reply Mode if true.
        /// </summary>
        public bool setNoReplyMode(bool value)
        {
            noReplyMode.isOn = value; ;
            return true;
        }
        #endregion

        #region Wink Always
        /// <summary>
        /// Retrieves the Wink Always point, which is used to assist with identification on an installation.
        /// </summary>
        public BoolPoint getWinkAlways()
        {
            return (BoolPoint)winkAlways.Clone();
        }
        internal void defaultWinkAlways()
        {
            // AdvancedSteps index 23, packed into that same record.
            winkAlways = new BoolPoint(false, false, ParameterHeader + "23", 2286, 2287);
        }
        /// <summary>
        /// Returns true if the operation occurred, Wink always if True.
        /// </summary>
        public bool setWinkAlways(bool value)
        {
            winkAlways.isOn = value; ;
            return true;
        }
        #endregion

        #region Seasons
        /// <summary>
        /// Retrieves the Seasons point.
        /// </summary>
        public BoolPoint getSeasons()
        {
            return (BoolPoint)seasons.Clone();
        }
        internal void defaultSeasons()
        {
            // AdvancedSteps index 24, the last flag of that record.
            seasons = new BoolPoint(false, false, ParameterHeader + "24", 2288, 2289);
        }
        /// <summary>
        /// Returns true if the operation occurred, Control changed by Seasons if True.
        /// </summary>
        public bool setSeasons(bool value)
        {
            seasons.isOn = value; ;
            return true;
        }
        #endregion

        #region ColourScheme
        /// <summary>
        /// Retrieves the ColourScheme point.
        /// </summary>
        public EnumPoint getColourScheme()
        {
            // The firmware is checked each time the getter runs, so the slot returned follows the
            // current firmware and not the firmware seen when the defaults were built.
            if (FirmwareVersionAtLeast(1, 7))
            {
                return (EnumPoint)colourScheme[0].Clone();
            }
            else
            {
                return (EnumPoint)colourScheme[1].Clone();
            }
        }

        internal void defaultColourScheme()
        {
            // Slot 0 has seven options, values 0 to 6, labelled 4432 to 4438, under id "UP 25".
            // Slot 1 has only value 0, labelled 4295, under the same id.
            colourScheme = new EnumPoint[2];

            //add the updated
            int size = 7;
            List<int> vOption = new List<int>();
            Option[] option = new Option[size];
            for (int i = 0; i < size; i++) { option[i] = new Option() { value = i, langIndex = 4432 + i }; vOption.Add(i); }
            colourScheme[0] = new EnumPoint(0, 0, option, vOption, ParameterHeader + "25", 4430, 4431);

            //add the old one
            colourScheme[1] = new EnumPoint(0, 0, new Option[] { new Option() { value = 0, langIndex = 4295 } }, new List<int>() { 0 }, ParameterHeader + "25", 4295, 4295);
        }

        /// <summary>
        /// Selects the option with the matching enumValue. If the firmware version is less than 1.7, always returns true.
        /// </summary>
        /// <param name="enumValue"></param>
        /// <returns></returns>
        public bool setColourScheme(int enumValue)
        {
            // On firmware 1.7 or later the value must be one of slot 0's options. An unknown value
            // returns false and stores nothing.
            if (FirmwareVersionAtLeast(1, 7))
            {
                if (colourScheme[0].validOptions.Contains(enumValue))
                {
                    colourScheme[0].enumIndex = enumValue;
                    return true;
                }
                else return false;

            }
            else//always true
            {
                // On older firmware the call reports success without storing anything.
                return true;
            }
        }

        #endregion

        #region PIR Backlight

        /// <summary>
        /// Retrieves the PIR Backlight point.
        /// </summary>
        public IntPoint getPIRBacklight()
        {
            return (IntPoint)pirBacklight.Clone();
        }

        internal void defaultPIRBacklight()
        {
            // The firmware check happens only here, when the point is built. A later firmware
            // change keeps whichever label was chosen at that time.
            if (FirmwareVersionAtLeast(1, 7))
            {
                pirBacklight = new IntPoint(1, 1, 0, 10, 116, ParameterHeader + "26", 4445, 4446);

            }
            else
            {
                pirBacklight = new IntPoint(1, 1, 0, 10, 116, ParameterHeader + "26", 4295, 4295);
            }
        }

        /// <summary>
        /// Sets the PIR Backlight value if it lies within the point's range.
        /// </summary>
        /// <param name="intvalue"></param>
        /// <returns></returns>
        public bool setPIRBacklight(int intvalue)
        {
            // Both limits are inclusive, and no firmware check is made, so the value is stored on
            // any firmware.
            if (intvalue >= pirBacklight.valueFloor && intvalue <= pirBacklight.valueCeiling)
            {
                pirBacklight.value = intvalue;
                return true;
            }

            return false;
        }

        #endregion

        #region Idle Application
        /// <summary>
        /// Retrieves the Idle Application point.
        /// </summary>
        public IntPoint getIdleApplication()
        {
            // The firmware decides per call which slot is returned.
            if (FirmwareVersionAtLeast(1, 7))
            {
                return (IntPoint)idleApplication[0].Clone();
            }
            else
            {
                return (IntPoint)idleApplication[1].Clone();
            }
        }

        internal void defaultIdleApplication()
        {
            // Both slots use the id "UP 27". Slot 0 carries labels 4450 and 4451, and slot 1
            // carries 4295.
            idleApplication = new IntPoint[2];

            //add the updated
            idleApplication[0] = new IntPoint(0, 0, 0, 255, 0, ParameterHeader + "27", 4450, 4451);

            //add the old one
            idleApplication[1] = new IntPoint(0, 0, 0, 255, 0, ParameterHeader + "27", 4295, 4295);

        }

        /// <summary>
        /// Sets the Idle Application value if it lies within the point's range. If the firmware version is less than 1.7, always returns true.
        /// </summary>
        /// <param name="newValue"></param>
        /// <returns></returns>
        public bool setIdleApplication(int newValue)
        {
            if (FirmwareVersionAtLeast(1, 7))
            {
                // Only slot 0 is range-checked and written. The older slot keeps its default
                // value.
                if (idleApplication[0].valueCeiling >= newValue && idleApplication[0].valueFloor <= newValue)
                {
                    idleApplication[0].value = newValue;
                    return true;
                }
                else return false;

            }
            else//always true
            {
                return true;
            }
        }

        #endregion

        #region Screen Language
        /// <summary>
        /// Retrieves the Screen Language point.
        /// </summary>
        public EnumPoint getScreenLanguage()
        {
            // The firmware decides per call which slot is returned.
            if (FirmwareVersionAtLeast(1, 7))
            {
                return (EnumPoint)screenLanguage[0].Clone();
            }
            else
            {
                return (EnumPoint)screenLanguage[1].Clone();
            }
        }

        internal void defaultScreenLanguage()
        {
            // Slot 0 holds seven languages, values 0 to 6, labelled 4462 to 4468. The older slot
            // holds only 0. Both use the id "UP 28".
            screenLanguage = new EnumPoint[2];

            //add the updated
            int size = 7;
            List<int> vOption = new List<int>();
            Option[] option = new Option[size];
            for (int i = 0; i < size; i++) { option[i] = new Option() { value = i, langIndex = 4462 + i }; vOption.Add(i); }
            screenLanguage[0] = new EnumPoint(0, 0, option, vOption, ParameterHeader + "28", 4460, 4461);

            //add the old one
            screenLanguage[1] = new EnumPoint(0, 0, new Option[] { new Option() { value = 0, langIndex = 4295 } }, new List<int>() { 0 }, ParameterHeader + "28", 4295, 4295);
        }

        /// <summary>
        /// Selects the option with the matching enumValue. If the firmware version is less than 1.7, always returns true.
        /// </summary>
        /// <param name="enumValue"></param>
        /// <returns></returns>
        public bool setScreenLanguage(int enumValue)
        {
            // On firmware 1.7 or later an unknown language returns false. Older firmware returns
            // true without storing anything.
            if (FirmwareVersionAtLeast(1, 7))
            {
                if (screenLanguage[0].validOptions.Contains(enumValue))
                {
                    screenLanguage[0].enumIndex = enumValue;
                    return true;
                }
                else return false;

            }
            else//always true
            {
                return true;
            }
        }

        #endregion

        #region Installation Altitude

        /// <summary>
        /// Retrieves the altitude point.
        /// </summary>
        public IntPoint getInstallationAltitude()
        {
            // The firmware decides per call which slot is returned.
            if (FirmwareVersionAtLeast(1, 7))
            {
                return (IntPoint)installationAltitude[0].Clone();
            }
            else
            {
                return (IntPoint)installationAltitude[1].Clone();
            }
        }


        /// <summary>
        /// The 4250 given to both slots matches the ceiling updateRangeFahrenheit looks for to
        /// treat the point as being in its range for Fahrenheit off.
        /// </summary>
        internal void defaultInstallationAltitude()
        {
            //Installation Altitude (m)
            //Resolution: 50 metres

            installationAltitude = new IntPoint[2];

            //add the updated
            installationAltitude[0] = new IntPoint(0, 0, 0, 4250, 0, ParameterHeader + "29", 4474, 4476);

            //add the old one
            installationAltitude[1] = new IntPoint(0, 0, 0, 4250, 0, ParameterHeader + "29", 4295, 4295);
        }

        /// <summary>
        /// Sets the altitude, rounded down to a multiple of 50, if it lies within the point's range. If the firmware version is less than 1.7, always returns true.
        /// </summary>
        /// <param name="altitude"></param>
        /// <returns></returns>
        public bool setInstallationAltitude(int altitude)
        {
            if (FirmwareVersionAtLeast(1, 7))
            {
                // The range is checked before rounding, against the current ceiling, 4250 or
                // 12750. For example, 1234 passes and is stored as 1200, while 4300 fails while
                // the ceiling is 4250.
                if (altitude >= installationAltitude[0].valueFloor && altitude <= installationAltitude[0].valueCeiling)
                {
                    int metWhole = (altitude / 50) * 50; //rounded down to a multiple of 50
                    installationAltitude[0].value = metWhole;
                    return true;
                }
                else return false;

            }
            else//always true
            {
                return true;
            }
        }

        #endregion

        #region Controller State
        /// <summary>
        /// Broadcasts UP's controller status on/off
        /// </summary>
        public BoolPoint getControllerState()
        {
            // Returns a clone of the inner BoolPoint, so wizard steps and records see a plain
            // BoolPoint instead of the SetPoint wrapper.
            return (BoolPoint)controllerState.boolinternal.Clone();
        }
        internal void defaultControllerState()
        {
            // The inner point's id is "UP SP". "0101" is handed to the SetPoint wrapper as given.
            controllerState = new SetPoint(new BoolPoint(true, true, ParameterHeader + "SP", 750, 751), "0101");
        }
        /// <summary>
        /// Returns true if the operation occurred, On if True.
        /// </summary>
        public bool setControllerState(bool value)
        {
            // Writes through to the inner point. No check is made and the call always returns
            // true.
            controllerState.boolinternal.isOn = value; ;
            return true;
        }
        #endregion

        #region Time Schedules
        /// <summary>
        /// Broadcasts UP's time scheduling. Points: Ignore/Standby.
        /// </summary>
        public EnumPoint getTimeSchedules()
        {
            return (EnumPoint)timeSchedules.Clone();
        }
        /// <summary>
        /// Parameter/Custom Defaults.
        /// </summary>
        public void defaultTimeSchedules()
        {
            // Two options, values 0 and 1, labelled 777 and 778, under id "UP TS". The default is
            // 1.
            Option[] options = new Option[] { new Option() { value = 0, langIndex = 777 }, new Option() { value = 1, langIndex = 778 } };
            timeSchedules = new EnumPoint(1, 1, options, new List<int>() { 0, 1 }, ParameterHeader + "TS", 775, 776);
        }
        /// <summary>
        /// Returns true if the operation occurred.
        /// <para>
        /// Accepted Values:
        /// <para>0: Ignore;
        /// <para>1: Standby.
        /// </para>
        /// </para>
        /// </summary>
        public bool setTimeSchedules(int enumIndex)
        {
            // Used by both wizardSteps index 5 and AdvancedSteps index 31. Any value outside 0 and
            // 1 returns false.
            if (timeSchedules.validOptions.Contains(enumIndex))
            {
                timeSchedules.enumIndex = enumIndex;
                return true;
            }
            else return false;
        }
        #endregion

        #region HeatMode Override
        /// <summary>
        /// Broadcasts UP's heat mode override. Points: Ignore/Heat/Cool.
        /// </summary>
        public EnumPoint getHeatModeOverride()
        {
            return (EnumPoint)heatModeOverride.Clone();
        }
        /// <summary>
        /// Parameter/Custom Defaults.
        /// </summary>
        public void defaultHeatModeOverride()
        {
            // Three options, values 0 to 2, labelled 782 to 784, under id "UP HT". The default is
            // 0.
            Option[] options = new Option[] { new Option() {value = 0, langIndex = 782}, new Option() {value=1, langIndex=783}, new Option() {value=2,langIndex=784}};
            heatModeOverride = new EnumPoint(0, 0, options, new List<int>() { 0, 1, 2 }, ParameterHeader + "HT", 780, 781);
        }
        /// <summary>
        /// Returns true if the operation occurred.
        /// <para>
        /// Accepted Values:
        /// <para>0: Ignore;
        /// <para>1: Heat;
        /// <para>2: Cool.
        /// </para>
        /// </para>
        /// </summary>
        public bool setHeatModeOverride(int enumIndex)
        {
            // Values outside 0 to 2 are refused and leave enumIndex unchanged.
            if (heatModeOverride.validOptions.Contains(enumIndex)) {
                heatModeOverride.enumIndex = enumIndex;
                return true;
            }
            else return false;
        }
        #endregion

        #region Standby Override
        /// <summary>
        /// Broadcasts UP's standby override. Points: Cancel/Activate.
        /// </summary>
        public EnumPoint getStandbyOverride()
        {
            return (EnumPoint)standbyOverride.Clone();
        }
        /// <summary>
        /// Parameter/Custom Defaults.
        /// </summary>
        public void defaultStandbyOverride()
        {
            // Two options, values 0 and 1, labelled 787 and 788, under id "UP SB". The default is
            // 0.
            Option[] options = new Option[] { new Option() { value = 0, langIndex = 787 }, new Option() { value = 1, langIndex = 788 } };
            standbyOverride = new EnumPoint(0, 0, options, new List<int>() { 0, 1}, ParameterHeader + "SB", 785, 786);
        }
        /// <summary>
        /// Returns true if the operation occurred.
        /// <para>
        /// Accepted Values:
        /// <para>0: Cancel;
        /// <para>1: Activate.
        /// </para>
        /// </para>
        /// </summary>
        public bool setStandbyOverride(int enumIndex)
        {
            // Values outside 0 and 1 are refused and leave enumIndex unchanged.
            if (standbyOverride.validOptions.Contains(enumIndex))
            {
                standbyOverride.enumIndex = enumIndex;
                return true;
            }
            else return false;
        }
        #endregion

        #region Fan Only
        /// <summary>
        /// Retrieves the UP's Fan Only point.
        /// </summary>
        public BoolPoint getFanOnly()
        {
            return (BoolPoint)fanOnly.Clone();
        }
        internal void defaultFanOnly()
        {
            // Starts off, under id "UP FAN". AdvancedSteps index 34 is not part of any group in
            // ConnectionWrite.
            fanOnly = new BoolPoint(false, false, ParameterHeader + "FAN", 790, 791);
        }
        /// <summary>
        /// Returns true if the operation occurred, HDHT if True.
        /// </summary>
        public bool setFanOnly(bool value)
        {
            fanOnly.isOn = value; ;
            return true;
        }
        #endregion

        #region Parameter Lock
        /// <summary>
        /// Retrieves the Parameter Lock point, locks the UP from changed parameter values.
        /// </summary>
        public BoolPoint getParameterLock()
        {
            return (BoolPoint)parameterLock.Clone();
        }
        internal void defaultParameterLock()
        {
            // The lock starts on. lockConnectionWrite turns this point into bit 0x20 of record 1's
            // value byte, and lockConnectionRead sets it from that bit.
            parameterLock = new BoolPoint(true, true, "LOCK 1", 4415, 4416);
        }
        /// <summary>
        /// Returns true if the operation occurred, locked if True.
        /// </summary>
        public bool setParameterLock(bool value)
        {
            // Always returns true, so lockConnectionRead fails only on the password setters.
            parameterLock.isOn = value; ;
            return true;
        }
        #endregion

        #region User Parameter PW
        /// <summary>
        /// Retrieves the User Parameter Password point.
        /// </summary>
        public IntPoint getUserParameterPw()
        {
            return (IntPoint)userParameterPw.Clone();
        }
        internal void defaultUserParameterPw()
        {
            // The user password starts at 9 and the controller password at 241, so the two
            // defaults pass each other's inequality check.
            userParameterPw = new IntPoint(9, 9, 0, 255, -1, "LOCK 2", 4420, 4421);
        }
        /// <summary>
        /// Returns true if the operation occurred.
        /// </summary>
        public bool setUserParameterPw(int value)
        {
            // The range check happens before the 237 and 218 bump. Both bumped values, 238 and
            // 219, still lie below the ceiling.
            if (value <= userParameterPw.valueCeiling && value >= userParameterPw.valueFloor)
            {
                // 237 and 218 are never stored. They are moved up to 238 and 219, which then go
                // through the comparison against the controller password below.
                if(value == 237 || value == 218)
                {
                    value = value + 1;
                }

                
                // For example, with the controller password at 241, setting 241 returns false and
                // keeps the old user password. Setting 218 while the controller password is 219
                // also fails, after the bump.
                if(value == this.controllerParameterPw.value)
                    return false;
                userParameterPw.value = value;
                return true;
            }

            return false;
        }
        #endregion

        #region Controller Parameter PW
        /// <summary>
        /// Retrieves the Controller Parameter Password point.
        /// </summary>
        public IntPoint getControllerParameterPw()
        {
            return (IntPoint)controllerParameterPw.Clone();
        }
        internal void defaultControllerParameterPw()
        {
            // Starts at 241. lockConnectionWrite sends it as one byte, so values up to 255 fit.
            controllerParameterPw = new IntPoint(241, 241, 0, 255, -1, "LOCK 3", 4425, 4426);
        }
        /// <summary>
        /// Returns true if the operation occurred.
        /// </summary>
        public bool setControllerParameterPw(int value)
        {
            if (value <= controllerParameterPw.valueCeiling && value >= controllerParameterPw.valueFloor)
            {
                // 237 and 218 are never stored. They become 238 and 219, which then go through
                // the comparison against the user password below.
                if (value == 237 || value == 218)
                {
                    value = value + 1;
                }
                // A value equal to the current user password is refused, so a successful set never
                // makes the two passwords equal.
                if (value == this.userParameterPw.value) 
                    return false;

                controllerParameterPw.value = value;
                return true;
            }

            return false;
        }
        #endregion

        #endregion

        #region Connection Methods
        /// <summary>
        /// Applies a batch of records to the points through AdvancedSteps. A false result means at
        /// least one matching record's Set was refused. The remaining records are still applied.
        /// </summary>
        public override bool ConnectionRead(byte[][] data)
        {
            object obj;
            Point parameter;
            bool result = true;
            // A null batch returns false before either altitude ceiling is widened.
            if (data == null) return false;


            // Both ceilings are widened to 12750 before any record is applied, so
            // setInstallationAltitude accepts any incoming altitude up to that value.
            // updateRangeFahrenheit then settles the range afterwards.
            installationAltitude[0].valueCeiling = 12750;
            installationAltitude[1].valueCeiling = 12750;
            // data[i] is paired with AdvancedSteps[i] by position, so the batch must follow the
            // step table's order.
            for (int i = 0; i < data.Length; i++)
            {
                obj = parameterRead(data[i]);
                // Byte 2 of each record holds the parameter number. It must equal the number after
                // the header in the paired step's id, "UP 07" giving 7, for example. Otherwise the
                // record is skipped without changing the result.
                byte param = data[i][2];
                parameter = Wizard.AdvancedSteps[i].Get();
                if (param == Convert.ToInt16(parameter.Parameter.Substring(3)))
                {
                    // The decoded value is applied only when its runtime type fits the step's
                    // point type. A mismatch, such as a bool decoded for an EnumPoint, is skipped
                    // and does not set result to false.
                    if (parameter.GetType().Equals(typeof(EnumPoint)) && obj.GetType().Equals(typeof(int)))
                    {
                        bool r = Wizard.AdvancedSteps[i].Set((int)obj);
                        if (!r) result = r;
                    }
                    else if (parameter.GetType().Equals(typeof(IntPoint)) && obj.GetType().Equals(typeof(int)))
                    {
                        bool r = Wizard.AdvancedSteps[i].Set((int)obj);
                        if (!r) result = r;
                    }
                    else if (parameter.GetType().Equals(typeof(FloatPoint)) && (obj.GetType().Equals(typeof(float)) || obj.GetType().Equals(typeof(int))))
                    {
                        float temp;
                        // A FloatPoint also accepts an int that was decoded, converted to float
                        // first.
                        if (obj.GetType().Equals(typeof(int))) temp = Convert.ToSingle((int)obj);
                        else temp = (float)obj;

                        bool r = Wizard.AdvancedSteps[i].Set(temp);
                        if (!r) result = r;
                    }
                    else if (parameter.GetType().Equals(typeof(BoolPoint)) && obj.GetType().Equals(typeof(bool)))
                    {
                        bool r = Wizard.AdvancedSteps[i].Set((bool)obj);
                        if (!r) result = r;
                    }
                    else if (parameter.GetType().Equals(typeof(BoolArrayPoint)) && obj.GetType().Equals(typeof(bool[])))
                    {
                        bool r = Wizard.AdvancedSteps[i].Set((bool[])obj);
                        if (!r) result = r;
                    }

                }
            }
            // After the loop the ceiling is 12750. With Fahrenheit off, the altitude is divided by
            // 3: a record of 3000 ends as 1000 with the ceiling back at 4250. With Fahrenheit on,
            // the value and the 12750 ceiling stay as read.
            updateRangeFahrenheit();
            return result;
        }

        /// <summary>
        /// Packs AdvancedSteps values into up to ten records, one for each index group below. The
        /// ui argument is not used when building the records.
        /// </summary>
        public override byte[][] ConnectionWrite(byte[] ui, int[] formats)
        {
            // Entries remain null where combine finds the group empty or out of range, and on
            // firmware before 1.7 for slots 8 and 9.
            byte[][] bytes = new byte[10][];

            // Each array lists AdvancedSteps indexes that share one record. Their first element
            // becomes the record's parameter byte, and the values of all members are ORed into the
            // value byte. Within each array the indexes must rise.
            int[] u1 = { 0, 1, 2, 3, 4, 6, 7, 8 };
            // Power failure, index 5, leads this record, followed by the display flags at 15, 16,
            // 17 and 19.
            int[] u18 = { 5, 15, 16, 17, 19 };
            int[] u2 = { 9, 10 };
            int[] u3 = { 11, 12 };
            int[] u4 = { 13, 14 };
            int[] u5 = { 18 };
            // This group alone is built with the Fahrenheit flag, so its value byte starts from a
            // base chosen by setFahrenheit.
            int[] u6 = { 20, 21, 22, 23, 24 };
            int[] u7 = { 25, 26 };
            int[] u8 = new int[] { };
            int[] u9 = new int[] { };

            // Only firmware 1.7 or later adds the idle, language and altitude groups.
            if (FirmwareVersionAtLeast(1, 7))
            {
                // With more than 28 formats, indexes 27 and 28 share one record and index 29 gets
                // its own. With 28 or fewer, only 27 is sent, and u9 stays empty, which makes
                // bytes[9] null.
                if (formats.Length > 28)
                {
                    u8 = new int[] { 27, 28 };
                    u9 = new int[] { 29 };
                }
                else
                {
                    u8 = new int[] { 27 };
                }
            }

            // combine returns null whenever the last index of a group is not covered by formats. A
            // short formats array therefore drops whole groups instead of throwing.
            bytes[0] = combine(u1, formats, false);
            bytes[1] = combine(u18, formats, false);
            bytes[2] = combine(u2, formats, false);
            bytes[3] = combine(u3, formats, false);
            bytes[4] = combine(u4, formats, false);
            bytes[5] = combine(u5, formats, false);
            bytes[6] = combine(u6, formats, true);
            bytes[7] = combine(u7, formats, false);

            // On older firmware bytes[8] and bytes[9] are never assigned and stay null.
            if (FirmwareVersionAtLeast(1, 7))
            {
                bytes[8] = combine(u8, formats, false);
                bytes[9] = combine(u9, formats, false);
            }

            return bytes;
        }

        /// <summary>
        /// The batch must have at least four records of at least five bytes each. Record 1's byte 4
        /// carries the lock bit, and records 2 and 3 carry the user and controller passwords in
        /// byte 4.
        /// </summary>
        public bool lockConnectionRead(byte[][] data)
        {
            bool result = true;

            // Only bit 0x20 is read. For example, 0x25 means locked and 0x05 means unlocked.
            bool locked = (data[1][4] & 0x20) > 0;
            if (!setParameterLock(locked)) result = false;
            // The user password is set before the controller password, and each is checked against
            // the other's current value. With stored values 9 and 241, a batch that swaps them to
            // 241 and 9 fails on both: 241 equals the controller password, and 9 equals the user
            // password that is still stored.
            if (!setUserParameterPw(data[2][4])) result = false;
            if (!setControllerParameterPw(data[3][4])) result = false;

            return result;
        }

        /// <summary>
        /// Needs records 1 to 3 of the given batch. ret[0] is left null, so only slots 1 to 3 hold
        /// records.
        /// </summary>
        public byte[][] lockConnectionWrite(byte[][] data)
        {
            byte[][] ret = new byte[4][];
            for (int i = 1; i < 4; i++)
            {
                ret[i] = new byte[5];
                // Each record begins with 2, then its own number 1 to 3. Byte 2 is copied from
                // byte 3 of the matching incoming record, and byte 4 is zero.
                ret[i][0] = 2;
                ret[i][1] = (byte)i;
                ret[i][2] = data[i][3];
                ret[i][4] = 0;
            }
            // The other bits of the incoming setting byte are kept, and only bit 0x20 follows the
            // lock. For example, 0x25 with the lock off gives 0x05, and 0x05 with the lock on
            // gives 0x25.
            int setting = data[1][4] & ~0x20;
            setting = getParameterLock().isOn ? setting |= 0x20 : setting;
            ret[1][3] = (byte)setting;
            // Both passwords go out as single bytes, which their 0 to 255 range always fits.
            ret[2][3] = (byte)getUserParameterPw().value;
            ret[3][3] = (byte)getControllerParameterPw().value;
            return ret;
        }

        /// <summary>
        /// Builds one five-byte record: Index, the first parameter index, that index's format, the
        /// ORed value byte and a zero. It returns null for an empty group or one not covered by
        /// formats.
        /// </summary>
        private byte[] combine(int[] indexes, int[] formats, bool fahrenheitflag)
        {
            // Only the last index is bounds-checked, so the group must be in rising order for
            // every earlier index to be covered too. For example, with formats of length 28, group
            // {27} passes and group {27, 28} returns null.
            if (indexes.Length > 0 && indexes[indexes.Length - 1] < formats.Length)
            {
                byte[] ret = new byte[5];
                ret[0] = (byte)Index;

                // The parameter byte and the format byte come only from the first index of the
                // group.
                ret[1] = (byte)indexes[0];
                ret[2] = (byte)formats[indexes[0]];
                ret[4] = 0;
                ret[3] = 0x00;

                if (fahrenheitflag)
                {
                    // The starting byte is 0xe0 when setFahrenheit is on and 0xa0 when it is off,
                    // before the group's values are ORed in.
                    ret[3] = (byte)(setFahrenheit.isOn ? 0xe0 : 0xa0);
                }

                for (int i = 0; i < indexes.Length; i++)
                {
                    // Only the second byte of each encoded value is used. The values are ORed
                    // together, so they must fall on separate bits to stay distinct within the
                    // record.
                    ret[3] |= findValue(indexes[i], formats)[1];
                }
                return ret;
            }
            return null;
        }

        /// <summary>
        /// Encodes the current value of one AdvancedSteps entry with that index's format. The type
        /// tests run in order, and the step's Get is called again for each test.
        /// </summary>
        private byte[] findValue(int index, int[] formats, byte[] ui = null)
        {
            if (Wizard.AdvancedSteps[index].Get().GetType().Equals(typeof(IntPoint)))
            {
                return parameterWrite(((IntPoint)Wizard.AdvancedSteps[index].Get()).value, formats[index], ui, false);
            }
            else if (Wizard.AdvancedSteps[index].Get().GetType().Equals(typeof(EnumPoint)))
            {
                return parameterWrite(((EnumPoint)Wizard.AdvancedSteps[index].Get()).enumIndex, formats[index], ui, false);
            }
            else if (Wizard.AdvancedSteps[index].Get().GetType().Equals(typeof(FloatPoint)))
            {
                return parameterWrite(((FloatPoint)Wizard.AdvancedSteps[index].Get()).value, formats[index], ui, false);
            }
            else if (Wizard.AdvancedSteps[index].Get().GetType().Equals(typeof(BoolPoint)))
            {
                return parameterWrite(((BoolPoint)Wizard.AdvancedSteps[index].Get()).isOn, formats[index], ui, false);
            }
            else if (Wizard.AdvancedSteps[index].Get().GetType().Equals(typeof(BoolArrayPoint)))
            {
                return parameterWrite(((BoolArrayPoint)Wizard.AdvancedSteps[index].Get()).isOn, formats[index], ui, false);
            }
            // A step whose point is none of the five handled types stops the whole write with an
            // exception.
            throw new Exception("UP " + index + " type couldnt be found: " + Wizard.AdvancedSteps[index].Get().GetType());
        }
        #endregion

        /// <summary>
        /// Equalities
        /// </summary>
        /// <param name="obj">Object to compare to</param>
        /// <returns>boolean</returns>
        public override bool Equals(object obj)
        {
            // Anything that is not a UP, null included, becomes null here, and Equals(UP) returns
            // false for it.
            return Equals(obj as UP);
        }
        /// <summary>
        /// Determines whether two instances of UPs are equal.
        /// </summary>
        /// <param name="obj">The object to compare to.</param>
        /// <returns>A boolean to represent the equality.</returns>
        public bool Equals(UP obj)
        {
            if (obj == null) { return false; }
                // The base class comparison runs first. After it, each point is compared with the
                // same field of the other UP.
                if (!base.Equals(obj)) { return false; }
                if (!opMode.Equals(obj.opMode)) { return false; }
                if (!setPoints.Equals(obj.setPoints)) { return false; }
                if (!manualFanControl.Equals(obj.manualFanControl)) { return false; }
                if (!heatCoolChange.Equals(obj.heatCoolChange)) { return false; }
                if (!timeAccess.Equals(obj.timeAccess)) { return false; }
                if (!powerFailureSetting.Equals(obj.powerFailureSetting)) { return false; }
                if (!economyMode.Equals(obj.economyMode)) { return false; }
                if (!setFahrenheit.Equals(obj.setFahrenheit)) { return false; }
                if (!standardDisplay.Equals(obj.standardDisplay)) { return false; }
                if (!largeDigitType.Equals(obj.largeDigitType)) { return false; }
                // The array fields are compared through Comparer.AreEqualUnordered, while single
                // points use their own Equals.
                if (!Comparer.AreEqualUnordered(largeDigitSource, obj.largeDigitSource)) { return false; }
                if (!smallDigitType.Equals(obj.smallDigitType)) { return false; }
                if (!Comparer.AreEqualUnordered(smallDigitSource, obj.smallDigitSource)) { return false; }
                if (!analogueDisplayType.Equals(obj.analogueDisplayType)) { return false; }
                if (!Comparer.AreEqualUnordered(analogueDisplaySource, obj.analogueDisplaySource)) { return false; }
                if (!displayHeatCoolState.Equals(obj.displayHeatCoolState)) { return false; }
                if (!displayAlarmUntilConfirmed.Equals(obj.displayAlarmUntilConfirmed)) { return false; }
                if (!displayAmPm.Equals(obj.displayAmPm)) { return false; }
                if (!scheduleOverrideTime.Equals(obj.scheduleOverrideTime)) { return false; }
                if (!backlightAlwaysOn.Equals(obj.backlightAlwaysOn)) { return false; }
                if (!showSetpointOnly.Equals(obj.showSetpointOnly)) { return false; }
                if (!daylightSavings.Equals(obj.daylightSavings)) { return false; }
                if (!noReplyMode.Equals(obj.noReplyMode)) { return false; }
                if (!winkAlways.Equals(obj.winkAlways)) { return false; }
                if (!seasons.Equals(obj.seasons)) { return false; }
                if (!Comparer.AreEqualUnordered(colourScheme, obj.colourScheme)) { return false; }
                if (!pirBacklight.Equals(obj.pirBacklight)) { return false; }
                if (!Comparer.AreEqualUnordered(idleApplication, obj.idleApplication)) { return false; }
                if (!Comparer.AreEqualUnordered(screenLanguage, obj.screenLanguage)) { return false; }
                if (!Comparer.AreEqualUnordered(installationAltitude, obj.installationAltitude)) { return false; }
                // SetPoint compares only its parameter id, so the inner point is compared.
                if (!controllerState.boolinternal.Equals(obj.controllerState.boolinternal)) { return false; }
                if (!timeSchedules.Equals(obj.timeSchedules)) { return false; }
                if (!heatModeOverride.Equals(obj.heatModeOverride)) { return false; }
                if (!standbyOverride.Equals(obj.standbyOverride)) { return false; }
                if (!fanOnly.Equals(obj.fanOnly)) { return false; }
                if (!parameterLock.Equals(obj.parameterLock)) { return false; }
                if (!userParameterPw.Equals(obj.userParameterPw)) { return false; }
                if (!controllerParameterPw.Equals(obj.controllerParameterPw)) { return false; }

            // The header and all six counts must match as well, so two UPs with identical values
            // but built for different hardware are not equal.
            if (!ParameterHeader.Equals(obj.ParameterHeader)) return false;
            if (!UICount.Equals(obj.UICount)) return false;
            if (!VICount.Equals(obj.VICount)) return false;
            if (!CLCount.Equals(obj.CLCount)) return false;
            if (!AOCount.Equals(obj.AOCount)) return false;
            if (!FANCount.Equals(obj.FANCount)) return false;
            if (!BOCount.Equals(obj.BOCount)) return false;
                return true;
        }

        /// <summary>
        /// For the Comparer class to work, it needs to be Hashable.
        /// </summary>
        /// <returns>The hash value created from the UP's parameter header string.</returns>
        public override int GetHashCode()
        {
            // Equals requires equal ParameterHeader, so hashing the header alone keeps equal UPs
            // hashing alike. UPs that differ only in their points share a hash.
            if (ParameterHeader != null) return ParameterHeader.GetHashCode();
            return base.GetHashCode();
        }

        #region Wizard

        /// <summary>
        /// Class for the wizard that completes the steps in order.
        /// </summary>
        public class UPWizard : Wizard
        {
            /// <summary>
            /// The UP whose getters and setters every step calls.
            /// </summary>
            private UP _reference;
            /// <summary>
            /// intList and boolList hold wizardSteps indexes. They say which steps take an int and
            /// which take a bool, and Set refuses a value whose type does not match the current
            /// step.
            /// </summary>
            private List<int> intList, boolList;

            /// <summary>
            /// Constructor to create steps.
            /// </summary>
            /// <param name="reference"></param>
            public UPWizard(UP reference)
            {
                _reference = reference;
                stepHistory = new List<int>();
                CurrentStep = 0;
                // The wizard has seven steps: power failure, Fahrenheit, backlight, setpoint only,
                // controller state, time schedules and parameter lock. Indexes 0 and 5 take ints,
                // and the rest take bools.
                wizardSteps = new Step[]
                {
                    new Step()
                    {
                        // Each step's Get returns a clone from the UP, and each Set casts its
                        // argument to the type the UP setter expects.
                        Get = () => {return _reference.getPowerFailureSetting();},
                        Set = (placeholder) => {return _reference.setPowerFailureSetting((int)placeholder);},
                    },
                    new Step()
                    {
                        Get = () => {return _reference.getSetFahrenheit();  },
                        Set = (placeholder) => {return _reference.setSetFahrenheit((bool)placeholder); },
                    },
                    new Step()
                    {
                         Get = () => {return _reference.getBacklightAlwaysOn();},
                         Set = (placeholder) => {return _reference.setBacklightAlwaysOn((bool)placeholder);},
                    },
                    new Step()
                    {
                        Get =() => {return _reference.getShowSetpointOnly();},
                        Set = (placeholder) => {return _reference.setShowSetpointOnly((bool)placeholder);},
                    },
                    new Step()
                    {
                        Get = () => {return _reference.getControllerState();},
                        Set = (placeholder)=>{return _reference.setControllerState((bool)placeholder);},
                    },
                    new Step()
                    {
                        Get = () => {return _reference.getTimeSchedules();},
                        Set = (placeholder)=>{return _reference.setTimeSchedules((int)placeholder);},
                    },
                    new Step()
                    {
                        Get = () => {return _reference.getParameterLock();},
                        Set =(placeholder)=>{return _reference.setParameterLock((bool)placeholder);},
                    }
                };
                //do int checking here
                intList = new List<int> { 0, 5 };
                //do bool checking here
                boolList = new List<int> { 1, 2, 3, 4, 6 };
                // Thirty-eight steps. For indexes 0 to 29, the index equals the number in the
                // point's id, which is what ConnectionRead compares and what ConnectionWrite's
                // groups use. Indexes 30 to 37 follow with controller state, schedules, overrides,
                // fan only and the lock points. Reordering entries breaks both connection methods.
                AdvancedSteps = new Step[]
                {
                    new Step()
                    {
                        Get = () => {return _reference.getOpMode();/*U1, (1)*/},
                        Set = (placeholder) => {return _reference.setOpMode((bool)placeholder);},
                    },
                    new Step()
                    {
                        Get =()=> { return _reference.getSetPoints();/*U1, (2)*/},
                        Set = (placeholder)=>{return _reference.setSetPoints((bool)placeholder);},
                    },
                    new Step()
                    {
                        Get =()=> { return _reference.getManualFanControl(); /*U1, (3)*/},
                        Set =(placeholder)=>{return _reference.setManualFanControl((bool)placeholder);},
                    },
                    new Step()
                    {
                        Get =()=>{return _reference.getHeatCoolChange(); /*U1, (4)*/},
                        Set =(placeholder)=>{return _reference.setHeatCoolChange((bool)placeholder);},
                    },
                    new Step()
                    {
                        Get =()=>{return _reference.getTimeAccess(); /*U1, (5)*/},
                        Set =(placeholder)=>{return _reference.setTimeAccess((bool)placeholder);},
                    },
                    new Step()
                    {
                        Get = ()=>{return _reference.getPowerFailureSetting(); /*U1, (6)*/},
                        Set =(placeholder)=>{return _reference.setPowerFailureSetting((int)placeholder);},
                    },
                    new Step()
                    {
                        Get = ()=>{return _reference.getEconomyMode();/*U1, (7)*/},
                        Set =(placeholder)=>{return _reference.setEconomyMode((bool)placeholder);},
                    },
                    new Step()
                    {
                        Get = ()=>{return _reference.getSetFahrenheit();/*U1, (8)*/},
                        Set =(placeholder)=>{return _reference.setSetFahrenheit((bool)placeholder);},
                    },
                    new Step()
                    {
                        Get = ()=>{return _reference.getStandardDisplay();/*U1, (9)*/},
                        Set =(placeholder)=>{return _reference.setStandardDisplay((bool)placeholder);},
                    },
                    new Step()
                    {
                        Get = ()=>{return _reference.getLargeDigitType();/*U2, (10)*/},
                        Set =(placeholder)=>{return _reference.setLargeDigitType((int)placeholder);},
                    },
                    new Step()
                    {
                        Get = ()=>{return _reference.getLargeDigitSource();/*U2, (11)*/},
                        Set =(placeholder)=>{return _reference.setLargeDigitSource((int)placeholder);},
                    },
                    new Step()
                    {
                        Get = ()=>{return _reference.getSmallDigitType();/*U3, (12)*/},
                        Set =(placeholder)=>{return _reference.setSmallDigitType((int)placeholder);},
                    },
                    new Step()
                    {
                        Get = ()=>{return _reference.getSmallDigitSource();/*U3, (13)*/},
                        Set =(placeholder)=>{return _reference.setSmallDigitSource((int)placeholder);},
                    },
                    new Step()
                    {
                        Get =()=> { return _reference.getAnalogueDisplayType();/*U4, (14)*/},
                        Set =(placeholder)=>{return _reference.setAnalogueDisplayType((int)placeholder);},
                    },
                    new Step()
                    {
                        Get =()=>{return _reference.getAnalogueDisplaySource();/*U4, (15)*/},
                        Set =(placeholder)=>{return _reference.setAnalogueDisplaySource((int)placeholder);},
                    },
                    new Step()
                    {
                        Get =()=>{return _reference.getDisplayHeatCoolState();/*U10, (16)*/},
                        Set =(placeholder)=>{return _reference.setDisplayHeatCoolState((bool)placeholder);},
                    },
                    new Step()
                    {
                        Get = ()=>{return _reference.getDisplayAlarm();/*U10, (17)*/},
                        Set =(placeholder)=>{return _reference.setDisplayAlarm((bool)placeholder);},
                    },
                    new Step()
                    {
                        Get = ()=>{return _reference.getDisplayAmPm();/*U10, (18)*/},
                        Set =(placeholder)=>{return _reference.setDisplayAmPm((bool)placeholder);},
                    },
                    new Step()
                    {
                        Get = ()=>{return _reference.getScheduleOverrideTime();/*U5, (19)*/},
                        Set =(placeholder)=>{return _reference.setScheduleOverrideTime((int)placeholder);},
                    },
                    new Step()
                    {
                        Get = ()=>{return _reference.getBacklightAlwaysOn();/*U6A, (20)*/},
                        Set =(placeholder)=>{return _reference.setBacklightAlwaysOn((bool)placeholder);},
                    },
                    new Step()
                    {
                        Get =()=> { return _reference.getShowSetpointOnly();/*U6B, (21)*/},
                        Set =(placeholder)=>{return _reference.setShowSetpointOnly((bool)placeholder);},
                    },
                    new Step()
                    {
                        Get = ()=>{return _reference.getDaylightSavings();/*U6C, (22)*/},
                        Set =(placeholder)=>{return _reference.setDaylightSavings((bool)placeholder);},
                    },
                    new Step()
                    {
                        Get = ()=>{return _reference.getNoReplyMode();/*U6D, (23)*/},
                        Set =(placeholder)=>{return _reference.setNoReplyMode((bool)placeholder);},
                    },
                    new Step()
                    {
                        Get = ()=>{return _reference.getWinkAlways();/*U6E, (24)*/},
                        Set =(placeholder)=>{return _reference.setWinkAlways((bool)placeholder);},
                    },
                    new Step()
                    {
                        Get = ()=>{return _reference.getSeasons();/*U7A, (25)*/  },
                        Set =(placeholder)=>{return _reference.setSeasons((bool)placeholder);},
                    },
                    new Step()
                    {
                        Get = ()=>{return _reference.getColourScheme(); /*U7B, (26)*/},
                        Set =(placeholder)=>{return _reference.setColourScheme((int)placeholder);},
                    },
                    new Step()
                    {
                        Get = ()=>{return _reference.getPIRBacklight(); /*U7C, (27)*/},
                        Set =(placeholder)=>{return _reference.setPIRBacklight((int)placeholder);},
                    },
                    new Step()
                    {
                        Get = ()=>{return _reference.getIdleApplication();/*U8A, (28)*/},
                        Set =(placeholder)=>{return _reference.setIdleApplication((int)placeholder);},
                    },
                    new Step()
                    {
                        Get = ()=>{return _reference.getScreenLanguage();/*U8B, (29)*/},
                        Set =(placeholder)=>{return _reference.setScreenLanguage((int)placeholder);},
                    },
                    new Step()
                    {
                        Get = ()=>{return _reference.getInstallationAltitude();/*U9, (30)*/},
                        Set =(placeholder)=>{return _reference.setInstallationAltitude((int)placeholder);},
                    },
                    new Step()
                    {
                        Get = ()=>{return _reference.getControllerState();/*U18A, P00*/},
                        Set =(placeholder)=>{return _reference.setControllerState((bool)placeholder);},
                    },
                    new Step()
                    {
                        Get = ()=>{return _reference.getTimeSchedules();/*U18B, P01*/},
                        Set =(placeholder)=>{return _reference.setTimeSchedules((int)placeholder);},
                    },
                    new Step()
                    {
                        Get = ()=>{return _reference.getHeatModeOverride();/*U11, (31)*/},
                        Set =(placeholder)=>{return _reference.setHeatModeOverride((int)placeholder);},
                    },
                    new Step()
                    {
                        Get = ()=>{return _reference.getStandbyOverride();/*U12, (32)*/},
                        Set =(placeholder)=>{return _reference.setStandbyOverride((int)placeholder);},
                    },
                    new Step()
                    {
                        Get = ()=>{return _reference.getFanOnly();/*U13, (33)*/},
                        Set =(placeholder)=>{return _reference.setFanOnly((bool)placeholder);},
                    },
                    new Step()
                    {
                        Get = ()=>{return _reference.getParameterLock();/*U14A, LOCK 1*/},
                        Set =(placeholder)=>{return _reference.setParameterLock((bool)placeholder);},
                    },
                    new Step()
                    {
                        Get = ()=>{return _reference.getUserParameterPw();/*U14B, LOCK 2*/},
                        Set =(placeholder)=>{return _reference.setUserParameterPw((int)placeholder);},
                    },
                    new Step()
                    {
                        Get = ()=>{return _reference.getControllerParameterPw();/*U14C, LOCK 3*/},
                        Set =(placeholder)=>{return _reference.setControllerParameterPw((int)placeholder);},
                    }
                };
            }

            /// <summary>
            /// Processes the value for the current step as an int or a bool, depending on the step.
            /// </summary>
            /// <param name="value"></param>
            /// <returns></returns>
            public override bool Set(object value)
            {
                // A null value is refused before its type is read.
                if (value == null) return false;

                // An int is processed only when the current step is in intList, and a bool only
                // when it is in boolList. For example, true at step 0 returns false.
                if (value.GetType().Equals(typeof(int)) && intList.Contains(CurrentStep))
                {
                    return this.processInt(Convert.ToInt32(value));
                }
                else if (value.GetType().Equals(typeof(bool)) && boolList.Contains(CurrentStep))
                {
                    return this.processBool(Convert.ToBoolean(value));
                }
                // Every other combination of type and step counts as a failed step and returns
                // false.
                return false; //step failed
            }
        }
        #endregion

    }
}
