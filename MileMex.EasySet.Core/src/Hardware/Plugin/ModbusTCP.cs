/*
 * Holds the settings of a Modbus TCP plugin as thirteen typed points (four address octets, DHCP,
 * access point, reset, base-1 addressing, four storage values and auto increment) and moves them
 * between XML, a byte-level connection and a setup wizard. Getters hand out clones and setters
 * bound-check, so stored state changes only through the setters, which the wizard's step lambdas
 * call. The nested wizard keeps two step lists: a short guided sequence, and AdvancedSteps, whose
 * position x matches parameter number x+3. ConnectionRead and ConnectionWrite rely on that order
 * to map rows to points. XML round-trips through loadXML and GetXDocument, and elements this class
 * does not write are kept aside and written back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using MileMex.EasySet.Core.Data;
namespace MileMex.EasySet.Core.Hardware.Plugin
{
    public class ModbusTCP : Plugin, IEquatable<ModbusTCP>
    {
        /// <summary>
        /// Assigned only in setManager, whose cast requires the manager passed in to be a
        /// PluginManager.
        /// </summary>
        private PluginManager pluginManager;
        /// <summary>
        /// The four address octets. The guided wizard asks for them from ipAddress3 down to
        /// ipAddress0, while parameter codes and AdvancedSteps run upward from ipAddress0 ("CO 03",
        /// position 0) to ipAddress3 ("CO 06", position 3).
        /// </summary>
        private IntPoint ipAddress0;
        private IntPoint ipAddress1;
        private IntPoint ipAddress2;
        private IntPoint ipAddress3;
        private BoolPoint enableDHCP;
        /// <summary>
        /// accessPoint and reset are enum points whose enumIndex stores the chosen option's value,
        /// which their setters check against validOptions.
        /// </summary>
        private EnumPoint accessPoint;
        private EnumPoint reset;
        private BoolPoint base1Addresses;
        /// <summary>
        /// Four integer points with parameter codes "CO 11" to "CO 14", found at AdvancedSteps
        /// positions 8 to 11.
        /// </summary>
        private IntPoint storage1;
        private IntPoint storage2;
        private IntPoint storage3;
        private IntPoint storage4;
        private BoolPoint autoIncrement;

        #region Constructors
        /// <summary>
        /// Constructor for ModbusTCP
        /// </summary>
        public ModbusTCP()
        {
            this.type = Plugins.ModbusTCP;
            this.Name = null;
            this.Notes = null;
            // Index is written as byte 0 of every row that ConnectionWrite builds.
            this.Index = 1;
            // ParameterHeader must be set before DefaultAllPoints, because every default method
            // appends a two-digit suffix to it to build the point's parameter code, e.g. "CO 03"
            // for ipAddress0.
            this.ParameterHeader = "CO ";
            this.DefaultAllPoints();
            // The wizard is built last. Its step lambdas read and write this instance, and
            // ConnectionRead and ConnectionWrite go through its AdvancedSteps, so it must exist
            // before either is called.
            this.Wizard = new ModbusTCPWizard(this);
        }

        /// <summary>
        /// Takes the base fields and every point from the document through loadXML rather than from
        /// the default methods.
        /// </summary>
        public ModbusTCP(XDocument doc)
        {
            this.type = Plugins.ModbusTCP;
            this.loadXML(doc);
            this.Wizard = new ModbusTCPWizard(this);
        }

        /// <summary>
        /// Replaces the base fields and all thirteen points with the values stored in doc, then
        /// recomputes ExtraElements from what is left over.
        /// </summary>
        public void loadXML(XDocument doc)
        {
            //Throw exception for null XDocument
            if (doc == null)
                throw new NullReferenceException("XDocument cannot be null.");

            // The root name must equal the one GetXDocument writes, the class name. Otherwise an
            // Exception is thrown before any field is changed.
            XElement doccy = doc.Root;
            //Check if document cantains this plugin
            if (doccy.Name.ToString() != "ModbusTCP")
                throw new Exception("Element type must be 'ModbusTCP'");

            //Load settings from PointCollection Class fields.
            this.LoadXML(doc);

            // Reused as the out target of every read. Each result is cast to the point type named
            // in the same call, so the type argument and the cast must stay in step.
            object loadObject;

            Util.ReadObjectSingleOrArray(doccy, "ipAddress0", typeof(IntPoint), out loadObject);
            this.ipAddress0 = (IntPoint)loadObject;

            Util.ReadObjectSingleOrArray(doccy, "ipAddress1", typeof(IntPoint), out loadObject);
            this.ipAddress1 = (IntPoint)loadObject;

            Util.ReadObjectSingleOrArray(doccy, "ipAddress2", typeof(IntPoint), out loadObject);
            this.ipAddress2 = (IntPoint)loadObject;

            Util.ReadObjectSingleOrArray(doccy, "ipAddress3", typeof(IntPoint), out loadObject);
            this.ipAddress3 = (IntPoint)loadObject;

            Util.ReadObjectSingleOrArray(doccy, "enableDHCP", typeof(BoolPoint), out loadObject);
            this.enableDHCP = (BoolPoint)loadObject;

            Util.ReadObjectSingleOrArray(doccy, "base1Addresses", typeof(BoolPoint), out loadObject);
            this.base1Addresses = (BoolPoint)loadObject;

            Util.ReadObjectSingleOrArray(doccy, "reset", typeof(EnumPoint), out loadObject);
            this.reset = (EnumPoint)loadObject;

            Util.ReadObjectSingleOrArray(doccy, "storage1", typeof(IntPoint), out loadObject);
            this.storage1 = (IntPoint)loadObject;

            Util.ReadObjectSingleOrArray(doccy, "storage2", typeof(IntPoint), out loadObject);
            this.storage2 = (IntPoint)loadObject;

            Util.ReadObjectSingleOrArray(doccy, "storage3", typeof(IntPoint), out loadObject);
            this.storage3 = (IntPoint)loadObject;

            Util.ReadObjectSingleOrArray(doccy, "storage4", typeof(IntPoint), out loadObject);
            this.storage4 = (IntPoint)loadObject;

            Util.ReadObjectSingleOrArray(doccy, "accessPoint", typeof(EnumPoint), out loadObject);
            this.accessPoint = (EnumPoint)loadObject;

            Util.ReadObjectSingleOrArray(doccy, "autoIncrement", typeof(BoolPoint), out loadObject);
            this.autoIncrement = (BoolPoint)loadObject;

            // ExtraElements is cleared first so that the GetXDocument call below serialises only
            // known fields, since adding null content to an XElement adds nothing. The result of
            // Util.GetExtraXElements for the input root against that fresh root is then kept, and
            // GetXDocument appends it again on save.
            this.ExtraElements = null;
            this.ExtraElements = Util.GetExtraXElements(doc.Root, this.GetXDocument().Root);
        }

        /// <summary>
        /// Serialises the base fields through SaveXML, then each point under its field name, then
        /// ExtraElements, all inside a root named after the class, which is the name loadXML
        /// requires.
        /// </summary>
        public XDocument GetXDocument()
        {
            XDocument doc = new XDocument();
            XElement root = new XElement(typeof(ModbusTCP).Name);
            this.SaveXML(root);

            Util.WriteObjectSingleOrArray(root, ipAddress0, "ipAddress0");
            Util.WriteObjectSingleOrArray(root, ipAddress1, "ipAddress1");
            Util.WriteObjectSingleOrArray(root, ipAddress2, "ipAddress2");
            Util.WriteObjectSingleOrArray(root, ipAddress3, "ipAddress3");
            Util.WriteObjectSingleOrArray(root, enableDHCP, "enableDHCP");
            Util.WriteObjectSingleOrArray(root, base1Addresses, "base1Addresses");
            Util.WriteObjectSingleOrArray(root, reset, "reset");
            Util.WriteObjectSingleOrArray(root, storage1, "storage1");
            Util.WriteObjectSingleOrArray(root, storage2, "storage2");
            Util.WriteObjectSingleOrArray(root, storage3, "storage3");
            Util.WriteObjectSingleOrArray(root, storage4, "storage4");
            Util.WriteObjectSingleOrArray(root, accessPoint, "accessPoint");
            Util.WriteObjectSingleOrArray(root, autoIncrement, "autoIncrement");
            
            root.Add(this.ExtraElements);
            doc.Add(root);
            return doc;
        }
        #endregion

        #region Equality Functions
        public override bool Equals(object obj)
        {
            // Any object that is not a ModbusTCP becomes null here, and the typed overload then
            // returns false.
            return Equals(obj as ModbusTCP);
        }
        public bool Equals(ModbusTCP obj)
        {
            if (obj == null)
                return false;

            // This picks the PointCollection overload, so the shared fields are compared
            // before the plugin's own points.
            if (!base.Equals(obj))
                return false;

            // The points are compared in a fixed order using each point type's own Equals, and the
            // first mismatch returns false.
            if (!this.ipAddress0.Equals(obj.ipAddress0))
                return false;

            if (!this.ipAddress1.Equals(obj.ipAddress1))
                return false;
            
            if (!this.ipAddress2.Equals(obj.ipAddress2))
                return false;
            
            if (!this.ipAddress3.Equals(obj.ipAddress3))
                return false;
            
            if (!this.enableDHCP.Equals(obj.enableDHCP))
                return false;
            
            if (!this.base1Addresses.Equals(obj.base1Addresses))
                return false;
            
            if (!this.reset.Equals(obj.reset))
                return false;

            if (!this.accessPoint.Equals(obj.accessPoint))
                return false;

            if (!this.storage1.Equals(obj.storage1) || !this.storage2.Equals(obj.storage2)
                || !this.storage3.Equals(obj.storage3) || !this.storage4.Equals(obj.storage4))
                return false;

            if (!this.autoIncrement.Equals(obj.autoIncrement))
                return false;

            return true;
        }
        /// <summary>
        /// Hash code built from the IP address octets
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // XORs the four octet values. With the defaults 101, 0, 168 and 192, this gives 101^0
            // = 101, 101^168 = 205, then 205^192 = 13. Because XOR ignores order, plugins whose
            // octets differ only in order share a hash. If any octet point is null, the base hash
            // is used instead.
            return this.ipAddress0 != null && this.ipAddress1 != null && this.ipAddress2 != null && this.ipAddress3 != null
                ? this.ipAddress0.value ^ this.ipAddress1.value ^ this.ipAddress2.value ^ this.ipAddress3.value : base.GetHashCode();
        }

        internal override void setManager(Manager manager)
        {
            this.pluginManager = (PluginManager)manager;
        }
        #endregion

        #region Functions
        /// <summary>
        /// Replaces each point with a new object built from ParameterHeader, so ParameterHeader
        /// must already hold its value. Clones handed out earlier keep their old values.
        /// </summary>
        public override void DefaultAllPoints()
        {
            this.defaultIpAddress0();
            this.defaultIpAddress1();
            this.defaultIpAddress2();
            this.defaultIpAddress3();
            this.defaultEnableDHCP();
            this.defaultAccessPoint();
            this.defaultReset();
            this.defaultBase1Addresses();
            this.defaultStorage1();
            this.defaultStorage2();
            this.defaultStorage3();
            this.defaultStorage4();
            this.defaultAutoIncrement();
        }

        internal override void UpdateOptionAvailability()
        {
           
        }

        /// <summary>         
        /// Return Selection 0 Value (IP Address Selection 1)       
        /// </summary>            
        /// <returns>Returns copy of IntPoint</returns>      
        public IntPoint getIpAddress0()
        {
            // Returns a clone, so a caller can change the stored point only through setIpAddress0,
            // which bound-checks. The other getters below work the same way.
            return (IntPoint)this.ipAddress0.Clone();
        }
        internal void defaultIpAddress0()
        {
            // With the default header, the code "CO 03" gives the number 3, which process matches
            // against byte 2 of an incoming row and which ConnectionWrite sends as x+3 for
            // AdvancedSteps position 0.
            this.ipAddress0 = new IntPoint(101, 101, 0, 255, 116, this.ParameterHeader + "03", 4710, 4711);
        }
        /// <summary>
        /// Both bounds are inclusive, so a value equal to valueCeiling or valueFloor is accepted.
        /// An out-of-range value leaves the point unchanged and returns false. Every integer setter
        /// below follows this pattern.
        /// </summary>
        public bool setIpAddress0(int newValue)
        {
            //Ensure value is within bounds
            if (newValue <= this.ipAddress0.valueCeiling && newValue >= this.ipAddress0.valueFloor)
            {
                this.ipAddress0.value = newValue;
                return true;
            }
            return false;
        }

        /// <summary>         
        /// Return Selection 1 Value (IP Address Selection 2)       
        /// </summary>            
        /// <returns>Returns copy of IntPoint</returns>      
        public IntPoint getIpAddress1()
        {
            return (IntPoint)this.ipAddress1.Clone();
        }
        internal void defaultIpAddress1()
        {
            // Code "CO 04", AdvancedSteps position 1 and guided wizard position 3.
            this.ipAddress1 = new IntPoint(0, 0, 0, 255, 116, this.ParameterHeader + "04", 4715, 4716);
        }
        public bool setIpAddress1(int newValue)
        {
            //Ensure value is within bounds
            if (newValue <= this.ipAddress1.valueCeiling && newValue >= this.ipAddress1.valueFloor)
            {
                this.ipAddress1.value = newValue;
                return true;
            }
            return false;
        }

        /// <summary>         
        /// Return Selection 2 Value (IP Address Selection 3)       
        /// </summary>            
        /// <returns>Returns copy of IntPoint</returns>      
        public IntPoint getIpAddress2()
        {
            return (IntPoint)this.ipAddress2.Clone();
        }
        internal void defaultIpAddress2()
        {
            // Code "CO 05", AdvancedSteps position 2 and guided wizard position 2.
            this.ipAddress2 = new IntPoint(168, 168, 0, 255, 116, this.ParameterHeader + "05", 4720, 4721);
        }
        public bool setIpAddress2(int newValue)
        {
            //Ensure value is within bounds
            if (newValue <= this.ipAddress2.valueCeiling && newValue >= this.ipAddress2.valueFloor)
            {
                this.ipAddress2.value = newValue;
                return true;
            }
            return false;
        }

        /// <summary>         
        /// Return Selection 3 Value (IP Address Selection 4)       
        /// </summary>            
        /// <returns>Returns copy of IntPoint</returns>      
        public IntPoint getIpAddress3()
        {
            return (IntPoint)this.ipAddress3.Clone();
        }
        internal void defaultIpAddress3()
        {
            // Code "CO 06", AdvancedSteps position 3 and guided wizard position 1, the first octet
            // the guided sequence asks for.
            this.ipAddress3 = new IntPoint(192, 192, 0, 255, 116, this.ParameterHeader + "06", 4725, 4726);
        }
        public bool setIpAddress3(int newValue)
        {
            //Ensure value is within bounds
            if (newValue <= this.ipAddress3.valueCeiling && newValue >= this.ipAddress3.valueFloor)
            {
                this.ipAddress3.value = newValue;
                return true;
            }
            return false;
        }

        /// <summary>         
        /// Return Selection 4 Value (Enable DHCP)       
        /// </summary>            
        /// <returns>Returns copy of BoolPoint</returns>      
        public BoolPoint getEnableDHCP()
        {
            return (BoolPoint)this.enableDHCP.Clone();
        }
        internal void defaultEnableDHCP()
        {
            // Code "CO 07", which is AdvancedSteps position 4 and guided wizard position 0.
            this.enableDHCP = new BoolPoint(false, false, this.ParameterHeader + "07", 4730, 4731);
        }
        /// <summary>
        /// Any bool is valid, so this always returns true. setBase1Addresses and setAutoIncrement
        /// follow the same rule.
        /// </summary>
        public bool setEnableDHCP(bool value)
        {
            //Ensure value is within bounds (always)
            this.enableDHCP.isOn = value;
            return true;
        }

        /// <summary>         
        /// Return Selection 5 Value (Access Point)       
        /// </summary>            
        /// <returns>Returns copy of EnumPoint</returns>      
        public EnumPoint getAccessPoint()
        {
            return (EnumPoint)this.accessPoint.Clone();
        }
        internal void defaultAccessPoint()
        {
            // Builds options with values 0, 1 and 2 and consecutive language indexes 4757, 4758
            // and 4759. Every option value is also listed as valid.
            Option[] tempOption = new Option[3];
            for (int i = 0; i < 3; i++)
            {
                tempOption[i] = new Option { value = i, langIndex = (4757 + i) };
            }

            List<int> tempValidOption = new List<int> { 0, 1, 2 };

            this.accessPoint = new EnumPoint(0, 0, tempOption, tempValidOption, this.ParameterHeader + "08", 4755, 4756);
        }
        public bool setAccessPoint(int value)
        {
            // enumIndex receives the option value itself, so by default only 0, 1 or 2 is
            // accepted. Any other value leaves the point unchanged.
            if (this.accessPoint.validOptions.Contains(value))
            {
                this.accessPoint.enumIndex = value;
                return true;
            }
            return false;
        }

        /// <summary>         
        /// Return Selection 7 Value (Convert 16-bit Mobus Addresses to 0-65535)       
        /// </summary>            
        /// <returns>Returns copy of BoolPoint</returns>      
        public BoolPoint getBase1Addresses()
        {
            return (BoolPoint)this.base1Addresses.Clone();
        }
        internal void defaultBase1Addresses()
        {
            // Code "CO 10", AdvancedSteps position 7 and guided wizard position 5, the step the
            // DHCP jump lands on.
            this.base1Addresses = new BoolPoint(false, false, this.ParameterHeader + "10", 4735, 4736);
        }
        public bool setBase1Addresses(bool value)
        {
            //Ensure value is within bounds (always)
            this.base1Addresses.isOn = value;
            return true;
        }

        /// <summary>         
        /// Return Selection 6 Value (Reset)       
        /// </summary>            
        /// <returns>Returns copy of EnumPoint</returns>      
        public EnumPoint getReset()
        {
            return (EnumPoint)this.reset.Clone();
        }
        internal void defaultReset()
        {
            // The valid values are 0, 1 and 7, not 0 to 2. So setReset(7) succeeds and stores 7 in
            // enumIndex even though the option array has three entries, while setReset(2) returns
            // false.
            List<int> tempValidOption = new List<int> { 0, 1, 7 };
            Option[] tempOption = new Option[]
            {
                new Option {langIndex = 4842 , value = 0},
                new Option {langIndex = 4843 , value = 1},
                new Option {langIndex = 4844 , value = 7}
            };
            this.reset = new EnumPoint(0, 0, tempOption, tempValidOption, this.ParameterHeader + "09", 4840, 4841);
        }
        public bool setReset(int value)
        {
            if (this.reset.validOptions.Contains(value))
            {
                this.reset.enumIndex = value;
                return true;
            }
            return false;
        }

        /// <summary>         
        /// Return Selection 8 Value (Storage1)       
        /// </summary>            
        /// <returns>Returns copy of IntPoint</returns>      
        public IntPoint getStorage1()
        {
            return (IntPoint)this.storage1.Clone();
        }
        internal void defaultStorage1()
        {
            // storage1 to storage4 share the same construction apart from their codes "CO 11" to
            // "CO 14" and their language indexes.
            this.storage1 = new IntPoint(255, 255, 0, 255, 116, this.ParameterHeader + "11", 4143, 4144);
        }
        public bool setStorage1(int value)
        {
            //Ensure value is within bounds
            if (value >= this.storage1.valueFloor && value <= this.storage1.valueCeiling)
            {
                this.storage1.value = value;
                return true;
            }
            return false;
        }

        /// <summary>         
        /// Return Selection 9 Value (Storage2)       
        /// </summary>            
        /// <returns>Returns copy of IntPoint</returns>      
        public IntPoint getStorage2()
        {
            return (IntPoint)this.storage2.Clone();
        }
        internal void defaultStorage2()
        {
            this.storage2 = new IntPoint(255, 255, 0, 255, 116, this.ParameterHeader + "12", 4147, 4148);
        }
        public bool setStorage2(int value)
        {
            //Ensure value is within bounds
            if (value >= this.storage2.valueFloor && value <= this.storage2.valueCeiling)
            {
                this.storage2.value = value;
                return true;
            }
            return false;
        }

        /// <summary>         
        /// Return Selection 10 Value (Storage3)       
        /// </summary>            
        /// <returns>Returns copy of IntPoint</returns>      
        public IntPoint getStorage3()
        {
            return (IntPoint)this.storage3.Clone();
        }
        internal void defaultStorage3()
        {
            this.storage3 = new IntPoint(255, 255, 0, 255, 116, this.ParameterHeader + "13", 4151, 4152);
        }
        public bool setStorage3(int value)
        {
            //Ensure value is within bounds
            if (value >= this.storage3.valueFloor && value <= this.storage3.valueCeiling)
            {
                this.storage3.value = value;
                return true;
            }
            return false;
        }

        /// <summary>         
        /// Return Selection 11 Value (Storage4)       
        /// </summary>            
        /// <returns>Returns copy of IntPoint</returns>      
        public IntPoint getStorage4()
        {
            return (IntPoint)this.storage4.Clone();
        }
        internal void defaultStorage4()
        {
            this.storage4 = new IntPoint(255, 255, 0, 255, 116, this.ParameterHeader + "14", 4155, 4156);
        }
        public bool setStorage4(int value)
        {
            //Ensure value is within bounds
            if (value >= this.storage4.valueFloor && value <= this.storage4.valueCeiling)
            {
                this.storage4.value = value;
                return true;
            }
            return false;
        }

        /// <summary>         
        /// Return Selection 12 Value (Address Auto Increment)       
        /// </summary>            
        /// <returns>Returns copy of BoolPoint</returns>      
        public BoolPoint getAutoIncrement()
        {
            return (BoolPoint)this.autoIncrement.Clone();
        }
        internal void defaultAutoIncrement()
        {
            // Code "CO 15", the last AdvancedSteps position (12) and the last guided wizard
            // position (6).
            this.autoIncrement = new BoolPoint(false, false, this.ParameterHeader + "15", 4750, 4751);
        }
        public bool setAutoIncrement(bool value)
        {
            //Ensure value is within bounds (always)
            this.autoIncrement.isOn = value;
            return true;
        }

        /// <summary>
        /// Each row is decoded by PointCollection.parameterRead and applied to AdvancedSteps[i].
        /// Rows must therefore arrive in AdvancedSteps order, there can be at most thirteen of
        /// them, and each needs at least three bytes. A failing row makes the result false, but the
        /// loop keeps applying the remaining rows. A null array returns false with nothing applied.
        /// </summary>
        public override bool ConnectionRead(byte[][] data)
        {
            object value;
            Point parameter;
            int parameterNumber;

            bool returnValue = true;
            if (data == null)
                return false;

            for (int i = 0; i < data.Length; i++)
            {
                value = PointCollection.parameterRead(data[i], null);
                // Byte 2 carries the parameter number. For example, a row whose byte 2 is 7
                // matches position 4, enableDHCP, whose code is "CO 07".
                parameterNumber = data[i][2];
                parameter = this.Wizard.AdvancedSteps[i].Get();
                if (!this.process(parameterNumber, parameter, i, value))
                    returnValue = false;
            }
            return returnValue;
        }
        /// <summary>
        /// Applies value only when parameterNumber equals the number after the three-character
        /// header of the point's code, so "CO 08" gives 8. A number mismatch, or a value type with
        /// no branch for the point's type, changes nothing and still returns true. Only a Set that
        /// returns false makes the result false.
        /// </summary>
        private bool process(int parameterNumber, Point parameter, int x, object value)
        {
            bool returnValue = true;
            if (parameterNumber == System.Convert.ToInt16(parameter.Parameter.Substring(3)))
            {
                // Types are compared exactly with GetType().Equals. A subclass of a point type, or
                // a boxed short or long value, falls through every branch.
                if (parameter.GetType().Equals(typeof(EnumPoint)) && value.GetType().Equals(typeof(int)))
                {
                    var set = this.Wizard.AdvancedSteps[x].Set((int)value);
                    if (!set)
                        returnValue = set;
                }
                else if (parameter.GetType().Equals(typeof(IntPoint)) && value.GetType().Equals(typeof(int)))
                {
                    var set = this.Wizard.AdvancedSteps[x].Set((int)value);
                    if (!set)
                        returnValue = set;
                }
                else if (parameter.GetType().Equals(typeof(FloatPoint)) && (value.GetType().Equals(typeof(float)) || value.GetType().Equals(typeof(int))))
                {
                    // Float points also accept an int, which Convert.ToSingle widens, so 3 becomes
                    // 3.0f before Set is called.
                    float tempValue;

                    if (value.GetType().Equals(typeof(int)))
                        tempValue = Convert.ToSingle((int)value);
                    else
                        tempValue = (float)value;

                    var set = this.Wizard.AdvancedSteps[x].Set(tempValue);
                    if (!set)
                        returnValue = set;
                }
                else if (parameter.GetType().Equals(typeof(BoolPoint)) && value.GetType().Equals(typeof(bool)))
                {
                    var set = this.Wizard.AdvancedSteps[x].Set((bool)value);
                    if (!set)
                        returnValue = set;
                }
                else if (parameter.GetType().Equals(typeof(BoolPoint)) && value.GetType().Equals(typeof(int)))
                {
                    var set = true;
                    // An int sent to a bool point maps 0 to false and any other number, negative
                    // ones included, to true.
                    if ((int)value == 0)
                        set = this.Wizard.AdvancedSteps[x].Set(false);
                    else
                        set = this.Wizard.AdvancedSteps[x].Set(true);

                    if (!set)
                        returnValue = set;
                }
                else if (parameter.GetType().Equals(typeof(BoolArrayPoint)) && value.GetType().Equals(typeof(bool[])))
                {
                    var set = this.Wizard.AdvancedSteps[x].Set((bool[])value);
                    if (!set)
                        returnValue = set;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Builds one five-byte row per advanced step. Byte 0 is the plugin Index, byte 1 is the
        /// parameter number x+3 (position 0 sends 3, position 12 sends 15), and bytes 2 onward hold
        /// the encoded value from findType. formats needs at least as many entries as
        /// AdvancedSteps, and any extra entries leave trailing null rows.
        /// </summary>
        public override byte[][] ConnectionWrite(byte[] ui, int[] formats)
        {
            byte[] data = new byte[3];
            byte[][] returnData = new byte[formats.Length][];

            for (int x = 0; x < this.Wizard.AdvancedSteps.Length; x++)
            {
                returnData[x] = new byte[5];
                returnData[x][0] = (byte)Index;
                returnData[x][1] = (byte)(x + 3);

                // The encoded value must be at most three bytes to fit bytes 2 to 4; a shorter one
                // leaves the rest of the row zero. A null encoding turns the whole row into null.
                data = this.findType(x, formats, ui);
                if (data != null)
                {
                    for (int a = 0; a < data.Length; a++)
                        returnData[x][a + 2] = data[a];
                }
                else
                    returnData[x] = null;
            }
            return returnData;
        }
        /// <summary>
        /// Classifies a format code by range: 160 and above gives true, 144 to 159 false, 128 to
        /// 143 true, 69 to 127 false and below 69 true. For example, 150 gives false and 130 gives
        /// true.
        /// </summary>
        private bool isRightNibble(int format)
        {
            if (format >= (128 + 32))
                return true;
            else if (format >= (128 + 16))
                return false;
            else if (format >= 128)
                return true;
            else if (format >= 69)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Encodes the current value of AdvancedSteps[index] with formats[index], chosen by the
        /// point's runtime type. IntPoint and FloatPoint send value, EnumPoint sends its enumIndex,
        /// BoolPoint sends 0 or 1 through Convert.ToInt16, and BoolArrayPoint sends its isOn array.
        /// Each Get() call builds a new clone of the same stored point. Any other point type
        /// throws.
        /// </summary>
        private byte[] findType(int index, int[] formats, byte[] ui)
        {
            if (this.Wizard.AdvancedSteps[index].Get().GetType().Equals(typeof(IntPoint)))
            {
                return PointCollection.parameterWrite(
                            ((IntPoint)(this.Wizard.AdvancedSteps[index].Get())).value, formats[index], ui, false);
            }
            else if (this.Wizard.AdvancedSteps[index].Get().GetType().Equals(typeof(EnumPoint)))
            {
                return PointCollection.parameterWrite(
                            ((EnumPoint)(this.Wizard.AdvancedSteps[index].Get())).enumIndex, formats[index], ui, false);
            }
            else if (this.Wizard.AdvancedSteps[index].Get().GetType().Equals(typeof(FloatPoint)))
            {
                return PointCollection.parameterWrite(
                            ((FloatPoint)(this.Wizard.AdvancedSteps[index].Get())).value, formats[index], ui, false);
            }
            else if (this.Wizard.AdvancedSteps[index].Get().GetType().Equals(typeof(BoolPoint)))
            {
                return PointCollection.parameterWrite(
                            (int)Convert.ToInt16(((BoolPoint)(this.Wizard.AdvancedSteps[index].Get())).isOn), formats[index], ui, false);
            }
            else if (this.Wizard.AdvancedSteps[index].Get().GetType().Equals(typeof(BoolArrayPoint)))
            {
                return PointCollection.parameterWrite(
                            ((BoolArrayPoint)this.Wizard.AdvancedSteps[index].Get()).isOn, formats[index], ui, false);
            }
            else
                throw new Exception("Cl Advanced " + index + " type couldnt be found: " + this.Wizard.AdvancedSteps[index].Get().GetType());
        }
        #endregion

        #region KeyOptionWizardFunctions
        public class ModbusTCPWizard : Wizard
        {
            /// <summary>
            /// The plugin that the step lambdas read and write. Steps hold no copies, so every Get
            /// reflects the plugin's current state.
            /// </summary>
            ModbusTCP referencedModbus_;
            private Object placeholder = new Object();

            /// <summary>
            /// Builds the setup wizard steps for a ModbusTCP plugin
            /// </summary>
            /// <param name="linkedModbus"></param>
            public ModbusTCPWizard(ModbusTCP linkedModbus)
            {
                this.referencedModbus_ = linkedModbus;
                this.stepHistory = new List<int>();
                this.CurrentStep = 0;
                // The guided sequence runs DHCP first, then the octets from ipAddress3 down to
                // ipAddress0, then base-1 addressing and auto increment. Access point, reset and
                // storage are reachable only through AdvancedSteps. The case numbers in Set follow
                // these positions.
                this.wizardSteps = new Wizard.Step[] 
                {
                    new Step {
                        Get = ()  => referencedModbus_.getEnableDHCP(),
                        Set = ((placeholder) => { return referencedModbus_.setEnableDHCP((bool)placeholder); })
                    },
                    new Step {
                        Get = ()  => referencedModbus_.getIpAddress3(),
                        Set = ((placeholder) => { return referencedModbus_.setIpAddress3((int)placeholder); })
                    },        
                    new Step {
                        Get = ()  => referencedModbus_.getIpAddress2(),
                        Set = ((placeholder) => { return referencedModbus_.setIpAddress2((int)placeholder); })
                    },        
                    new Step {
                        Get = ()  => referencedModbus_.getIpAddress1(),
                        Set = ((placeholder) => { return referencedModbus_.setIpAddress1((int)placeholder); })
                    },        
                    new Step {
                        Get = ()  => referencedModbus_.getIpAddress0(),
                        Set = ((placeholder) => { return referencedModbus_.setIpAddress0((int)placeholder); })
                    },        
                    new Step {
                        Get = ()  => referencedModbus_.getBase1Addresses(),
                        Set = ((placeholder) => { return referencedModbus_.setBase1Addresses((bool)placeholder); })
                    },        
                    new Step {
                        Get = ()  => referencedModbus_.getAutoIncrement(),
                        Set = ((placeholder) => { return referencedModbus_.setAutoIncrement((bool)placeholder); })
                    }       
                };

                // Ordered by parameter number, with position x holding the point coded x+3 ("CO
                // 03" to "CO 15"). ConnectionRead and ConnectionWrite index rows by this position,
                // so reordering the entries would send values to the wrong points. Each lambda
                // casts its argument, which throws if the boxed type is wrong; process checks
                // types before calling Set.
                this.AdvancedSteps = new Wizard.Step[] 
                {
                    new Step {
                        Get = ()  => referencedModbus_.getIpAddress0(),
                        Set = ((placeholder) => { return referencedModbus_.setIpAddress0((int)placeholder); })
                    },        
                    new Step {
                        Get = ()  => referencedModbus_.getIpAddress1(),
                        Set = ((placeholder) => { return referencedModbus_.setIpAddress1((int)placeholder); })
                    },        
                    new Step {
                        Get = ()  => referencedModbus_.getIpAddress2(),
                        Set = ((placeholder) => { return referencedModbus_.setIpAddress2((int)placeholder); })
                    },        
                    new Step {
                        Get = ()  => referencedModbus_.getIpAddress3(),
                        Set = ((placeholder) => { return referencedModbus_.setIpAddress3((int)placeholder); })
                    }, 
                    new Step {
                        Get = ()  => referencedModbus_.getEnableDHCP(),
                        Set = ((placeholder) => { return referencedModbus_.setEnableDHCP((bool)placeholder); })
                    },   
                    new Step {
                        Get = ()  => referencedModbus_.getAccessPoint(),
                        Set = ((placeholder) => { return referencedModbus_.setAccessPoint((int)placeholder); })
                    },    
                    new Step {
                        Get = ()  => referencedModbus_.getReset(),
                        Set = ((placeholder) => { return referencedModbus_.setReset((int)placeholder); })
                    },    
                    new Step {
                        Get = ()  => referencedModbus_.getBase1Addresses(),
                        Set = ((placeholder) => { return referencedModbus_.setBase1Addresses((bool)placeholder); })
                    },    
                    new Step {
                        Get = ()  => referencedModbus_.getStorage1(),
                        Set = ((placeholder) => { return referencedModbus_.setStorage1((int)placeholder); })
                    },   
                    new Step {
                        Get = ()  => referencedModbus_.getStorage2(),
                        Set = ((placeholder) => { return referencedModbus_.setStorage2((int)placeholder); })
                    }, 
                    new Step {
                        Get = ()  => referencedModbus_.getStorage3(),
                        Set = ((placeholder) => { return referencedModbus_.setStorage3((int)placeholder); })
                    }, 
                    new Step {
                        Get = ()  => referencedModbus_.getStorage4(),
                        Set = ((placeholder) => { return referencedModbus_.setStorage4((int)placeholder); })
                    },   
                    new Step {
                        Get = ()  => referencedModbus_.getAutoIncrement(),
                        Set = ((placeholder) => { return referencedModbus_.setAutoIncrement((bool)placeholder); })
                    }        
                };
            }

            /// <summary>
            /// Checks that the value's runtime type is exactly the kind CurrentStep expects (bool
            /// at 0, 5 and 6; int at 1 to 4), then passes it to processBool or processInt. A null,
            /// a value of another type or a step beyond 6 returns false.
            /// </summary>
            public override bool Set(object value)
            {
                if (value == null)
                    return false;

                switch (this.CurrentStep)
                {
                    case 0: //Step 0
                        if (value.GetType().Equals(typeof(bool)))
                        {
                            Boolean val = Convert.ToBoolean(value);
                            bool returnMe = processBool(Convert.ToBoolean(value));
                            // Once DHCP is switched on and accepted, CurrentStep is set to 5, the
                            // base-1 step, which passes over the four octet steps at positions 1
                            // to 4. Switching DHCP off leaves CurrentStep as processBool left it.
                            if (returnMe && val)
                                this.CurrentStep = 5;
                            return returnMe;
                        }
                        return false;
                    case 1: //Step 1
                        // A boxed long or short is rejected even when in range, because the type
                        // must be exactly int.
                        return value.GetType().Equals(typeof(int)) && processInt(Convert.ToInt32(value));
                    case 2: //Step 2
                        return value.GetType().Equals(typeof(int)) && processInt(Convert.ToInt32(value));
                    case 3: //Step 3
                        return value.GetType().Equals(typeof(int)) && processInt(Convert.ToInt32(value));
                    case 4: //Step 4
                        return value.GetType().Equals(typeof(int)) && processInt(Convert.ToInt32(value));
                    case 5: //Step 5
                        return value.GetType().Equals(typeof(bool)) && processBool(Convert.ToBoolean(value));
                    case 6: //Step 6
                        return value.GetType().Equals(typeof(bool)) && processBool(Convert.ToBoolean(value));
                    default:
                        return false;
                }
            }
        }
        #endregion
    }
}
