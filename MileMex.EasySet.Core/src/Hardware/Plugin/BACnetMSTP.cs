using System;
using System.Collections.Generic;
#if NET45
using System.Linq;
#endif
using MileMex.EasySet.Core.Data;
using System.Xml.Linq;

namespace MileMex.EasySet.Core.Hardware.Plugin
{
    public class BACnetMSTP : Plugin, IEquatable<BACnetMSTP>
    {
        PluginManager pluginManager;
        IntPoint communicationAddress;
        EnumPoint baudRate;
        IntPoint highestMaster;
        IntPoint id1, id2, id3, id4;
        BoolPoint sendBootMessage;
        EnumPoint autoModes;

        #region Constructors

        /// <summary>
        /// Creates a BACnet with default values.
        /// </summary>
        public BACnetMSTP()
        {
            type = Plugins.BACnetMSTP;
            Name = null;
            Notes = null;
            Index = 1;
            ParameterHeader = "CO ";
            Wizard = new BACnetWizard(this);
            DefaultAllPoints();
        }

        /// <summary>
        /// Loads a BACnet from an XDocument.
        /// </summary>
        /// <param name="doc">XDocument of the BACnet.</param>
        public BACnetMSTP(XDocument doc)
        {
            type = Plugins.BACnetMSTP;
            loadXML(doc);
            Wizard = new BACnetWizard(this);
        }

        #endregion

        #region XML Manipulation

        public void loadXML(XDocument doc)
        {
            if (doc == null)
            {
                throw new NullReferenceException("XDocument cannot be null.");
            }
            object obj;
            XElement element = doc.Root;
            if (element.Name.ToString() != "BACnet" && element.Name.ToString() != "BACnetMSTP")
            {
                throw new Exception("Element type must be 'BACnet' or 'BACnetMSTP'");
            }
            LoadXML(doc);
            Util.ReadObjectSingleOrArray(element, "communicationAddress", typeof(IntPoint), out obj);
            communicationAddress = (IntPoint)obj;
            Util.ReadObjectSingleOrArray(element, "baudRate", typeof(EnumPoint), out obj);
            baudRate = (EnumPoint)obj;
            Util.ReadObjectSingleOrArray(element, "highestMaster", typeof(IntPoint), out obj);
            highestMaster = (IntPoint)obj;
            Util.ReadObjectSingleOrArray(element, "id1", typeof(IntPoint), out obj);
            id1 = (IntPoint)obj;
            Util.ReadObjectSingleOrArray(element, "id2", typeof(IntPoint), out obj);
            id2 = (IntPoint)obj;
            Util.ReadObjectSingleOrArray(element, "id3", typeof(IntPoint), out obj);
            id3 = (IntPoint)obj;
            Util.ReadObjectSingleOrArray(element, "id4", typeof(IntPoint), out obj);
            id4 = (IntPoint)obj;
            Util.ReadObjectSingleOrArray(element, "sendBootMessage", typeof(BoolPoint), out obj);
            sendBootMessage = (BoolPoint)obj;
            Util.ReadObjectSingleOrArray(element, "autoModes", typeof(EnumPoint), out obj);
            autoModes = (EnumPoint)obj;

            ExtraElements = null;
            ExtraElements = Util.GetExtraXElements(doc.Root, GetXDocument().Root);
        }

        public XDocument GetXDocument()
        {
            XDocument doc = new XDocument();
            XElement informationElement = new XElement(typeof(BACnetMSTP).Name);
            SaveXML(informationElement);
            Util.WriteObjectSingleOrArray(informationElement, communicationAddress, "communicationAddress");
            Util.WriteObjectSingleOrArray(informationElement, baudRate, "baudRate");
            Util.WriteObjectSingleOrArray(informationElement, highestMaster, "highestMaster");
            Util.WriteObjectSingleOrArray(informationElement, id1, "id1");
            Util.WriteObjectSingleOrArray(informationElement, id2, "id2");
            Util.WriteObjectSingleOrArray(informationElement, id3, "id3");
            Util.WriteObjectSingleOrArray(informationElement, id4, "id4");
            Util.WriteObjectSingleOrArray(informationElement, sendBootMessage, "sendBootMessage");
            Util.WriteObjectSingleOrArray(informationElement, autoModes, "autoModes");
            informationElement.Add(ExtraElements);
            doc.Add(informationElement);
            return doc;
        }
        #endregion

