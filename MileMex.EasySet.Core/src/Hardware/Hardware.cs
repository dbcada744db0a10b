/*
 * Describes one controller by its product series, a product type index, firmware version, counts
 * of each kind of input, output and function, and six functional-unit flags. Subclasses such as
 * HardwareBuilder fill the internal fields, and the public getters read them back or turn them
 * into display text. GetProductName returns " - " while Type is still -1. Otherwise it lets
 * GetSimpleProductName map the type index to a model string, in some cases refined by counts or
 * firmware version. ExtractNumbers copies every field from another instance, so a whole profile
 * can be duplicated in one call.
 */
using System;
using System.Resources;

namespace MileMex.EasySet.Core.Hardware
{
    public abstract class Hardware
    {
        // Internal variables for specific hardware characteristics.
        // Refer to the TCX2 Serial Protocol document for more information about the meaning of the values.
        internal ProductSeries Series = 0;
        /// <summary>
        /// -1 means no product type has been set, and GetProductName checks for it.
        /// GetSimpleProductName only recognises the indexes 0 to 20.
        /// </summary>
        internal int Type = -1;
        internal int _FIRMWAREMAJOR = 0;          // The TCX2 firmware major version
        internal int _FIRMWAREMINOR = 0;          // The TCX2 firmware minor version
        internal int _FIRMWAREREV = 0;          // The TCX2 firmware version revision
        internal int _AOCOUNT = 0;               // TCX Analog Output Count
        internal int _DOCOUNT = 0;               // TCX Digital Output Count
        internal int _TRIACCOUNT = 0;            // TCX Digital Triac Output Count count not included in the DO count
        internal int _FANCOUNT = 0;              // TCX Fan Count
        internal int _FOCOUNT = 0;               // TCX FO count
        internal int _IICOUNT = 0;               // TCX Isolated Inputs Count
        internal int _DICOUNT = 0;               // TCX Digital Input Count
        internal int _AICOUNT = 0;               // TCX Analog Input Count
        internal int _UICOUNT = 0;               // TCX Universal Input COunt
        internal int _VICOUNT = 0;               // TCX Virtual Input count
        internal int _CLCOUNT = 0;               // TCX Control Loop Count
        internal int _ALCOUNT = 0;               // TCX Alarm loop count
        internal int _TSCOUNT = 0;               // TCX Timer And Scheduler count

        // Functional unit usage indicators. See the manual of the device for more information.
        internal bool _FU1used = true;
        /// <summary>
        /// Like _FU1used above, these flags start true, so an instance that never sets them reports
        /// every functional unit as used.
        /// </summary>
        internal bool _FU2used = true;
        internal bool _FU3used = true;
        internal bool _FU4used = true;
        internal bool _FU5used = true;
        internal bool _FU6used = true;



        public ProductSeries GetProductSeries()
        {
            return Series;
        }

        public void SetProductSeries(ProductSeries p)
        {
            Series = p;
        }

        /// <summary>
        /// Adds isolated, digital, analog and universal inputs, while virtual inputs are kept apart
        /// in GetTotalVirtualInputs. For the TCV2 preset (1 isolated, 3 digital, 2 analog, 1
        /// universal) the total is 7.
        /// </summary>
        public int GetTotalPhysicalInputs() { return _IICOUNT + _DICOUNT + _AICOUNT + _UICOUNT; } // isolated and universal inputs
        public int GetTotalVirtualInputs() { return _VICOUNT; }

        /// <summary>
        /// The numeric values are the codes held in Series, and UNKNOWN (0) is also that field's
        /// default.
        /// </summary>
        public enum ProductSeries
        {
            UNKNOWN = 0,
            TCX2 = 63,
            SXC2 = 70,
            TCI2 = 71,
            TRI2 = 72,
            SRD2 = 73,
            TCV2 = 74
        }

