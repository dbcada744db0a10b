/*
 * Holds the eleven settings of a Plugins.ModbusRTU plugin as typed points and moves them between
 * XML, a step-by-step wizard and raw byte records. Each point is built by its default method or
 * read from XML. Setters return false for a value outside the point's range or option list, and
 * getters hand out a Clone. The nested ModbusWizard wraps each getter and setter pair in a Step.
 * ConnectionRead and ConnectionWrite reach the points only through the AdvancedSteps array: record
 * position x maps to step x and parameter number x + 3, and step 10 travels as parameter 15.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using MileMex.EasySet.Core.Data;
using System.Collections.Generic;
using System.Diagnostics;

/*===INSERT CUSTOM USINGS===*/
/*===ENDINSERT CUSTOM USINGS===*/

namespace MileMex.EasySet.Core.Hardware.Plugin
{
    /// <summary>
    /// Two base-class values shape every record. Index becomes byte 0 of each record that
    /// ConnectionWrite builds. ParameterHeader prefixes each point's parameter string, and process
    /// parses the tail of that string back into a number.
    /// </summary>
    public class Modbus : Plugin, IEquatable<Modbus>
    {
        #region Automatically Generated

        #region Points

        /// <summary>
        /// Assigned only through setManager.
        /// </summary>
        private PluginManager pluginManager;

        /// <summary>
        /// The eleven point fields below are created by the default methods or by loadXML. Their
        /// order matches the steps of ModbusWizard and the parameter numbers that ConnectionWrite
        /// writes.
        /// </summary>
        private IntPoint communicationAddress;
        private EnumPoint baudRate;
        private EnumPoint parityMode;
        private BoolPoint ascii;
        private BoolPoint allowChange;
        private BoolPoint base1Addresses;
        private IntPoint storage1;
        private IntPoint storage2;
        private IntPoint storage3;
        private IntPoint storage4;
        private BoolPoint autoIncrement;

        /// <summary>
        /// Builds a plugin with default values: Index 1, header CO and every point from
        /// DefaultAllPoints. ParameterHeader must be set before DefaultAllPoints, because each
        /// default method appends a two-digit suffix to it when naming its point.
        /// </summary>
        public Modbus()
        {
            type = Plugins.ModbusRTU;

            Name = null;
            Notes = null;
            Index = 1;
            // This header is three characters long. process strips exactly three characters from a
            // point's parameter string to recover its number, so changing this length would break
            // the match in ConnectionRead.
            ParameterHeader = "CO ";

            DefaultAllPoints();
            /*===INSERT ADDITIONAL CONSTRUCTOR INFO===*/

            Wizard = new ModbusWizard(this);
            /*===ENDINSERT ADDITIONAL CONSTRUCTOR INFO===*/
        }

        /// <summary>
        /// Builds a plugin from a saved document; the points come from the XML instead of
        /// DefaultAllPoints, and the wizard is attached after loading.
        /// </summary>
        public Modbus(XDocument doc)
        {
            type = Plugins.ModbusRTU;
            loadXML(doc);

            Wizard = new ModbusWizard(this);
            /*===INSERT ADDITIONAL CONSTRUCTOR INFO===*/
            /*===ENDINSERT ADDITIONAL CONSTRUCTOR INFO===*/
        }