        #region Overload

        public override bool Equals(object obj)
        {
            return Equals(obj as BACnetMSTP);
        }

        public bool Equals(BACnetMSTP obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (!base.Equals(obj))
            {
                return false;
            }
            if (!communicationAddress.Equals(obj.communicationAddress))
            {
                return false;
            }
            if (!baudRate.Equals(obj.baudRate))
            {
                return false;
            }
            if (!highestMaster.Equals(obj.highestMaster))
            {
                return false;
            }
            if (!id1.Equals(obj.id1))
            {
                return false;
            }
            if (!id2.Equals(obj.id2))
            {
                return false;
            }
            if (!id3.Equals(obj.id3))
            {
                return false;
            }
            if (!id4.Equals(obj.id4))
            {
                return false;
            }
            if (!sendBootMessage.Equals(obj.sendBootMessage))
            {
                return false;
            }
            if (!autoModes.Equals(obj.autoModes))
            {
                return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            if (communicationAddress != null)
            {
                return communicationAddress.value ^ communicationAddress.LangIndex;
            }
            else
            {
                return base.GetHashCode();
            }
        }
        #endregion

        #region Set Point Parameters

        #region General

        /// <summary>
        /// Sets the manager for the current installed Plugin.
        /// </summary>
        /// <param name="manager">Plugin manager to use.</param>
        internal override void setManager(Manager manager)
        {
            pluginManager = (PluginManager)manager;
        }

        /// <summary>
        /// Restores BACnet to factory default.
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
            ((BACnetWizard)Wizard).defaultDeviceObjectID();
        }
        /// <summary>
        /// Updates all Points of Plugin to their current Availibility.
        /// </summary>
        internal override void UpdateOptionAvailability() { return; }

        #endregion

        #region Communication Address

        /// <summary>
        /// Gets a copy of communication address.
        /// </summary>
        /// <returns>Current value of communication address.</returns>
        public IntPoint getCommunicationAddress()
        {
            return (IntPoint)communicationAddress.Clone();
        }

        /// <summary>
        /// Resets communication address to factory default.
        /// </summary>
        internal void defaultCommunicationAddress()
        {
            communicationAddress = new IntPoint(1, 1, 1, 127, 116, ParameterHeader + "03", 4010, 4011);
        }

        /// <summary>
        /// Sets communication address if it is within tolerance.
        /// </summary>
        /// <param name="value">Value to set.</param>
        /// <returns>If the value is within tolerance.</returns>
        public Boolean setCommunicationAddress(int value)
        {
            if (value <= communicationAddress.valueCeiling &&
                value >= communicationAddress.valueFloor)
            {
                communicationAddress.value = value;
                return true;
            }
            return false;
        }
        #endregion

        #region Baud Rate

        /// <summary>
        /// Gets a copy of Baud Rate.
        /// </summary>
        /// <returns>Current value of Baud Rate.</returns>
        public EnumPoint getBaudRate()
        {
            return (EnumPoint)baudRate.Clone();
        }

