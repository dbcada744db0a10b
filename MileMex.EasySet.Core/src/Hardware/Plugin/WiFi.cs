using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using MileMex.EasySet.Core.Data;
using System.Diagnostics;

namespace MileMex.EasySet.Core.Hardware.Plugin
{
    /// <summary>
    /// Object used to hold the parameters for BACnet and MSTP plugin
    /// </summary>
    public class WiFi : Plugin, IEquatable<WiFi>
    {
        /// <summary>
        /// Global to hold this boards PluginManager
        /// </summary>
        private PluginManager pluginManager = null;

        /// <summary>
        /// Field for storing this WiFi Plugin's Communication Address
        /// </summary>
        private IntPoint communicationAddress = null;

        /// <summary>
        /// Field for storing this WiFi Plugin's Baud Rate
        /// </summary>
        private EnumPoint baudRate = null;

        /// <summary>
        /// Field for storing this WiFi Plugin's Highest Master
        /// </summary>
        private IntPoint highestMaster = null;

        /// <summary>
        /// Field for storing this WiFi Plugin's id for B3-B0
        /// </summary>
        private IntPoint id1 = null;

        /// <summary>
        /// Field for storing this WiFi Plugin's id for B7-B4
        /// </summary>
        private IntPoint id2 = null;

        /// <summary>
        /// Field for storing this WiFi Plugin's id for B11-B8
        /// </summary>
        private IntPoint id3 = null;

        /// <summary>
        /// Field for storing this WiFi Plugin's id for B15-B12
        /// </summary>
        private IntPoint id4 = null;

        /// <summary>
        /// Field for storing this WiFi Plugin's SendBootMessage
        /// </summary>
        private BoolPoint sendBootMessage = null;

        /// <summary>
        /// Field for storing this WiFi Plugin's Auto Modes
        /// </summary>
        private EnumPoint autoModes = null;

        /// <summary>
        /// Field for storing this WiFi Plugin's wizard
        /// </summary>
        private WiFiWizard wizInternal = null;

        public WiFi()
        {
            type = Plugins.BACnetMSTP;
            Name = null;
            Notes = null;
            Index = 1;

            // Must be set before DefaultAllPoints, because every default builds its parameter name
            // from this header. ConnectionRead reads the number from character 3 on, so the header
            // must stay three characters long.
            ParameterHeader = "CO ";

            // The wizard must exist and wizInternal must be set before DefaultAllPoints, which
            // ends by defaulting the Device Object ID held in the wizard.
            this.Wizard = new WiFiWizard(this);
            wizInternal = (WiFiWizard)this.Wizard;
            DefaultAllPoints();
        }

        public WiFi(XDocument doc)
        {
            type = Plugins.BACnetMSTP;
            loadXML(doc);

            this.Wizard = new WiFiWizard(this);
            wizInternal = (WiFiWizard)this.Wizard;
            wizInternal.defaultDeviceObjectID();
        }


        public void loadXML(XDocument doc)
        {
            // A null document raises NullReferenceException rather than ArgumentNullException. A
            // document with no root also throws, at root.Name.
            if (doc == null) 
                throw new NullReferenceException("XDocument cannot be null.");

            object tempObject;
            XElement root = doc.Root;
            // GetXDocument names its root after the BACnet type. Saved documents load back only
            // while that type name stays "BACnet".
            if(root.Name.ToString() != "BACnet")
                throw new Exception("Element type must be 'BACnet'");

            // Do the basic load function
            this.LoadXML(doc);

            // WiFi parameters
            Util.ReadObjectSingleOrArray(root, "communicationAddress", typeof(IntPoint), out tempObject);
            this.communicationAddress = (IntPoint)tempObject;

            Util.ReadObjectSingleOrArray(root, "baudRate", typeof(EnumPoint), out tempObject);
            this.baudRate = (EnumPoint)tempObject;

            Util.ReadObjectSingleOrArray(root, "highestMaster", typeof(IntPoint), out tempObject);
            this.highestMaster = (IntPoint)tempObject;

            Util.ReadObjectSingleOrArray(root, "id1", typeof(IntPoint), out tempObject);
            this.id1 = (IntPoint)tempObject;

            Util.ReadObjectSingleOrArray(root, "id2", typeof(IntPoint), out tempObject);
            this.id2 = (IntPoint)tempObject;

            Util.ReadObjectSingleOrArray(root, "id3", typeof(IntPoint), out tempObject);
            this.id3 = (IntPoint)tempObject;

            Util.ReadObjectSingleOrArray(root, "id4", typeof(IntPoint), out tempObject);
            this.id4 = (IntPoint)tempObject;

            Util.ReadObjectSingleOrArray(root, "sendBootMessage", typeof(BoolPoint), out tempObject);
            this.sendBootMessage = (BoolPoint)tempObject;

            Util.ReadObjectSingleOrArray(root, "autoModes", typeof(EnumPoint), out tempObject);
            this.autoModes = (EnumPoint)tempObject;


            // Look for extra elements.  These belong at the end of the XDocument child elements
            this.ExtraElements = null;
            // ExtraElements is cleared first because GetXDocument appends it, and adding null does
            // nothing. The comparison is then made against only the elements this class writes.
            this.ExtraElements = Util.GetExtraXElements(doc.Root, this.GetXDocument().Root);
        }



        /// <summary>
        /// Base fields come first through SaveXML, then the nine points in fixed order, then
        /// ExtraElements last. A null ExtraElements adds nothing.
        /// </summary>
        public XDocument GetXDocument()
        {
            XDocument doc = new XDocument();
            XElement list = new XElement(typeof(BACnet).Name);
            this.SaveXML(list);

            Util.WriteObjectSingleOrArray(list, communicationAddress, "communicationAddress");
            Util.WriteObjectSingleOrArray(list, baudRate, "baudRate");
            Util.WriteObjectSingleOrArray(list, highestMaster, "highestMaster");
            Util.WriteObjectSingleOrArray(list, id1, "id1");
            Util.WriteObjectSingleOrArray(list, id2, "id2");
            Util.WriteObjectSingleOrArray(list, id3, "id3");
            Util.WriteObjectSingleOrArray(list, id4, "id4");
            Util.WriteObjectSingleOrArray(list, sendBootMessage, "sendBootMessage");
            Util.WriteObjectSingleOrArray(list, autoModes, "autoModes");

            list.Add(this.ExtraElements);
            doc.Add(list);

            return doc;
        }