        /// <summary>
        /// Replaces the common plugin fields and all eleven points from doc. A null document raises
        /// NullReferenceException, and a root not named Modbus raises Exception. XName.ToString
        /// includes a namespace in braces, so a namespaced root named Modbus is also rejected.
        /// </summary>
        public void loadXML(XDocument doc)
        {
            if (doc == null)
                throw new NullReferenceException("XDocument cannot be null.");

            XElement root = doc.Root;
            // Verify the element being loaded is correct based on the class.
            if (root.Name.ToString() != "Modbus")
                throw new System.Exception("Element type must be 'Modbus'");

            // The base class reads the shared fields first, mirroring GetXDocument, which writes
            // them through SaveXML before the points.
            LoadXML(doc);
            /*===INSERT LOADXML SETUP===*/
            /*===ENDINSERT LOADXML SETUP===*/

            Object tmp;

            //Load communicationAddress
            Util.ReadObjectSingleOrArray(root, "communicationAddress", typeof(IntPoint), out tmp);
            // The object read from the document is cast straight to the point type. A non-null
            // object of another type would raise InvalidCastException here.
            communicationAddress = (IntPoint)tmp;
            /*===INSERT LOADXML COMMUNICATIONADDRESS===*/
            /*===ENDINSERT LOADXML COMMUNICATIONADDRESS===*/
            //Load baudRate
            Util.ReadObjectSingleOrArray(root, "baudRate", typeof(EnumPoint), out tmp);
            baudRate = (EnumPoint)tmp;
            /*===INSERT LOADXML BAUDRATE===*/
            /*===ENDINSERT LOADXML BAUDRATE===*/
            //Load parityMode
            Util.ReadObjectSingleOrArray(root, "parityMode", typeof(EnumPoint), out tmp);
            parityMode = (EnumPoint)tmp;
            /*===INSERT LOADXML PARITYMODE===*/
            /*===ENDINSERT LOADXML PARITYMODE===*/
            //Load ascii
            Util.ReadObjectSingleOrArray(root, "ascii", typeof(BoolPoint), out tmp);
            ascii = (BoolPoint)tmp;
            /*===INSERT LOADXML ASCII===*/
            /*===ENDINSERT LOADXML ASCII===*/
            //Load allowChange
            Util.ReadObjectSingleOrArray(root, "allowChange", typeof(BoolPoint), out tmp);
            allowChange = (BoolPoint)tmp;
            /*===INSERT LOADXML ALLOWCHANGE===*/
            /*===ENDINSERT LOADXML ALLOWCHANGE===*/
            //Load base1Addresses
            Util.ReadObjectSingleOrArray(root, "base1Addresses", typeof(BoolPoint), out tmp);
            base1Addresses = (BoolPoint)tmp;
            /*===INSERT LOADXML BASE1ADDRESSES===*/
            /*===ENDINSERT LOADXML BASE1ADDRESSES===*/
            //Load storage1
            Util.ReadObjectSingleOrArray(root, "storage1", typeof(IntPoint), out tmp);
            storage1 = (IntPoint)tmp;
            /*===INSERT LOADXML STORAGE1===*/
            /*===ENDINSERT LOADXML STORAGE1===*/
            //Load storage2
            Util.ReadObjectSingleOrArray(root, "storage2", typeof(IntPoint), out tmp);
            storage2 = (IntPoint)tmp;
            /*===INSERT LOADXML STORAGE2===*/
            /*===ENDINSERT LOADXML STORAGE2===*/
            //Load storage3
            Util.ReadObjectSingleOrArray(root, "storage3", typeof(IntPoint), out tmp);
            storage3 = (IntPoint)tmp;
            /*===INSERT LOADXML STORAGE3===*/
            /*===ENDINSERT LOADXML STORAGE3===*/
            //Load storage4
            Util.ReadObjectSingleOrArray(root, "storage4", typeof(IntPoint), out tmp);
            storage4 = (IntPoint)tmp;
            /*===INSERT LOADXML STORAGE4===*/
            /*===ENDINSERT LOADXML STORAGE4===*/
            //Load autoIncrement
            Util.ReadObjectSingleOrArray(root, "autoIncrement", typeof(BoolPoint), out tmp);
            autoIncrement = (BoolPoint)tmp;
            /*===INSERT LOADXML AUTOINCREMENT===*/
            /*===ENDINSERT LOADXML AUTOINCREMENT===*/

            ExtraElements = null;
            // ExtraElements is cleared first because GetXDocument appends it to the root, and old
            // extras would otherwise enter the comparison document. The fresh document holds
            // everything this class writes. Whatever GetExtraXElements returns is stored, and
            // GetXDocument adds it back on the next save.
            ExtraElements = Util.GetExtraXElements(doc.Root, GetXDocument().Root);
            /*===INSERT ADDITIONAL LOADXML SETUP===*/
            /*===ENDINSERT ADDITIONAL LOADXML SETUP===*/
        }
        /// <summary>
        /// Serialises the plugin as a document whose root is named after the class, matching the
        /// name loadXML checks. Base fields go first through SaveXML, then the eleven points under
        /// their field names, then any extra elements kept from the last load. A null ExtraElements
        /// adds nothing, since XContainer.Add ignores null content.
        /// </summary>
        public XDocument GetXDocument()
        {
            XDocument doc = new XDocument();
            XElement root = new XElement(typeof(Modbus).Name);

            SaveXML(root);
            /*===INSERT GETXDOCUMENT SETUP===*/
            /*===ENDINSERT GETXDOCUMENT SETUP===*/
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
            /*===INSERT ADDITIONAL GETXDOCUMENT INFO===*/
            /*===ENDINSERT ADDITIONAL GETXDOCUMENT INFO===*/
            root.Add(ExtraElements);
            doc.Add(root);
            /*===INSERT FINAL GETXDOCUMENT INFO===*/
            /*===ENDINSERT FINAL GETXDOCUMENT INFO===*/
            return doc;
        }

        /*===INSERT ADDITIONAL GENERAL MEMBERS==*/
        /*===ENDINSERT ADDITIONAL GENERAL MEMBERS==*/

        public override bool Equals(Object obj)
        {
            // Any object that is not a Modbus, including null, becomes null through as, and the
            // typed overload then returns false.
            return Equals(obj as Modbus);
        }

        /// <summary>
        /// Two plugins are equal when the base fields match and each of the eleven points reports
        /// equality. The points are checked in field order, and the first mismatch ends the test.
        /// Each Equals is called on this instance's point, so a null point here would raise
        /// NullReferenceException.
        /// </summary>
        public bool Equals(Modbus obj)
        {
            if (obj == null) return false;
            if (!base.Equals(obj)) return false;
            if (!communicationAddress.Equals(obj.communicationAddress)) return false;
            if (!baudRate.Equals(obj.baudRate)) return false;
            if (!parityMode.Equals(obj.parityMode)) return false;
            if (!ascii.Equals(obj.ascii)) return false;
            if (!allowChange.Equals(obj.allowChange)) return false;
            if (!base1Addresses.Equals(obj.base1Addresses)) return false;
            if (!storage1.Equals(obj.storage1)) return false;
            if (!storage2.Equals(obj.storage2)) return false;
            if (!storage3.Equals(obj.storage3)) return false;
            if (!storage4.Equals(obj.storage4)) return false;
            if (!autoIncrement.Equals(obj.autoIncrement)) return false;
            return true;
        }

