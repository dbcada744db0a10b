/*
 * Holds the settings of a BACnetIP plugin as thirteen typed points (four address octets, a DHCP
 * flag, three enum choices, a storage value and four id digits) and moves them between XML, a
 * nested wizard and raw parameter rows. loadXML and GetXDocument read and write each point under
 * an element named after its field, and keep elements they do not know in ExtraElements so those
 * survive a load and save. Each point has a default builder, a getter that returns Clone() and a
 * setter that checks bounds or valid options before storing. The nested BACnetIPWizard exposes the
 * points as Step delegates. ConnectionRead and ConnectionWrite walk AdvancedSteps by index, so row
 * i of device data pairs with step i and with parameter number i+3.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using MileMex.EasySet.Core.Data;

namespace MileMex.EasySet.Core.Hardware.Plugin
{
    /// <summary>
    /// Equality compares the base class and then every point; the hash code uses only the four
    /// address octets.
    /// </summary>
    public class BACnetIP : Plugin, IEquatable<BACnetIP>
    {
        /// <summary>
        /// Assigned only in setManager, from the Manager passed in.
        /// </summary>
        private PluginManager pluginManager;
        /// <summary>
        /// Address octets. The wizard asks for ipAddress3 first and ipAddress0 last, while
        /// AdvancedSteps and the parameter numbers (CO 03 to CO 06) run from ipAddress0 upward.
        /// </summary>
        private IntPoint ipAddress0;
        private IntPoint ipAddress1;
        private IntPoint ipAddress2;
        private IntPoint ipAddress3;
        private BoolPoint enableDHCP;
        private EnumPoint accessPoint;
        private EnumPoint reset;
        private IntPoint storage1;
        /// <summary>
        /// id1 to id4 are the base-100 digits of the wizard's device object ID, with id1 the lowest
        /// digit and id4 the highest.
        /// </summary>
        private IntPoint id1;
        private IntPoint id2;
        private IntPoint id3;
        private IntPoint id4;
        private EnumPoint autoModes;
        

        /// <summary>
        /// Builds a plugin with every point at its default value and with Index 1.
        /// </summary>
        public BACnetIP()
        {
            this.type = Plugins.BACnetIP;
            Name = null;
            Notes = null;
            Index = 1;
            // This must be set before DefaultAllPoints, because each default builder appends its
            // own number to ParameterHeader. For example, "CO " + "03" gives "CO 03", which
            // process later parses back to 3.
            ParameterHeader = "CO ";
            Wizard = new BACnetIPWizard(this);
            DefaultAllPoints();
        }

        /// <summary>
        /// Builds a plugin from XML. DefaultAllPoints is not called, so every point comes from the
        /// document. The Wizard is created only after loadXML has filled the fields its Step
        /// delegates read.
        /// </summary>
        public BACnetIP(XDocument doc)
        {
            this.type = Plugins.BACnetIP;
            loadXML(doc);
            Wizard = new BACnetIPWizard(this);
        }

        public void loadXML(XDocument doc)
        {
            // A null document raises NullReferenceException with a message before Root is read.
            if(doc == null)
            {
                throw new NullReferenceException("XDocument cannot be null.");
            }

            XElement root = doc.Root;
            // GetXDocument names its root with typeof(BACnetIP).Name, which is the same "BACnetIP"
            // text checked here, so a saved document passes this check on reload.
            if (root.Name.ToString() != "BACnetIP")
            {
                throw new Exception("Element type must be 'BACnetIP'");
            }

            // The base class reads its shared members from the document before the point elements
            // are read.
            LoadXML(doc);

            object buffer;
            // Each cast throws InvalidCastException if buffer holds another type; a null buffer
            // leaves the field null.
            Util.ReadObjectSingleOrArray(root, "ipAddress0",typeof(IntPoint), out buffer);
            ipAddress0 = (IntPoint)buffer;

            Util.ReadObjectSingleOrArray(root, "ipAddress1",typeof(IntPoint), out buffer);
            ipAddress1 = (IntPoint)buffer;

            Util.ReadObjectSingleOrArray(root, "ipAddress2",typeof(IntPoint), out buffer);
            ipAddress2 = (IntPoint)buffer;

            Util.ReadObjectSingleOrArray(root, "ipAddress3",typeof(IntPoint), out buffer);
            ipAddress3 = (IntPoint)buffer;

            Util.ReadObjectSingleOrArray(root, "enableDHCP",typeof(BoolPoint), out buffer);
            enableDHCP = (BoolPoint)buffer;

            Util.ReadObjectSingleOrArray(root, "accessPoint", typeof(EnumPoint), out buffer);
            accessPoint = (EnumPoint)buffer;


            Util.ReadObjectSingleOrArray(root, "reset",typeof(EnumPoint), out buffer);
            reset = (EnumPoint)buffer;

            Util.ReadObjectSingleOrArray(root, "storage1",typeof(IntPoint), out buffer);
            storage1 = (IntPoint)buffer;

            Util.ReadObjectSingleOrArray(root, "id1", typeof(IntPoint), out buffer);
            id1 = (IntPoint)buffer;

            Util.ReadObjectSingleOrArray(root, "id2", typeof(IntPoint), out buffer);
            id2 = (IntPoint)buffer;

            Util.ReadObjectSingleOrArray(root, "id3", typeof(IntPoint), out buffer);
            id3 = (IntPoint)buffer;

            Util.ReadObjectSingleOrArray(root, "id4", typeof(IntPoint), out buffer);
            id4 = (IntPoint)buffer;

            Util.ReadObjectSingleOrArray(root, "autoModes", typeof(EnumPoint), out buffer);
            autoModes = (EnumPoint)buffer;

            //Check for extra elements
            ExtraElements = null;
            // ExtraElements is cleared first because GetXDocument adds ExtraElements to the root
            // it builds. Clearing it makes the rebuilt document hold only the elements this class
            // writes, so the comparison collects everything else from the input.
            ExtraElements = Util.GetExtraXElements(doc.Root, GetXDocument().Root);
        }

        /// <summary>
        /// Serialises the plugin into a new document. The base members come first, then the
        /// thirteen points in a fixed order, then any extra elements kept from loading.
        /// </summary>
        public XDocument GetXDocument()
        {
            XDocument doc = new XDocument();
            XElement root = new XElement(typeof(BACnetIP).Name);

            SaveXML(root);

            Util.WriteObjectSingleOrArray(root, ipAddress0, "ipAddress0");
                
            Util.WriteObjectSingleOrArray(root, ipAddress1, "ipAddress1");
                
            Util.WriteObjectSingleOrArray(root, ipAddress2, "ipAddress2");

            Util.WriteObjectSingleOrArray(root, ipAddress3, "ipAddress3");
                
            Util.WriteObjectSingleOrArray(root, enableDHCP, "enableDHCP");
            
            Util.WriteObjectSingleOrArray(root, accessPoint, "accessPoint");                

            Util.WriteObjectSingleOrArray(root, reset,"reset");
                
            Util.WriteObjectSingleOrArray(root,storage1,"storage1");
                
            Util.WriteObjectSingleOrArray(root, id1, "id1");
                
            Util.WriteObjectSingleOrArray(root, id2, "id2");
            
            Util.WriteObjectSingleOrArray(root, id3, "id3");
                
            Util.WriteObjectSingleOrArray(root, id4, "id4");
            
            Util.WriteObjectSingleOrArray(root, autoModes, "autoModes");
            

            // XContainer.Add ignores null, so nothing is added when no extra elements were kept.
            root.Add(ExtraElements); //Extra Elements
            doc.Add(root);

            return doc;
        }

        /// <summary>
        /// Casting with as yields null for any object that is not a BACnetIP, and the typed
        /// overload then returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            //Equals cast
            return Equals(obj as BACnetIP);
        }

        /// <summary>
        /// Checks the base class first, then each point in turn, and returns false at the first
        /// difference.
        /// </summary>
        public bool Equals(BACnetIP obj)
        {
            //equals comparer
            if(obj == null)
            {
                return false;
            }

            if(!base.Equals(obj))
            {
                return false;
            }

            if(!this.ipAddress0.Equals(obj.ipAddress0))
            {
                return false;
            }

            if(!this.ipAddress1.Equals(obj.ipAddress1))
            {
                return false;
            }

            if (!this.ipAddress2.Equals(obj.ipAddress2))
            {
                return false;
            }

            if (!this.ipAddress3.Equals(obj.ipAddress3))
            {
                return false;
            }

            if (!this.storage1.Equals(obj.storage1))
            {
                return false;
            }

            // The || chain stops at the first mismatch among accessPoint and id1 to id4.
            if (!this.accessPoint.Equals(obj.accessPoint) || !this.id1.Equals(obj.id1) || !this.id2.Equals(obj.id2)
                || !this.id3.Equals(obj.id3) || !this.id4.Equals(obj.id4))
            {
                return false;
            }

            if (!this.enableDHCP.Equals(obj.enableDHCP))
            {
                return false;
            }

            if (!this.reset.Equals(obj.reset))
            {
                return false;
            }

            if(!this.autoModes.Equals(obj.autoModes))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// XORs the four octet values. With the defaults this gives 101 ^ 0 ^ 168 ^ 192 = 13. XOR
        /// ignores order, so swapping two octets gives the same hash. If any octet is null, the
        /// base hash is used.
        /// </summary>
        public override int GetHashCode()
        {
            if (this.ipAddress0 != null && this.ipAddress1 != null && this.ipAddress2 != null && this.ipAddress3 != null)
            {
                return this.ipAddress0.value ^ this.ipAddress1.value ^ this.ipAddress2.value ^ this.ipAddress3.value;
            }
            else
            {
                return base.GetHashCode();
            }
        }

        internal override void setManager(Manager manager)
        {
            // A Manager that is not a PluginManager throws InvalidCastException here.
            pluginManager = (PluginManager) manager;
        }

        /// <summary>
        /// Rebuilds every point from scratch, replacing the existing point objects rather than
        /// changing their values.
        /// </summary>
        public override void DefaultAllPoints()
        {
            defaultIpAddress0();
            defaultIpAddress1();
            defaultIpAddress2();
            defaultIpAddress3();
            defaultEnableDHCP();
            defaultReset();
            defaultAccessPoint();
            defaultStorage1();
            defaultId1();
            defaultId2();
            defaultId3();
            defaultId4();
            defaultAutoModes();
        }

        /// <summary>
        /// Every point stays visible, so there is nothing to update.
        /// </summary>
        internal override void UpdateOptionAvailability()
        {
            //Default action is to display eveything
        }

        public IntPoint getIpAddress0()
        {
            // Callers get the result of Clone rather than the stored field; changes must go
            // through setIpAddress0, which checks the bounds.
            return (IntPoint)ipAddress0.Clone();
        }

        internal void defaultIpAddress0()
        {
            // ParameterHeader + "03" gives "CO 03". This is the parameter number ConnectionWrite
            // gives AdvancedSteps[0] (0 + 3).
            ipAddress0 = new IntPoint(101, 101, 0, 255, 116, ParameterHeader + "03", 4810, 4811);
        }

        public bool setIpAddress0(int newValue)
        {
            // Both bounds are inclusive. An out-of-range value leaves the point unchanged and
            // returns false. The other int setters follow the same pattern.
            if(newValue <= ipAddress0.valueCeiling && newValue >= ipAddress0.valueFloor)
            {
                ipAddress0.value = newValue;
                return true;
            }
            return false;
        }

        public IntPoint getIpAddress1()
        {
            return (IntPoint)ipAddress1.Clone();
        }

        internal void defaultIpAddress1()
        {
            // Parameter "CO 04", matching AdvancedSteps[1].
            ipAddress1 = new IntPoint(0, 0, 0, 255, 116, ParameterHeader + "04", 4815, 4816);
        }

        public bool setIpAddress1(int newValue)
        {
            if(newValue <= ipAddress1.valueCeiling && newValue >= ipAddress1.valueFloor)
            {
                ipAddress1.value = newValue;
                return true;
            }
            return false;
        }

        public IntPoint getIpAddress2()
        {
            return (IntPoint)ipAddress2.Clone();
        }

        internal void defaultIpAddress2()
        {
            // Parameter "CO 05", matching AdvancedSteps[2].
            ipAddress2 = new IntPoint(168, 168, 0, 255, 116, ParameterHeader + "05", 4820, 4821);
        }

        public bool setIpAddress2(int newValue)
        {
            if(newValue <= ipAddress2.valueCeiling && newValue >= ipAddress2.valueFloor)
            {
                ipAddress2.value = newValue;
                return true;
            }
            return false;
        }

        public IntPoint getIpAddress3()
        {
            return (IntPoint)ipAddress3.Clone();
        }

        internal void defaultIpAddress3()
        {
            // Parameter "CO 06", matching AdvancedSteps[3].
            ipAddress3 = new IntPoint(192, 192, 0, 255, 116, ParameterHeader + "06", 4825, 4826);
        }

        public bool setIpAddress3(int newValue)
        {
            if(newValue <= ipAddress3.valueCeiling && newValue >= ipAddress3.valueFloor)
            {
                ipAddress3.value = newValue;
                return true;
            }
            return false;
        }

        public BoolPoint getEnableDHCP()
        {
            return (BoolPoint)enableDHCP.Clone();
        }

        internal void defaultEnableDHCP()
        {
            // Parameter "CO 07", matching AdvancedSteps[4].
            enableDHCP = new BoolPoint(false, false, ParameterHeader + "07", 4830, 4831);
        }

        public bool setEnableDHCP(bool value)
        {
            // Accepts either value with no check, so this setter always returns true.
            enableDHCP.isOn = value;
            return true;
        }

        public EnumPoint getAccessPoint()
        {
            return (EnumPoint)accessPoint.Clone();
        }

        internal void defaultAccessPoint()
        {
            // Three options whose values are 0, 1 and 2, with language indexes 4757, 4758 and
            // 4759, built by the loop below.
            Option[] buffOptions = new Option[3];

            for(int i = 0; i < 3; i++)
            {
                buffOptions[i] = new Option() { value = i, langIndex = 4757 + i };
            }

            List<int> buffValidOptions;

            buffValidOptions = new List<int>() { 0, 1, 2 };
            // Parameter "CO 08", with enum index 0 to start.
            accessPoint = new EnumPoint(0, 0, buffOptions, buffValidOptions, ParameterHeader + "08", 4835, 4836);
        }

        public bool setAccessPoint(int value)
        {
            // Accepts only values listed in validOptions; anything else leaves enumIndex
            // unchanged.
            if(accessPoint.validOptions.Contains(value))
            {
                accessPoint.enumIndex = value;
                return true;
            }
            return false;
        }

        public EnumPoint getReset()
        {
            return (EnumPoint)reset.Clone();
        }

        internal void defaultReset()
        {
            // Only 0, 1 and 7 are valid, so the values 2 to 6 are rejected by setReset.
            List<int> buffValidOptions = new List<int>() { 0, 1, 7 };
            Option[] buffOption = {new Option() {langIndex = 4842, value = 0},
                                   new Option() {langIndex = 4843, value = 1},
                                   new Option() {langIndex =4844, value = 7}};


            //Create new EnumPoint with updated valueds
            reset = new EnumPoint(0, 0, buffOption, buffValidOptions, ParameterHeader + "09", 4840, 4841);
        }

        public bool setReset(int value)
        {
            // enumIndex receives the option's value and not its position in the array, so choosing
            // 7 stores 7 even though that option sits at position 2.
            if (reset.validOptions.Contains(value))
            {
                reset.enumIndex = value;
                return true;
            }
            return false;
        }

        public IntPoint getStorage1()
        {
            return (IntPoint)storage1.Clone();
        }

        internal void defaultStorage1()
        {
            // Parameter "CO 10", matching AdvancedSteps[7].
            storage1 = new IntPoint(255, 255, 0, 255, 116, ParameterHeader + "10", 4845, 4846);
        }

        public bool setStorage1(int value)
        {
            if(value >= storage1.valueFloor && value <= storage1.valueCeiling)
            {
                storage1.value = value;
                return true;
            }
            return false;
        }

        public IntPoint getId1()
        {
            return (IntPoint)id1.Clone();
        }

        internal void defaultId1()
        {
            // Parameter "CO 11". The same fourth argument, 99, appears for id1 to id3; id4 uses 4.
            id1 = new IntPoint(0, 0, 0, 99, 116, ParameterHeader + "11", 4029, 4030);
        }

        public bool setId1(int value)
        {
            if(value <= id1.valueCeiling && value >= id1.valueFloor)
            {
                id1.value = value;
                return true;
            }
            return false;
        }

        public IntPoint getId2()
        {
            return (IntPoint)id2.Clone();
        }

        internal void defaultId2()
        {
            // Parameter "CO 12", matching AdvancedSteps[9].
            id2 = new IntPoint(0, 0, 0, 99, 116, ParameterHeader + "12", 4033, 4034);
        }

        public bool setId2(int value)
        {
            if(value <= id2.valueCeiling && value >=id2.valueFloor)
            {
                id2.value = value;
                return true;
            }
            return false;
        }

        public IntPoint getId3()
        {
            return (IntPoint)id3.Clone();
        }

        internal void defaultId3()
        {
            // Parameter "CO 13". Its default of 1 makes the device object ID default to 10000.
            id3 = new IntPoint(1, 1, 0, 99, 116, ParameterHeader + "13", 4037, 4038);
        }

        public bool setId3(int value)
        {
            if (value <= id3.valueCeiling && value >= id3.valueFloor)
            {
                id3.value = value;
                return true;
            }
            return false;
        }

        public IntPoint getId4()
        {
            return (IntPoint)id4.Clone();
        }

        internal void defaultId4()
        {
            // Parameter "CO 14", matching AdvancedSteps[11].
            id4 = new IntPoint(0, 0, 0, 4, 116, ParameterHeader + "14", 4041, 4042);
        }

        public bool setId4(int value)
        {
            if (value <= id4.valueCeiling && value >= id4.valueFloor)
            {
                id4.value = value;
                return true;
            }
            return false;
        }

        public EnumPoint getAutoModes()
        {
            return (EnumPoint)autoModes.Clone();
        }

        internal void defaultAutoModes()
        {
            // Four options whose values are 0 to 3, with language indexes 4051 to 4054.
            Option[] buffOptions = {new Option() {value = 0, langIndex = 4051},
                                    new Option() {value = 1, langIndex = 4052},
                                    new Option() {value = 2, langIndex = 4053},
                                    new Option() {value = 3, langIndex = 4054}};

            List<int> buffValidOptions;
            buffValidOptions = new List<int>() { 0, 1, 2, 3 };

            // Starts at enum index 2, with parameter "CO 15", the last AdvancedSteps entry (12 +
            // 3).
            autoModes = new EnumPoint(2, 2, buffOptions, buffValidOptions, ParameterHeader + "15", 4049, 4050);
        }

        public bool setAutoModes(int value)
        {
            if(autoModes.validOptions.Contains(value))
            {
                autoModes.enumIndex = value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Applies rows read from the device to the points. Returns false for null data or if any
        /// row fails to set its point; the loop still processes every remaining row.
        /// </summary>
        public override bool ConnectionRead(byte[][] data)
        {
            bool returnSuccess = true;
            object buffer;
            Point point;
            int address;

            //Sanity Check
            if (data == null)
            {
                return false;
            }

            
            // Row i is paired with AdvancedSteps[i], so data must have no more rows than
            // AdvancedSteps, in the same order.
            for (int i = 0; i < data.Length; i++)
            {
                // parameterRead decodes the row into an object whose runtime type decides which
                // branch of process applies.
                buffer = parameterRead(data[i], null);
                // Byte 2 of the row is taken as the parameter number and compared against the
                // point's own number.
                address = data[i][2];
                //the point that will be updated
                point = Wizard.AdvancedSteps[i].Get();

                // A failure only marks the overall result; later rows are still applied.
                if (!process(address, point, i, buffer))
                {
                    returnSuccess = false;
                }
            }

            return returnSuccess;
        }

        /// <summary>
        /// Writes value into step x only when parameterNumber matches the number in the point's
        /// parameter text. A mismatch, or a type pairing with no branch, sets nothing and still
        /// returns true.
        /// </summary>
        private bool process(int parameterNumber, Point parameter,int x, object value)
        {
            bool returnSuccess = true;
            // Substring(3) drops the "CO " header, so "CO 08" becomes "08" and converts to 8.
            if(parameterNumber == Convert.ToInt16(parameter.Parameter.Substring(3)))
            {
                // Enum and int points both take an int value and pass it straight to the step's
                // Set.
                if (parameter.GetType().Equals(typeof(EnumPoint)) && value.GetType().Equals(typeof(int)))
                {
                    bool intWizardSet = Wizard.AdvancedSteps[x].Set((int)value);
                    if (!intWizardSet)
                    {
                        returnSuccess = intWizardSet;
                    }
                }
                else if (parameter.GetType().Equals(typeof(IntPoint)) && value.GetType().Equals(typeof(int)))
                {
                    bool intWizardSet = Wizard.AdvancedSteps[x].Set((int)value);
                    if (!intWizardSet)
                    {
                        returnSuccess = intWizardSet;
                    }
                }
                else if (parameter.GetType().Equals(typeof(FloatPoint)) && (value.GetType().Equals(typeof(float)) || value.GetType().Equals(typeof(int))))
                {
                    float buffValue;

                    // An int value for a float point is widened with Convert.ToSingle; for
                    // example, 5 becomes 5.0f.
                    if (value.GetType().Equals(typeof(int)))
                    {
                        buffValue = Convert.ToSingle((int)value);
                    }
                    else
                    {
                        buffValue = (float)value;
                    }

                    bool floatWizardSet = Wizard.AdvancedSteps[x].Set(buffValue);
                    if (!floatWizardSet)
                    {
                        returnSuccess = floatWizardSet;
                    }
                }
                else if (parameter.GetType().Equals(typeof(BoolPoint)) && value.GetType().Equals(typeof(bool)))
                {
                    bool wizboolSet = Wizard.AdvancedSteps[x].Set((bool)value);
                    if (!wizboolSet)
                    {
                        returnSuccess = wizboolSet;
                    }
                }
                else if (parameter.GetType().Equals(typeof(BoolPoint)) && value.GetType().Equals(typeof(int)))
                {
                    // An int value for a bool point maps 0 to false and any other value to true;
                    // for example, 2 sets true.
                    bool wizboolSet = true;

                    if ((int)value == 0)
                    {
                        wizboolSet = Wizard.AdvancedSteps[x].Set(false);
                    }
                    else
                    {
                        wizboolSet = Wizard.AdvancedSteps[x].Set(true);
                    }

                    if (!wizboolSet)
                    {
                        returnSuccess = wizboolSet;
                    }
                }
                else if (parameter.GetType().Equals(typeof(BoolArrayPoint)) && value.GetType().Equals(typeof(bool[])))
                {
                    // A bool[] value is passed unchanged to the step for a BoolArrayPoint.
                    bool wizboolarraySet = Wizard.AdvancedSteps[x].Set((bool[])value);

                    if (!wizboolarraySet)
                    {
                        returnSuccess = wizboolarraySet;
                    }
                }
            }


            return returnSuccess;
        }

        /// <summary>
        /// Builds one 5-byte row per AdvancedSteps entry. Byte 0 holds Index, byte 1 holds the
        /// parameter number, and the encoded value starts at byte 2.
        /// </summary>
        public override byte[][] ConnectionWrite(byte[] ui, int[] formats)
        {
            byte[] tempValue = new byte[3];
            // The array is sized by formats.Length but filled by AdvancedSteps.Length (13), so
            // formats needs at least 13 entries. Any entries past 13 stay null.
            byte[][] retVal = new byte[formats.Length][];

            for (int i = 0; i < Wizard.AdvancedSteps.Length; i++)
            {
                retVal[i] = new byte[5];
                retVal[i][0] = (byte)Index;
                // i + 3 matches the point's own number; for example, i = 12 (autoModes) gives 15,
                // that is "CO 15".
                retVal[i][1] = (byte)(i + 3);

                // Bytes returned by findType are copied from position 2 onward, so at most three
                // bytes fit in the 5-byte row.
                tempValue = findType(i, formats, ui);
                
                if(tempValue != null)
                {
                    for(int j = 0; j < tempValue.Length; j++)
                    {
                        retVal[i][j + 2] = tempValue[j];
                    }
                }
                else
                {
                    // A point that yields no bytes produces a null row, so callers must skip null
                    // entries.
                    retVal[i] = null;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Maps a format code by ranges. Codes at or above 0xA0, from 0x80 to 0x8F, and below 0x45
        /// give true. Codes from 0x90 to 0x9F and from 0x45 to 0x7F give false. For example, 0x95
        /// gives false and 0x85 gives true.
        /// </summary>
        private bool isRightNibble(int format)
        {
            if (format >= 0xA0)
            {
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
            else if (format >= 0x45)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Wizard bound to one BACnetIP. wizardSteps drive the guided setup, and AdvancedSteps list
        /// every point in parameter-number order for ConnectionRead and ConnectionWrite.
        /// </summary>
        public class BACnetIPWizard : Wizard
        {
            private BACnetIP referencedPlugin_;
            /// <summary>
            /// Shadowed inside every Step lambda by the lambda parameter of the same name, so the
            /// lambdas never read this field.
            /// </summary>
            private object placeholder;

            //Additional Parameters
            private IntPoint deviceObjectID;

            /// <summary>
            /// Recomputes the value from the ids each time, as id1 + id2·100 + id3·10000 +
            /// id4·1000000. For example, ids 67, 45, 23 and 1 give 1234567.
            /// </summary>
            private IntPoint getDeviceObjectID()
            {
                deviceObjectID.value = referencedPlugin_.id1.value + referencedPlugin_.id2.value * 100
                    + referencedPlugin_.id3.value * 10000 + referencedPlugin_.id4.value * 1000000;
                return (IntPoint)deviceObjectID.Clone();
            }

            internal void defaultDeviceObjectID()
            {
                // The starting value 10000 equals what the default ids give (id3 = 1). Its
                // parameter text "CO 06-09" is not a plain number, but this point is used only in
                // wizardSteps and never reaches process.
                deviceObjectID = new IntPoint(10000, 10000, 0, 4194304, 116, "CO 06-09", 4057, 4058);
            }

            /// <summary>
            /// Splits value into base-100 digits and stores one in each id. For example, 1234567
            /// gives id1 = 67, id2 = 45, id3 = 23 and id4 = 1.
            /// </summary>
            private bool setDeviceObjectID(int value)
            {
                if (value >= deviceObjectID.valueFloor && value <= deviceObjectID.valueCeiling)
                {
                    // The value is stored before the ids are checked. Reads still come from the
                    // ids, because getDeviceObjectID recomputes the value each time.
                    deviceObjectID.value = value;
                    int id4Buff;
                    int id3Buff;
                    int id2Buff;
                    int id1Buff;

                    id1Buff = value % 100;
                    value = (value - id1Buff) / 100;

                    id2Buff = value % 100;
                    value = (value- id2Buff) / 100;

                    id3Buff = value % 100;
                    value = (value - id3Buff) / 100;

                    // After three divisions by 100, only the highest digit remains, and it goes to
                    // id4.
                    id4Buff = value % 100;

                    // The four setters run left to right and && stops at the first one that
                    // returns false, so a rejected digit leaves the later ids unchanged.
                    if (referencedPlugin_.setId1(id1Buff) && referencedPlugin_.setId2(id2Buff) && referencedPlugin_.setId3(id3Buff) && referencedPlugin_.setId4(id4Buff))
                    {
                        return true;
                    }
                    else
                    {
                        return false; //This will never hit, unless Values are change to far.
                    }
                }
                else
                {
                    return false;
                }
            }

            //Normal Wizard Fields

            public BACnetIPWizard(BACnetIP linkedPlugin)
            {
                // The constructor wires both step tables to linkedPlugin, which must already hold
                // its points when any Get or Set runs.
                placeholder = new object();
                referencedPlugin_ = linkedPlugin;
                stepHistory = new List<int>();

                CurrentStep = 0;

                // Creates deviceObjectID, which getDeviceObjectID and setDeviceObjectID both
                // dereference.
                defaultDeviceObjectID(); //Create Default value

                // Guided order: the DHCP flag, the octets from ipAddress3 down to ipAddress0, the
                // device object ID, then autoModes. Set relies on these positions, 0 to 6.
                wizardSteps = new Step[] {
                    new Step() 
                    {Get = ()=> referencedPlugin_.getEnableDHCP(),
                     Set = (placeholder) => referencedPlugin_.setEnableDHCP((bool)placeholder)
                    },
                    new Step()
                    {
                     Get = ()=> referencedPlugin_.getIpAddress3(),
                     Set = (placeholder) => referencedPlugin_.setIpAddress3((int)placeholder)
                    },
                    new Step()
                    {
                     Get = ()=> referencedPlugin_.getIpAddress2(),
                     Set = (placeholder) => referencedPlugin_.setIpAddress2((int)placeholder)
                    },
                    new Step()
                    {
                     Get = ()=> referencedPlugin_.getIpAddress1(),
                     Set = (placeholder) => referencedPlugin_.setIpAddress1((int)placeholder)
                    },
                    new Step()
                    {
                     Get = ()=> referencedPlugin_.getIpAddress0(),
                     Set = (placeholder) => referencedPlugin_.setIpAddress0((int)placeholder)
                    }, 
                    new Step()
                    {
                     Get = ()=> getDeviceObjectID(),
                     Set = (placeholder) => setDeviceObjectID((int)placeholder)
                    },
                    new Step()
                    {
                     Get = ()=> referencedPlugin_.getAutoModes(),
                     Set = (placeholder) => referencedPlugin_.setAutoModes((int)placeholder)
                    }
                };

                // Parameter-number order from CO 03 to CO 15. ConnectionRead and ConnectionWrite
                // use the index into this array as the row index, so reordering it changes which
                // point each row updates.
                AdvancedSteps = new Step[]{
                    new Step()
                    {
                     Get = ()=> referencedPlugin_.getIpAddress0(),
                     Set = (placeholder) => referencedPlugin_.setIpAddress0((int)placeholder)
                    },
                    new Step()
                    {
                     Get = ()=> referencedPlugin_.getIpAddress1(),
                     Set = (placeholder) => referencedPlugin_.setIpAddress1((int)placeholder)
                    },
                    new Step()
                    {
                     Get = ()=> referencedPlugin_.getIpAddress2(),
                     Set = (placeholder) => referencedPlugin_.setIpAddress2((int)placeholder)
                    },
                    new Step()
                    {
                     Get = ()=> referencedPlugin_.getIpAddress3(),
                     Set = (placeholder) => referencedPlugin_.setIpAddress3((int)placeholder)
                    },
                    new Step()
                    {
                     Get = ()=> referencedPlugin_.getEnableDHCP(),
                     Set = (placeholder) => referencedPlugin_.setEnableDHCP((bool)placeholder)
                    },
                    new Step()
                    {
                     Get = ()=> referencedPlugin_.getAccessPoint(), 
                     Set = (placeholder) => referencedPlugin_.setAccessPoint((int)placeholder)
                    },
                    new Step()
                    {
                     Get = ()=> referencedPlugin_.getReset(), 
                     Set = (placeholder) => referencedPlugin_.setReset((int)placeholder)
                    },
                    new Step()
                    {
                     Get = ()=> referencedPlugin_.getStorage1(),
                     Set = (placeholder) => referencedPlugin_.setStorage1((int)placeholder)
                    },
                    new Step()
                    {
                     Get = ()=> referencedPlugin_.getId1(),
                     Set = (placeholder) => referencedPlugin_.setId1((int)placeholder)
                    },
                    new Step()
                    {
                     Get = ()=> referencedPlugin_.getId2(),
                     Set = (placeholder) => referencedPlugin_.setId2((int)placeholder)
                    },
                    new Step()
                    {
                     Get = ()=> referencedPlugin_.getId3(),
                     Set = (placeholder) => referencedPlugin_.setId3((int)placeholder)
                    },
                    new Step()
                    {
                     Get = ()=> referencedPlugin_.getId4(),
                     Set = (placeholder) => referencedPlugin_.setId4((int)placeholder)
                    },
                    new Step()
                    {
                     Get = ()=> referencedPlugin_.getAutoModes(),
                     Set = (placeholder) => referencedPlugin_.setAutoModes((int)placeholder)
                    }
                };
            }

            /// <summary>
            /// Accepts a value for the current guided step, choosing by CurrentStep. A value of the
            /// wrong type, or a step outside 0 to 6, returns false without applying it.
            /// </summary>
            public override bool Set(object value)
            {
                switch (CurrentStep)
                {
                    case (0):
                        // Step 0 needs a bool, because its point is the DHCP flag.
                        if (value.GetType().Equals(typeof(bool)))
                        {
                            bool buffbool = Convert.ToBoolean(value);
                            bool returnBool = processBool(Convert.ToBoolean(value));

                            // When the flag is accepted and is true, CurrentStep jumps to 5, the
                            // device object ID step, which skips the four address steps.
                            if (returnBool && buffbool)
                            {
                                CurrentStep = 5;
                            }

                            return returnBool;
                        }
                        else
                        {
                            return false;
                        }
                    // Steps 1 to 6 all hold int-valued points and share the same handling: an int
                    // is passed to processInt, and anything else returns false.
                    case (1):
                        if (value.GetType().Equals(typeof(int)))
                        {
                            if (processInt(Convert.ToInt32(value)))
                            {
                                return true;
                            }
                        }
                        return false;
                    case (2):
                        if (value.GetType().Equals(typeof(int)))
                        {
                            if (processInt(Convert.ToInt32(value)))
                            {
                                return true;
                            }
                        }
                        return false;
                    case (3):
                        if (value.GetType().Equals(typeof(int)))
                        {
                            if (processInt(Convert.ToInt32(value)))
                            {
                                return true;
                            }
                        }
                        return false;
                    case (4):
                        if (value.GetType().Equals(typeof(int)))
                        {
                            if (processInt(Convert.ToInt32(value)))
                            {
                                return true;
                            }
                        }
                        return false;
                    case (5):
                        if (value.GetType().Equals(typeof(int)))
                        {
                            if (processInt(Convert.ToInt32(value)))
                            {
                                return true;
                            }
                        }
                        return false;
                    case (6):
                        if (value.GetType().Equals(typeof(int)))
                        {
                            if (processInt(Convert.ToInt32(value)))
                            {
                                return true;
                            }
                        }
                        return false;
                    // Any step index past the seven guided steps is rejected.
                    default:
                        return false;
                }
            }
        }
    }
}