        #region IEquatable

        public override bool Equals(object obj)
        {
            return this.Equals(obj as WiFi);
        }

        public bool Equals(WiFi obj)
        {
            if (obj == null) return false;
            // Every point field of this instance is dereferenced below, so all nine must be
            // non-null before comparing.
            if (!base.Equals(obj)) return false;

            if (!communicationAddress.Equals(obj.communicationAddress))
                return false;

            if (!baudRate.Equals(obj.baudRate))
                return false;

            if (!highestMaster.Equals(obj.highestMaster))
                return false;

            if (!id1.Equals(obj.id1))
                return false;

            if (!id2.Equals(obj.id2))
                return false;

            if (!id3.Equals(obj.id3))
                return false;

            if (!id4.Equals(obj.id4))
                return false;

            if (!sendBootMessage.Equals(obj.sendBootMessage))
                return false;

            if (!autoModes.Equals(obj.autoModes))
                return false;

            return true;
        }

        /// <summary>
        /// The hash uses only the communication address, which Equals also compares, so equal
        /// objects hash alike. Changing the address changes the hash, so do not change it while the
        /// object is a key in a hashed collection.
        /// </summary>
        public override int GetHashCode()
        {
            if (communicationAddress != null)
                return communicationAddress.value ^ communicationAddress.LangIndex;
            return base.GetHashCode();
        }

        #endregion

        /// <summary>
        /// Sets the Plugin Manager for this WiFi Plugin
        /// </summary>
        /// <param name="manager">     Object to be referenced as Plugin Manager</param>
        internal override void setManager(Manager manager)
        {
            // Throws InvalidCastException unless manager is a PluginManager.
            this.pluginManager = (PluginManager)manager;
        }

        /// <summary>
        ///     Defaults all points in this WiFi Plugin.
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
            // Needs wizInternal to be set already. The Device Object ID default of 10000 agrees
            // with the Id defaults above: Id3 is 1, the others 0.
            wizInternal.defaultDeviceObjectID();
        }

        /// <summary>
        ///     Gets this WiFi Plugin's Communication Address and returns
        ///     an IntPoint Object.
        ///     
        ///     Minimum:        1
        ///     Maximum:        127
        ///     Default:        1
        /// </summary>
        /// <returns>IntPoint Object</returns>
        public IntPoint getCommunicationAddress()
        {
            // Callers get a Clone() result, not the stored point. Changes meant to stick go
            // through setCommunicationAddress and its range check. The other getters follow the
            // same rule.
            return (IntPoint)communicationAddress.Clone();
        }

        /// <summary>
        ///     Defaults Communication Address to default value of 1, and
        ///     publishes the value.
        /// </summary>
        internal void defaultCommunicationAddress()
        {
            // Default 1 within 1-127. The parameter name comes out as "CO 03".
            communicationAddress = new IntPoint(1, 1, 1, 127, 116, ParameterHeader + "03", 4010, 4011);
        }

        /// <summary>
        ///     Sets Communication Address to new value, then publishes response.
        ///     
        ///     Minimum:        1
        ///     Maximum:        127
        /// </summary>
        /// <param name="value">Int value to set WiFi's Communication Address point. Always between 1-127</param>
        /// <returns>True if response published</returns>
        public bool setCommunicationAddress(int value)
        {
            // Both bounds are inclusive. An out-of-range value leaves the point unchanged and
            // returns false.
            if (value <= communicationAddress.valueCeiling && value >= communicationAddress.valueFloor)
            {
                communicationAddress.value = value;
                return true;
            }
            return false;
        }



        /// <summary>
        ///     Gets this WiFi Plugin's Baud Rate and returns an EnumPoint Object.
        ///     
        ///     0 = 9K6,
        ///     
        ///     1 = 19K2,
        ///     
        ///     2 = 38K4,
        ///     
        ///     3 = 56K,
        ///     
        ///     4 = 57K6,
        ///     
        ///     5 = 76K8,
        ///     
        ///     6 = 115K
        ///     
        ///     Default :   0 (9K6)
        /// </summary>
        /// <returns>EnumPoint Object</returns>
        public EnumPoint getBaudRate()
        {
            return (EnumPoint)baudRate.Clone();
        }

        /// <summary>
        ///     Defaults the Baud Rate to 9K6 and publishes value.
        ///     
        ///     0 = 9K6,
        ///     
        ///     1 = 19K2,
        ///     
        ///     2 = 38K4,
        ///     
        ///     3 = 56K,
        ///     
        ///     4 = 57K6,
        ///     
        ///     5 = 76K8,
        ///     
        ///     6 = 115K
        ///     
        ///     Default:    0 (9K6)
        /// </summary>
        internal void defaultBaudRate()
        {
            Option[] opts = new Option[] 
            {
                new Option { value=0, langIndex=4016 },     // 9k6,
                new Option { value=1, langIndex=4017 },     // 19k2
                new Option { value=2, langIndex=4018 },     // 38k4
                new Option { value=3, langIndex=4019 },     // 56k
                new Option { value=4, langIndex=4020 },     // 57k6
                new Option { value=5, langIndex=4021 },     // 76k8
                new Option { value=6, langIndex=4022 }      // 115k
            };
            List<int> validOps = new List<int>();
            validOps.Add(0);
            validOps.Add(1);
            validOps.Add(2);
            validOps.Add(3);
            validOps.Add(4);
            validOps.Add(5);
            validOps.Add(6);
            // Default option 0. The parameter name comes out as "CO 04".
            baudRate = new EnumPoint(0, 0, opts, validOps, ParameterHeader + "04", 4014, 4015);
        }