        /// <summary>
        /// Only the communication address feeds the hash. For example, value 5 and LangIndex 3 give
        /// 5 XOR 3 = 6. When that point is null, the base hash is used.
        /// </summary>
        public override int GetHashCode()
        {
            if (communicationAddress != null)
                return communicationAddress.value ^ communicationAddress.LangIndex;
            return base.GetHashCode();
        }

        /// <summary>
        /// Casts the manager to PluginManager, so passing any other Manager type raises
        /// InvalidCastException.
        /// </summary>
        internal override void setManager(Manager manager){
            pluginManager = (PluginManager)manager;
        }

        /// <summary>
        /// Resets every point to its default. parityMode is rebuilt with option 3 valid and ascii
        /// is rebuilt as false, which is the pairing setAscii keeps, so after this call the two
        /// agree again.
        /// </summary>
        public override void DefaultAllPoints() {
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
            /*===INSERT ADDITIONAL DEFAULTS===*/
            /*===ENDINSERT ADDITIONAL DEFAULTS===*/
        }
        /// <summary>
        /// Returns Clone of the point, not the field. The wizard's Get delegates use getters like
        /// this one, and through them ConnectionRead, process and findType read the points.
        /// </summary>
        public IntPoint getCommunicationAddress()
        {
            return (IntPoint)communicationAddress.Clone();
        }

        internal void defaultCommunicationAddress()
        {
            // The header plus 03 gives this point the parameter string CO 03. process therefore
            // expects parameter number 3 for it, which ConnectionWrite writes for record 0 as 0 +
            // 3.
            communicationAddress = new IntPoint(1, 1, 1, 127, 116, ParameterHeader + "03", 4110, 4111);
            /*===INSERT POST DEFAULTCOMMUNICATIONADDRESS===*/
            /*===ENDINSERT POST DEFAULTCOMMUNICATIONADDRESS===*/
        }
        
        /// <summary>
        /// Rejects a value outside the point's floor and ceiling, which are inclusive at both ends.
        /// A rejected value returns false and leaves the stored value unchanged.
        /// </summary>
        public bool setCommunicationAddress(int newValue)
        {
            if (newValue > communicationAddress.valueCeiling || newValue < communicationAddress.valueFloor)
            {
                return false;
            }

            communicationAddress.value = newValue;
            /*===INSERT POST SETCOMMUNICATIONADDRESS===*/
            /*===ENDINSERT POST SETCOMMUNICATIONADDRESS===*/
            return true;
        }

        public EnumPoint getBaudRate()
        {
            return (EnumPoint)baudRate.Clone();
        }

        internal void defaultBaudRate()
        {
            // Five options with values 0 to 4, each paired with a language index. validOptions
            // lists the same values and is what setBaudRate checks.
            Option[] options = { new Option { value = 0, langIndex = 4117 }, new Option { value = 1, langIndex = 4118 }, new Option { value = 2, langIndex = 4119 }, new Option { value = 3, langIndex = 4120 }, new Option { value = 4, langIndex = 4121 } };
            List<int> validOptions = new List<int>();
            validOptions.Add(0);
            validOptions.Add(1);
            validOptions.Add(2);
            validOptions.Add(3);
            validOptions.Add(4);

            // Parameter string CO 04, matched to record 1, whose parameter byte is 1 + 3.
            baudRate = new EnumPoint(0, 0, options, validOptions, ParameterHeader + "04", 4115, 4116);
            /*===INSERT POST DEFAULTBAUDRATE===*/
            /*===ENDINSERT POST DEFAULTBAUDRATE===*/
        }
        
        /// <summary>
        /// Accepts only a value present in validOptions, so 5 or -1 returns false. An accepted
        /// value is stored as enumIndex.
        /// </summary>
        public bool setBaudRate(int value)
        {
            if (!baudRate.validOptions.Contains(value))
                return false;

            baudRate.enumIndex = value;
            /*===INSERT POST SETBAUDRATE===*/
            /*===ENDINSERT POST SETBAUDRATE===*/
            return true;
        }

        public EnumPoint getParityMode()
        {
            return (EnumPoint)parityMode.Clone();
        }

        internal void defaultParityMode()
        {
            // Four options with values 0 to 3. Option 3 is the one setAscii removes from
            // validOptions or puts back.
            Option[] options = { new Option { value = 0, langIndex = 4126 }, new Option { value = 1, langIndex = 4127 }, new Option { value = 2, langIndex = 4128 }, new Option { value = 3, langIndex = 4129 } };
            List<int> validOptions = new List<int>();
            validOptions.Add(0);
            validOptions.Add(1);
            validOptions.Add(2);
            validOptions.Add(3);

            // Parameter string CO 05, matched to record 2.
            parityMode = new EnumPoint(1, 1, options, validOptions, ParameterHeader + "05", 4124, 4125);
            /*===INSERT POST DEFAULTPARITYMODE===*/
            /*===ENDINSERT POST DEFAULTPARITYMODE===*/
        }
        
        /// <summary>
        /// Checks the live validOptions list, so while ascii is on, 3 is refused with false.
        /// </summary>
        public bool setParityMode(int value)
        {
            if (!parityMode.validOptions.Contains(value))
                return false;

            parityMode.enumIndex = value;
            /*===INSERT POST SETPARITYMODE===*/
            /*===ENDINSERT POST SETPARITYMODE===*/
            return true;
        }

        public BoolPoint getAscii()
        {
            return (BoolPoint)ascii.Clone();
        }

