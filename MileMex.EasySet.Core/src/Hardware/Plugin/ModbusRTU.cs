/*
 * Holds the settings of a Modbus RTU plugin as eleven typed points and moves them between XML,
 * wizard steps and raw register rows. The points are address, baud rate, parity, ASCII mode,
 * change permission, base-1 addressing, four storage values and auto-increment. Each point has a
 * default builder, a getter that returns the point's Clone(), and a setter that checks a range or
 * an option list. DefaultAllPoints or loadXML fills the points, and GetXDocument writes them back
 * under the same element names. The nested ModbusWizard wraps each getter/setter pair in a Step,
 * and its AdvancedSteps array is the index-ordered table that ConnectionRead and ConnectionWrite
 * walk to map register rows to points. Turning ASCII mode on removes parity option 3, so setAscii
 * changes the valid options of another point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MileMex.EasySet.Core.Data;
using System.Xml.Linq;

namespace MileMex.EasySet.Core.Hardware.Plugin
{
    /// <summary>
    /// Typically used for retrieving parameters from a drive, soft starter, or other device
    /// </summary>
    /// <remarks>
    /// Used to retrieve info from other Modbus RTU devices.
    /// Additional parameters can be set up with extra commands, but this class
    /// doesn't yet support that.
    /// </remarks>
    public class ModbusRTU : Plugin, IEquatable<ModbusRTU>
    {
        #region Properties

        /// <summary>
        /// Set only through setManager, which casts the incoming Manager to PluginManager, so
        /// passing any other Manager subtype makes that cast throw.
        /// </summary>
        private PluginManager pluginManager;

        /// <summary>
        /// Each of the eleven points below is created by a matching default method, read through a
        /// getter, changed through a setter, serialized under an XML element of the same name and
        /// compared in Equals.
        /// </summary>
        private IntPoint communicationAddress;
        /// <summary>
        /// setBaudRate stores an accepted option value directly as enumIndex, so option values and
        /// indexes must stay the same numbers.
        /// </summary>
        private EnumPoint baudRate;
        /// <summary>
        /// Its validOptions list can change after creation, because setAscii removes and restores
        /// option 3.
        /// </summary>
        private EnumPoint parityMode;
        private BoolPoint ascii;
        private BoolPoint allowChange;
        private BoolPoint base1Addresses;
        /// <summary>
        /// The four storage points are built the same way and differ only in their parameter suffix
        /// (09 to 12) and their last two constructor arguments.
        /// </summary>
        private IntPoint storage1;
        private IntPoint storage2;
        private IntPoint storage3;
        private IntPoint storage4;
        /// <summary>
        /// Its parameter suffix is 15 rather than 13, which is why ConnectionWrite sends this point
        /// to register 15 and ConnectionRead expects it there.
        /// </summary>
        private BoolPoint autoIncrement;

        #endregion

        #region Constructors
        /// <summary>
        /// Default modbus constructor, creates a blank modbus object.
        /// </summary>
        public ModbusRTU()
        {
            type = Plugins.ModbusRTU;
            Name = null;
            Notes = null;
            // Index is written as the slave number in byte 0 of every row built by
            // ConnectionWrite, so a new object addresses slave 1.
            Index = 1;
            // The header must be set before DefaultAllPoints, because each default point's
            // Parameter string is this header plus a two-digit suffix. process later strips
            // exactly three characters with Substring(3) to recover the number, so "CO " + "03"
            // parses back to 3.
            ParameterHeader = "CO ";
            DefaultAllPoints();
            // The wizard is built last, and ConnectionRead and ConnectionWrite depend on
            // Wizard.AdvancedSteps existing.
            Wizard = new ModbusWizard(this);
        }
        /// <summary>
        /// Create an entry from an XDocument
        /// </summary>
        /// <param name="doc"></param>
        public ModbusRTU(XDocument doc)
        {
            type = Plugins.ModbusRTU;
            // The points come from the document instead of DefaultAllPoints, and the wizard is
            // created after loading, in the same way as in the default constructor.
            loadXML(doc);
            Wizard = new ModbusWizard(this);
        }
        #endregion

        #region XML methods

        /// <summary>
        /// Initialize parameters and extra XElements from an XDocument that is structured in Modbus setup format.
        /// </summary>
        /// <param name="doc">
        /// An XDocument containing setup for a Modbus device.
        /// </param>
        public void loadXML(XDocument doc)
        {
            // A null document raises NullReferenceException. A document without a root fails on
            // the name check below when element.Name is read.
            if (doc == null)
                throw new NullReferenceException("XDocument cannot be null.");

            object ob;
            XElement element = doc.Root;
            // Both "Modbus" and "ModbusRTU" are accepted as root names. GetXDocument always writes
            // "ModbusRTU" (the class name), so saved documents load back and documents rooted at
            // "Modbus" still load.
            if (element.Name.ToString() != "Modbus" && element.Name.ToString() != "ModbusRTU")
                throw new Exception("Element type must be 'Modbus' or 'ModbusRTU'");

            // LoadXML, a separate method from this one, runs before any point is read.
            LoadXML(doc);

            // Each point is read from a child element whose name matches exactly what GetXDocument
            // writes, and the out object is cast to the expected point type. Names here and in
            // GetXDocument must be changed together.
            Util.ReadObjectSingleOrArray(element, "communicationAddress", typeof(IntPoint), out ob);
            communicationAddress = (IntPoint)ob;

            Util.ReadObjectSingleOrArray(element, "baudRate", typeof(EnumPoint), out ob);
            baudRate = (EnumPoint)ob;
            Util.ReadObjectSingleOrArray(element, "parityMode", typeof(EnumPoint), out ob);
            parityMode = (EnumPoint)ob;
            Util.ReadObjectSingleOrArray(element, "ascii", typeof(BoolPoint), out ob);
            ascii = (BoolPoint)ob;
            Util.ReadObjectSingleOrArray(element, "allowChange", typeof(BoolPoint), out ob);
            allowChange = (BoolPoint)ob;
            Util.ReadObjectSingleOrArray(element, "base1Addresses", typeof(BoolPoint), out ob);
            base1Addresses = (BoolPoint)ob;
            Util.ReadObjectSingleOrArray(element, "storage1", typeof(IntPoint), out ob);
            storage1 = (IntPoint)ob;
            Util.ReadObjectSingleOrArray(element, "storage2", typeof(IntPoint), out ob);
            storage2 = (IntPoint)ob;
            Util.ReadObjectSingleOrArray(element, "storage3", typeof(IntPoint), out ob);
            storage3 = (IntPoint)ob;
            Util.ReadObjectSingleOrArray(element, "storage4", typeof(IntPoint), out ob);
            storage4 = (IntPoint)ob;
            Util.ReadObjectSingleOrArray(element, "autoIncrement", typeof(BoolPoint), out ob);
            autoIncrement = (BoolPoint)ob;

            // ExtraElements is cleared before GetXDocument runs, so the regenerated root used for
            // comparison carries no previously kept extras (XElement.Add ignores null content).
            // This has to come after all points are loaded, or the comparison would use stale
            // point values.
            ExtraElements = null;
            ExtraElements = Util.GetExtraXElements(doc.Root, GetXDocument().Root);
        }

        /// <summary>
        /// Save this object, and all relevant XElements, in an XDocument form.
        /// </summary>
        /// <returns>
        /// An object which contains the XML form of this class, including all information.
        /// </returns>
        public XDocument GetXDocument()
        {
            XDocument doc = new XDocument();
            XElement root = new XElement(typeof(ModbusRTU).Name);
            // Whatever SaveXML adds to the root comes before the eleven point elements, and kept
            // extras come after them.
            SaveXML(root);

            Util.WriteObjectSingleOrArray(root, communicationAddress, "communicationAddress");
            Util.WriteObjectSingleOrArray(root, baudRate, "baudRate");
            Util.WriteObjectSingleOrArray(root, parityMode, "parityMode");
            Util.WriteObjectSingleOrArray(root, ascii, "ascii");
            Util.WriteObjectSingleOrArray(root, allowChange, "allowChange");
            Util.WriteObjectSingleOrArray(root, base1Addresses, "base1Addresses");
            Util.WriteObjectSingleOrArray(root, storage1, "storage1");
            Util.WriteObjectSingleOrArray(root, storage2, "storage2");
            Util.WriteObjectSingleOrArray(root, storage3, "storage3");
            Util.WriteObjectSingleOrArray(root, storage4, "storage4");
            Util.WriteObjectSingleOrArray(root, autoIncrement, "autoIncrement");

            // Extra elements kept by loadXML are appended last, and when ExtraElements is null
            // nothing is added.
            root.Add(ExtraElements);

            doc.Add(root);
            return doc;
        }
        #endregion

        #region Base Class Overrides & Interface Overrides

        /// <summary>
        /// Any object that is not a ModbusRTU becomes null through the as cast, so it compares
        /// unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as ModbusRTU);
        }
        /// <summary>
        /// Equality needs the base comparison plus pairwise Equals on all eleven points in
        /// declaration order, and the first mismatch returns false. This object's points are
        /// dereferenced, so they must be non-null.
        /// </summary>
        public bool Equals(ModbusRTU obj)
        {
            if (obj == null)
                return false;

            if (!base.Equals(obj))
                return false;

            if (!communicationAddress.Equals(obj.communicationAddress))
                return false;
            if (!baudRate.Equals(obj.baudRate))
                return false;
            if (!parityMode.Equals(obj.parityMode))
                return false;
            if (!ascii.Equals(obj.ascii))
                return false;
            if (!allowChange.Equals(obj.allowChange))
                return false;
            if (!base1Addresses.Equals(obj.base1Addresses))
                return false;
            if (!storage1.Equals(obj.storage1))
                return false;
            if (!storage2.Equals(obj.storage2))
                return false;
            if (!storage3.Equals(obj.storage3))
                return false;
            if (!storage4.Equals(obj.storage4))
                return false;
            if (!autoIncrement.Equals(obj.autoIncrement))
                return false;

            return true;
        }


        /// <summary>
        /// The hash uses only the communication address value XORed with its LangIndex, so objects
        /// that differ only in other points can share a hash. For example, value 3 with LangIndex 5
        /// gives 3 ^ 5 = 6. When the address point is null, the base hash is used instead.
        /// </summary>
        public override int GetHashCode()
        {
            if (communicationAddress != null)
                return communicationAddress.value ^ communicationAddress.LangIndex;
            else
                return base.GetHashCode();
        }

        internal override void setManager(Manager manager)
        {
            pluginManager = (PluginManager)manager;
        }

        #endregion

        #region Point Methods
        /// <summary>
        /// Rebuilds every point from its default method, which discards current values and any
        /// option-list change made by setAscii. The rebuilt parity list includes option 3 again.
        /// </summary>
        public override void DefaultAllPoints()
        {
            defaultCommunicationAddress();
            defaultBaudRate();
            defaultParityMode();
            defaultAscii();
            defaultAllowChange();
            defaultBase1Addresses();
            defaultStorage1();
            defaultStorage2();
            defaultStorage3();
            defaultStorage4();
            defaultAutoIncrement();
        }
        internal override void UpdateOptionAvailability()
        {
            
        }
        public IntPoint getCommunicationAddress()
        {
            return (IntPoint)communicationAddress.Clone();
        }
        internal void defaultCommunicationAddress()
        {
            communicationAddress = new IntPoint(1, 1, 1, 127, 116, ParameterHeader + "03", 4110, 4111);
        }
        /// <summary>
        /// Bounds are inclusive, so a value equal to valueFloor or valueCeiling is stored. Anything
        /// outside them returns false and leaves the current value untouched.
        /// </summary>
        public bool setCommunicationAddress(int newValue)
        {
            if (newValue <= communicationAddress.valueCeiling && newValue >= communicationAddress.valueFloor)
            {
                communicationAddress.value = newValue;
                return true;
            }
            else
                return false;
        }
        public EnumPoint getBaudRate()
        {
            return (EnumPoint)baudRate.Clone();
        }
        internal void defaultBaudRate()
        {
            // Option values run 0 to 4 in array order, and the same five numbers form validOptions
            // below.
            Option[] options = new Option[]
            {
                new Option() { value = 0, langIndex = 4117 },
                new Option() { value = 1, langIndex = 4118 },
                new Option() { value = 2, langIndex = 4119 },
                new Option() { value = 3, langIndex = 4120 },
                new Option() { value = 4, langIndex = 4121 }
            };

            // validOptions is a separate list from the Option array, so availability can change
            // without touching the options themselves.
            List<int> validOptions = new List<int>() { 0, 1, 2, 3, 4 };

            baudRate = new EnumPoint(3, 3, options, validOptions, ParameterHeader + "04", 4115, 4116);
        }
        /// <summary>
        /// Acceptance is decided by membership in validOptions, not by the Option array. For
        /// example, setBaudRate(5) returns false and leaves enumIndex as it was.
        /// </summary>
        public bool setBaudRate(int value)
        {
            if (baudRate.validOptions.Contains(value))
            {
                baudRate.enumIndex = value;
                return true;
            }
            else
                return false;
        }
        public EnumPoint getParityMode()
        {
            return (EnumPoint)parityMode.Clone();
        }
        internal void defaultParityMode()
        {
            Option[] options = new Option[]
            {
                new Option() { value = 0, langIndex=4126 },
                new Option() { value = 1, langIndex=4127 },
                new Option() { value = 2, langIndex=4128 },
                new Option() { value = 3, langIndex=4129 }
            };

            // Option 3 is in the default list, but setAscii removes it while ASCII is on, so this
            // list holds either 0 to 3 or 0 to 2.
            List<int> validOptions = new List<int>() { 0, 1, 2, 3 };


            parityMode = new EnumPoint(1, 1, options, validOptions, ParameterHeader + "05", 4124, 4125);
        }
        /// <summary>
        /// Rejects any value that is currently missing from validOptions, so setParityMode(3)
        /// returns false while ASCII mode is on.
        /// </summary>
        public bool setParityMode(int value)
        {
            if (parityMode.validOptions.Contains(value))
            {
                parityMode.enumIndex = value;
                return true;
            }
            else
                return false;
        }
        public BoolPoint getAscii()
        {
            return (BoolPoint)ascii.Clone();
        }
        internal void defaultAscii()
        {
            ascii = new BoolPoint(false, false, ParameterHeader + "06", 4131, 4132);
        }
        /// <summary>
        /// ASCII mode and parity option 3 exclude each other. Turning ASCII on removes 3 and falls
        /// back to 0 if 3 was selected. Turning it off puts 3 back but does not restore the old
        /// selection. For example, parity 3 then setAscii(true) leaves options {0,1,2} with
        /// enumIndex 0, and setAscii(false) makes 3 selectable again with enumIndex still 0.
        /// </summary>
        public bool setAscii(bool value)
        {
            ascii.isOn = value;
            // The Contains checks make repeated calls with the same value leave the list
            // unchanged. Points loaded by loadXML or rebuilt by DefaultAllPoints do not pass
            // through this rule.
            if (ascii.isOn && parityMode.validOptions.Contains(3))
            {
                parityMode.validOptions.Remove(3);
                if (parityMode.enumIndex == 3)
                    parityMode.enumIndex = 0;
            }
            else if (!ascii.isOn && !parityMode.validOptions.Contains(3))
            {
                // Add appends, and since only 3 was ever removed, the list returns to 0 to 3 in
                // order.
                parityMode.validOptions.Add(3);
            }
            return true;
        }
        public BoolPoint getAllowChange()
        {
            return (BoolPoint)allowChange.Clone();
        }
        internal void defaultAllowChange()
        {
            allowChange = new BoolPoint(true, true, ParameterHeader + "07", 4135, 4136);
        }
        /// <summary>
        /// Any bool is accepted, so this setter, like the other bool setters here, always returns
        /// true.
        /// </summary>
        public bool setAllowChange(bool value)
        {
            allowChange.isOn = value;
            return true;
        }
        public BoolPoint getBase1Addresses()
        {
            return (BoolPoint)base1Addresses.Clone();
        }
        internal void defaultBase1Addresses()
        {
            base1Addresses = new BoolPoint(false, false, ParameterHeader + "08", 4139, 4140);
        }
        public bool setBase1Addresses(bool value)
        {
            base1Addresses.isOn = value;
            return true;
        }
        public IntPoint getStorage1()
        {
            return (IntPoint)storage1.Clone();
        }
        internal void defaultStorage1()
        {
            storage1 = new IntPoint(255, 255, 0, 255, 116, ParameterHeader + "09", 4143, 4144);
        }
        /// <summary>
        /// Uses the same inclusive valueFloor/valueCeiling check as the other storage setters, so
        /// out-of-range values return false and change nothing.
        /// </summary>
        public bool setStorage1(int value)
        {
            if (value >= storage1.valueFloor && value <= storage1.valueCeiling)
            {
                storage1.value = value;
                return true;
            }
            else
                return false;
        }
        public IntPoint getStorage2()
        {
            return (IntPoint)storage2.Clone();
        }
        internal void defaultStorage2()
        {
            storage2 = new IntPoint(255, 255, 0, 255, 116, ParameterHeader + "10", 4147, 4148);
        }
        public bool setStorage2(int value)
        {
            if (value >= storage2.valueFloor && value <= storage2.valueCeiling)
            {
                storage2.value = value;
                return true;
            }
            else
                return false;
        }
        public IntPoint getStorage3()
        {
            return (IntPoint)storage3.Clone();
        }
        internal void defaultStorage3()
        {
            storage3 = new IntPoint(255, 255, 0, 255, 116, ParameterHeader + "11", 4151, 4152);
        }
        public bool setStorage3(int value)
        {
            if (value >= storage3.valueFloor && value <= storage3.valueCeiling)
            {
                storage3.value = value;
                return true;
            }
            else
                return false;
        }
        public IntPoint getStorage4()
        {
            return (IntPoint)storage4.Clone();
        }
        internal void defaultStorage4()
        {
            storage4 = new IntPoint(255, 255, 0, 255, 116, ParameterHeader + "12", 4155, 4156);
        }
        public bool setStorage4(int value)
        {
            if (value >= storage4.valueFloor && value <= storage4.valueCeiling)
            {
                storage4.value = value;
                return true;
            }
            else
                return false;
        }
        public BoolPoint getAutoIncrement()
        {
            return (BoolPoint)autoIncrement.Clone();
        }
        internal void defaultAutoIncrement()
        {
            autoIncrement = new BoolPoint(false, false, ParameterHeader + "15", 4159, 4160);
        }
        public bool setAutoIncrement(bool value)
        {
            autoIncrement.isOn = value;
            return true;
        }
        #endregion

        /// <summary>
        /// Apply read data to this plugin's expected (programmed) registers (storage).
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override bool ConnectionRead(byte[][] data)
        {
            object ob;
            Point wizardPoint;
            bool success = true;
            int parameter;

            // A null batch is reported as failure. Each row is expected to be non-null and at
            // least three bytes long, since byte 2 is read from every row.
            if (data == null)
                return false;

            // Rows are expected in register order with the register number in byte 2. Rows 0 to 9
            // carry registers 3 to 12 for steps 0 to 9, rows 10 and 11 carry 13 and 14, and row 12
            // carries 15 for the autoIncrement step.
            for (int i = 0; i < data.Length; i++)
            {
                // Registers 13 and 14 have no matching point, so these rows are skipped: process
                // is never called and success is not affected.
                if(data[i][2] == 13 || data[i][2] == 14)
                {
                    parameter = -99;
                    wizardPoint = Wizard.AdvancedSteps[0].Get();
                    ob = null;
                }
                else if(data[i][2] == 15)
                {
                    // Register 15 sits two rows after the skipped 13 and 14, so i - 2 maps it to a
                    // step. Row 12 therefore goes to AdvancedSteps[10], the autoIncrement step
                    // whose Parameter suffix is 15.
                    ob = parameterRead(data[i]);
                    parameter = data[i][2];
                    wizardPoint = Wizard.AdvancedSteps[i - 2].Get();
                    if (!process(parameter, wizardPoint, (i - 2), ob)) { success = false; }
                }
                else
                {
                    // Other rows map one-to-one, row i to AdvancedSteps[i]. process compares byte
                    // 2 with that step's parameter number, so a row that is out of place is
                    // ignored instead of written to the wrong point.
                    ob = parameterRead(data[i]);
                    parameter = data[i][2];
                    wizardPoint = Wizard.AdvancedSteps[i].Get();
                    // A failed set marks the whole batch as failed, but the loop continues, so
                    // later rows are still applied.
                    if (!process(parameter, wizardPoint, i, ob)) { success = false; }
                }
            }

            return success;
        }

        /// <summary>
        /// Convert a Point to the proper values, store them in the proper locations
        /// </summary>
        /// <param name="parameterNumber">if this is -99, ignore this parameter</param>
        /// <param name="parameter"></param>
        /// <param name="x"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool process(int parameterNumber, Point parameter, int x, object value)
        {
            bool returnBool = true;
            // Strips the three-character header from the step's Parameter and compares the number
            // with the register read; for the address step, "CO 03" gives 3. On a mismatch nothing
            // is set and true is returned, so a mismatch does not count as a failure.
            if ((parameterNumber == (Convert.ToInt16(parameter.Parameter.Substring(3)))))
            {
                // The branch is chosen by the exact runtime types of the point and the value. A
                // combination that is not listed falls through and returns true without setting
                // anything. Each Set goes through the step lambda to the matching setter, whose
                // range or option check decides the result.
                if (parameter.GetType().Equals(typeof(EnumPoint)) && value.GetType().Equals(typeof(Int32)))
                {
                    bool tempBool = Wizard.AdvancedSteps[x].Set((int)value);
                    if (!tempBool) { returnBool = tempBool; }
                }
                else if (parameter.GetType().Equals(typeof(IntPoint)) && value.GetType().Equals(typeof(Int32)))
                {
                    bool tempBool = Wizard.AdvancedSteps[x].Set((int)value);
                    if (!tempBool) { returnBool = tempBool; }
                }
                else if (parameter.GetType().Equals(typeof(FloatPoint)) && (value.GetType().Equals(typeof(Single)) || value.GetType().Equals(typeof(Int32))))
                {
                    // An Int32 value is widened to Single, so FloatPoint steps accept whole
                    // numbers as well as floats.
                    Single val;
                    if (value.GetType().Equals(typeof(Int32)))
                        val = Convert.ToSingle((Int32)value);
                    else
                        val = (Single)value;
                    bool tempBool = Wizard.AdvancedSteps[x].Set(val);
                    if (!tempBool) { returnBool = tempBool; }
                }
                else if (parameter.GetType().Equals(typeof(BoolPoint)) && value.GetType().Equals(typeof(Boolean)))
                {
                    bool tempBool = Wizard.AdvancedSteps[x].Set((bool)value);
                    if (!tempBool) { returnBool = tempBool; }
                }
                else if (parameter.GetType().Equals(typeof(BoolPoint)) && value.GetType().Equals(typeof(Int32)))
                {
                    // Integer values map to booleans by a zero test: 0 sets false, and any other
                    // value, such as 1 or 255, sets true.
                    bool tempBool = true;
                    if ((int)value == 0)
                        tempBool = Wizard.AdvancedSteps[x].Set(false);
                    else
                        tempBool = Wizard.AdvancedSteps[x].Set(true);
                    if (!tempBool) { returnBool = tempBool; }
                }
                else if (parameter.GetType().Equals(typeof(BoolArrayPoint)) && value.GetType().Equals(typeof(Boolean[])))
                {
                    bool tempBool = Wizard.AdvancedSteps[x].Set((bool[])value);
                    if (!tempBool) { returnBool = tempBool; }
                }
            }
            return returnBool;
        }

        /// <summary>
        /// convert EasySet plugin Points to common protocol-based values.
        /// </summary>
        /// <param name="ui"></param>
        /// <param name="formats"></param>
        /// <returns></returns>
        public override byte[][] ConnectionWrite(byte[] ui, int[] formats)
        {
            // This initial array is replaced on every iteration by findType's result or by null.
            byte[] parameterBytes = new byte[3];
            // The last formats entry produces no row, so formats must hold at least one element.
            // With 12 entries, 11 rows are built, one for each AdvancedStep.
            int parameterCount = formats.Length - 1;
            Queue<int> backBurners = new Queue<int>();

            byte[][] returnBytes = new byte[parameterCount][];
            // The loop also stops at the step count, so when formats has more than steps-plus-one
            // entries, the extra rows stay null.
            for (int i = 0; i < parameterCount && i < Wizard.AdvancedSteps.Length; i++)
            {
                // Each row is five bytes: the slave number, the register address, then up to three
                // value bytes from findType at offsets 2 to 4.
                returnBytes[i] = new byte[5];
                returnBytes[i][0] = (byte)Index; // slave number
                // Register numbers rise with the step index. Step 0 (communication address, suffix
                // 03) goes to register 3 and step 9 (storage4, suffix 12) to register 12, matching
                // the suffixes that process compares on read.
                returnBytes[i][1] = (byte)(i + 3); // modbus register address
                // Step 10 (autoIncrement) is written to register 15 instead of 13, matching its
                // parameter suffix and the register ConnectionRead expects for it.
                if (i == 10) // this is only applicable to an individual port, since port 3 has another plugin options.
                    returnBytes[i][1] = 15;

                // Formats of 64 or more are not encoded: the index is queued and the row is left
                // null, so callers must handle null rows.
                if (formats[i] >= 64)
                {
                    backBurners.Enqueue(i);
                    parameterBytes = null;
                }
                else
                    parameterBytes = findType(i, formats, ui);

                // A null result from findType also leaves a null row. A non-null result must be at
                // most three bytes to fit after the two header bytes.
                if (parameterBytes != null)
                    for (int j = 0; j < parameterBytes.Length; j++)
                        returnBytes[i][j + 2] = parameterBytes[j];
                else
                    returnBytes[i] = null;
            }

            return returnBytes;
        }
        /// <summary>
        /// Helper method to determine if the specific format is for the right hand nibble (i.e. determine shift).
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        private bool isRightNibble(int format)
        {
            // Checks run from the highest threshold down, so the format enum values must ascend
            // Uh4eTLFormat < HLFormat < X4Format < Y8Format. Formats at or above Y8Format, from
            // HLFormat up to below X4Format, and below Uh4eTLFormat count as right-nibble, and the
            // two remaining bands as left.
            if (format >= (int)PointCollection.FormatOptions.Y8Format)
                return true;
            else if (format >= (int)PointCollection.FormatOptions.X4Format)
                return false;
            else if (format >= (int)PointCollection.FormatOptions.HLFormat)
                return true;
            else if (format >= (int)PointCollection.FormatOptions.Uh4eTLFormat)
                return false;
            else
                return true;
        }
        /// <summary>
        /// Helper method to determine the class of an AdvancedStep.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="formats"></param>
        /// <param name="ui"></param>
        /// <returns></returns>
        private byte[] findType(int index, int[] formats, byte[] ui)
        {
            // Dispatches on the runtime type of the step's point and passes its stored value, with
            // that column's format, to parameterWrite; a BoolPoint becomes 0 or 1 through
            // Convert.ToInt16. Each Get call goes back through the getter, so the point is fetched
            // again for every type test. An unrecognized point type throws, with the step index in
            // the message.
            if (Wizard.AdvancedSteps[index].Get().GetType().Equals(typeof(IntPoint)))
                return parameterWrite(((IntPoint)Wizard.AdvancedSteps[index].Get()).value, formats[index], ui);
            else if (Wizard.AdvancedSteps[index].Get().GetType().Equals(typeof(EnumPoint)))
                return parameterWrite(((EnumPoint)Wizard.AdvancedSteps[index].Get()).enumIndex, formats[index], ui);
            else if (Wizard.AdvancedSteps[index].Get().GetType().Equals(typeof(FloatPoint)))
                return parameterWrite(((FloatPoint)Wizard.AdvancedSteps[index].Get()).value, formats[index], ui);
            else if (Wizard.AdvancedSteps[index].Get().GetType().Equals(typeof(BoolPoint)))
                return parameterWrite((int)Convert.ToInt16(((BoolPoint)Wizard.AdvancedSteps[index].Get()).isOn), formats[index], ui);
            else if (Wizard.AdvancedSteps[index].Get().GetType().Equals(typeof(BoolArrayPoint)))
                return parameterWrite(((BoolArrayPoint)Wizard.AdvancedSteps[index].Get()).isOn, formats[index], ui);
            else
                throw new Exception("Cl Advanced " + index + " type couldnt be found: " + Wizard.AdvancedSteps[index].Get().GetType());
        }

        /// <summary>
        /// The Modbus Wizard function
        /// </summary>
        public class ModbusWizard : Wizard
        {
            /// <summary>
            /// Back-reference used by every step lambda, so the steps read and write the live
            /// ModbusRTU points on each call.
            /// </summary>
            private ModbusRTU referencedModbus_;

            private object placeholder = new object();
            public ModbusWizard(ModbusRTU linkedModbus)
            {
                this.referencedModbus_ = linkedModbus;
                stepHistory = new List<int>();
                CurrentStep = 0;
                // The eleven steps follow the point declaration order. The CurrentStep cases in
                // Set and the register mapping in ConnectionRead and ConnectionWrite all rely on
                // that index order.
                wizardSteps = new Step[]
                {
                    new Step()
                    {
                        // Each Set lambda unboxes its argument with a cast, so a value of the
                        // wrong boxed type, such as a long for an int step, throws
                        // InvalidCastException instead of returning false. The public Set below
                        // checks types before it reaches processInt or processBool.
                        Get = () => { return referencedModbus_.getCommunicationAddress(); },
                        Set = (object placeholder) => { return referencedModbus_.setCommunicationAddress((int)placeholder); }
                    },
                    new Step()
                    {
                        Get = () => { return referencedModbus_.getBaudRate(); },
                        Set = (object placeholder) => { return referencedModbus_.setBaudRate((int)placeholder); }
                    },
                    new Step()
                    {
                        Get = () => { return referencedModbus_.getParityMode(); },
                        Set = (object placeholder) => { return referencedModbus_.setParityMode((int)placeholder); }
                    },
                    new Step()
                    {
                        Get = () => { return referencedModbus_.getAscii(); },
                        Set = (object placeholder) => { return referencedModbus_.setAscii((bool)placeholder); }
                    },
                    new Step()
                    {
                        Get = () => { return referencedModbus_.getAllowChange(); },
                        Set = (object placeholder) => { return referencedModbus_.setAllowChange((bool)placeholder); }
                    },
                    new Step()
                    {
                        Get = () => { return referencedModbus_.getBase1Addresses(); },
                        Set = (object placeholder) => { return referencedModbus_.setBase1Addresses((bool)placeholder); }
                    },
                    new Step()
                    {
                        Get = () => { return referencedModbus_.getStorage1(); },
                        Set = (object placeholder) => { return referencedModbus_.setStorage1((int)placeholder); }
                    },
                    new Step()
                    {
                        Get = () => { return referencedModbus_.getStorage2(); },
                        Set = (object placeholder) => { return referencedModbus_.setStorage2((int)placeholder); }
                    },
                    new Step()
                    {
                        Get = () => { return referencedModbus_.getStorage3(); },
                        Set = (object placeholder) => { return referencedModbus_.setStorage3((int)placeholder); }
                    },
                    new Step()
                    {
                        Get = () => { return referencedModbus_.getStorage4(); },
                        Set = (object placeholder) => { return referencedModbus_.setStorage4((int)placeholder); }
                    },
                    new Step()
                    {
                        Get = () => { return referencedModbus_.getAutoIncrement(); },
                        Set = (object placeholder) => { return referencedModbus_.setAutoIncrement((bool)placeholder); }
                    }
                };
                // AdvancedSteps mirrors wizardSteps entry for entry but is a separate array.
                // ConnectionRead, process, ConnectionWrite and findType all index into this one.
                AdvancedSteps = new Step[]
                {
                    new Step()
                    {
                        Get = () => { return referencedModbus_.getCommunicationAddress(); },
                        Set = (object placeholder) => { return referencedModbus_.setCommunicationAddress((int)placeholder); }
                    },
                    new Step()
                    {
                        Get = () => { return referencedModbus_.getBaudRate(); },
                        Set = (object placeholder) => { return referencedModbus_.setBaudRate((int)placeholder); }
                    },
                    new Step()
                    {
                        Get = () => { return referencedModbus_.getParityMode(); },
                        Set = (object placeholder) => { return referencedModbus_.setParityMode((int)placeholder); }
                    },
                    new Step()
                    {
                        Get = () => { return referencedModbus_.getAscii(); },
                        Set = (object placeholder) => { return referencedModbus_.setAscii((bool)placeholder); }
                    },
                    new Step()
                    {
                        Get = () => { return referencedModbus_.getAllowChange(); },
                        Set = (object placeholder) => { return referencedModbus_.setAllowChange((bool)placeholder); }
                    },
                    new Step()
                    {
                        Get = () => { return referencedModbus_.getBase1Addresses(); },
                        Set = (object placeholder) => { return referencedModbus_.setBase1Addresses((bool)placeholder); }
                    },
                    new Step()
                    {
                        Get = () => { return referencedModbus_.getStorage1(); },
                        Set = (object placeholder) => { return referencedModbus_.setStorage1((int)placeholder); }
                    },
                    new Step()
                    {
                        Get = () => { return referencedModbus_.getStorage2(); },
                        Set = (object placeholder) => { return referencedModbus_.setStorage2((int)placeholder); }
                    },
                    new Step()
                    {
                        Get = () => { return referencedModbus_.getStorage3(); },
                        Set = (object placeholder) => { return referencedModbus_.setStorage3((int)placeholder); }
                    },
                    new Step()
                    {
                        Get = () => { return referencedModbus_.getStorage4(); },
                        Set = (object placeholder) => { return referencedModbus_.setStorage4((int)placeholder); }
                    },
                    new Step()
                    {
                        Get = () => { return referencedModbus_.getAutoIncrement(); },
                        Set = (object placeholder) => { return referencedModbus_.setAutoIncrement((bool)placeholder); }
                    }
                };
            }
            /// <summary>
            /// Checks the value for the current step before handing it to processInt or
            /// processBool. Null, a step number outside 0 to 10, or a type other than exactly int
            /// or bool gives false.
            /// </summary>
            public override bool Set(object value)
            {
                if (value == null)
                    return false;

                switch (CurrentStep)
                {
                    case 0: //communicationAddress IntPoint
                        // Comparing with GetType refuses convertible types as well, so a short or
                        // a long is rejected for integer steps.
                        return value.GetType().Equals(typeof(int)) ? processInt(Convert.ToInt32(value)) : false;
                    case 1: //baudRate EnumPoint
                        return value.GetType().Equals(typeof(int)) ? processInt(Convert.ToInt32(value)) : false;
                    case 2: //parityMode EnumPoint
                        return value.GetType().Equals(typeof(int)) ? processInt(Convert.ToInt32(value)) : false;
                    case 3: //ascii BoolPoint
                        return value.GetType().Equals(typeof(bool)) ? processBool(Convert.ToBoolean(value)) : false;
                    case 4: //allowChange BoolPoint
                        return value.GetType().Equals(typeof(bool)) ? processBool(Convert.ToBoolean(value)) : false;
                    case 5: //base1Addresses BoolPoint
                        if (value.GetType().Equals(typeof(bool)))
                        {
                            // Only success triggers the jump, so a failed base-1 setting keeps the
                            // wizard on step 5. After the jump, storage steps 6 to 9 are not
                            // reached in sequence, though Set still handles them if CurrentStep is
                            // placed there.
                            result = processBool(Convert.ToBoolean(value));
                            // on success, skip ahead to the autoIncrement step
                            if (result) CurrentStep = 10;
                            return result;
                        }
                        else return false;
                    case 6: //storage1 IntPoint
                        return value.GetType().Equals(typeof(int)) ? processInt(Convert.ToInt32(value)) : false;
                    case 7: //storage2 IntPoint
                        return value.GetType().Equals(typeof(int)) ? processInt(Convert.ToInt32(value)) : false;
                    case 8: //storage3 IntPoint
                        return value.GetType().Equals(typeof(int)) ? processInt(Convert.ToInt32(value)) : false;
                    case 9: //storage4 IntPoint
                        return value.GetType().Equals(typeof(int)) ? processInt(Convert.ToInt32(value)) : false;
                    case 10: //autoIncrement BoolPoint
                        return value.GetType().Equals(typeof(bool)) ? processBool(Convert.ToBoolean(value)) : false;
                    // Any CurrentStep outside the eleven defined steps is refused.
                    default:
                        return false;
                }
            }

        }
    }
}