        /// <summary>
        /// Restores the Baud Rate to factory default.
        /// </summary>
        internal void defaultBaudRate()
        {
            Option[] options = new Option[]
            {
                new Option()
                {
                    value = 0,
                    langIndex = 4016
                },new Option()
                {
                    value = 1,
                    langIndex = 4017
                },new Option()
                {
                    value = 2,
                    langIndex = 4018
                },new Option()
                {
                    value = 3,
                    langIndex = 4019
                },new Option()
                {
                    value = 4,
                    langIndex = 4020
                },new Option()
                {
                    value = 5,
                    langIndex = 4021
                },new Option()
                {
                    value = 6,
                    langIndex = 4022
                }
            };
            List<int> validOptions = new List<int>();
            validOptions.Add(0);
            validOptions.Add(1);
            validOptions.Add(2);
            validOptions.Add(3);
            validOptions.Add(4);
            validOptions.Add(5);
            validOptions.Add(6);
            baudRate = new EnumPoint(3, 3, options, validOptions, ParameterHeader + "04", 4014, 4015);
        }

        /// <summary>
        /// Sets the Baud Rate if it is within tolerance.
        /// </summary>
        /// <param name="value">Value to set.</param>
        /// <returns>If the value is within tolerance.</returns>
        public Boolean setBaudRate(int value)
        {
            if (baudRate.validOptions.Contains(value))
            {
                baudRate.enumIndex = value;
                return true;
            }
            return false;
        }

        #endregion

        #region Highest Master

        /// <summary>
        /// Gets a copy of Highest Master.
        /// </summary>
        /// <returns>Current value of Highest Master.</returns>
        public IntPoint getHighestMaster()
        {
            return (IntPoint)highestMaster.Clone();
        }

        /// <summary>
        /// Restores the Highest Master to factory default.
        /// </summary>
        internal void defaultHighestMaster()
        {
            highestMaster = new IntPoint(127, 127, 1, 127, 116, ParameterHeader + "05", 4025, 4026);
        }

        /// <summary>
        /// Sets the Highest Master if it is within tolerance.
        /// </summary>
        /// <param name="value">Value to set.</param>
        /// <returns>If the value is within tolerance.</returns>
        public Boolean setHighestMaster(int value)
        {
            if (value <= highestMaster.valueCeiling &&
                value >= highestMaster.valueFloor)
            {
                highestMaster.value = value;
                return true;
            }
            return false;
        }

        #endregion

        #region Id1

        /// <summary>
        /// Gets a copy of Id1.
        /// </summary>
        /// <returns>Current value of Id1.</returns>
        public IntPoint getId1()
        {
            return (IntPoint)id1.Clone();
        }

        /// <summary>
        /// Resets Id1 to factory default.
        /// </summary>
        internal void defaultId1()
        {
            id1 = new IntPoint(0, 0, 0, 99, 116, ParameterHeader + "06", 4029, 4030);
        }

        /// <summary>
        /// Sets Id1 if it is within tolerance.
        /// </summary>
        /// <param name="value">Value to set.</param>
        /// <returns>If the value is within tolerance.</returns>
        public Boolean setId1(int value)
        {
            if (value <= id1.valueCeiling &&
                value >= id1.valueFloor)
            {
                id1.value = value;
                return true;
            }
            return false;
        }
        #endregion

        #region Id2

        /// <summary>
        /// Gets a copy of Id2.
        /// </summary>
        /// <returns>Current value of Id2.</returns>
        public IntPoint getId2()
        {
            return (IntPoint)id2.Clone();
        }

        /// <summary>
        /// Resets Id2 to factory default.
        /// </summary>
        internal void defaultId2()
        {
            id2 = new IntPoint(0, 0, 0, 99, 116, ParameterHeader + "07", 4033, 4034);
        }

        /// <summary>
        /// Sets Id2 if it is within tolerance.
        /// </summary>
        /// <param name="value">Value to set.</param>
        /// <returns>If the value is within tolerance.</returns>
        public Boolean setId2(int value)
        {
            if (value <= id2.valueCeiling &&
                value >= id2.valueFloor)
            {
                id2.value = value;
                return true;
            }
            return false;
        }
        #endregion

        #region Id3

        /// <summary>
        /// Gets a copy of Id3.
        /// </summary>
        /// <returns>Current value of Id3.</returns>
        public IntPoint getId3()
        {
            return (IntPoint)id3.Clone();
        }