        internal void defaultAscii()
        {
            // Starts off, which matches the default parity list that still contains option 3.
            // Parameter string CO 06, record 3.
            ascii = new BoolPoint(false, false, ParameterHeader + "06", 4131, 4132);
            /*===INSERT POST DEFAULTASCII===*/
            /*===ENDINSERT POST DEFAULTASCII===*/
        }
        
        /// <summary>
        /// Stores the flag on the field itself, then keeps parityMode.validOptions in line with it.
        /// Turning ascii on removes option 3, and turning it off adds 3 back. Each change happens
        /// only when needed, so repeated calls never duplicate or double-remove the option.
        /// Example: after setAscii(true) the list is 0, 1, 2, and setParityMode(3) returns false.
        /// Always returns true.
        /// </summary>
        public bool setAscii(bool value)
        {
            ascii.isOn = value;
            if (ascii.isOn && parityMode.validOptions.Contains(3))
            {
                parityMode.validOptions.Remove(3);
            }
            else if (!ascii.isOn && !parityMode.validOptions.Contains(3))
            {
                parityMode.validOptions.Add(3);
            }
            /*===INSERT POST SETASCII===*/
            /*===ENDINSERT POST SETASCII===*/
            return true;
        }

        public BoolPoint getAllowChange()
        {
            return (BoolPoint)allowChange.Clone();
        }

        internal void defaultAllowChange()
        {
            // Starts on. Parameter string CO 07, record 4.
            allowChange = new BoolPoint(true, true, ParameterHeader + "07", 4135, 4136);
            /*===INSERT POST DEFAULTALLOWCHANGE===*/
            /*===ENDINSERT POST DEFAULTALLOWCHANGE===*/
        }
        
        public bool setAllowChange(bool value)
        {
            allowChange.isOn = value;
            /*===INSERT POST SETALLOWCHANGE===*/
            /*===ENDINSERT POST SETALLOWCHANGE===*/
            return true;
        }

        public BoolPoint getBase1Addresses()
        {
            return (BoolPoint)base1Addresses.Clone();
        }

        internal void defaultBase1Addresses()
        {
            // Starts off. Parameter string CO 08, record 5.
            base1Addresses = new BoolPoint(false, false, ParameterHeader + "08", 4139, 4140);
            /*===INSERT POST DEFAULTBASE1ADDRESSES===*/
            /*===ENDINSERT POST DEFAULTBASE1ADDRESSES===*/
        }
        
        public bool setBase1Addresses(bool value)
        {
            base1Addresses.isOn = value;
            /*===INSERT POST SETBASE1ADDRESSES===*/
            /*===ENDINSERT POST SETBASE1ADDRESSES===*/
            return true;
        }
        public IntPoint getStorage1()
        {
            return (IntPoint)storage1.Clone();
        }

        internal void defaultStorage1()
        {
            // Parameter string CO 09, matched to record 6 (6 + 3).
            storage1 = new IntPoint(255, 255, 0, 255, 116, ParameterHeader + "09", 4143, 4144);
            /*===INSERT POST DEFAULTSTORAGE1===*/
            /*===ENDINSERT POST DEFAULTSTORAGE1===*/
        }
        
        /// <summary>
        /// Uses the same inclusive floor and ceiling check as setCommunicationAddress.
        /// </summary>
        public bool setStorage1(int value)
        {
            if (value < storage1.valueFloor || value > storage1.valueCeiling)
            {
                return false;
            }

            storage1.value = value;
            /*===INSERT POST SETSTORAGE1===*/
            /*===ENDINSERT POST SETSTORAGE1===*/
            return true;
        }
        public IntPoint getStorage2()
        {
            return (IntPoint)storage2.Clone();
        }

        internal void defaultStorage2()
        {
            // Parameter string CO 10, record 7.
            storage2 = new IntPoint(255, 255, 0, 255, 116, ParameterHeader + "10", 4147, 4148);
            /*===INSERT POST DEFAULTSTORAGE2===*/
            /*===ENDINSERT POST DEFAULTSTORAGE2===*/
        }
        
        public bool setStorage2(int value)
        {
            if (value < storage2.valueFloor || value > storage2.valueCeiling)
            {
                return false;
            }

            storage2.value = value;
            /*===INSERT POST SETSTORAGE2===*/
            /*===ENDINSERT POST SETSTORAGE2===*/
            return true;
        }
        public IntPoint getStorage3()
        {
            return (IntPoint)storage3.Clone();
        }

        internal void defaultStorage3()
        {
            // Parameter string CO 11, record 8.
            storage3 = new IntPoint(255, 255, 0, 255, 116, ParameterHeader + "11", 4151, 4152);
            /*===INSERT POST DEFAULTSTORAGE3===*/
            /*===ENDINSERT POST DEFAULTSTORAGE3===*/
        }
        
        public bool setStorage3(int value)
        {
            if (value < storage3.valueFloor || value > storage3.valueCeiling)
            {
                return false;
            }

            storage3.value = value;
            /*===INSERT POST SETSTORAGE3===*/
            /*===ENDINSERT POST SETSTORAGE3===*/
            return true;
        }
        public IntPoint getStorage4()
        {
            return (IntPoint)storage4.Clone();
        }

        internal void defaultStorage4()
        {
            // Parameter string CO 12, record 9, the last parameter numbered by position.
            storage4 = new IntPoint(255, 255, 0, 255, 116, ParameterHeader + "12", 4155, 4156);
            /*===INSERT POST DEFAULTSTORAGE4===*/
            /*===ENDINSERT POST DEFAULTSTORAGE4===*/
        }
        