        /// <summary>
        ///     Sets Baud Rate Parameter, then publishes response.
        ///     
        ///     0 = 9K6,
        ///     
        ///     1 = 19K2,
        ///     
        ///     2 = 38K4,
        ///     
        ///     3 = 56K,
        ///     
        ///     4 = 57K6,
        ///     
        ///     5 = 76K8,
        ///     
        ///     6 = 115K
        /// </summary>
        /// <param name="value">The value index for Baud Rate, see above for notes. Will not set if value is not an available index.</param>
        /// <returns>True if response published</returns>
        public bool setBaudRate(int value)
        {
            // Only values listed in validOptions (0-6) are taken. Anything else leaves the baud
            // rate as it was and returns false.
            if (baudRate.validOptions.Contains(value))
            {
                baudRate.enumIndex = value;
                return true;
            }
            return false;
        }



        /// <summary>
        ///     Gets this WiFi Plugin's Highest Master and returns an IntPoint Object.
        ///     
        ///     Minimum:        1
        ///     Maximum:        127
        ///     Default:        127
        /// </summary>
        /// <returns>IntPoint Object</returns>
        public IntPoint getHighestMaster()
        {
            return (IntPoint)highestMaster.Clone();
        }

        /// <summary>
        ///     Defaults Highest Master to 127 and publishes its value.
        /// </summary>
        internal void defaultHighestMaster()
        {
            // Default 127, the top of the 1-127 range.
            highestMaster = new IntPoint(127, 127, 1, 127, 116, ParameterHeader + "05", 4025, 4026);
        }

        /// <summary>
        ///     Sets Highest Master to new value, then publishes response.
        ///     
        ///     Minimum:        1
        ///     Maximum:        127
        /// </summary>
        /// <param name="value">Int value to set WiFi's Highest Master point. Always between 1-127</param>
        /// <returns>True if response published</returns>
        public bool setHighestMaster(int value)
        {
            if (value <= highestMaster.valueCeiling && value >= highestMaster.valueFloor)
            {
                highestMaster.value = value;
                return true;
            }
            return false;
        }



        /// <summary>
        ///     Gets this WiFi Plugin's Id1 and returns an IntPoint Object.
        ///     
        ///     Minimum:        0
        ///     Maximum:        99
        ///     Default:        0
        ///     
        ///     The value for a Device OBject ID is as follows:
        ///     ( DID = Device Object ID )
        ///     Value = B3-B0 + (B7-B4 * 100) + (B11-B8 * 10000) + (B15-B12 * 1000000)
        ///     If DID: 4245393:
        ///     B3-B0 = 93    : This is Id1
        ///     B7-B4 = 53    : This is Id2
        ///     B11-B8 = 24   : This is Id3
        ///     B15-B12 = 4   : This is Id4
        /// </summary>
        /// <returns>IntPoint Object</returns>
        public IntPoint getId1()
        {
            return (IntPoint)id1.Clone();
        }

        /// <summary>
        ///     Defaults Id1 to 0 and publishes its value.
        /// </summary>
        internal void defaultId1()
        {
            // Id1, Id2 and Id3 each take 0-99. Id4 takes only 0-4.
            id1 = new IntPoint(0, 0, 0, 99, 116, ParameterHeader + "06", 4029, 4030);
        }

        /// <summary>
        ///     Sets Id1 to new value, then publishes response.
        ///     
        ///     Minimum:        0
        ///     Maximum:        99
        ///     
        ///     The value for a Device OBject ID is as follows:
        ///     ( DID = Device Object ID )
        ///     Value = B3-B0 + (B7-B4 * 100) + (B11-B8 * 10000) + (B15-B12 * 1000000)
        ///     If DID: 4245393:
        ///     B3-B0 = 93    : This is Id1
        ///     B7-B4 = 53    : This is Id2
        ///     B11-B8 = 24   : This is Id3
        ///     B15-B12 = 4   : This is Id4
        /// </summary>
        /// <param name="value">Int value to set WiFi's Id1 point. Always between 0-99</param>
        /// <returns>True if response published</returns>
        public bool setId1(int value)
        {
            if (value <= id1.valueCeiling && value >= id1.valueFloor)
            {
                id1.value = value;
                return true;
            }
            return false;
        }



        /// <summary>
        ///     Gets this WiFi Plugin's Id2 and returns an IntPoint Object.
        ///     
        ///     Minimum:        0
        ///     Maximum:        99
        ///     Default:        0
        ///     
        ///     The value for a Device OBject ID is as follows:
        ///     ( DID = Device Object ID )
        ///     Value = B3-B0 + (B7-B4 * 100) + (B11-B8 * 10000) + (B15-B12 * 1000000)
        ///     If DID: 4245393:
        ///     B3-B0 = 93    : This is Id1
        ///     B7-B4 = 53    : This is Id2
        ///     B11-B8 = 24   : This is Id3
        ///     B15-B12 = 4   : This is Id4
        /// </summary>
        /// <returns>IntPoint Object</returns>
        public IntPoint getId2()
        {
            return (IntPoint)id2.Clone();
        }

        /// <summary>
        ///     Defaults Id2 to 0 and publishes its value.
        /// </summary>
        internal void defaultId2()
        {
            id2 = new IntPoint(0, 0, 0, 99, 116, ParameterHeader + "07", 4033, 4034);
        }