        /// <summary>
        /// Resets Id3 to factory default.
        /// </summary>
        internal void defaultId3()
        {
            id3 = new IntPoint(1, 1, 0, 99, 116, ParameterHeader + "08", 4037, 4038);
        }

        /// <summary>
        /// Sets Id3 if it is within tolerance.
        /// </summary>
        /// <param name="value">Value to set.</param>
        /// <returns>If the value is within tolerance.</returns>
        public Boolean setId3(int value)
        {
            if (value <= id3.valueCeiling &&
                value >= id3.valueFloor)
            {
                id3.value = value;
                return true;
            }
            return false;
        }
        #endregion

        #region Id4

        /// <summary>
        /// Gets a copy of Id4.
        /// </summary>
        /// <returns>Current value of Id4.</returns>
        public IntPoint getId4()
        {
            return (IntPoint)id4.Clone();
        }

        /// <summary>
        /// Resets Id4 to factory default.
        /// </summary>
        internal void defaultId4()
        {
            id4 = new IntPoint(0, 0, 0, 4, 116, ParameterHeader + "09", 4041, 4042);
        }

        /// <summary>
        /// Sets Id4 if it is within tolerance.
        /// </summary>
        /// <param name="value">Value to set.</param>
        /// <returns>If the value is within tolerance.</returns>
        public Boolean setId4(int value)
        {
            if (value <= id4.valueCeiling &&
                value >= id4.valueFloor)
            {
                id4.value = value;
                return true;
            }
            return false;
        }
        #endregion

        #region Send Boot Message

        /// <summary>
        /// Gets a copy of Send Boot Message.
        /// </summary>
        /// <returns>Current value of Send Boot Message.</returns>
        public BoolPoint getSendBootMessage()
        {
            return (BoolPoint)sendBootMessage.Clone();
        }

        /// <summary>
        /// Restores the Send Boot Message to factory default.
        /// </summary>
        internal void defaultSendBootMessage()
        {
            sendBootMessage = new BoolPoint(true, true, ParameterHeader + "10", 4045, 4046);
        }

        /// <summary>
        /// Sets the Send Boot Message if it is within tolerance.
        /// </summary>
        /// <param name="value">Value to set.</param>
        /// <returns>If the value is within tolerance.</returns>
        public Boolean setSendBootMessage(Boolean value)
        {
            sendBootMessage.isOn = value;
            return true;
        }
        #endregion

        #region Auto Modes

        /// <summary>
        /// Gets a copy of Auto Mode Functionality.
        /// </summary>
        /// <returns>Current value of Auto Mode Functionality.</returns>
        public EnumPoint getAutoModes()
        {
            return (EnumPoint)autoModes.Clone();
        }

        /// <summary>
        /// Restores the Auto Modes to factory default.
        /// </summary>
        internal void defaultAutoModes()
        {
            Option[] options = new Option[]
            {
                new Option()
                {
                    value = 0,
                    langIndex = 4051
                },new Option()
                {
                    value = 1,
                    langIndex = 4052
                },new Option()
                {
                    value = 2,
                    langIndex = 4053
                },new Option()
                {
                    value = 3,
                    langIndex = 4054
                }
            };
            List<int> validOptions = new List<int>();
            validOptions.Add(0);
            validOptions.Add(1);
            validOptions.Add(2);
            validOptions.Add(3);
            autoModes = new EnumPoint(2, 2, options, validOptions, ParameterHeader + "15", 4049, 4050);
        }

        /// <summary>
        /// Sets the Auto Mode Functionality if it is within tolerance.
        /// </summary>
        /// <param name="value">Value to set.</param>
        /// <returns>If the value is within tolerance.</returns>
        public Boolean setAutoModes(int value)
        {
            if (autoModes.validOptions.Contains(value))
            {
                autoModes.enumIndex = value;
                return true;
            }
            return false;
        }
        #endregion
        #endregion