        public bool setStorage4(int value)
        {
            if (value < storage4.valueFloor || value > storage4.valueCeiling)
            {
                return false;
            }

            storage4.value = value;
            /*===INSERT POST SETSTORAGE4===*/
            /*===ENDINSERT POST SETSTORAGE4===*/
            return true;
        }

        public BoolPoint getAutoIncrement()
        {
            return (BoolPoint)autoIncrement.Clone();
        }

        internal void defaultAutoIncrement()
        {
            // The suffix is 15, not 13. ConnectionWrite sends this eleventh step (index 10) with
            // parameter byte 0x0F, and ConnectionRead finds it two records after its step index.
            autoIncrement = new BoolPoint(false, false, ParameterHeader + "15", 4159, 4160);
            /*===INSERT POST DEFAULTAUTOINCREMENT===*/
            /*===ENDINSERT POST DEFAULTAUTOINCREMENT===*/
        }
        
        public bool setAutoIncrement(bool value)
        {
            autoIncrement.isOn = value;
            /*===INSERT POST SETAUTOINCREMENT===*/
            /*===ENDINSERT POST SETAUTOINCREMENT===*/
            return true;
        }
        /// <summary>
        /// Applies a batch of device records to the points, one record per entry of data. Byte 2 of
        /// each record is its parameter number, so every record needs at least three bytes. A null
        /// batch returns false. The result is false when a matched record's value is refused by its
        /// step. It stays true for records that are skipped or whose number does not match.
        /// </summary>
        public override bool ConnectionRead(byte[][] data)
        {
            Object value;
            Point wizardPoint;
            int parameterNumber;
            
            bool result = true;
            if(data == null){
                return false;
            }

            for(int x = 0; x < data.Length;x++){
                // Parameters 13 and 14 have no step, so these records are passed over. In the
                // expected layout they sit at positions 10 and 11, between storage4 (parameter 12)
                // and autoIncrement (parameter 15).
                if(data[x][2] == 13){
                    parameterNumber = -99;
                    wizardPoint = Wizard.AdvancedSteps[0].Get();
                    value = null;
                }
                else if(data[x][2] == 14){
                    parameterNumber = -99;
                    wizardPoint = Wizard.AdvancedSteps[0].Get();
                    value = null;
                }
                else if(data[x][2] == 15){
                    // Parameter 15 comes two records after its step because of the skipped 13 and
                    // 14, so subtracting two lands on step 10, autoIncrement. Example: a
                    // thirteen-record batch for parameters 3 to 15 puts 15 at x = 12, which gives
                    // step 10. A 15 at position 0 or 1 would give a negative index and raise
                    // IndexOutOfRangeException.
                    value = PointCollection.parameterRead(data[x],null);
                    parameterNumber = data[x][2];
                    wizardPoint = Wizard.AdvancedSteps[x-2].Get();
                    if(!process(parameterNumber, wizardPoint, x - 2, value)){
                        result = false;
                    }
                }
                else{
                    // Every other parameter is taken by position: record x goes to step x, so
                    // parameter 3 must arrive at x = 0 and parameter 12 at x = 9. If the positions
                    // slip, process sees a number that differs from the step's and ignores the
                    // record. A record of another number past position 10 raises
                    // IndexOutOfRangeException.
                    value = PointCollection.parameterRead(data[x],null);
                    parameterNumber = data[x][2];
                    wizardPoint = Wizard.AdvancedSteps[x].Get();
                    if(!process(parameterNumber, wizardPoint, x, value)){
                        result = false;
                    }
                }
            }
            /*===INSERT PRE MODBUS CONNECTIONREAD===*/
            /*===ENDINSERT PRE MODBUS CONNECTIONREAD===*/
            return result;
        }