        /// <summary>
        ///     Sets Id2 to new value, then publishes response.
        ///     
        ///     Minimum:        0
        ///     Maximum:        99
        ///     
        ///     The value for a Device OBject ID is as follows:
        ///     ( DID = Device Object ID )
        ///     Value = B3-B0 + (B7-B4 * 100) + (B11-B8 * 10000) + (B15-B12 * 1000000)
        ///     If DID: 4245393:
        ///     B3-B0 = 93    : This is Id1
        ///     B7-B4 = 53    : This is Id2
        ///     B11-B8 = 24   : This is Id3
        ///     B15-B12 = 4   : This is Id4
        /// </summary>
        /// <param name="value">Int value to set WiFi's Id2 point. Always between 0-99</param>
        /// <returns>True if response published</returns>
        public bool setId2(int value)
        {
            if (value <= id2.valueCeiling && value >= id2.valueFloor)
            {
                id2.value = value;
                return true;
            }
            return false;
        }



        /// <summary>
        ///     Gets this WiFi Plugin's Id3 and returns an IntPoint Object.
        ///     
        ///     Minimum:        0
        ///     Maximum:        99
        ///     Default:        1
        ///     
        ///     The value for a Device OBject ID is as follows:
        ///     ( DID = Device Object ID )
        ///     Value = B3-B0 + (B7-B4 * 100) + (B11-B8 * 10000) + (B15-B12 * 1000000)
        ///     If DID: 4245393:
        ///     B3-B0 = 93    : This is Id1
        ///     B7-B4 = 53    : This is Id2
        ///     B11-B8 = 24   : This is Id3
        ///     B15-B12 = 4   : This is Id4
        /// </summary>
        /// <returns>IntPoint Object</returns>
        public IntPoint getId3()
        {
            return (IntPoint)id3.Clone();
        }

        /// <summary>
        ///     Defaults Id3 to 1 and publishes its value.
        /// </summary>
        internal void defaultId3()
        {
            // A default of 1 here, with Id1, Id2 and Id4 at 0, makes 1 * 10000 = 10000, the Device
            // Object ID default.
            id3 = new IntPoint(1, 1, 0, 99, 116, ParameterHeader + "08", 4037, 4038);
        }

        /// <summary>
        ///     Sets Id3 to new value, then publishes response.
        ///     
        ///     Minimum:        0
        ///     Maximum:        99
        ///     
        ///     The value for a Device OBject ID is as follows:
        ///     ( DID = Device Object ID )
        ///     Value = B3-B0 + (B7-B4 * 100) + (B11-B8 * 10000) + (B15-B12 * 1000000)
        ///     If DID: 4245393:
        ///     B3-B0 = 93    : This is Id1
        ///     B7-B4 = 53    : This is Id2
        ///     B11-B8 = 24   : This is Id3
        ///     B15-B12 = 4   : This is Id4
        /// </summary>
        /// <param name="value">Int value to set WiFi's Id3 point. Always between 0-99</param>
        /// <returns>True if response published</returns>
        public bool setId3(int value)
        {
            if (value <= id3.valueCeiling && value >= id3.valueFloor)
            {
                id3.value = value;
                return true;
            }
            return false;
        }



        /// <summary>
        ///     Gets this WiFi Plugin's Id4 and returns an IntPoint Object.
        ///     
        ///     Minimum:        0
        ///     Maximum:        4
        ///     Default:        0
        ///     
        ///     The value for a Device OBject ID is as follows:
        ///     ( DID = Device Object ID )
        ///     Value = B3-B0 + (B7-B4 * 100) + (B11-B8 * 10000) + (B15-B12 * 1000000)
        ///     If DID: 4245393:
        ///     B3-B0 = 93    : This is Id1
        ///     B7-B4 = 53    : This is Id2
        ///     B11-B8 = 24   : This is Id3
        ///     B15-B12 = 4   : This is Id4
        /// </summary>
        /// <returns>IntPoint Object</returns>
        public IntPoint getId4()
        {
            return (IntPoint)id4.Clone();
        }

        /// <summary>
        ///     Defaults Id4 to 0 and publishes its value.
        /// </summary>
        internal void defaultId4()
        {
            // Id4 is capped at 4. Parts set one at a time are checked only against their own
            // ranges, not against the 4,194,304 ceiling of the whole ID.
            id4 = new IntPoint(0, 0, 0, 4, 116, ParameterHeader + "09", 4041, 4042);
        }

        /// <summary>
        ///     Sets Id4 to new value, then publishes response.
        ///     
        ///     Minimum:        0
        ///     Maximum:        4
        ///     
        ///     The value for a Device OBject ID is as follows:
        ///     ( DID = Device Object ID )
        ///     Value = B3-B0 + (B7-B4 * 100) + (B11-B8 * 10000) + (B15-B12 * 1000000)
        ///     If DID: 4245393:
        ///     B3-B0 = 93    : This is Id1
        ///     B7-B4 = 53    : This is Id2
        ///     B11-B8 = 24   : This is Id3
        ///     B15-B12 = 4   : This is Id4
        /// </summary>
        /// <param name="value">Int value to set WiFi's Id4 point. Always between 0-4</param>
        /// <returns>True if response published</returns>
        public bool setId4(int value)
        {
            if (value <= id4.valueCeiling && value >= id4.valueFloor)
            {
                id4.value = value;
                return true;
            }
            return false;
        }



        /// <summary>
        ///     Gets this WiFi Plugin's SendBootMessage and returns a BoolPoint Object.
        /// </summary>
        /// <returns>BoolPoint Object</returns>
        public BoolPoint getSendBootMessage()
        {
            return (BoolPoint)sendBootMessage.Clone();
        }

        /// <summary>
        ///     Defaults SendBootMessage to 1(true) and publishes its value.
        /// </summary>
        internal void defaultSendBootMessage()
        {
            // Default true. The parameter name comes out as "CO 10".
            sendBootMessage = new BoolPoint(true, true, ParameterHeader + "10", 4045, 4046);
        }

        /// <summary>
        ///     Sets SendBootMessage to new value, then publishes response.
        /// </summary>
        /// <param name="value">Bool value to set WiFi's SendBootMessage point. True sets to on, False sets to Off</param>
        /// <returns>Always true</returns>
        public bool setSendBootMessage(bool value)
        {
            // There is no range to check, so this always returns true.
            sendBootMessage.isOn = value;
            return true;
        }