        #region Connection
        /// <summary>
        /// Parses data from Programmer and sets the appropriate point values.
        /// </summary>
        /// <param name="data">Data to translate.</param>
        /// <returns>Success/Failure.</returns>
        public override bool ConnectionRead(byte[][] data)
        {
            object obj;
            bool suc = true;

            if (data == null) return false;

            int i;
            int j;
            for (i = 0, j = 0; j < data.Length - 4; i++, j++)
            {
                if (i == 8) i = 12;

                obj = parameterRead(data[i], null);
                byte parameterNumber = data[i][2];
                Point p = Wizard.AdvancedSteps[j].Get();
                if (parameterNumber == Convert.ToInt16(p.Parameter.Substring(3)))
                {
                    if (p.GetType().Equals(typeof(EnumPoint)) &&
                        obj.GetType().Equals(typeof(int)))
                    {
                        Boolean setResult = Wizard.AdvancedSteps[j].Set((int)obj);
                        if (!setResult) suc = setResult;
                    }
                    else if (p.GetType().Equals(typeof(IntPoint)) &&
                        obj.GetType().Equals(typeof(int)))
                    {
                        Boolean setResult = Wizard.AdvancedSteps[j].Set((int)obj);
                        if (!setResult) suc = setResult;
                    }
                    else if (p.GetType().Equals(typeof(FloatPoint)) &&
                        (obj.GetType().Equals(typeof(float))
                        || obj.GetType().Equals(typeof(int))))
                    {
                        float value;
                        if (obj.GetType().Equals(typeof(int)))
                        {
                            value = Convert.ToSingle((int)obj);
                        }
                        else
                        {
                            value = (float)obj;
                        }
                        Boolean setResult = Wizard.AdvancedSteps[j].Set(value);
                        if (!setResult) suc = setResult;
                    }
                    else if (p.GetType().Equals(typeof(BoolPoint)) &&
                        obj.GetType().Equals(typeof(int)))
                    {
                        Boolean bool_obj = Convert.ToBoolean((int)obj);
                        Boolean setResult = Wizard.AdvancedSteps[j].Set(bool_obj);
                        if (!setResult) suc = setResult;
                    }
                    else if (p.GetType().Equals(typeof(BoolPoint)) &&
                        obj.GetType().Equals(typeof(bool)))
                    {
                        Boolean setResult = Wizard.AdvancedSteps[j].Set((bool)obj);
                        if (!setResult) suc = setResult;
                    }
                    else if (p.GetType().Equals(typeof(BoolArrayPoint)) &&
                        obj.GetType().Equals(typeof(bool[])))
                    {
                        Boolean setResult = Wizard.AdvancedSteps[j].Set((bool[])obj);
                        if (!setResult) suc = setResult;
                    }
                }
            }
            return suc;
        }

        /// <summary>
        /// Takes data from the User Input and translates it to be usable by the programmer.
        /// </summary>
        /// <param name="ui">User Input.</param>
        /// <param name="formats">Data format collection.</param>
        /// <returns>Suitable for transmitting to the programmer.</returns>
        public override Byte[][] ConnectionWrite(byte[] ui, int[] formats)
        {
            byte[] data = new byte[3] { 0x00, 0x00, 0x00 };                //holds data to be returned
            int length = formats.Length;
            Queue<int> strs = new Queue<int>();                    //things we got from Strings, delay the entries
            Byte[][] ret = new Byte[length][];
            int i = 0;
            for (; i < length && i < Wizard.AdvancedSteps.Length; i++)
            {
                ret[i] = new Byte[5];
                ret[i][0] = (byte)Index;
                ret[i][1] = (byte)(i + 3);
                if (i + 3 == 11)
                    ret[i][1] = 15;
                if (formats[i] >= 0x40)
                {
                    strs.Enqueue(i);
                    data = null;
                }
                else data = findType(i, formats, ui);

                if (data != null)
                {
                    for (int j = 0; j < data.Length; j++)
                    {
                        ret[i][j + 2] = data[j];
                    }
                }
                else
                {
                    ret[i] = null;
                }
            }
            return ret;
        }