        /// <summary>
        /// Writes one decoded value into step x, but only when parameterNumber equals the number at
        /// the end of the step's parameter string; otherwise it does nothing and returns true.
        /// Example: for CO 04, Substring(3) is 04 and Convert.ToInt16 gives 4, so only a parameter
        /// 4 record reaches the baud-rate step. Types are compared with exact GetType equality, so
        /// subclasses match no branch. Value must be non-null once the numbers match.
        /// </summary>
        private bool process(int parameterNumber, Point parameter, int x, Object value)
        {
            bool result = true;
            if (parameterNumber == Convert.ToInt16(parameter.Parameter.Substring(3)))
            {
                if (parameter.GetType().Equals(typeof(EnumPoint)) && value.GetType().Equals(typeof(int)))
                {
                    bool setResult = Wizard.AdvancedSteps[x].Set((int)value);
                    if (!setResult)
                    {
                        result = setResult;
                        Debug.WriteLine(value + " :  " + parameter.Parameter);
                    }
                }
                else if (parameter.GetType().Equals(typeof(IntPoint)) && value.GetType().Equals(typeof(int)))
                {
                    bool setResult = Wizard.AdvancedSteps[x].Set((int)value);
                    if (!setResult)
                    {
                        result = setResult;
                        Debug.WriteLine(value + " :  " + parameter.Parameter);
                    }
                }
                else if (parameter.GetType().Equals(typeof(FloatPoint)) && (value.GetType().Equals(typeof(Single))||value.GetType().Equals(typeof(int))))
                {
                    float floatValue ;
                    if(value.GetType().Equals(typeof(int))){
                        // An int read for a float point is widened, so 3 becomes 3.0f before Set.
                        floatValue = Convert.ToSingle((int)value);
                    }else{
                        floatValue = (Single)value;
                    }
                    bool setResult = Wizard.AdvancedSteps[x].Set(floatValue);
                    if (!setResult)
                    {

                        result = setResult;
                        Debug.WriteLine(value + " :  " + parameter.Parameter);

                    }
                }
                else if (parameter.GetType().Equals(typeof(BoolPoint)) && value.GetType().Equals(typeof(bool)))
                {
                    bool setResult = Wizard.AdvancedSteps[x].Set((bool)value);
                    if (!setResult)
                    {

                        result = setResult;
                        Debug.WriteLine(value + " :  " + parameter.Parameter);

                    }
                }
                else if (parameter.GetType().Equals(typeof(BoolPoint)) && value.GetType().Equals(typeof(int)))
                {
                    // Integers stand in for flags here: 0 sets false, and any other value, such as
                    // 2 or -1, sets true.
                    bool setResult = true;
                    if((int)value == 0)
                    {
                        setResult = Wizard.AdvancedSteps[x].Set(false);
                    }
                    else
                    {
                        setResult = Wizard.AdvancedSteps[x].Set(true);
                    }

                    if (!setResult)
                    {

                        result = setResult;
                        Debug.WriteLine(value + " :  " + parameter.Parameter);

                    }
                }
                else if (parameter.GetType().Equals(typeof(BoolArrayPoint)) && value.GetType().Equals(typeof(bool[])))
                {
                    bool setResult = Wizard.AdvancedSteps[x].Set((bool[])value);
                    if(!setResult){
                        result = setResult;
                        Debug.WriteLine(parameter.Parameter);
                    }
                }
                else
                {
                    // A point and value pairing not covered above is only written to debug output.
                    // It leaves result true, so ConnectionRead does not report it. Debug.WriteLine
                    // does nothing in builds without DEBUG.
                    Debug.WriteLine(value + " :  " + parameter.Parameter);
                }

            }
            /*===INSERT PARAM PROCESSING===*/
            /*===ENDINSERT PARAM PROCESSING===*/
            return result;
        }
        /// <summary>
        /// Builds one five-byte record per step from the current point values. Byte 0 is Index,
        /// byte 1 the parameter number, and bytes 2 onward the value encoded by findType. One fewer
        /// record than formats entries is built, so the last format entry is not used here.
        /// formats.Length - 1 must not exceed the eleven advanced steps. An empty formats array
        /// asks for a size of -1, which raises OverflowException.
        /// </summary>
        public override byte[][] ConnectionWrite(byte[] ui, int[] formats)
        {
            /*===INSERT PRE MODBUS CONNECTIONWRITE===*/
            /*===ENDINSERT PRE MODBUS CONNECTIONWRITE===*/
            byte[] parameterBytes = new byte[3];

            // Example: a twelve-entry formats array yields eleven records, x = 0 to 10, one per
            // step.
            int stop = (formats.Length-1);
            Queue<int> wideValues = new Queue<int>();
            byte[][] result = new byte[stop][];
            for(int x = 0; x < stop;x++){
                result[x] = new byte[5];
                // Cast to byte in the default unchecked context, which keeps the low eight bits,
                // so an Index of 300 would be written as 44.
                result[x][0] = (byte)this.Index;
                // Record x carries parameter x + 3, so steps 0 to 9 go out as 3 to 12. Step 10 is
                // overridden to 0x0F, which matches autoIncrement's CO 15 and skips 13 and 14.
                result[x][1] = (byte)(x + 3);
                if (x == 10){
                    result[x][1] = 0x0F;
                }
                // Formats of 0x40 and above are not encoded here. The index is queued, and the
                // record is set to null below, so callers must expect null entries. For example,
                // record 4 is null when formats[4] is 0x45.
                if(formats[x] >= 0x40){
                    wideValues.Enqueue(x);
                    parameterBytes = null;
                }
                else{
                    parameterBytes = findType(x, formats, ui);
                }
                /*===INSERT PRE ARRAY LOOP===*/
                /*===ENDINSERT PRE ARRAY LOOP===*/
                if(parameterBytes != null)
                {
                    // The value starts at byte 2, so at most three encoded bytes fit. A longer
                    // array would raise IndexOutOfRangeException.
                    for(int z = 0; z < parameterBytes.Length;z++){
                        result[x][z+2] = parameterBytes[z];
                        /*===INSERT POST STORE INTO BUFFER===*/
                        /*===ENDINSERT POST STORE INTO BUFFER===*/
                    }
                }else{
                    // A wide format or a null from findType leaves the whole record null, not a
                    // record with empty value bytes.
                    result[x] = null;
                }
                /*===INSERT POST ARRAY LOOP===*/
                /*===ENDINSERT POST ARRAY LOOP===*/
            }
            /*===INSERT POST MODBUS CONNECTIONWRITE===*/
            /*===ENDINSERT POST MODBUS CONNECTIONWRITE===*/
            return result;
        }
        /// <summary>
        /// Splits format codes into bands: 0xA0 and up give true, 0x90 to 0x9F false, 0x80 to 0x8F
        /// true, 0x45 to 0x7F false, and below 0x45 true. Examples: 0x95 gives false, 0x85 true,
        /// 0x50 false and 0x44 true.
        /// </summary>
        private bool isRightNibble(int format){

            if (format >= 0xA0){
                return true;
            }
            else if (format >= 0x90)
            {
                return false;
            }
            else if (format >= 0x80)
            {
                return true;
            }
            else if (format >= 0x45){
                return false;
            }
            else{
                return true;
            }
        }
        /// <summary>
        /// Encodes the current value of step index through PointCollection.parameterWrite, passing
        /// that index's format and ui. The branch is chosen by the exact runtime type of the point
        /// Get returns. Each test calls Get again, and with it the getter's Clone. A point of any
        /// other type raises Exception naming the index and the type.
        /// </summary>
        private byte[] findType(int index, int[] formats, byte[] ui)
        {
            if (Wizard.AdvancedSteps[index].Get().GetType().Equals(typeof(IntPoint)))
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
                // A flag is sent as a number: Convert.ToInt16 turns true into 1 and false into 0.
                int x = Convert.ToInt16(((BoolPoint)Wizard.AdvancedSteps[index].Get()).isOn);
                return PointCollection.parameterWrite(x, formats[index], ui, false);
            }
            else if (Wizard.AdvancedSteps[index].Get().GetType().Equals(typeof(BoolArrayPoint)))
            {
                return PointCollection.parameterWrite(((BoolArrayPoint)Wizard.AdvancedSteps[index].Get()).isOn, formats[index], ui, false);
            }else
            {
                throw new Exception("Cl Advanced " + index + " type couldnt be found: " + Wizard.AdvancedSteps[index].Get().GetType());
            }
        }