        /// <summary>
        ///     Gets this WiFi Plugin's Auto Modes' Option Index and 
        ///     returns an EnumPoint Object.
        ///     
        ///     0 : Address
        ///     1 : Baud Rate
        ///     2 : Both
        ///     3 : Neither
        ///     
        ///     Default:    2
        /// </summary>
        /// <returns>EnumPoint Object</returns>
        public EnumPoint getAutoModes()
        {
            return (EnumPoint)autoModes.Clone();
        }

        /// <summary>
        ///     Defaults Auto Modes to Both (encoded as 2) and publishes
        ///     its value.
        ///     
        ///     Default:    2
        /// </summary>
        internal void defaultAutoModes()
        {
            Option[] opts = new Option[]
            {
                new Option { value=0, langIndex=4051 },     // address,
                new Option { value=1, langIndex=4052 },     // baud Rate
                new Option { value=2, langIndex=4053 },     // both
                new Option { value=3, langIndex=4054 }     // neither,
            };
            List<int> validOps = new List<int>() { 0, 1, 2, 3 };

            // Default 2 (Both). The parameter is "CO 15", the one ConnectionWrite sends as 0x0F.
            autoModes = new EnumPoint(2, 2, opts, validOps, ParameterHeader + "15", 4049, 4050);
        }

        /// <summary>
        ///     Sets Auto Modes Enum Parameter, then publishes response.
        /// </summary>
        /// <param name="value">The value index for Auto Modes, see above for notes.</param>
        /// <returns>True if the value is a valid option</returns>
        public bool setAutoModes(int value)
        {
            // Only 0-3 are accepted. Anything else leaves Auto Modes unchanged and returns false.
            if (autoModes.validOptions.Contains(value))
            {
                autoModes.enumIndex = value;
                return true;
            }
            return false;
        }

        /// <summary>
        ///     Used to receive the CL BACnet Plugin autoparameters and settings
        /// </summary>
        /// <param name="data">     array of bytes to be parsed (multiple connection frames)</param>
        /// <returns>               True if all points were read correctly else false</returns>
        public override bool ConnectionRead(byte[][] data)
        {
            object value;
            Point point;
            int parameterNumber;

            bool ret = true;

            if (data == null)
            {
                return false;
            }

            int addressIndex = 0;
            // Expects 13 frames. Frames 0-7 must carry parameters 3-10 and frame 12 must carry
            // parameter 15, so i runs 0-8, one pass per AdvancedSteps entry. Frames 8-11 are never
            // read. With fewer frames the later steps keep their current values.
            for (int i = 0; i < data.Length - 4; i++)
            {
                // Jumping from 8 to 12 pairs AdvancedSteps[8] (Auto Modes, "CO 15") with frame 12.
                // ConnectionWrite makes the same gap by sending 0x0F instead of 11.
                if (addressIndex == 8)
                {
                    addressIndex = 12;
                }

                // Parse the first data instance
                value = PointCollection.parameterRead(data[addressIndex], null);
                // Byte 2 of each frame holds the parameter number. A frame whose number does not
                // match the step's parameter is skipped and leaves the result unchanged.
                parameterNumber = data[addressIndex][2];

                // This grabs the point this data will go to
                point = Wizard.AdvancedSteps[i].Get();
                bool opResult;
                // Substring(3) only works while ParameterHeader is exactly three characters, so
                // "CO 04" gives 4. The Device Object ID name "CO 06-09" would not convert to a
                // number here. It never reaches this line because it is not among AdvancedSteps.
                if (parameterNumber == Convert.ToInt16(point.Parameter.Substring(3)))
                {
                    // Pairs are matched on exact runtime types, so a value boxed as short or long,
                    // or a point of a derived class, falls through to the last branch. Once a Set
                    // fails the result stays false, but later frames are still applied.
                    if (point.GetType().Equals(typeof(EnumPoint)) && value.GetType().Equals(typeof(int)))
                    {
                        opResult = Wizard.AdvancedSteps[i].Set((int)value);
                        if (!opResult)
                        {
                            ret = opResult;
                            Debug.WriteLine(value + " :  " + point.Parameter);
                        }
                    }
                    else if (point.GetType().Equals(typeof(IntPoint)) && value.GetType().Equals(typeof(int)))
                    {
                        opResult = Wizard.AdvancedSteps[i].Set((int)value);
                        if (!opResult)
                        {
                            ret = opResult;
                            Debug.WriteLine(value + " :  " + point.Parameter);
                        }
                    }
                    else if (point.GetType().Equals(typeof(FloatPoint)) && (value.GetType().Equals(typeof(float)) || value.GetType().Equals(typeof(int))))
                    {
                        float val;
                        if (value.GetType().Equals(typeof(int)))
                        {
                            val = Convert.ToSingle((int)value);
                        }
                        else
                        {
                            val = (float)value;
                        }

                        opResult = Wizard.AdvancedSteps[i].Set(val);
                        if (!opResult)
                        {
                            ret = opResult;
                            Debug.WriteLine(value + " :  " + point.Parameter);
                        }
                    }
                    else if (point.GetType().Equals(typeof(BoolPoint)) && value.GetType().Equals(typeof(int)))
                    {
                        // Any nonzero int reads as true, zero as false.
                        bool val = Convert.ToBoolean((int)value);

                        opResult = Wizard.AdvancedSteps[i].Set(val);
                        if (!opResult)
                        {
                            ret = opResult;
                            Debug.WriteLine(value + " :  " + point.Parameter);
                        }
                    }
                    else if (point.GetType().Equals(typeof(BoolPoint)) && value.GetType().Equals(typeof(bool)))
                    {
                        opResult = Wizard.AdvancedSteps[i].Set((bool)value);
                        if (!opResult)
                        {
                            ret = opResult;
                            Debug.WriteLine(value + " :  " + point.Parameter);
                        }
                    }
                    else if (point.GetType().Equals(typeof(BoolArrayPoint)) && value.GetType().Equals(typeof(bool[])))
                    {
                        opResult = Wizard.AdvancedSteps[i].Set((bool[])value);
                        if (!opResult)
                        {
                            ret = opResult;
                            Debug.WriteLine(point.Parameter);
                        }
                    }
                    else
                    {
                        // An unmatched type pairing is only logged. The point keeps its value and
                        // ret is not changed.
                        Debug.WriteLine(value + " :  " + point.Parameter);
                    }
                }

                addressIndex++;
            }

            return ret;
        }