        /// <summary>
        /// Determines whether or not an int or float should be evaluated as a left or right sided nibble.
        /// </summary>
        /// <param name="format">The format used.</param>
        /// <returns>If the nibble should favor the right side.</returns>
        bool isRightNibble(int format)
        {
            if (format >= 0xA0) return true;
            else if (format >= 0x90) return false;
            else if (format >= 0x80) return true;
            else if (format >= 0x45) return false;
            else return true;
        }
        #endregion

        #region Wizard

        public class BACnetWizard : Wizard
        {
            BACnetMSTP referencedBACnet_;
            private readonly object placeholder;

            #region Device Object ID

            IntPoint deviceObjectID;

            /// <summary>
            /// Gets a copy of Device Object ID.
            /// </summary>
            /// <returns>Current value of Device Object ID.</returns>
            IntPoint getDeviceObjectID()
            {
                deviceObjectID.value = referencedBACnet_.id1.value + referencedBACnet_.id2.value * 100
                    + referencedBACnet_.id3.value * 10000 + referencedBACnet_.id4.value * 1000000;
                return (IntPoint)deviceObjectID.Clone();
            }

            /// <summary>
            /// Resets the Device Object ID to factory default.
            /// </summary>
            internal void defaultDeviceObjectID()
            {
                deviceObjectID = new IntPoint(10000, 10000, 0, 4194304, 116, "CO 06-09", 4057, 4058);
            }

            /// <summary>
            /// Sets the Device Object ID if it is within limits.
            /// </summary>
            /// <param name="value">Value to set.</param>
            /// <returns>If the set was successful.</returns>
            bool setDeviceObjectID(int value)
            {
                if (value >= deviceObjectID.valueFloor &&
                    value <= deviceObjectID.valueCeiling)
                {
                    deviceObjectID.value = value;
                    int id1 = value % 100;
                    value = (value - id1) / 100;
                    int id2 = value % 100;
                    value = (value - id2) / 100;
                    int id3 = value % 100;
                    value = (value - id3) / 100;

                    if (referencedBACnet_.setId1(id1) &&
                        referencedBACnet_.setId2(id2) &&
                        referencedBACnet_.setId3(id3) &&
                        referencedBACnet_.setId4(value))
                        return true;
                    return false;
                }
                else
                    return false;
            }
            #endregion