        /// <summary>
        /// Exposes the plugin's points as indexed steps. Each Get delegate returns a clone through
        /// a getter, and each Set delegate casts its argument and calls the matching setter. The
        /// cast is direct, so a wrongly typed boxed value, such as a bool for an int step, raises
        /// InvalidCastException instead of returning false.
        /// </summary>
        public class ModbusWizard : Wizard
        {
            /// <summary>
            /// The plugin whose getters and setters every step calls. The steps hold no values of
            /// their own.
            /// </summary>
            private Modbus referencedModbus_;
            Object placeholder = new Object();
            public ModbusWizard(Modbus linkedModbus)
            {
                referencedModbus_ = linkedModbus;
                stepHistory = new List<int>();
                CurrentStep = 0;
                // Eleven steps in field order. The cases in Set follow this order, so step 5 is
                // base1Addresses and step 10 is autoIncrement.
                wizardSteps = new Step[]{
                    new Step()
                    {
                        Get = delegate() { return referencedModbus_.getCommunicationAddress(); },
                        Set = delegate(object placeholder) { return referencedModbus_.setCommunicationAddress((int)placeholder); }
                    },new Step()
                    {
                        Get = delegate() { return referencedModbus_.getBaudRate(); },
                        Set = delegate(object placeholder) { return referencedModbus_.setBaudRate((int)placeholder); }
                    },new Step()
                    {
                        Get = delegate() { return referencedModbus_.getParityMode(); },
                        Set = delegate(object placeholder) { return referencedModbus_.setParityMode((int)placeholder); }
                    },new Step()
                    {
                        Get = delegate() { return referencedModbus_.getAscii(); },
                        Set = delegate(object placeholder) { return referencedModbus_.setAscii((bool)placeholder); }
                    },new Step()
                    {
                        Get = delegate() { return referencedModbus_.getAllowChange(); },
                        Set = delegate(object placeholder) { return referencedModbus_.setAllowChange((bool)placeholder); }
                    },new Step()
                    {
                        Get = delegate() { return referencedModbus_.getBase1Addresses(); },
                        Set = delegate(object placeholder) { return referencedModbus_.setBase1Addresses((bool)placeholder); }
                    },new Step()
                    {
                        Get = delegate() { return referencedModbus_.getStorage1(); },
                        Set = delegate(object placeholder) { return referencedModbus_.setStorage1((int)placeholder); }
                    },new Step()
                    {
                        Get = delegate() { return referencedModbus_.getStorage2(); },
                        Set = delegate(object placeholder) { return referencedModbus_.setStorage2((int)placeholder); }
                    },new Step()
                    {
                        Get = delegate() { return referencedModbus_.getStorage3(); },
                        Set = delegate(object placeholder) { return referencedModbus_.setStorage3((int)placeholder); }
                    },new Step()
                    {
                        Get = delegate() { return referencedModbus_.getStorage4(); },
                        Set = delegate(object placeholder) { return referencedModbus_.setStorage4((int)placeholder); }
                    },new Step()
                    {
                        Get = delegate() { return referencedModbus_.getAutoIncrement(); },
                        Set = delegate(object placeholder) { return referencedModbus_.setAutoIncrement((bool)placeholder); }
                    }
                    /*===INSERT ADDITIONAL STEPS===*/
                    /*===ENDINSERT ADDITIONAL STEPS===*/
                };

                // The same eleven steps in the same order. ConnectionRead, process,
                // ConnectionWrite and findType index this array by record position. Reordering or
                // inserting here shifts which parameter number each step is matched against and
                // written with.
                AdvancedSteps = new Step[]{new Step()
                    {
                        Get = delegate() { return referencedModbus_.getCommunicationAddress(); },
                        Set = delegate(object placeholder) { return referencedModbus_.setCommunicationAddress((int)placeholder); }
                    },new Step()
                    {
                        Get = delegate() { return referencedModbus_.getBaudRate(); },
                        Set = delegate(object placeholder) { return referencedModbus_.setBaudRate((int)placeholder); }
                    },new Step()
                    {
                        Get = delegate() { return referencedModbus_.getParityMode(); },
                        Set = delegate(object placeholder) { return referencedModbus_.setParityMode((int)placeholder); }
                    },new Step()
                    {
                        Get = delegate() { return referencedModbus_.getAscii(); },
                        Set = delegate(object placeholder) { return referencedModbus_.setAscii((bool)placeholder); }
                    },new Step()
                    {
                        Get = delegate() { return referencedModbus_.getAllowChange(); },
                        Set = delegate(object placeholder) { return referencedModbus_.setAllowChange((bool)placeholder); }
                    },new Step()
                    {
                        Get = delegate() { return referencedModbus_.getBase1Addresses(); },
                        Set = delegate(object placeholder) { return referencedModbus_.setBase1Addresses((bool)placeholder); }
                    },new Step()
                    {
                        Get = delegate() { return referencedModbus_.getStorage1(); },
                        Set = delegate(object placeholder) { return referencedModbus_.setStorage1((int)placeholder); }
                    },new Step()
                    {
                        Get = delegate() { return referencedModbus_.getStorage2(); },
                        Set = delegate(object placeholder) { return referencedModbus_.setStorage2((int)placeholder); }
                    },new Step()
                    {
                        Get = delegate() { return referencedModbus_.getStorage3(); },
                        Set = delegate(object placeholder) { return referencedModbus_.setStorage3((int)placeholder); }
                    },new Step()
                    {
                        Get = delegate() { return referencedModbus_.getStorage4(); },
                        Set = delegate(object placeholder) { return referencedModbus_.setStorage4((int)placeholder); }
                    },new Step()
                    {
                        Get = delegate() { return referencedModbus_.getAutoIncrement(); },
                        Set = delegate(object placeholder) { return referencedModbus_.setAutoIncrement((bool)placeholder); }
                    }
                    /*===INSERT ADDITIONAL ADVANCED STEPS===*/
                    /*===ENDINSERT ADDITIONAL ADVANCED STEPS===*/
                };
                /*===INSERT ADDITIONAL CONSTRUCTOR INFO===*/
                /*===ENDINSERT ADDITIONAL CONSTRUCTOR INFO===*/
            }