        /// <summary>
        /// Builds one five-byte frame per AdvancedSteps entry, in the order ConnectionRead expects.
        /// Byte 0 is this plug-in's Index, byte 1 the parameter number and bytes 2-4 the encoded
        /// value. formats needs at least nine entries, one per frame, and is indexed the same way
        /// as AdvancedSteps.
        /// </summary>
        public override byte[][] ConnectionWrite(byte[] ui, int[] formats)
        {
            byte[] parameterBytes = new byte[3];
            int _bytesToGet = 9;        // Serial Plugins are the same, and we need each parameter

            Queue<int> bad = new Queue<int>();

            byte[][] returnArray = new byte[_bytesToGet][];

            for (int i = 0; i < _bytesToGet; i++)
            {
                returnArray[i] = new byte[5];
                returnArray[i][0] = (byte)Index;
                returnArray[i][1] = (byte)(i+3);
                // Step 8 is Auto Modes, whose parameter is "CO 15", so its number is 15 rather
                // than 11.
                if (i + 3 == 11) { returnArray[i][1] = 0x0F; }

                Debug.WriteLine(returnArray[i][1]);
                // A format of 64 or more gives a null frame for that step. Callers must expect
                // null entries in the returned array.
                if (formats[i] >= 64)
                {
                    bad.Enqueue(i);
                    parameterBytes = null;
                }
                else
                {
                    parameterBytes = findType(i, formats, ui);
                }

                if (parameterBytes != null)
                {
                    // The encoded value is copied from byte 2 on, so it must be at most three
                    // bytes long to fit the five-byte frame.
                    for (int j = 0; j < parameterBytes.Length; j++)
                    {
                        returnArray[i][j + 2] = parameterBytes[j];
                    }
                }
                else
                {
                    returnArray[i] = null;
                }
            }

            return returnArray;
        }

        /// <summary>
        /// Thresholds are tested from the highest down, and each branch relies on the ones above
        /// having already excluded larger formats. For example, 0xA5 and 0x85 give true, 0x95 and
        /// 0x50 give false, and anything below 0x45 gives true.
        /// </summary>
        private bool isRightNibble(int format)
        {
            if (format >= 0xA0)     // 6 bit instruction
                return true;
            else if (format >= 0x90)    // n1 instruction
                return false;
            else if (format >= 0x80)    // 5 bit instruction
                return true;
            else if (format >= 0x45)    // n1 instruction
                return false;
            else                      // default instruction 7 bit
                return true;
        }

        /// <summary>
        /// Encodes the value of AdvancedSteps[index] with the format at the same index. The point
        /// type must be exactly one of the five classes below, or this throws. Each Get returns a
        /// Clone() result, so repeated reads leave the stored point alone.
        /// </summary>
        private byte[] findType(int index, int[] formats, byte[] ui)
        {
            if (this.Wizard.AdvancedSteps[index].Get().GetType().Equals(typeof(IntPoint)))         // TSTAT Setting
            {
                return PointCollection.parameterWrite(((IntPoint)this.Wizard.AdvancedSteps[index].Get()).value, formats[index], ui, false);
            }
            else if (this.Wizard.AdvancedSteps[index].Get().GetType().Equals(typeof(EnumPoint)))    // Enum Point
            {
                // An EnumPoint is sent as its enumIndex, the same number setBaudRate and
                // setAutoModes accept.
                return PointCollection.parameterWrite(((EnumPoint)this.Wizard.AdvancedSteps[index].Get()).enumIndex, formats[index], ui, false);
            }
            else if (this.Wizard.AdvancedSteps[index].Get().GetType().Equals(typeof(FloatPoint)))    // Float Point
            {
                return PointCollection.parameterWrite(((FloatPoint)this.Wizard.AdvancedSteps[index].Get()).value, formats[index], ui, false);
            }
            else if (this.Wizard.AdvancedSteps[index].Get().GetType().Equals(typeof(BoolPoint)))    // Bool Point
            {
                return PointCollection.parameterWrite(((BoolPoint)this.Wizard.AdvancedSteps[index].Get()).isOn, formats[index], ui, false);
            }
            else if (this.Wizard.AdvancedSteps[index].Get().GetType().Equals(typeof(BoolArrayPoint)))    // Bool Point
            {
                return PointCollection.parameterWrite(((BoolArrayPoint)this.Wizard.AdvancedSteps[index].Get()).isOn, formats[index], ui, false);
            }
            else
            {
                throw new Exception("Cl Advanced " + index + " type couldnt be found: " + this.Wizard.AdvancedSteps[index].Get().GetType());
            }
        }



        public class WiFiWizard : Wizard
        {
            private WiFi referencedWifi_ = null;

            private object placeholder = new object();

            /// <summary>
            ///     Field for storing this WiFi Plugin's Device Object ID
            ///     DID = Device Object ID
            ///     Id1 = B3-B0
            ///     Id2 = B7-B4
            ///     Id3 = B11-B8
            ///     Id4 = B15-B12
            /// </summary>
            private IntPoint deviceObjectID = null;