            public BACnetWizard(BACnetMSTP linkedBACnet)
            {
                placeholder = new object();
                defaultDeviceObjectID();
                referencedBACnet_ = linkedBACnet;
                stepHistory = new List<int>();
                CurrentStep = 0;
                wizardSteps = new Step[10]{
                     new Step{
					Get=()=>{return referencedBACnet_.getCommunicationAddress();},
					Set=(object placeholder)=>{return referencedBACnet_.setCommunicationAddress((int)placeholder);}
				},new Step{
					Get=()=>{return referencedBACnet_.getBaudRate();},
					Set=(object placeholder)=>{return referencedBACnet_.setBaudRate((int)placeholder);}
				},new Step{
					Get=()=>{return referencedBACnet_.getHighestMaster();},
					Set=(object placeholder)=>{return referencedBACnet_.setHighestMaster((int)placeholder);}
				},new Step{
					Get=()=>{return getDeviceObjectID();},
					Set=(object placeholder)=>{return setDeviceObjectID((int)placeholder);}
				},new Step{
					Get=()=>{return referencedBACnet_.getId1();},
					Set=(object placeholder)=>{return referencedBACnet_.setId1((int)placeholder);}
				},new Step{
					Get=()=>{return referencedBACnet_.getId2();},
					Set=(object placeholder)=>{return referencedBACnet_.setId2((int)placeholder);}
				},new Step{
					Get=()=>{return referencedBACnet_.getId3();},
					Set=(object placeholder)=>{return referencedBACnet_.setId3((int)placeholder);}
				},new Step{
					Get=()=>{return referencedBACnet_.getId4();},
					Set=(object placeholder)=>{return referencedBACnet_.setId4((int)placeholder);}
				},new Step{
					Get=()=>{return referencedBACnet_.getSendBootMessage();},
					Set=(object placeholder)=>{return referencedBACnet_.setSendBootMessage((bool)placeholder);}
				},new Step{
					Get=()=>{return referencedBACnet_.getAutoModes();},
					Set=(object placeholder)=>{return referencedBACnet_.setAutoModes((int)placeholder);}
				}
                };
                AdvancedSteps = new Step[]{
                    new Step{
					Get=()=>{return referencedBACnet_.getCommunicationAddress();},
					Set=(object placeholder)=>{return referencedBACnet_.setCommunicationAddress((int)placeholder);}
				},new Step{
					Get=()=>{return referencedBACnet_.getBaudRate();},
					Set=(object placeholder)=>{return referencedBACnet_.setBaudRate((int)placeholder);}
				},new Step{
					Get=()=>{return referencedBACnet_.getHighestMaster();},
					Set=(object placeholder)=>{return referencedBACnet_.setHighestMaster((int)placeholder);}
				},new Step{
					Get=()=>{return referencedBACnet_.getId1();},
					Set=(object placeholder)=>{return referencedBACnet_.setId1((int)placeholder);}
				},new Step{
					Get=()=>{return referencedBACnet_.getId2();},
					Set=(object placeholder)=>{return referencedBACnet_.setId2((int)placeholder);}
				},new Step{
					Get=()=>{return referencedBACnet_.getId3();},
					Set=(object placeholder)=>{return referencedBACnet_.setId3((int)placeholder);}
				},new Step{
					Get=()=>{return referencedBACnet_.getId4();},
					Set=(object placeholder)=>{return referencedBACnet_.setId4((int)placeholder);}
				},new Step{
					Get=()=>{return referencedBACnet_.getSendBootMessage();},
					Set=(object placeholder)=>{return referencedBACnet_.setSendBootMessage((bool)placeholder);}
				},new Step{
					Get=()=>{return referencedBACnet_.getAutoModes();},
					Set=(object placeholder)=>{return referencedBACnet_.setAutoModes((int)placeholder);}
				}
                };
            }

            public override bool Set(object value)
            {
                if (value == null) return false;
                switch (CurrentStep)
                {
                    case 0:
                        return value.GetType().Equals(typeof(int))
                            && processInt(Convert.ToInt32(value));
                    case 1:
                        return value.GetType().Equals(typeof(int))
                            && processInt(Convert.ToInt32(value));
                    case 2:
                        return value.GetType().Equals(typeof(int))
                            && processInt(Convert.ToInt32(value));
                    case 3:
                        if (value.GetType().Equals(typeof(int)))
                        {
                            result = processInt(Convert.ToInt32(value));
                            if (result)
                                CurrentStep = 8;
                            return result;
                        }
                        return false;
                    case 4:
                        return value.GetType().Equals(typeof(int))
                            && processInt(Convert.ToInt32(value));
                    case 5:
                        return value.GetType().Equals(typeof(int))
                            && processInt(Convert.ToInt32(value));
                    case 6:
                        return value.GetType().Equals(typeof(int))
                            && processInt(Convert.ToInt32(value));
                    case 7:
                        return value.GetType().Equals(typeof(int))
                            && processInt(Convert.ToInt32(value));
                    case 8:
                        return value.GetType().Equals(typeof(bool))
                            && processBool(Convert.ToBoolean(value));
                    case 9:
                        return value.GetType().Equals(typeof(int))
                            && processInt(Convert.ToInt32(value));
                    default:
                        return false;
                }
            }
        }
        #endregion
    }
}