        /// <summary>
        /// The cast does not check the value. 70 becomes SXC2, but an int with no named member,
        /// such as 5, is stored as it is.
        /// </summary>
        public void SetProductSeries(int i)
        {
            Series = (ProductSeries)i;
        }

        public int GetProductType()
        {
            return Type;
        }

        /// <summary>
        /// The default branch of GetSimpleProductName returns the same " - " placeholder, so
        /// callers cannot tell an unset type from an unrecognised one.
        /// </summary>
        public string GetProductName()
        {
            if (Type == -1)
            {
                return " - ";
            }
            return GetSimpleProductName();
        }

        /// <summary>
        /// Concatenates the counts as decimal text with no separator, in the order control loops,
        /// digital inputs, universal inputs, digital outputs, analog outputs. With CL 4, DI 0, UI
        /// 8, DO 6, AO 3 it gives "40863".
        /// </summary>
        private string GetTcx2Numbering()
        {
            return _CLCOUNT.ToString() + _DICOUNT.ToString() + _UICOUNT.ToString() + _DOCOUNT.ToString() + _AOCOUNT.ToString();
        }

        /// <summary>
        /// Starts with the same three counts as the TCX2 form, then a dot, then digital outputs,
        /// triacs and analog outputs. CL 2, DI 0, UI 4, DO 2, triac 0, AO 2 yields "204.202".
        /// </summary>
        private string GetTci2Numbering()
        {
            return _CLCOUNT.ToString() + _DICOUNT.ToString() + _UICOUNT.ToString() + "." + _DOCOUNT.ToString() + _TRIACCOUNT.ToString() + _AOCOUNT.ToString();
        }

        /// <summary>
        /// Builds exactly the same string as GetTci2Numbering, field for field.
        /// </summary>
        private string GetSxc2Numbering()
        {
            return _CLCOUNT.ToString() + _DICOUNT.ToString() + _UICOUNT.ToString() + "." + _DOCOUNT.ToString() + _TRIACCOUNT.ToString() + _AOCOUNT.ToString();
        }

        /// <summary>
        /// An all-zero version is treated as not set and yields an empty string. Otherwise major 1,
        /// minor 7, revision 0 renders as "1.7 R0".
        /// </summary>
        public string GetProductVersioning()
        {
            if (_FIRMWAREMAJOR == 0 && _FIRMWAREMINOR == 0 && _FIRMWAREREV == 0)
                return "";
            return _FIRMWAREMAJOR.ToString() + "." + _FIRMWAREMINOR.ToString() + " R" + _FIRMWAREREV.ToString();
        }

        public int GetFirmwareMajor()
        {
            return _FIRMWAREMAJOR;
        }

        public int GetFirmwareMinor()
        {
            return _FIRMWAREMINOR;
        }

        public int GetFirmwareRevision()
        {
            return _FIRMWAREREV;
        }


        /// <summary>
        /// Copies series, type, firmware version, every count and all six FU flags from the given
        /// instance. All of these are value types, so later changes to either instance do not reach
        /// the other. A null argument throws NullReferenceException on the first field read, before
        /// anything is written.
        /// </summary>
        internal void ExtractNumbers(Hardware hardware)
        {

            SetProductSeries(hardware.Series);
            Type = hardware.Type;

            _FIRMWAREMAJOR = hardware._FIRMWAREMAJOR;
            _FIRMWAREMINOR = hardware._FIRMWAREMINOR;
            _FIRMWAREREV = hardware._FIRMWAREREV;

            _AOCOUNT = hardware._AOCOUNT;
            _DOCOUNT = hardware._DOCOUNT;
            _TRIACCOUNT = hardware._TRIACCOUNT;
            _FANCOUNT = hardware._FANCOUNT;
            _FOCOUNT = hardware._FOCOUNT;
            _AICOUNT = hardware._AICOUNT;
            _IICOUNT = hardware._IICOUNT;
            _DICOUNT = hardware._DICOUNT;
            _UICOUNT = hardware._UICOUNT;
            _VICOUNT = hardware._VICOUNT;
            _CLCOUNT = hardware._CLCOUNT;
            _ALCOUNT = hardware._ALCOUNT;
            _TSCOUNT = hardware._TSCOUNT;

            _FU1used = hardware._FU1used;
            _FU2used = hardware._FU2used;
            _FU3used = hardware._FU3used;
            _FU4used = hardware._FU4used;
            _FU5used = hardware._FU5used;
            _FU6used = hardware._FU6used;
        }