            /// <summary>
            ///     Gets this WiFi Plugin's Device Object ID and returns
            ///     an IntPoint Object.
            ///     
            ///     Minimum:        0
            ///     Maximum:        4,194,304
            ///     Default:        10,000
            ///     
            ///     DID = Device Object ID
            ///     Id1 = B3-B0
            ///     Id2 = B7-B4
            ///     Id3 = B11-B8
            ///     Id4 = B15-B12
            /// </summary>
            /// <returns>IntPoint Object</returns>
            private IntPoint getDeviceObjectID()
            {
                this.deviceObjectID.value = referencedWifi_.id1.value + referencedWifi_.id2.value * 100
                    + referencedWifi_.id3.value * 10000 + referencedWifi_.id4.value * 1000000;
                return (IntPoint)this.deviceObjectID.Clone();
            }

            /// <summary>
            ///     Defaults Device Object ID to 10,000 and publishes response.
            ///     
            ///     DID = Device Object ID
            ///     Id1 = B3-B0
            ///     Id2 = B7-B4
            ///     Id3 = B11-B8
            ///     Id4 = B15-B12
            /// </summary>
            internal void defaultDeviceObjectID()
            {
                // This name is not built from ParameterHeader and is not a plain number. The point
                // is reached only through wizardSteps, never through AdvancedSteps or the frame
                // methods.
                deviceObjectID = new IntPoint(10000, 10000, 0, 4194304, 116, "CO 06-09", 4057, 4058);
            }

            /// <summary>
            ///     Sets Device Object ID to new value, then publishes response.
            ///     
            ///     Minimum:        0
            ///     Maximum:        4,194,304
            ///     
            ///     DID = Device Object ID
            ///     Id1 = B3-B0
            ///     Id2 = B7-B4
            ///     Id3 = B11-B8
            ///     Id4 = B15-B12
            /// </summary>
            /// <param name="value">Int value to set WiFi's Device Object ID point. Always between 0-4,194,304</param>
            /// <returns>True if response published</returns>
            private bool setDeviceObjectID(int value)
            {
                if (value >= deviceObjectID.valueFloor && value <= deviceObjectID.valueCeiling)
                {
                    deviceObjectID.value = value;

                    // Splits the ID into base-100 digit pairs. For 4245393: Id1 is 93, leaving
                    // 42453; Id2 is 53, leaving 424; Id3 is 24, leaving 4; Id4 is 4. The default
                    // 10000 gives 0, 0, 1, 0, matching the Id defaults.
                    int Id1 = value % 100;
                    value -= Id1;
                    value /= 100;

                    int Id2 = value % 100;
                    value -= Id2;
                    value /= 100;

                    int Id3 = value % 100;
                    value -= Id3;
                    value /= 100;

                    int Id4 = value;

                    // The && chain stops at the first part that fails, and the parts before it
                    // stay changed. Every ID within 0-4,194,304 splits into parts inside their
                    // ranges. The ceiling gives Id1 4, Id2 43, Id3 19, Id4 4.
                    if (referencedWifi_.setId1(Id1)
                        && referencedWifi_.setId2(Id2)
                        && referencedWifi_.setId3(Id3)
                        && referencedWifi_.setId4(Id4))
                        return true;
                    return false;
                }
                else
                {
                    return false;
                }
            }