            /// <summary>
            /// Checks value against the current step before passing it to processInt or
            /// processBool. Steps 0 to 2 and 6 to 9 take an exact int, and steps 3, 4, 5 and 10 an
            /// exact bool. Null, a wrong type such as a long for an int step, or a step past 10
            /// returns false without calling either helper.
            /// </summary>
            public override bool Set(Object value)
            {
                /*===INSERT MODBUSWIZARD PRESET===*/
                /*===ENDINSERT MODBUSWIZARD PRESET===*/
                if (value == null)
                {
                    return false;
                }

                switch (CurrentStep)
                {
                    case 0:
                        if (!((value.GetType().Equals(typeof(int)))))
                        {
                            return false;
                        }

                        return processInt(Convert.ToInt32(value));
                    case 1:
                        if (value.GetType().Equals(typeof(int)))
                        {
                            return processInt(Convert.ToInt32(value));
                        }
                        return false;
                    case 2:
                        if (value.GetType().Equals(typeof(int)))
                        {
                            return processInt(Convert.ToInt32(value));
                        }
                        return false;
                    case 3:
                        if (value.GetType().Equals(typeof(bool)))
                        {
                            return processBool(Convert.ToBoolean(value));
                        }
                        return false;
                    case 4:
                        if (value.GetType().Equals(typeof(bool)))
                        {
                            return processBool(Convert.ToBoolean(value));
                        }
                        return false;
                    case 5:
                        if (value.GetType().Equals(typeof(bool)))
                        {
                            // Once base1Addresses is accepted, CurrentStep is set to 10 whatever
                            // processBool did with it. This path skips the four storage steps and
                            // goes straight to autoIncrement. When the value is refused,
                            // CurrentStep is not changed here.
                            result = processBool(Convert.ToBoolean(value));
                            if(result){
                                CurrentStep = 10;
                            }
                            return result;
                        }
                        return false;
                    case 6:
                        if (value.GetType().Equals(typeof(int)))
                        {
                            return processInt(Convert.ToInt32(value));
                        }
                        return false;
                    case 7:
                        if (value.GetType().Equals(typeof(int)))
                        {
                            return processInt(Convert.ToInt32(value));
                        }
                        return false;
                    case 8:
                        if (value.GetType().Equals(typeof(int)))
                        {
                            return processInt(Convert.ToInt32(value));
                        }
                        return false;
                    case 9:
                        if (value.GetType().Equals(typeof(int)))
                        {
                            return processInt(Convert.ToInt32(value));
                        }
                        return false;
                    case 10:
                        if (value.GetType().Equals(typeof(bool)))
                        {
                            return processBool(Convert.ToBoolean(value));
                        }
                        return false;
                    /*===INSERT ADDITIONAL SET PROCESSING===*/
                    /*===ENDINSERT ADDITIONAL SET PROCESSING===*/
                    default:
                        // Any step number outside 0 to 10 has no point behind it and is refused.
                        return false;
                }
            }
            /*===INSERT ADDITIONAL GENERAL MEMBERS==*/
            /*===ENDINSERT ADDITIONAL GENERAL MEMBERS==*/
        }

        /*===INSERT ADDITIONAL MEMBERS===*/
        /*===ENDINSERT ADDITIONAL MEMBERS===*/

        #endregion
        #endregion
    }
}