        /// <summary>
        /// The type index picks the model string, and Series is never consulted. Most cases are
        /// fixed, but types 0, 1, 2 and 4 also read the control-loop count, the digital-input count
        /// or the firmware version. Those fields must be filled before the name is asked for.
        /// </summary>
        internal string GetSimpleProductName()
        {
            switch (GetProductType())
            {
                case 0:
                    {
                        // Only the control-loop count separates the two type 0 models: 0 gives
                        // "TCX2 00863" and any other value gives "TCX2 40863".
                        if (_CLCOUNT == 0)
                        {
                            return "TCX2 00863";
                        }
                        else
                        {
                            return "TCX2 40863";
                        }
                    }
                case 1:
                    {
                        // Firmware newer than 1.6 decides first, so 1.7 or 2.0 gives "TCX2 28060".
                        // At 1.6 or lower, 8 digital inputs or exactly one control loop gives
                        // "TCX2 14050", and anything else gives "TCX2 24050".
                        if (_FIRMWAREMAJOR > 1 || (_FIRMWAREMAJOR == 1 && _FIRMWAREMINOR > 6))
                        {
                            return "TCX2 28060";
                        }
                        else
                        {
                            if (_DICOUNT == 8 || _CLCOUNT == 1)
                            {
                                return "TCX2 14050";
                            }
                            else
                            {
                                return "TCX2 24050";
                            }
                        }
                    }
                case 2:
                    {
                        // Exactly one control loop selects the 1xxxx name, and 0 or 2 loops fall
                        // through to the 2xxxx name. Case 4 below follows the same rule.
                        if (_CLCOUNT == 1)
                        {
                            return "TCX2 13343";
                        }
                        else
                        {
                            return "TCX2 23343";
                        }
                    }
                case 3:
                    {
                        return "TCX2 13343";
                    }
                case 4:
                    {
                        if (_CLCOUNT == 1)
                        {
                            return "TCX2 14273";
                        }
                        else
                        {
                            return "TCX2 24273";
                        }
                    }
                case 5:
                    {
                        return "TCX2 24261";
                    }
                case 6:
                    {
                        return "TCX2 13040";
                    }
                case 7:
                    {
                        return "SXC2 210.022";
                    }
                case 8:
                    {
                        return "SXC2 210.102";
                    }
                case 9:
                    {
                        return "TCI2 204.202";
                    }
                case 10:
                    {
                        return "TCX2 14050";
                    }
                case 11:
                    {
                        return "SXC2 200.101";
                    }
                case 12:
                    {
                        return "TRI2 221.202";
                    }
                case 13:
                    {
                        return "TCI2 204.022";
                    }
                case 14:
                    {
                        return "TCI2 222.202";
                    }
                case 15: // SRD2 220.103
                    {
                        return "SRD2 220.103";
                    }
                case 16: // SRD2 411.103
                    {
                        return "SRD2 411.103";
                    }
                case 17: // SRD2 212.002U
                    {
                        return "SRD2 212.002U";
                    }
                case 18:
                    {
                        return "TCV2 PX 433.343";
                    }
                case 19:
                    {
                        return "SXC2 212.001";
                    }
                case 20:
                    {
                        return "SRD2 422.101";
                    }
                // Type -1 and any index not listed, such as 14 or 21, end here.
                default:
                    {
                        return " - ";
                    }
            }
        }
    }
}