            /// <summary>
            ///     Constructor method for WiFi Wizard subclass.  Passes a reference to
            ///     WiFi Plugin, references all commands and other pertenent information 
            ///     from WiFi Plugin.
            /// </summary>
            /// <param name="linkedwifi">Instance of WiFi Plugin to be linked</param>
            public WiFiWizard(WiFi linkedwifi)
                : base()
            {
                // Set up internal reference to WiFiplugin object
                referencedWifi_ = linkedwifi;

                // Set up basic wizard states
                stepHistory = new List<int>();
                CurrentStep = 0;

                // Point return access commands
                /**
                 ** Step indexes:     ACCESS VIA WiFi Point:                              DEFAULT: 
                 ** 0                 Communication Address                               : 1
                 ** 1                 Baud Rate                                           : 0
                 ** 2                 Highest Master                                      : 127
                 ** 3                 Device Object ID                                    : 10000
                 ** 4-7               Device Object Id 1,2,3,4                            : from DID
                 ** 8                 Send Boot Message                                   : true
                 ** 9                 Auto Modes                                          : Both (encoded as 2)
                 **/

                this.wizardSteps = new WiFi.WiFiWizard.Step[]
                {
                    new WiFi.WiFiWizard.Step {
                                        // This order must follow the case numbers in Set and the
                                        // table above. Index 3 holds the whole Device Object ID,
                                        // and 4-7 hold its parts.
                                        Get =       () => { return referencedWifi_.getCommunicationAddress(); },
                                        Set =       (object placeholder) => referencedWifi_.setCommunicationAddress((int) placeholder)
                                    },
                    new WiFi.WiFiWizard.Step {
                                        Get =       () => { return referencedWifi_.getBaudRate(); },
                                        Set =       (object placeholder) => referencedWifi_.setBaudRate((int) placeholder)
                                    },
                    new WiFi.WiFiWizard.Step {
                                        Get =       () => { return referencedWifi_.getHighestMaster(); },
                                        Set =       (object placeholder) => referencedWifi_.setHighestMaster((int) placeholder)
                                    },
                    new WiFi.WiFiWizard.Step {
                                        Get =       () => { return getDeviceObjectID(); },
                                        Set =       (object placeholder) => setDeviceObjectID ((int) placeholder)
                                    },
                    new WiFi.WiFiWizard.Step {
                                        Get =       () => { return referencedWifi_.getId1(); },
                                        Set =       (object placeholder) => referencedWifi_.setId1((int) placeholder)
                                    },
                    new WiFi.WiFiWizard.Step {
                                        Get =       () => { return referencedWifi_.getId2(); },
                                        Set =       (object placeholder) => referencedWifi_.setId2((int) placeholder)
                                    },
                    new WiFi.WiFiWizard.Step {
                                        Get =       () => { return referencedWifi_.getId3(); },
                                        Set =       (object placeholder) => referencedWifi_.setId3((int) placeholder)
                                    },
                    new WiFi.WiFiWizard.Step {
                                        Get =       () => { return referencedWifi_.getId4(); },
                                        Set =       (object placeholder) => referencedWifi_.setId4((int) placeholder)
                                    },
                    new WiFi.WiFiWizard.Step {
                                        Get =       () => { return referencedWifi_.getSendBootMessage(); },
                                        Set =       (object placeholder) => referencedWifi_.setSendBootMessage((bool) placeholder)
                                    },
                    new WiFi.WiFiWizard.Step {
                                        Get =       () => { return referencedWifi_.getAutoModes(); },
                                        Set =       (object placeholder) => referencedWifi_.setAutoModes((int) placeholder)
                                    }
                };


                // AdvancedSteps leaves out the whole Device Object ID. That keeps its nine indexes
                // in line with the nine frames of ConnectionWrite and ConnectionRead, and with
                // parameter numbers 3-10 and 15. Adding, removing or reordering entries here
                // changes the frame layout on both sides.
                this.AdvancedSteps = new WiFi.WiFiWizard.Step[]
                {
                    new WiFi.WiFiWizard.Step {
                                        Get =       () => { return referencedWifi_.getCommunicationAddress(); },
                                        Set =       (object placeholder) => referencedWifi_.setCommunicationAddress((int) placeholder)
                                    },
                    new WiFi.WiFiWizard.Step {
                                        Get =       () => { return referencedWifi_.getBaudRate(); },
                                        Set =       (object placeholder) => referencedWifi_.setBaudRate((int) placeholder)
                                    },
                    new WiFi.WiFiWizard.Step {
                                        Get =       () => { return referencedWifi_.getHighestMaster(); },
                                        Set =       (object placeholder) => referencedWifi_.setHighestMaster((int) placeholder)
                                    },
                    new WiFi.WiFiWizard.Step {
                                        Get =       () => { return referencedWifi_.getId1(); },
                                        Set =       (object placeholder) => referencedWifi_.setId1((int) placeholder)
                                    },
                    new WiFi.WiFiWizard.Step {
                                        Get =       () => { return referencedWifi_.getId2(); },
                                        Set =       (object placeholder) => referencedWifi_.setId2((int) placeholder)
                                    },
                    new WiFi.WiFiWizard.Step {
                                        Get =       () => { return referencedWifi_.getId3(); },
                                        Set =       (object placeholder) => referencedWifi_.setId3((int) placeholder)
                                    },
                    new WiFi.WiFiWizard.Step {
                                        Get =       () => { return referencedWifi_.getId4(); },
                                        Set =       (object placeholder) => referencedWifi_.setId4((int) placeholder)
                                    },
                    new WiFi.WiFiWizard.Step {
                                        Get =       () => { return referencedWifi_.getSendBootMessage(); },
                                        Set =       (object placeholder) => referencedWifi_.setSendBootMessage((bool) placeholder)
                                    },
                    new WiFi.WiFiWizard.Step {
                                        Get =       () => { return referencedWifi_.getAutoModes(); },
                                        Set =       (object placeholder) => referencedWifi_.setAutoModes((int) placeholder)
                                    }
                };
            }

            /// <summary>
            ///     Public set method for WiFi Wizard class.  Sets the publicly available
            ///     points in this class of WiFi Plugin. Can accept either an int, a bool, or an alarm mode option index.
            /// </summary>
            /// <param name="value">Int, Bool, or enum index for declared WiFi Plugin alarm mode</param>
            /// <returns>True if value type matches point requiring set, and result if returned from point set</returns>
            public override bool Set(object value)
            {
                // Each case checks the exact boxed type, so an int step rejects a boxed long or
                // short. A null value throws at GetType.
                switch (CurrentStep)
                {
                    case 0:   // Comm Address
                        if (value.GetType().Equals(typeof(Int32)))
                        {
                            return this.processInt(Convert.ToInt32(value));
                        }
                        return false;
                    case 1:     // Baud Rate
                        if (value.GetType().Equals(typeof(int)))
                        {
                            return this.processInt(Convert.ToInt32(value));
                        }
                        return false;
                    case 2:     // Highest Master
                        if (value.GetType().Equals(typeof(int)))
                        {
                            return this.processInt(Convert.ToInt32(value));
                        }
                        return false;
                    case 3:     // Device Object ID
                        if (value.GetType().Equals(typeof(int)))
                        {
                            result = this.processInt(Convert.ToInt32(value));

                            // On success the wizard moves to step 8 (Send Boot Message), skipping
                            // steps 4-7, because setDeviceObjectID has already filled Id1-Id4. A
                            // rejected ID does not move the step.
                            if (result)
                            {
                                // Skip the individual Id steps; they are filled from the Device Object ID
                                CurrentStep = 8;
                            }

                            return result;
                        }
                        return false;
                    case 4:     // Device Object ID - Id1
                        if (value.GetType().Equals(typeof(int)))
                        {
                            return this.processInt(Convert.ToInt32(value));
                        }
                        return false;
                    case 5:     // Device Object ID - Id2
                        if (value.GetType().Equals(typeof(int)))
                        {
                            return this.processInt(Convert.ToInt32(value));
                        }
                        return false;
                    case 6:     // Device Object ID - Id3
                        if (value.GetType().Equals(typeof(int)))
                        {
                            return this.processInt(Convert.ToInt32(value));
                        }
                        return false;
                    case 7:     // Device Object ID - Id4
                        if (value.GetType().Equals(typeof(int)))
                        {
                            return this.processInt(Convert.ToInt32(value));
                        }
                        return false;
                    case 8:     // Send Boot Messages
                        if (value.GetType().Equals(typeof(bool)))
                        {
                            return this.processBool(Convert.ToBoolean(value));
                        }
                        return false;
                    case 9:     // Auto Modes
                        if (value.GetType().Equals(typeof(int)))
                        {
                            return this.processInt(Convert.ToInt32(value));
                        }
                        return false;
                    default:        // Should never reach here
                        return false;
                }
            }
        }
    }
}
