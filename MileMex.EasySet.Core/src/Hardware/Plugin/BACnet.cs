/*
 * Models a BACnet MS/TP plugin as nine configuration points, CO3 to CO10 and CO15, each with a
 * default, a getter and a range-checked setter. The points are saved to and loaded from an XML
 * document whose root is "BACnet", and unknown child elements are carried through. A nested wizard
 * reaches the points through Get/Set delegates. Its AdvancedSteps list drives the device traffic:
 * ConnectionRead matches incoming packets to steps by parameter number, and ConnectionWrite builds
 * one five-byte frame per step. The wizard also offers one combined device object ID that is split
 * into, and rebuilt from, ID1 to ID4.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using MileMex.EasySet.Core.Data;

namespace MileMex.EasySet.Core.Hardware.Plugin
{
    /// <summary>
    /// Every point field must be assigned, either by DefaultAllPoints or by loadXML, before Equals
    /// or any getter or setter runs, because these read the fields without null checks.
    /// </summary>
    public class BACnet : Plugin, IEquatable<BACnet>
    {
        /// <summary>
        /// Assigned only through setManager, which casts whatever Manager it is handed.
        /// </summary>
        private PluginManager pluginManager;
        private IntPoint communicationAddress; //CO3
        private EnumPoint baudRate; //CO4
        private IntPoint highestMaster; //CO5
        private IntPoint id1; //CO6
        private IntPoint id2; //CO7
        private IntPoint id3; //CO8
        private IntPoint id4; //CO9
        private BoolPoint sendBootMessage; //CO10
        private EnumPoint autoModes; //Co15
        /// <summary>
        /// The same object as Wizard, held with its concrete type so that defaultDeviceObjectID can
        /// be called on it.
        /// </summary>
        private BACnetWizard wizInternal;

        /// <summary>
        /// Order matters here: the wizard must exist before DefaultAllPoints runs, because
        /// DefaultAllPoints ends by calling wizInternal.defaultDeviceObjectID().
        /// </summary>
        public BACnet()
            : base()
        {
            type = Plugins.BACnetMSTP;
            Name = null;
            Notes = null;
            Index = 1;
            // Each point's parameter string starts with this header, for example "CO 03".
            // ConnectionRead strips the first three characters to get the parameter number.
            ParameterHeader = "CO ";
            Wizard = new BACnetWizard(this);
            wizInternal = (BACnetWizard)Wizard;
            DefaultAllPoints();
        }

        /// <summary>
        /// Loads every point from XML first and only then creates the wizard. The wizard's combined
        /// device object ID is not part of the XML, so it is defaulted afresh.
        /// </summary>
        public BACnet(XDocument doc)
        {
            type = Plugins.BACnetMSTP;
            loadXML(doc);
            Wizard = new BACnetWizard(this);
            wizInternal = (BACnetWizard)Wizard;
            wizInternal.defaultDeviceObjectID();
        }

        #region Load and Save
        /// <summary>
        /// Throws on a null document or a root not named "BACnet". After the shared fields are read
        /// by LoadXML, each point is read from the child element named after its field. These names
        /// must stay the same as the ones GetXDocument writes.
        /// </summary>
        public void loadXML(XDocument doc)
        {
            if (doc == null) throw new NullReferenceException("XDocument cannot be null.");
            object poly_element;
            XElement root = doc.Root;
            if (root.Name.ToString() != "BACnet") throw new Exception("Element type must be 'BACnet'");
            LoadXML(doc);
            Util.ReadObjectSingleOrArray(root, "communicationAddress", typeof(IntPoint), out poly_element);
            communicationAddress = (IntPoint)poly_element;
            Util.ReadObjectSingleOrArray(root, "baudRate", typeof(EnumPoint), out poly_element);
            baudRate = (EnumPoint)poly_element;
            Util.ReadObjectSingleOrArray(root, "highestMaster", typeof(IntPoint), out poly_element);
            highestMaster = (IntPoint)poly_element;
            Util.ReadObjectSingleOrArray(root, "id1", typeof(IntPoint), out poly_element);
            id1 = (IntPoint)poly_element;
            Util.ReadObjectSingleOrArray(root, "id2", typeof(IntPoint), out poly_element);
            id2 = (IntPoint)poly_element;
            Util.ReadObjectSingleOrArray(root, "id3", typeof(IntPoint), out poly_element);
            id3 = (IntPoint)poly_element;
            Util.ReadObjectSingleOrArray(root, "id4", typeof(IntPoint), out poly_element);
            id4 = (IntPoint)poly_element;
            Util.ReadObjectSingleOrArray(root, "sendBootMessage", typeof(BoolPoint), out poly_element);
            sendBootMessage = (BoolPoint)poly_element;
            Util.ReadObjectSingleOrArray(root, "autoModes", typeof(EnumPoint), out poly_element);
            autoModes = (EnumPoint)poly_element;
            // Cleared first because GetXDocument appends ExtraElements. The regenerated document
            // used for comparison must hold only what this class writes, not extras left from an
            // earlier load.
            ExtraElements = null;
            // Compares the loaded root with a freshly written one, so that elements this class
            // does not write are kept and written back later.
            ExtraElements = Util.GetExtraXElements(doc.Root, GetXDocument().Root);
        }

        /// <summary>
        /// Builds a document whose root name comes from the type name, giving "BACnet", which is
        /// what loadXML requires. Shared fields are written by SaveXML, then the nine points in a
        /// fixed order.
        /// </summary>
        public XDocument GetXDocument()
        {
            XDocument doc = new XDocument();
            XElement root = new XElement(typeof(BACnet).Name);


            SaveXML(root);

            Util.WriteObjectSingleOrArray(root, communicationAddress, "communicationAddress");
            Util.WriteObjectSingleOrArray(root, baudRate, "baudRate");
            Util.WriteObjectSingleOrArray(root, highestMaster, "highestMaster");
            Util.WriteObjectSingleOrArray(root, id1, "id1");
            Util.WriteObjectSingleOrArray(root, id2, "id2");
            Util.WriteObjectSingleOrArray(root, id3, "id3");
            Util.WriteObjectSingleOrArray(root, id4, "id4");
            Util.WriteObjectSingleOrArray(root, sendBootMessage, "sendBootMessage");
            Util.WriteObjectSingleOrArray(root, autoModes, "autoModes");

            // Appends any elements kept from loading. XElement.Add ignores a null argument, so
            // nothing is added when there are none.
            root.Add(ExtraElements);

            doc.Add(root);
            return doc;
        }
        #endregion

        #region EqualImplementation
        public override bool Equals(Object obj)
        {
            return Equals(obj as BACnet);
        }

        /// <summary>
        /// Returns false for null or when the shared fields differ, then compares the nine points
        /// in declaration order and returns false at the first mismatch.
        /// </summary>
        public bool Equals(BACnet obj)
        {
            if (obj == null)
                return false;

            else if (!base.Equals(obj))
                return false;

            else if (!this.communicationAddress.Equals(obj.communicationAddress))
                return false;

            else if (!this.baudRate.Equals(obj.baudRate))
                return false;

            else if (!this.highestMaster.Equals(obj.highestMaster))
                return false;

            else if (!this.id1.Equals(obj.id1))
                return false;

            else if (!this.id2.Equals(obj.id2))
                return false;

            else if (!this.id3.Equals(obj.id3))
                return false;

            else if (!this.id4.Equals(obj.id4))
                return false;

            else if (!this.sendBootMessage.Equals(obj.sendBootMessage))
                return false;

            else if (!this.autoModes.Equals(obj.autoModes))
                return false;



            else return true;
        }

        /// <summary>
        /// Hashes the communication address's value XOR its LangIndex. When that point is null it
        /// falls back to the base hash.
        /// </summary>
        public override int GetHashCode()
        {
            if (communicationAddress != null)
                return communicationAddress.value ^ communicationAddress.LangIndex;
            else
                return base.GetHashCode();
        }
        #endregion

        #region PluginManager
        /// <summary>
        /// A manager that is not a PluginManager makes this cast throw InvalidCastException.
        /// </summary>
        internal override void setManager(Manager manager)
        {
            this.pluginManager = (PluginManager)manager;
        }
        #endregion

        #region Communication Address(CO3)
        /// <summary>
        /// Each getter in this class returns the result of Clone() on its point rather than the
        /// field itself. Changes go through the matching setter.
        /// </summary>
        public IntPoint getCommunicationAddress()
        {
            return (IntPoint)communicationAddress.Clone();
        }

        internal void defaultCommunicationAddress()
        {
            communicationAddress = new IntPoint(1, 1, 1, 127, 116, this.ParameterHeader + "03", 4010, 4011);
        }

        /// <summary>
        /// The range check is inclusive at both ends. An out-of-range value leaves the point
        /// unchanged and returns false.
        /// </summary>
        public bool setCommunicationAddress(Int32 value)
        {
            if (value <= communicationAddress.valueCeiling && value >= communicationAddress.valueFloor)
            {
                communicationAddress.value = value;
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region BaudRate(CO4)
        public EnumPoint getBaudRate()
        {
            return (EnumPoint)baudRate.Clone();
        }
        internal void defaultBaudRate()
        {
            // Seven options with values 0 to 6. The valid list below holds the same seven numbers,
            // so setBaudRate accepts exactly 0 to 6.
            Option[] options = new Option[] 
            {  
                new Option{value = 0, langIndex = 4016,},
                new Option{value = 1, langIndex = 4017,},
                new Option{value = 2, langIndex = 4018,},
                new Option{value = 3, langIndex = 4019,},
                new Option{value = 4, langIndex = 4020,},
                new Option{value = 5, langIndex = 4021,},
                new Option{value = 6, langIndex = 4022,}
            };
            List<int> valid = new List<int>();
            valid.Add(0); valid.Add(1); valid.Add(2); valid.Add(3); valid.Add(4); valid.Add(5); valid.Add(6);


            baudRate = new EnumPoint(0, 0, options, valid, this.ParameterHeader + "04", 4014, 4015);
        }

        /// <summary>
        /// Only numbers found in validOptions are stored, as enumIndex. For example, 7 is rejected
        /// and the current choice is kept.
        /// </summary>
        public bool setBaudRate(int value)
        {
            if (baudRate.validOptions.Contains(value))
            {
                baudRate.enumIndex = value;
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region HighMaster(CO5)
        public IntPoint getHighestMaster()
        {
            return (IntPoint)highestMaster.Clone();
        }

        internal void defaultHighestMaster()
        {
            highestMaster = new IntPoint(127, 127, 1, 127, 116, this.ParameterHeader + "05", 4025, 4026);
        }

        public bool setHighestMaster(Int32 value)
        {
            if (value <= highestMaster.valueCeiling && value >= highestMaster.valueFloor)
            {
                highestMaster.value = value;
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region ID1(CO6)
        public IntPoint getId1()
        {
            return (IntPoint)id1.Clone();
        }

        internal void defaultId1()
        {
            id1 = new IntPoint(0, 0, 0, 99, 116, this.ParameterHeader + "06", 4029, 4030);
        }

        public bool setId1(Int32 value)
        {
            if (value <= id1.valueCeiling && value >= id1.valueFloor)
            {
                id1.value = value;
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region ID2(CO7)
        public IntPoint getId2()
        {
            return (IntPoint)id2.Clone();
        }

        internal void defaultId2()
        {
            id2 = new IntPoint(0, 0, 0, 99, 116, this.ParameterHeader + "07", 4033, 4034);
        }

        public bool setId2(Int32 value)
        {
            if (value <= id2.valueCeiling && value >= id2.valueFloor)
            {
                id2.value = value;
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region ID3(CO8)
        public IntPoint getId3()
        {
            return (IntPoint)id3.Clone();
        }

        internal void defaultId3()
        {
            // ID3 is the only ID whose first argument is 1. If the IDs hold 0, 0, 1 and 0,
            // getDeviceObjectID computes 1 * 10000 = 10000, the same number that
            // defaultDeviceObjectID passes first.
            id3 = new IntPoint(1, 1, 0, 99, 116, this.ParameterHeader + "08", 4037, 4038);
        }

        public bool setId3(Int32 value)
        {
            if (value <= id3.valueCeiling && value >= id3.valueFloor)
            {
                id3.value = value;
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region ID4(CO9)
        public IntPoint getId4()
        {
            return (IntPoint)id4.Clone();
        }

        internal void defaultId4()
        {
            id4 = new IntPoint(0, 0, 0, 4, 116, this.ParameterHeader + "09", 4041, 4042);
        }

        public bool setId4(Int32 value)
        {
            if (value <= id4.valueCeiling && value >= id4.valueFloor)
            {
                id4.value = value;
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region SendBootMessage(CO10)
        public BoolPoint getSendBootMessage()
        {
            return (BoolPoint)sendBootMessage.Clone();
        }
        internal void defaultSendBootMessage()
        {
            sendBootMessage = new BoolPoint(true, true, this.ParameterHeader + "10", 4045, 4046);
        }

        /// <summary>
        /// No range to check, so this setter returns true every time.
        /// </summary>
        public bool setSendBootMessage(Boolean value)
        {
            sendBootMessage.isOn = value;
            return true;
        }
        #endregion

        #region AutoModes(CO15)
        public EnumPoint getAutoModes()
        {
            return (EnumPoint)autoModes.Clone();
        }
        internal void defaultAutoModes()
        {
            // Four options with values 0 to 3. The valid list below matches them, so setAutoModes
            // rejects anything else.
            Option[] options = new Option[] 
            {  
                new Option{value = 0, langIndex = 4051,},
                new Option{value = 1, langIndex = 4052,},
                new Option{value = 2, langIndex = 4053,},
                new Option{value = 3, langIndex = 4054,}
            };
            List<int> valid = new List<int>();
            valid.Add(0); valid.Add(1); valid.Add(2); valid.Add(3); 


            autoModes = new EnumPoint(2, 2, options, valid, this.ParameterHeader + "15", 4049, 4050);
        }

        public bool setAutoModes(int value)
        {
            if (autoModes.validOptions.Contains(value))
            {
                autoModes.enumIndex = value;
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region DefaultAll
        /// <summary>
        /// Resets all nine points and then the wizard's combined ID. wizInternal must already be
        /// set, which is why the parameterless constructor creates the wizard first.
        /// </summary>
        public override void DefaultAllPoints()
        {
            defaultCommunicationAddress();
            defaultBaudRate();
            defaultHighestMaster();
            defaultId1();
            defaultId2();
            defaultId3();
            defaultId4();
            defaultSendBootMessage();
            defaultAutoModes();
            wizInternal.defaultDeviceObjectID();
        }
        #endregion

        /// <summary>
        /// The ConnectionRead() method deciphers the data packets and passes each value to the matching advanced wizard step.
        /// For each step, the packet's parameter number is checked against the step's point, then the type of the value.
        /// If both match, the value is set through the step.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override Boolean ConnectionRead(byte[][] data)
        {
            // Only failed Set calls clear this flag. Packets whose parameter number does not match
            // their step, and value types with no branch, are skipped or logged without changing
            // the result.
            bool success = true;
            if (data == null)
                return false;
            int packetIndex = 0;
            // Steps run for data.Length - 4 iterations. With 13 packets this gives 9 steps, one
            // for each AdvancedSteps entry. A shorter array covers fewer steps, and a longer one
            // runs past the nine steps.
            for (int step = 0; step < data.Length - 4; step++)
            {
                // Packets 8 to 11 are passed over. Steps 0 to 7 read packets 0 to 7, and step 8
                // reads packet 12.
                if (packetIndex == 8)
                {
                    packetIndex = 12;
                }
                Object value = parameterRead(data[packetIndex], null);
                // Byte 2 of a received packet carries the parameter number.
                int parameterNumber = data[packetIndex][2];
                Point p = Wizard.AdvancedSteps[step].Get();
                // For example, a Parameter of "CO 15" gives Substring(3) = "15", which is 15. The
                // step's point must carry the same number as the packet before its value is used.
                if (parameterNumber == Convert.ToInt16(p.Parameter.Substring(3)))
                {
                    // The branch is chosen from both the point's runtime type and the decoded
                    // value's runtime type. EnumPoint and IntPoint accept only int values.
                    if (p.GetType().Equals(typeof(EnumPoint))
                        && value.GetType().Equals(typeof(int)))
                    {
                        if (!Wizard.AdvancedSteps[step].Set((int)value))
                        {
                            success = false;
                            Debug.WriteLine(value + " :  " + p.Parameter);
                        }
                    }
                    else if (p.GetType().Equals(typeof(IntPoint))
                        && value.GetType().Equals(typeof(int)))
                    {
                        if (!Wizard.AdvancedSteps[step].Set((int)value))
                        {
                            success = false;
                            Debug.WriteLine(value + " :  " + p.Parameter);
                        }
                    }
                    else if (p.GetType().Equals(typeof(FloatPoint))
                        && (value.GetType().Equals(typeof(float)) || value.GetType().Equals(typeof(int))))
                    {
                        float floatValue;
                        if (value.GetType().Equals(typeof(int)))
                        {
                            floatValue = Convert.ToSingle((int)value);
                        }
                        else
                        {
                            floatValue = (float)value;
                        }
                        if (!Wizard.AdvancedSteps[step].Set(floatValue))
                        {
                            success = false;
                            Debug.WriteLine(value + " :  " + p.Parameter);
                        }
                    }
                    else if (p.GetType().Equals(typeof(BoolPoint))
                        && value.GetType().Equals(typeof(int)))
                    {
                        // Any non-zero int becomes true and zero becomes false. For example, 2
                        // sets the boolean to true.
                        bool boolValue = Convert.ToBoolean((int)value);
                        if (!Wizard.AdvancedSteps[step].Set(boolValue))
                        {
                            success = false;
                            Debug.WriteLine(value + " :  " + p.Parameter);
                        }
                    }
                    else if (p.GetType().Equals(typeof(BoolPoint))
                        && value.GetType().Equals(typeof(bool)))
                    {
                        if (!Wizard.AdvancedSteps[step].Set((bool)value))
                        {
                            success = false;
                            Debug.WriteLine(value + " :  " + p.Parameter);
                        }
                    }
                    else if (p.GetType().Equals(typeof(BoolArrayPoint))
                        && value.GetType().Equals(typeof(bool[])))
                    {
                        if (!Wizard.AdvancedSteps[step].Set((bool[])value))
                        {
                            success = false;
                            Debug.WriteLine(p.Parameter);
                        }
                    }
                    else
                    {
                        // A value type that does not fit the point type is only logged, and the
                        // success result is left as it was.
                        Debug.WriteLine(value + " :  " + p.Parameter);
                    }
                }
                // Advances in step with the loop, so the skip at 8 applies only once.
                packetIndex++;
            }
            return success;
        }
        
        /// <summary>
        /// Builds nine frames, one per AdvancedSteps entry. formats must hold at least nine
        /// entries, indexed the same way as the steps. A row stays null when its format is 64 or
        /// more.
        /// </summary>
        public override byte[][] ConnectionWrite(byte[] ui, int[] formats)
        {

            byte[] data = new byte[3]; // data layer
            int NumberOfDataPackets = 9; //number of packets appended during the pointWrites
            Queue <int> ClientData = new Queue<int>();
            byte[][] ParameterFrame = new byte[NumberOfDataPackets][];

            for (int i = 0; i < NumberOfDataPackets; i++)
            {
                // Frame layout: byte 0 is the plugin Index, byte 1 is the parameter number, and
                // bytes 2 to 4 hold the encoded value.
                ParameterFrame[i] = new byte[5];
                ParameterFrame[i][0] = (byte)Index;
                ParameterFrame[i][1] = (byte)(i + 3);
                // Rows 0 to 7 give parameters 3 to 10. Row 8 would give 11 but is sent as 15,
                // matching the AutoModes point "CO 15".
                if (i + 3 == 11)
                {
                    ParameterFrame[i][1] = 15;
                }
                Debug.WriteLine(ParameterFrame[i][1]);
                // Formats of 64 or more are not encoded here. The row index goes into ClientData
                // and the frame row becomes null.
                if ( (formats[i]) >= 64)
                {
                    ClientData.Enqueue(i);
                    data = null;
                }
                else
                {
                    data = findType(i, formats, ui);
                }
                
                if (data != null)
                {
                    // Copies from byte 2 onward, so findType may return at most three bytes for a
                    // five-byte frame.
                    for (int j = 0; j < data.Length; j++)
                    {
                        ParameterFrame[i][j + 2] = data[j];
                    }
                }
                else
                {
                    // Callers receive null rows in the result and must handle them.
                    ParameterFrame[i] = null;
                }
            }
            return ParameterFrame;
        }

        /// <summary>
        /// Finds if the nibble on the righthand is the nibble in the even index position
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        private bool isRightNibble(int format)
        {
           
            // The ranges are: 0xA0 and above gives true, 0x90 to 0x9F gives false, 0x80 to 0x8F
            // gives true, 0x45 to 0x7F gives false, and below 0x45 gives true. For example, 0x95
            // gives false and 0x50 gives false.
            if(format>= 0xa0)
            {
                return true;
            }
            else if(format >= 0x90)
            {
                return false;
            }
            else if(format >= 0x80)
            {
                return true;
            }
            else if(format >= 0x45)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Determines which method will parse the data layer
        /// </summary>
        /// <param name="index"></param>
        /// <param name="formats"></param>
        /// <param name="ui"></param>
        /// <returns></returns>
        private byte[] findType(int index, int[] formats, byte[] ui)
        {
            // Reads the step's point by its runtime type. It passes the primitive value to
            // parameterWrite: value for IntPoint and FloatPoint, enumIndex for EnumPoint, and isOn
            // for the boolean points. The step's format and ui are passed with it.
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
            else
            {
                // Any other point type stops the whole frame build with an exception.
                throw new Exception("Cl Advanced " + index + " type couldnt be found: " + Wizard.AdvancedSteps[index].Get().GetType());
            }
           
        }

        #region Wizard

        /// <summary>
        /// Holds two step lists over the same BACnet object. wizardSteps has ten entries and
        /// includes the combined device object ID. AdvancedSteps has nine entries, one per device
        /// parameter, in frame order.
        /// </summary>
        public class BACnetWizard : Wizard
        {
            BACnet referencedBACnet_;
            object placeholder = new Object();
            /// <summary>
            /// This combined ID stands in the setup wizard for the four ID steps. It is held only
            /// here and GetXDocument does not save it; its value is built from ID1 to ID4 when read.
            /// </summary>
            IntPoint deviceObjectID; //CO6-CO9

            /// <summary>
            /// Rebuilds the combined value on every read as a base-100 number from the four IDs.
            /// For example, IDs 45, 23, 1 and 0 give 45 + 2300 + 10000 + 0 = 12345.
            /// </summary>
            private IntPoint getDeviceObjectID()
            {
                deviceObjectID.value = referencedBACnet_.id1.value + referencedBACnet_.id2.value * 100
                    + referencedBACnet_.id3.value * 10000 + referencedBACnet_.id4.value * 1000000;
                return (IntPoint)deviceObjectID.Clone();
            }
            internal void defaultDeviceObjectID()
            {
                // Must be called before getDeviceObjectID or setDeviceObjectID, since both use
                // this point. The BACnet constructors and DefaultAllPoints call it.
                deviceObjectID = new IntPoint(10000, 10000, 0, 4194304, 116, "CO 06-09", 4057, 4058);
            }
            /// <summary>
            /// Checks the combined range first, stores the value, and then writes the four base-100
            /// digits back into ID1 to ID4.
            /// </summary>
            private bool setDeviceObjectID(Int32 value)
            {
                if (value >= deviceObjectID.valueFloor && value <= deviceObjectID.valueCeiling)
                {
                    deviceObjectID.value = value;

                    //split value into four pieces, set ID1-4

                    int id1 = value % 100;
                    // For example, 4194303 splits into id1 = 3, then rest 41943, id2 = 43, then
                    // rest 419, id3 = 19, and finally id4 = 4. Check: 4*1000000 + 19*10000 +
                    // 43*100 + 3 = 4194303.
                    int rest = (value - id1) / 100;
                    int id2 = rest % 100;
                    rest = (rest - id2) / 100;
                    int id3 = rest % 100;
                    rest = (rest - id3) / 100;
                    int id4 = rest;


                    // The && chain stops at the first setter that fails. IDs already set stay
                    // changed, and the later ones keep their old values.
                    if (referencedBACnet_.setId1(id1)
                        && referencedBACnet_.setId2(id2)
                        && referencedBACnet_.setId3(id3)
                        && referencedBACnet_.setId4(id4))
                    {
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
            /// Starts at step 0 with an empty history. The lambdas read and write through
            /// referencedBACnet_, so the steps always see the plugin's current points.
            /// </summary>
            public BACnetWizard(BACnet linkedBACnet)
                : base()
            {
                referencedBACnet_ = linkedBACnet;
                stepHistory = new List<int>();
                CurrentStep = 0;
                // Index map: 0 communication address, 1 baud rate, 2 highest master, 3 combined
                // ID, 4 to 7 ID1 to ID4, 8 send boot message, 9 auto modes. Set's switch cases
                // depend on this order.
                wizardSteps = new Wizard.Step[]
            {
               new Wizard.Step{ Get = () => referencedBACnet_.getCommunicationAddress(),
                   Set = (object placeholder) => referencedBACnet_.setCommunicationAddress((int)placeholder)},
               new Wizard.Step{ Get = () => referencedBACnet_.getBaudRate(),
                   Set = (object placeholder) => referencedBACnet_.setBaudRate((int)placeholder)},
               new Wizard.Step{ Get = () => referencedBACnet_.getHighestMaster(),
                   Set = (object placeholder) => referencedBACnet_.setHighestMaster((int)placeholder)},
               new Wizard.Step{ Get = () =>getDeviceObjectID(),
                   Set = (object placeholder) => setDeviceObjectID((int)placeholder)},

                 new Wizard.Step{ Get = () => referencedBACnet_.getId1(),
                       Set = (object placeholder) => referencedBACnet_.setId1((int)placeholder)},
                    new Wizard.Step{ Get = () => referencedBACnet_.getId2(),
                        Set = (object placeholder) => referencedBACnet_.setId2((int)placeholder)},
                    new Wizard.Step{ Get = () => referencedBACnet_.getId3(),
                        Set = (object placeholder) => referencedBACnet_.setId3((int)placeholder)},
                    new Wizard.Step{ Get = () => referencedBACnet_.getId4(),
                        Set = (object placeholder) => referencedBACnet_.setId4((int)placeholder)},

               new Wizard.Step{ Get = () => referencedBACnet_.getSendBootMessage(),
                   Set = (object placeholder) => referencedBACnet_.setSendBootMessage((bool)placeholder)},
               new Wizard.Step{ Get = () => referencedBACnet_.getAutoModes(),
                   Set = (object placeholder) => referencedBACnet_.setAutoModes((int)placeholder)},
            };
                // Indices 0 to 7 match parameters 3 to 10 and index 8 matches 15. ConnectionRead
                // and findType index this list by frame position, so its order must follow
                // ConnectionWrite's parameter numbering.
                AdvancedSteps = new Wizard.Step[]
            {
               new Wizard.Step{ Get = () => referencedBACnet_.getCommunicationAddress(),
                   Set = (object placeholder) => referencedBACnet_.setCommunicationAddress((int)placeholder)},
               new Wizard.Step{ Get = () => referencedBACnet_.getBaudRate(),
                   Set = (object placeholder) => referencedBACnet_.setBaudRate((int)placeholder)},
               new Wizard.Step{ Get = () => referencedBACnet_.getHighestMaster(),
                   Set = (object placeholder) => referencedBACnet_.setHighestMaster((int)placeholder)},

               new Wizard.Step{ Get = () => referencedBACnet_.getId1(),
                   Set = (object placeholder) => referencedBACnet_.setId1((int)placeholder)},
                new Wizard.Step{ Get = () => referencedBACnet_.getId2(),
                    Set = (object placeholder) => referencedBACnet_.setId2((int)placeholder)},
                new Wizard.Step{ Get = () => referencedBACnet_.getId3(),
                    Set = (object placeholder) => referencedBACnet_.setId3((int)placeholder)},
                new Wizard.Step{ Get = () => referencedBACnet_.getId4(),
                    Set = (object placeholder) => referencedBACnet_.setId4((int)placeholder)},
                
               new Wizard.Step{ Get = () => referencedBACnet_.getSendBootMessage(),
                   Set = (object placeholder) => referencedBACnet_.setSendBootMessage((bool)placeholder)},
               new Wizard.Step{ Get = () => referencedBACnet_.getAutoModes(),
                   Set = (object placeholder) => referencedBACnet_.setAutoModes((int)placeholder)},
            };
            }
            /// <summary>
            /// Dispatches on CurrentStep and passes the value to processInt or processBool only
            /// when its runtime type fits the step. A null value, a wrong type or an unknown step
            /// returns false.
            /// </summary>
            public override bool Set(Object value)
            {
                if (value == null)
                {
                    return false;
                }
                else
                {
                    switch (CurrentStep)
                    {
                        case 0: //CommunicationAddress
                            // The check is on the exact runtime type. A boxed long or short is
                            // rejected even when its value would fit.
                            if (value.GetType().Equals(typeof(int)))
                            {
                                return processInt(Convert.ToInt32(value));
                            }
                            else return false;
                        case 1: //BaudRate
                            if (value.GetType().Equals(typeof(int)))
                            {
                                return processInt(Convert.ToInt32(value));
                            }
                            else return false;
                        case 2: //HighestMaster
                            if (value.GetType().Equals(typeof(int)))
                            {
                                return processInt(Convert.ToInt32(value));
                            }
                            else return false;
                        case 3: //ID1 -ID4segmented
                            if (value.GetType().Equals(typeof(int)))
                            {
                                result = processInt(Convert.ToInt32(value));
                                if (result == true)
                                {
                                    // After the combined ID is accepted, the wizard moves to step
                                    // 8, SendBootMessage, so the four single-ID steps 4 to 7 are
                                    // passed over.
                                    CurrentStep = 8;
                                }
                                return result;
                            }
                            else return false;
                        case 4: //ID1
                            if (value.GetType().Equals(typeof(int)))
                            {
                                return processInt(Convert.ToInt32(value));
                            }
                            else return false;
                        case 5: //ID2
                            if (value.GetType().Equals(typeof(int)))
                            {
                                return processInt(Convert.ToInt32(value));
                            }
                            else return false;
                        case 6: //ID3
                            if (value.GetType().Equals(typeof(int)))
                            {
                                return processInt(Convert.ToInt32(value));
                            }
                            else return false;
                        case 7: //ID4seg
                            if (value.GetType().Equals(typeof(int)))
                            {
                                return processInt(Convert.ToInt32(value));
                            }
                            else return false;
                        case 8: //SendBootMessage
                            // This step alone takes a Boolean. Step 9 goes back to int.
                            if (value.GetType().Equals(typeof(Boolean)))
                            {
                                return processBool(Convert.ToBoolean(value));
                            }
                            else return false;
                        case 9: //AutoModes
                            if (value.GetType().Equals(typeof(int)))
                            {
                                return processInt(Convert.ToInt32(value));
                            }
                            else return false;
                    }
                    // Reached when CurrentStep is outside 0 to 9.
                    return false;
                }
            }

        }
        #endregion
    }
}
