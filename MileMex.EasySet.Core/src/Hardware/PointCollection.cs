/*
 * Stores a device's named set of parameter points, converts values between point types, and packs
 * or unpacks single parameter values to and from the device's byte packets. Derived classes supply
 * the abstract reset, availability and connection members, and UpdateFirmwareVersioning calls
 * reset and availability in a fixed order around a snapshot of the wizard's advanced steps. On the
 * write side, findType takes a step's current value and its format code to parameterWrite, which
 * picks a pack helper by format group. parameterRead does the reverse from a packet whose byte 3
 * holds the format, and both directions take their scale and unit settings from the ui bytes
 * through ByteUIValues. Hardware, the Fahrenheit flag and its Changed event are static, so every
 * collection sees the same values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml.Linq;
using MileMex.EasySet.Core.Data;

namespace MileMex.EasySet.Core.Hardware
{
    /// <summary>
    /// Two collections are equal when Name, Notes and Index match; point values, the header and the
    /// wizard play no part in equality.
    /// </summary>
    public abstract class PointCollection : IEquatable<PointCollection>
    {
        internal string Name;
        internal string Notes;
        internal string ParameterHeader;
        /// <summary>
        /// Shared by every instance; when it is null, FirmwareVersionAtLeast treats any version as
        /// present, which selects the longer alarm time bands in Convert112AlarmSeconds and
        /// Convert112AlarmByte.
        /// </summary>
        internal static Hardware Hardware;
        internal XElement[] ExtraElements;

        /// <summary>
        /// Its AdvancedSteps array is walked by position: findType pairs step i with formats[i],
        /// and UpdateFirmwareVersioning restores its snapshot by the same index.
        /// </summary>
        public Wizard Wizard;

        internal int[] NOT_ALLOWED_INDEX = new int[] { 910, 911, 912, 913, 914, 915, 916, 917, 918, 919, 920, 921, 922, 923, 924, 925, 926, 927, 928, 929, 930 };

        /// <summary>
        /// Backing field for Fahrenheit; assigning it directly skips the Changed event.
        /// </summary>
        internal static bool fahrenheit = false;

        internal delegate void FahrenheitEventHandler();

        /// <summary>
        /// Called by UpdateFirmwareVersioning after the values are captured, so an override may
        /// reset every point, but the number and order of AdvancedSteps must stay the same because
        /// the saved values are restored by index.
        /// </summary>
        public abstract void DefaultAllPoints();

        /// <summary>
        /// Called after DefaultAllPoints and before the saved values are written back in
        /// UpdateFirmwareVersioning.
        /// </summary>
        internal abstract void UpdateOptionAvailability();

        internal abstract void setManager(Manager manager);

        /// <summary>
        /// Used by Connection class to push data into the hardware file. Used for updating values from device.
        /// </summary>
        /// <param name="data">2D Array of bytes sent from the connected device.</param>
        public abstract bool ConnectionRead(byte[][] data);

        /// <summary>
        /// Used by Connection class to communicate to the connection layer as to what values are being set to the device. Used for updating values to device.
        /// </summary>
        /// <param name="ui">Bytes from the UI settings to mkae calculations from.</param>
        /// <param name="formats">The formats being sent we need to process and only send those that have changed.</param>
        public abstract byte[][] ConnectionWrite(byte[] ui, int[] formats);

        /// <summary>
        /// Reads the optional name, note, index and parHeader children of the root. Any child that
        /// is absent leaves the matching field at its current value, so a partial document only
        /// overwrites what it names.
        /// </summary>
        public void LoadXML(XDocument doc)
        {
            // A null document is rejected up front with an explicit exception; a document with no
            // root fails instead at the first element lookup below.
            if (doc == null)
                throw new NullReferenceException("XDocument cannot be null.");
            XElement xml = doc.Root;

            if (xml.Element("name") != null)
                Name = xml.Element("name").Value;
            if (xml.Element("note") != null)
                Notes = xml.Element("note").Value;
            // int.Parse throws on text that is not a whole number, such as "3.0", after Name and
            // Notes have already been assigned.
            if (xml.Element("index") != null)
                Index = int.Parse(xml.Element("index").Value);
            if (xml.Element("parHeader") != null)
                ParameterHeader = xml.Element("parHeader").Value;
        }


        /// <summary>
        /// Writes the same four element names that LoadXML looks for, so a saved collection can be
        /// read back. Index is passed as an int and the other three as strings.
        /// </summary>
        public void SaveXML(XElement esaved)
        {
            Data.Util.WriteObjectSingleOrArray(esaved, this.Name, "name");
            Data.Util.WriteObjectSingleOrArray(esaved, this.Notes, "note");
            Data.Util.WriteObjectSingleOrArray(esaved, this.Index, "index");
            Data.Util.WriteObjectSingleOrArray(esaved, this.ParameterHeader, "parHeader");
        }

        /// <summary>
        /// Keeps the user's advanced values across a firmware change. It snapshots each step's
        /// value, resets all points, recomputes option availability, and then writes the snapshot
        /// back step by step. Capturing must come first, since DefaultAllPoints would otherwise
        /// overwrite the values being kept.
        /// </summary>
        internal void UpdateFirmwareVersioning()
        {
            //Temporarily store values
            List<object> values = new List<object>();
            // Each value is boxed according to the exact runtime type of its point: IntPoint gives
            // value, EnumPoint its enumIndex, FloatPoint value, BoolPoint isOn, and BoolArrayPoint
            // its isOn array. Subclasses of these types fail the equality checks and fall through
            // to the exception.
            for (int i = 0; i < Wizard.AdvancedSteps.Length; i++)
            {
                //Copy all values for input
                if (Wizard.AdvancedSteps[i].Get().GetType().Equals(typeof(IntPoint)))
                {
                    values.Add(((IntPoint)this.Wizard.AdvancedSteps[i].Get()).value);
                }
                else if (Wizard.AdvancedSteps[i].Get().GetType().Equals(typeof(EnumPoint)))
                {
                    values.Add(((EnumPoint)this.Wizard.AdvancedSteps[i].Get()).enumIndex);
                }
                else if (Wizard.AdvancedSteps[i].Get().GetType().Equals(typeof(FloatPoint)))
                {
                    values.Add(((FloatPoint)this.Wizard.AdvancedSteps[i].Get()).value);
                }
                else if (Wizard.AdvancedSteps[i].Get().GetType().Equals(typeof(BoolPoint)))
                {
                    values.Add(((BoolPoint)this.Wizard.AdvancedSteps[i].Get()).isOn);
                }
                else if (Wizard.AdvancedSteps[i].Get().GetType().Equals(typeof(BoolArrayPoint)))
                {
                    values.Add(((BoolArrayPoint)this.Wizard.AdvancedSteps[i].Get()).isOn);
                }
                else
                {
                    // Thrown while values are still being captured and before DefaultAllPoints
                    // runs, so an unknown point type leaves every point as it was.
                    throw new Exception("Type missing when updating versioning: " + Wizard.AdvancedSteps[i].Get().GetType());
                }
            }

            //Wipe old data
            this.DefaultAllPoints();
            //Update availability
            this.UpdateOptionAvailability();

            // Runs after availability is recomputed. values[i] goes back to step i, so the list
            // and AdvancedSteps must line up one to one.
            for (int i = 0; i < Wizard.AdvancedSteps.Length; i++)
            {
                //Copy values back
                Wizard.AdvancedSteps[i].Set(values[i]);
            }
        }

        /// <summary>
        /// Compares the shared Hardware's firmware against major.minor: a higher major passes, and
        /// an equal major needs at least the given minor. With major 1 and minor 5, firmware 1.4
        /// fails, while 1.5, 1.9 and 2.0 pass.
        /// </summary>
        internal bool FirmwareVersionAtLeast(int major, int minor)
        {
            // When no hardware is attached, the firmware counts as new enough, so callers take
            // their newest branch.
            if (PointCollection.Hardware == null)
                return true;
            
            if (PointCollection.Hardware.GetFirmwareMajor() > major)
                return true;

            if (PointCollection.Hardware.GetFirmwareMajor() == major && PointCollection.Hardware.GetFirmwareMinor() >= minor)
                return true;

            return false;
        }

        /// <summary>
        /// Copies point values from read into write, either as one pair or as two arrays element by
        /// element. A null read does nothing, while a null write fails on GetType.
        /// </summary>
        internal void CopyValues(object read, object write)
        {
            if (read != null)
            {
                Type writeType = write.GetType();
                Type readType = read.GetType();
                // For arrays only the overlapping prefix is copied: with 5 read and 3 write
                // elements, indexes 0 to 2 go to ReadObjectValue and the rest are ignored.
                if (writeType.IsArray && readType.IsArray)
                {
                    Array readArray = (Array)read;
                    Array writeArray = (Array)write;
                    int length = readArray.Length < writeArray.Length ? readArray.Length : writeArray.Length;
                    for (int i = 0; i < length; i++)
                    {
                        ReadObjectValue(readArray.GetValue(i), writeArray.GetValue(i));
                    }
                }
                else if (!writeType.IsArray && !readType.IsArray)
                {
                    // A single pair is passed straight through; an array paired with a non-array
                    // is left alone without error.
                    ReadObjectValue(read, write);
                }
            }
        }

        /// <summary>
        /// Chooses a converter from the exact runtime types of read and write. IntPoint, EnumPoint,
        /// FloatPoint and BoolPoint convert in every pairing, while BoolArrayPoint and SetPoint
        /// copy only to their own type. Any other pair, including subclasses of these types,
        /// returns without changing write.
        /// </summary>
        internal void ReadObjectValue(Object read, Object write)
        {
            if (read.GetType().Equals(typeof(EnumPoint)))
            {
                if (write.GetType().Equals(typeof(EnumPoint)))
                {
                    this.ReadEnumPoint((EnumPoint)read, (EnumPoint)write);
                    return;
                }
                else if (write.GetType().Equals(typeof(IntPoint)))
                {
                    this.ReadEnumPoint((EnumPoint)read, (((IntPoint)write)));
                    return;
                }
                else if (write.GetType().Equals(typeof(FloatPoint)))
                {
                    this.ReadEnumPoint((EnumPoint)read, (((FloatPoint)write)));
                    return;
                }
                else if (write.GetType().Equals(typeof(BoolPoint)))
                {
                    this.ReadEnumPoint((EnumPoint)read, (((BoolPoint)write)));
                    return;
                }
            }
            else if (read.GetType().Equals(typeof(IntPoint)))
            {
                if (write.GetType().Equals(typeof(IntPoint)))
                {
                    this.ReadIntPoint((IntPoint)read, (IntPoint)write);
                    return;
                }
                else if (write.GetType().Equals(typeof(EnumPoint)))
                {
                    this.ReadIntPoint((IntPoint)read, (EnumPoint)write);
                    return;
                }
                else if (write.GetType().Equals(typeof(FloatPoint)))
                {
                    this.ReadIntPoint((IntPoint)read, (FloatPoint)write);
                    return;
                }
                else if (write.GetType().Equals(typeof(BoolPoint)))
                {
                    this.ReadIntPoint((IntPoint)read, (BoolPoint)write);
                    return;
                }
            }
            else if (read.GetType().Equals(typeof(FloatPoint)))
            {
                if (write.GetType().Equals(typeof(FloatPoint)))
                {
                    this.ReadFloatPoint((FloatPoint)read, (FloatPoint)write);
                    return;
                }
                else if (write.GetType().Equals(typeof(IntPoint)))
                {
                    this.ReadFloatPoint((FloatPoint)read, (IntPoint)write);
                    return;
                }
                else if (write.GetType().Equals(typeof(EnumPoint)))
                {
                    this.ReadFloatPoint((FloatPoint)read, (EnumPoint)write);
                    return;
                }
                else if (write.GetType().Equals(typeof(BoolPoint)))
                {
                    this.ReadFloatPoint((FloatPoint)read, (BoolPoint)write);
                    return;
                }
            }
            else if (read.GetType().Equals(typeof(BoolPoint)))
            {
                if (write.GetType().Equals(typeof(BoolPoint)))
                {
                    this.ReadBoolPoint((BoolPoint)read, (BoolPoint)write);
                    return;
                }
                else if (write.GetType().Equals(typeof(EnumPoint)))
                {
                    this.ReadBoolPoint((BoolPoint)read, (EnumPoint)write);
                    return;
                }
                else if (write.GetType().Equals(typeof(IntPoint)))
                {
                    this.ReadBoolPoint((BoolPoint)read, (IntPoint)write);
                    return;
                }
                else if (write.GetType().Equals(typeof(FloatPoint)))
                {
                    this.ReadBoolPoint((BoolPoint)read, (FloatPoint)write);
                    return;
                }
            }
            else if ((read.GetType().Equals(typeof(BoolArrayPoint))) && (write.GetType().Equals(typeof(BoolArrayPoint))))
            {
                this.ReadBoolArrayPoint((BoolArrayPoint)read, (BoolArrayPoint)write);
                return;
            }
            else if ((read.GetType().Equals(typeof(SetPoint))) && (write.GetType().Equals(typeof(SetPoint))))
            {
                // SetPoint copies only to SetPoint; ReadSetPoint decides which inner point carries
                // the value.
                this.ReadSetPoint((SetPoint)read, (SetPoint)write);
            }
        }

        #region Read Value
        /// <summary>
        /// The index is copied only when write lists it among its valid options; otherwise write
        /// keeps its own value.
        /// </summary>
        internal void ReadEnumPoint(EnumPoint read, EnumPoint write)
        {
            if (write.validOptions.Contains(read.enumIndex))
                write.enumIndex = read.enumIndex;
        }

        /// <summary>
        /// The enum index is used as a number and copied only when it lies within write's floor and
        /// ceiling, inclusive. Index 3 against a range of 0 to 2 leaves write unchanged.
        /// </summary>
        internal void ReadEnumPoint(EnumPoint read, IntPoint write)
        {
            if (read.enumIndex >= write.valueFloor && read.enumIndex <= write.valueCeiling)
                write.value = read.enumIndex;
        }

        internal void ReadEnumPoint(EnumPoint read, FloatPoint write)
        {
            if (read.enumIndex >= write.valueFloor && read.enumIndex <= write.valueCeiling)
                write.value = read.enumIndex;
        }

        /// <summary>
        /// Only index 1 turns the bool on; 0, 2 and every other index turn it off.
        /// </summary>
        internal void ReadEnumPoint(EnumPoint read, BoolPoint write)
        {
            write.isOn = (read.enumIndex == 1) ? true : false;
        }


        /// <summary>
        /// An integer value becomes an enum index only if write offers it as a valid option.
        /// </summary>
        internal void ReadIntPoint(IntPoint read, EnumPoint write)
        {
            if (write.validOptions.Contains(read.value))
                write.enumIndex = read.value;
        }

        /// <summary>
        /// The value is copied without checking write's floor or ceiling, unlike the conversions
        /// from enum and bool sources.
        /// </summary>
        internal void ReadIntPoint(IntPoint read, IntPoint write)
        {
            write.value = read.value;
        }

        internal void ReadIntPoint(IntPoint read, FloatPoint write)
        {
            write.value = read.value;
        }

        internal void ReadIntPoint(IntPoint read, BoolPoint write)
        {
            // Only exactly 1 turns the bool on; values such as 2 or -1 turn it off.
            write.isOn = (read.value == 1) ? true : false;
        }


        /// <summary>
        /// The cast truncates toward zero, so 2.9 selects option 2 and -0.5 selects option 0,
        /// provided the option is valid.
        /// </summary>
        internal void ReadFloatPoint(FloatPoint read, EnumPoint write)
        {
            int t = (int)read.value;
            if (write.validOptions.Contains(t))
                write.enumIndex = t;
        }

        /// <summary>
        /// Truncates without any range check, so 7.8 becomes 7.
        /// </summary>
        internal void ReadFloatPoint(FloatPoint read, IntPoint write)
        {
            write.value = (int)read.value;
        }

        internal void ReadFloatPoint(FloatPoint read, FloatPoint write)
        {
            write.value = read.value;
        }

        /// <summary>
        /// Anything above 0.5 counts as on; 0.5 itself is off.
        /// </summary>
        internal void ReadFloatPoint(FloatPoint read, BoolPoint write)
        {
            write.isOn = (read.value > 0.5f) ? true : false;
        }


        /// <summary>
        /// On maps to 1 and off to 0, and the result is applied only if write accepts that option.
        /// </summary>
        internal void ReadBoolPoint(BoolPoint read, EnumPoint write)
        {
            int t = (read.isOn == true) ? 1 : 0;
            if (write.validOptions.Contains(t))
                write.enumIndex = t;
        }

        /// <summary>
        /// Uses the same 1 or 0 mapping, applied only inside write's inclusive range; a range of 2
        /// to 10 rejects both values.
        /// </summary>
        internal void ReadBoolPoint(BoolPoint read, IntPoint write)
        {
            int t = (read.isOn == true) ? 1 : 0;
            if (t >= write.valueFloor && t <= write.valueCeiling)
                write.value = t;
        }

        internal void ReadBoolPoint(BoolPoint read, FloatPoint write)
        {
            float t = (read.isOn == true) ? 1 : 0;
            if (t >= write.valueFloor && t <= write.valueCeiling)
                write.value = t;
        }

        internal void ReadBoolPoint(BoolPoint read, BoolPoint write)
        {
            write.isOn = read.isOn;
        }

        /// <summary>
        /// Copies the shorter of the two lengths; with 7 read flags and 8 write flags, write's last
        /// flag keeps its value.
        /// </summary>
        internal void ReadBoolArrayPoint(BoolArrayPoint read, BoolArrayPoint write)
        {
            int highest = read.isOn.Length > write.isOn.Length ? write.isOn.Length : read.isOn.Length;
            for (int i = 0; i < highest; i++)
            {
                write.isOn[i] = read.isOn[i];
            }
        }

        /// <summary>
        /// An ADC10 source copies its float inner value. Any other source, or an ADC10 source with
        /// no float inner, copies the bool inner instead when that exists. Write must already hold
        /// the matching inner point.
        /// </summary>
        internal void ReadSetPoint(SetPoint read, SetPoint write)
        {
            if (read.type == SetPoint.Types.ADC10 && read.floatinternal != null)
            {
                write.floatinternal.value = read.floatinternal.value;
            }
            else if (read.boolinternal != null)
            {
                write.boolinternal.isOn = read.boolinternal.isOn;
            }
        }

        #endregion

        #region nontemperaturepoint conversion optional changes
        /// <summary>
        /// This method rounds to the precision of the Set points which are in format 15
        /// </summary>
        /// <param name="value">The value you would like to round. Generally is (celsius / a / h / b).</param>
        /// <param name="range">The value of adcmax - adcmin (generally float adcmax = valueCeiling; which is in farenheit unless EasySet.Core.Hardware.PointCollection.fahrenheit == false; and adcmin = valueFloor; which is in farenheit unless EasySet.Core.Hardware.PointCollection.fahrenheit == false;).</param>
        /// <returns>Returns rounded float set value</returns>
        internal float RoundToPrecision(float value, float range)
        {
            // Picks the step size from the range: whole numbers above 100, halves above 50, fifths
            // above 25, and tenths otherwise. With range 60, 23.37 doubles to 46.74, rounds to 47
            // and halves to 23.5. Math.Round here rounds halves to even, so a value exactly
            // between two steps goes to the even neighbour.
            if (range > 100)
                return (float)Math.Round(value);
            else if (range > 50)
                return (float)Math.Round(value * 2f) / 2f;
            else if (range > 25)
                return (float)Math.Round(value * 5f) / 5f;
            else
                return (float)Math.Round(value, 1);
        }
        #endregion

        #region Equals Etc Operators
        public override bool Equals(object obj)
        {
            return Equals(obj as PointCollection);
        }

        /// <summary>
        /// Compares Name and Notes with ordinal string equality, plus Index; ParameterHeader,
        /// Wizard and the point values are ignored.
        /// </summary>
        public bool Equals(PointCollection pc)
        {
            if (pc == null)
                return false;
            else
            {
                if (this.Name == pc.Name && this.Notes == pc.Notes && this.Index == pc.Index)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Hashes the name and notes when both are set, and the index otherwise. Equal collections
        /// share Name and Notes, so they always take the same branch and get the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            if (Name != null && Notes != null)
                return Name.GetHashCode() ^ Notes.GetHashCode();
            else
                return Index.GetHashCode();
        }
        #endregion


        #region Object Methods
        /// <summary>
        /// Set from the index element in LoadXML and used in both equality and hashing.
        /// </summary>
        public int Index { get; internal set; }
        public string GetName()
        {
            return this.Name;
        }
        /// <summary>
        /// Always reports success, and accepts null.
        /// </summary>
        public bool SetName(string newName)
        {
            Name = newName;
            return true;
        }
        public string GetNotes()
        {
            return this.Notes;
        }
        public bool SetNotes(string newnote)
        {
            Notes = newnote;
            return true;
        }
        #endregion





        #region Fahrenheit
        /// <summary>
        /// Raised by every assignment to Fahrenheit, even when the value does not change.
        /// </summary>
        internal static event FahrenheitEventHandler Changed;

        /// <summary>
        /// Lists each advanced step as one "Parameter, value" line in step order, with bools shown
        /// as 1 or 0. An unknown point type throws instead of skipping the line.
        /// </summary>
        public override string ToString()
        {
            StringBuilder parStr = new StringBuilder();
            for (int i = 0; i < this.Wizard.AdvancedSteps.Length; i++)
            {
                Point point = this.Wizard.AdvancedSteps[i].Get();
                if (point.GetType().Equals(typeof(IntPoint)))
                {
                    parStr.AppendLine(point.Parameter + ", " + ((IntPoint)point).value);
                }
                else if (point.GetType().Equals(typeof(EnumPoint)))
                {
                    parStr.AppendLine(point.Parameter + ", " + ((EnumPoint)point).enumIndex);
                }
                else if (point.GetType().Equals(typeof(FloatPoint)))
                {
                    parStr.AppendLine(point.Parameter + ", " + ((FloatPoint)point).value);
                }
                else if (point.GetType().Equals(typeof(BoolPoint)))
                {
                    var value = ((BoolPoint)point).isOn ? 1 : 0;
                    parStr.AppendLine(point.Parameter + ", " + value);
                }
                else if (point.GetType().Equals(typeof(BoolArrayPoint)))
                {
                    // The flags are packed as format 0x0d and only the packed byte is printed, so
                    // flags true, false, true give 5.
                    var value = packetBoolArrayWrite(((BoolArrayPoint)point).isOn, 13)[1];
                    parStr.AppendLine(point.Parameter + ", " + value);
                }
                else
                {
                    throw new Exception("Type couldnt be found for parameter " + point.Parameter + " : " + this.Wizard.AdvancedSteps[i].Get().GetType());
                }
            }
            return parStr.ToString();
        }

        /// <summary>
        /// Shared unit flag for all collections. ByteUIValues starts from it and keeps it on only
        /// when the ui bytes also select Fahrenheit.
        /// </summary>
        internal static bool Fahrenheit
        {
            get
            {
                return fahrenheit;
            }
            set
            {
                fahrenheit = value;
                if (Changed != null)
                    Changed();
            }
        }
        #endregion
        #region getmisc

        /// <summary>
        /// Maps a value range to a step size, with each bound inclusive: 25.5 or less gives 0.1, 60
        /// gives 0.5, 750 gives 5, and anything over 10000 gives 100.
        /// </summary>
        internal double getStepSize(double range)
        {
            if (range <= 25.5)
                return .1;
            else if (range <= 51)
                return .2;
            else if (range <= 100)
                return .5;
            else if (range <= 500)
                return 2;
            else if (range <= 1000)
                return 5;
            else if (range <= 2550)
                return 10;
            else if (range <= 5000)
                return 20;
            else if (range <= 10000)
                return 50;
            else
                return 100;
        }

        /// <summary>
        /// Builds the three-byte packet for one advanced step from its current value and
        /// formats[index]. An index beyond either array yields three zero bytes instead of
        /// throwing. calcAsFahrenheit stays at its default of false, so a format 0x04 value is
        /// packed with the Celsius offset.
        /// </summary>
        internal byte[] findType(int index, int[] formats, byte[] ui)
        {
            if ((formats.Length - 1) < index || (this.Wizard.AdvancedSteps.Length - 1) < index)
                return new byte[] { 0x00, 0x00, 0x00 };
            // Dispatch uses the exact point type, as in UpdateFirmwareVersioning; a BoolPoint
            // passes a bool and a BoolArrayPoint passes its flag array.
            if (this.Wizard.AdvancedSteps[index].Get().GetType().Equals(typeof(IntPoint)))
            {
                return parameterWrite(((IntPoint)this.Wizard.AdvancedSteps[index].Get()).value, formats[index], ui);
            }
            else if (this.Wizard.AdvancedSteps[index].Get().GetType().Equals(typeof(EnumPoint)))
            {
                return parameterWrite(((EnumPoint)this.Wizard.AdvancedSteps[index].Get()).enumIndex, formats[index], ui);
            }
            else if (this.Wizard.AdvancedSteps[index].Get().GetType().Equals(typeof(FloatPoint)))
            {
                return parameterWrite(((FloatPoint)this.Wizard.AdvancedSteps[index].Get()).value, formats[index], ui);
            }
            else if (this.Wizard.AdvancedSteps[index].Get().GetType().Equals(typeof(BoolPoint)))
            {
                return parameterWrite(((BoolPoint)this.Wizard.AdvancedSteps[index].Get()).isOn, formats[index], ui);
            }
            else if (this.Wizard.AdvancedSteps[index].Get().GetType().Equals(typeof(BoolArrayPoint)))
            {
                return parameterWrite(((BoolArrayPoint)this.Wizard.AdvancedSteps[index].Get()).isOn, formats[index], ui);
            }
            else
            {
                throw new Exception("Advanced " + index + " type couldnt be found: " + this.Wizard.AdvancedSteps[index].Get().GetType());
            }
        }

        /// <summary>
        /// Returns the seconds that the 0x06 time encoding will actually store, by encoding to a
        /// byte and decoding it again. Below 300 the steps are 5 s, so 137 gives byte 27 and 135 s.
        /// Up to 3599 the steps are 30 s, so 1000 gives 33 + 50 = 83 and 990 s. From 3600 the steps
        /// are 600 s, so 7200 gives byte 176 and 7200 s.
        /// </summary>
        internal int RoundTimeFormat112(int seconds)
        {
            //case 6:
            byte value = 0;
            if (seconds < 300)
                value = (byte)(seconds / 5);
            else if (seconds > 299 && seconds < 3600)
                value = (byte)((seconds / 30) + 50);
            else
                value = (byte)((seconds / 600) + 164);
            // The decode bounds meet the encode bounds: 300 s encodes to 60 and 3600 s to 170,
            // each the first byte of its band.
            if (value < 60)
                return (value) * 5;
            else if (value > 59 && value < 170)
                return ((value - 50) * 30);
            else
                return ((value - 164) * 600);
        }

        /// <summary>
        /// Encoder half of the same 0x06 scheme, using the same arithmetic as packetIntWrite for
        /// that format. The byte holds the result only below 55200 seconds, because 600-second
        /// steps from 164 reach 255 at 55199.
        /// </summary>
        internal byte GetByteTimeFormat112(int value)
        {
            //case 6:
            if (value < 300)
                return (byte)(value / 5);
            else if (value > 299 && value < 3600)
                return (byte)((value / 30) + 50);
            else
                return (byte)((value / 600) + 164);
        }

        /// <summary>
        /// Decoder half, matching packetIntRead for format 0x06; byte 255 gives (255 - 164) * 600 =
        /// 54600 s.
        /// </summary>
        internal int GetSecondsTimeFormat112(byte value)
        {
            //case 6:
            if (value < 60)
                return (value) * 5;
            else if (value > 59 && value < 170)
                return ((value - 50) * 30);
            else
                return ((value - 164) * 600);
        }

        /// <summary>
        /// Rounds to what the alarm encoding stores, using whichever band layout the firmware check
        /// selects.
        /// </summary>
        internal int RoundTimeFormat112Alarm(int seconds)
        {
            byte value = Convert112AlarmSeconds(seconds);
            return Convert112AlarmByte(value);
        }
        /// <summary>
        /// From firmware 1.5, or with no hardware attached, the alarm encoding adds three longer
        /// bands after the 600-second band: hourly from 8 h, four-hourly from 23 h, and
        /// twelve-hourly from 72 h. For example, 90000 s falls in the four-hour band: 90000 / 14400
        /// = 6, plus 222 gives 228, which Convert112AlarmByte turns back into 86400 s.
        /// </summary>
        internal byte Convert112AlarmSeconds(int seconds)
        {
            if (FirmwareVersionAtLeast(1, 5))
            {
                byte value = 0;
                if (seconds < 300)
                    value = (byte)(seconds / 5);
                else if (seconds >= 300 && seconds < 3600)
                    value = (byte)((seconds / 30) + 50);
                else if (seconds >= 3600 && seconds < 28800)
                    value = (byte)((seconds / 600) + 164);
                else if (seconds >= 28800 && seconds < 82800)
                    value = (byte)((seconds / 3600) + 204);
                else if (seconds >= 82800 && seconds < 259200)
                    value = (byte)((seconds / 14400) + 222);
                else
                    value = (byte)((seconds / 43200) + 234);
                return value;
            }
            else
            {
                // Older firmware keeps only the three bands of the 0x06 time format, so every
                // value of an hour or more uses 600-second steps.
                byte value = 0;
                if (seconds < 300)
                    value = (byte)(seconds / 5);
                else if (seconds >= 300 && seconds < 3600)
                    value = (byte)((seconds / 30) + 50);
                else
                    value = (byte)((seconds / 600) + 164);
                return value;
            }
        }
        /// <summary>
        /// Same encoding as the overload above, but version15 chooses the band layout instead of
        /// the shared Hardware, so it works without a firmware source.
        /// </summary>
        internal byte Convert112AlarmSeconds(int seconds, bool version15)
        {
            if (version15)
            {
                byte value = 0;
                if (seconds < 300)
                    value = (byte)(seconds / 5);
                else if (seconds >= 300 && seconds < 3600)
                    value = (byte)((seconds / 30) + 50);
                else if (seconds >= 3600 && seconds < 28800)
                    value = (byte)((seconds / 600) + 164);
                else if (seconds >= 28800 && seconds < 82800)
                    value = (byte)((seconds / 3600) + 204);
                else if (seconds >= 82800 && seconds < 259200)
                    value = (byte)((seconds / 14400) + 222);
                else
                    value = (byte)((seconds / 43200) + 234);
                return value;
            }
            else
            {
                byte value = 0;
                if (seconds < 300)
                    value = (byte)(seconds / 5);
                else if (seconds >= 300 && seconds < 3600)
                    value = (byte)((seconds / 30) + 50);
                else
                    value = (byte)((seconds / 600) + 164);
                return value;
            }
        }
        /// <summary>
        /// Inverse of Convert112AlarmSeconds, with band bounds that line up with the encoder: 28800
        /// s encodes to 212, the first hourly byte, and 259200 s encodes to 240, the first
        /// twelve-hour byte. The highest byte, 255, decodes to 21 * 43200 = 907200 s.
        /// </summary>
        internal int Convert112AlarmByte(byte value)
        {
            if (FirmwareVersionAtLeast(1, 5))
            {
                int eepvalue = value;
                if (eepvalue < 60)
                    return (eepvalue) * 5;
                else if (eepvalue >= 60 && eepvalue < 170)
                    return ((eepvalue - 50) * 30);
                else if (eepvalue >= 170 && eepvalue < 212)
                    return ((eepvalue - 164) * 600);
                else if (eepvalue >= 212 && eepvalue < 227)
                    return ((eepvalue - 204) * 3600);
                else if (eepvalue >= 227 && eepvalue < 240)
                    return ((eepvalue - 222) * 4 * 3600);
                else
                    return ((eepvalue - 234) * 12 * 3600);
            }
            else
            {
                int eepvalue = value;
                if (eepvalue < 60)
                    return (eepvalue) * 5;
                else if (eepvalue > 59 && eepvalue < 170)
                    return ((eepvalue - 50) * 30);
                else
                    return ((eepvalue - 164) * 600);
            }
        }
        /// <summary>
        /// Explicit-flag counterpart of the decoder above, to pair with the explicit-flag encoder.
        /// </summary>
        internal int Convert112AlarmByte(byte value, bool version15)
        {
            if (version15)
            {
                int eepvalue = value;
                if (eepvalue < 60)
                    return (eepvalue) * 5;
                else if (eepvalue >= 60 && eepvalue < 170)
                    return ((eepvalue - 50) * 30);
                else if (eepvalue >= 170 && eepvalue < 212)
                    return ((eepvalue - 164) * 600);
                else if (eepvalue >= 212 && eepvalue < 227)
                    return ((eepvalue - 204) * 3600);
                else if (eepvalue >= 227 && eepvalue < 240)
                    return ((eepvalue - 222) * 4 * 3600);
                else
                    return ((eepvalue - 234) * 12 * 3600);
            }
            else
            {
                int eepvalue = value;
                if (eepvalue < 60)
                    return (eepvalue) * 5;
                else if (eepvalue > 59 && eepvalue < 170)
                    return ((eepvalue - 50) * 30);
                else
                    return ((eepvalue - 164) * 600);
            }
        }
        #endregion

        #region serial
        /// <summary>
        /// Gets the UI settings from the Hardware obj
        /// </summary>
        /// <param name="ui">array of bytes</param>
        /// <returns>min,max,backlight,res,fah</returns>
        public static object[] ByteUIValues(byte[] ui)
        {
            // Defaults returned when ui is null: min, max and res of 1, backlight of -50, and the
            // unit taken straight from the shared Fahrenheit flag.
            float min = 1, max = 1, backlight = -50, res = 1;
            bool fah = Fahrenheit;
            if (ui == null)
                return new object[] { min, max, backlight, res, fah };

            // Fahrenheit is reported only when the shared flag is set and bits 3 to 5 of ui[4]
            // read 0b010. For ui[4] = 0x10 those bits give 2, so with the flag set fah is true.
            fah = (Fahrenheit && 0b10 == (ui[4] & 0b00111000) >> 3);

            // The high nibble of ui[3] picks min: 0 gives 1, 1 gives 2, 2 gives 5, and 3 to 15
            // give 10.
            int minSelector = (ui[3] >> 4);
            if (minSelector == 0)
                min = 1;
            else if (minSelector == 1)
                min = 2;
            else if (minSelector == 2)
                min = 5;
            else
                min = 10;

            // The top two bits of ui[4] pick max: 0 gives 0.1, 1 gives 1, and 2 or 3 give 10.
            int maxSelector = (ui[4] >> 6);
            if (maxSelector == 0)
                max = .1f;
            else if (maxSelector == 1)
                max = 1;
            else
                max = 10;

            // ui must hold at least six bytes here, and seven when bit 2 of ui[3] is set.
            backlight = (float)ui[5];

            // Bit 2 of ui[3] sets res to 2 and replaces backlight with the difference ui[6] -
            // ui[5], which can be negative; with ui[5] = 20 and ui[6] = 50 it is 30.
            if ((ui[3] & 0b00000100) == 0b00000100)
            {
                res = 2;
                backlight = (ui[6] - ui[5]);
            }

            // The order is fixed and callers cast by position: floats at indexes 0 to 3 and the
            // bool at index 4.
            return new object[] { min, max, backlight, res, fah };
        }
        /// <summary>
        /// Checks the hardware file to find type for the requested format
        /// </summary>
        /// <param name="format"></param>
        /// <returns>16 bit => int, 8 bit => 1.333f, bool => bool, 2 bool => bool[] {b,b}</returns>
        public static object CheckFormat(int format)
        {
            // Returns a sample object whose type names the value kind of a format: int 1, float
            // 1.333, bool true, or a two-element bool array. It uses the same four groups as
            // parameterRead and parameterWrite, and every format from 0x80 up counts as an integer
            // format here.
            if (format == 0x01 || format == 0x02 || format == 0x04 || format == 0x06 || format == 0x07 || format == 0x08 ||
                                        format == 0x0a || format == 0x0b || format == 0x0c || format == 0x13 || format >= 0x80)
                return 1;

            else if (format == 0x03 || format == 0x05 || format == 0x0e || format == 0x0f || format == 0x10 || format == 0x11 || format == 0x12)
                return (float)(1.333);

            else if (format == 0x00 || (format >= 0x40 && format <= 0x4f))
                return true;

            else if (format == 0x09 || format == 0x0d)
                return new bool[] { true, true };

            else
                throw new Exception("Missing format specified: " + format);
        }

        /// <summary>
        /// The first format of each 4-bit range from 0x90 on; see packetIntRead.
        /// </summary>
        public enum FormatOptions
        {
            Uh4eTLFormat = 0x90,
            HLFormat = 0xA0,
            X4Format = 0xB0,
            Y8Format = 0xC0
        }

        #region bytearrayread
        /// <summary>
        /// Decodes the value in a received packet: packet[3] is the format code, packet[4] the low
        /// value byte and, for float formats, packet[5] the high byte. The result is a boxed int,
        /// float, bool or bool array depending on the format group, and ui is passed on for the int
        /// and float groups.
        /// </summary>
        internal static object parameterRead(byte[] packet, byte[] ui = null)
        {
            // These four format groups match those in CheckFormat and parameterWrite, and a change
            // to one needs the same change in the others.
            if (packet[3] == 0x01 || packet[3] == 0x02 || packet[3] == 0x04 || packet[3] == 0x06 || packet[3] == 0x07 || packet[3] == 0x08 || packet[3] == 0x0a ||
                packet[3] == 0x0b || packet[3] == 0x0c || packet[3] == 0x13 || packet[3] >= 0x80)
            {
                return packetIntRead(packet[4], packet[3], ui);
            }
            else if (packet[3] == 0x03 || packet[3] == 0x05 || packet[3] == 0x0e || packet[3] == 0x0f || packet[3] == 0x10 || packet[3] == 0x11 || packet[3] == 0x12)
            {
                // Float formats read two value bytes, so the packet needs at least six.
                return packetFloatRead(packet[4], packet[5], packet[3], ui);
            }
            else if (packet[3] == 0x00 || (packet[3] >= 0x40 && packet[3] <= 0x4f))
            {
                return packetBoolRead(packet[4], packet[3]);
            }
            else if (packet[3] == 0x09 || packet[3] == 0x0d)
            {
                return packetBoolArrayRead(packet[4], packet[3]);
            }
            else
            {
                throw new Exception("Missing format specified: " + packet[3]);
            }
        }

        private static int packetIntRead(byte value, int format, byte[] ui)
        {
            // ui may be null, in which case fah is just the shared Fahrenheit flag.
            bool fah = (bool)ByteUIValues(ui)[4];

            if (format == 0x01)
            {
                return value;
            }
            else if (format == 0x02)
            {
                return value;
            }
            else if (format == 0x04)
            {
                // Format 0x04 stores a temperature offset by 50: byte 50 reads as 0 in Celsius,
                // and in Fahrenheit as 50 * 2 - 58 = 42.
                if (fah)
                    return value * 2 - 58;
                else
                    return value - 50;
            }
            else if (format == 0x06)
            {
                // Format 0x06 is the three-band time code that GetSecondsTimeFormat112 also
                // decodes.
                if (value < 60)
                    return (value) * 5;
                else if (value > 59 && value < 170)
                    return ((value - 50) * 30);
                else
                    return ((value - 164) * 600);
            }
            else if (format == 0x07)
            {
                // The byte counts steps of 50 here and steps of 15 for 0x08 below, so byte 4 reads
                // as 200 or as 60.
                return 50 * value;
            }
            else if (format == 0x08)
            {
                return value * 15;
            }
            else if (format >= 0x80 && format < (0x80 + 0x10))
            {
                // 0x80 to 0x8F read the low nibble, so 0xA7 gives 7.
                return 0b00001111 & value;
            }
            else if (format >= (0x80 + 0x10) && format < (0x80 + 0x10 + 0x10))
            {
                // 0x90 to 0x9F read the high nibble, so 0xA7 gives 10.
                return (0b11110000 & value) >> 4;
            }
            else if (format >= (0x80 + 0x10 + 0x10) && format < (0x80 + 0x10 + 0x10 + 0x10))
            {
                // 0xA0 to 0xAF read the low nibble again.
                return 0b00001111 & value;
            }
            else if (format > (0x80 + 0x10 + 0x10 + 0x10) && format < (0x80 + 0x10 + 0x10 + 0x10 + 0x10 - 1))
            {
                // Both bounds are strict, so only 0xB1 to 0xBE reach this branch; they read the
                // high nibble.
                return value >> 4;
            }
            else
            {
                throw new Exception("Missing format specified: " + format);
            }
        }
        /// <summary>
        /// Unpacks the float formats using min, max, backlight, res and fah from ByteUIValues; with
        /// ui null these are 1, 1, -50, 1 and the shared Fahrenheit flag.
        /// </summary>
        private static float packetFloatRead(byte valuesL, byte valuesH, int format, byte[] ui)
        {
            object[] os = ByteUIValues(ui);
            float min = (float)os[0];
            float max = (float)os[1];
            float backlight = (float)os[2];
            float res = (float)os[3];
            bool fah = (bool)os[4];

            switch (format)
            {
                case 0x03:
                    // Tenths: byte 235 gives 23.5.
                    return (float)(valuesL / 10d);
                case 0x05:
                    // The multiply by 0.5 and then by 2 cancel out, so this is round(byte * 200 /
                    // 255) / 2, a 0 to 100 scale in halves: byte 128 gives 100.39, which rounds to
                    // 100 and returns 50.
                    return (float)Math.Round((float)(((valuesL * 200d / 255d) * .5d) * 2f)) / 2f;
                case 0x0e:
                    float rs;
                    // Signed around 127, scaled by max and doubled in Fahrenheit: with max 0.1,
                    // byte 150 gives 2.3, or 4.6 in Fahrenheit.
                    if (fah)
                        rs = (float)(((valuesL) - 127) * 2);
                    else
                        rs = (float)(((valuesL) - 127));
                    rs *= max;
                    return rs;
                case 0x0f:
                    // Product of all the scales: byte 20 with min 5, max 0.1 and res 1 gives 10,
                    // or 20 in Fahrenheit.
                    float rsvalue = (valuesL * min) * max * res;
                    if (fah)
                        rsvalue *= 2;
                    return rsvalue;
                case 0x10:
                    // Scaled by min and res, then shifted by backlight * 10. With res 1 the shift
                    // also subtracts 500, or 580 after the Fahrenheit doubling. With min 1, res 1,
                    // backlight 50 and max 0.1, byte 100 gives 100 + 500 - 500 = 100, which times
                    // 0.1 is 10.
                    float rsvalue2 = (valuesL * min) * res;
                    if (fah)
                    {
                        if (res == 1)
                            rsvalue2 = ((rsvalue2 + (backlight * 10)) * 2) - 580;
                        else
                            rsvalue2 = ((rsvalue2 * 2) - (backlight * 20));
                    }
                    else
                    {
                        if (res == 1)
                            rsvalue2 = rsvalue2 + (backlight * 10) - 500;
                        else
                            rsvalue2 -= (backlight * 10);
                    }
                    return (rsvalue2 * max);
                case 0x11:
                    // Ten-bit raw value with the low two bits of valuesH above valuesL, so high 1
                    // and low 44 give 300. res plays no part in this format; with min 1, backlight
                    // 50 and max 0.1 the result is 30.
                    int newReg = (((valuesH & (0b11)) << 8) + valuesL);
                    float rsvalue3 = ((newReg * min));
                    if (fah)
                        rsvalue3 = ((rsvalue3 + backlight * 10) * 2) - 580;
                    else
                        rsvalue3 = rsvalue3 + backlight * 10 - 500;

                    return rsvalue3 * max;
                case 0x12:
                    // The sum times 1000 divided by 1023 is integer arithmetic and truncates
                    // before the 0.1 scale: raw 1023 gives 100.0, and raw 100 gives 97 and so 9.7.
                    float rsvalue4 = (float)((valuesH * 256 + valuesL) * 1000 / (1024 - 1) *
                                                     .1);
                    return rsvalue4;
                default:
                    throw new Exception("Missing format specified: " + format);
            }
        }
        /// <summary>
        /// 0x00 is true for any non-zero byte; 0x40 to 0x4F each test one bit, chosen by the low
        /// nibble of the format.
        /// </summary>
        private static bool packetBoolRead(byte value, int format)
        {
            if (format == 0x00)
            {
                return Convert.ToBoolean(value);
            }
            else if (format >= 0x40 && format < 0x50)
            {
                // For 0x43 the mask is 2^3 = 8, so byte 0x0C reads true.
                int c = (int)Math.Pow(2, format - 0x40);
                return Convert.ToBoolean(value & c);
            }
            else
            {
                throw new Exception("Missing format specified: " + format);
            }
        }

        /// <summary>
        /// Unpacks flags least significant bit first: 0x09 yields 7 flags and 0x0d yields 8, and
        /// byte 0b101 gives true, false, true, then false for the rest.
        /// </summary>
        private static bool[] packetBoolArrayRead(byte value, int format)
        {
            if (format == 0x09)
            {
                //7 indexes
                bool[] reOrder = new bool[7];
                byte data = value;
                for (int i = 0; i < 7; i++)
                {
                    // Each pass takes bit 0 and then shifts the byte right, so flag i comes from
                    // bit i.
                    reOrder[i] = Convert.ToBoolean(data & 0b00000001);
                    data = (byte)(data >> 1);
                }
                return reOrder;
            }
            else if (format == 0x0d)
            {
                //8 indexes
                bool[] reOrder = new bool[8];
                byte data = value;
                for (int i = 0; i < 8; i++)
                {
                    reOrder[i] = Convert.ToBoolean(data & 0b00000001);
                    data = (byte)(data >> 1);
                }
                return reOrder;
            }
            else
            {
                throw new Exception("Missing format specified: " + format);
            }
        }
        #endregion

        #region bytearraywrite
        /// <summary>
        /// Packs one value into a three-byte packet of format, low byte and high byte, choosing the
        /// pack helper by format group and converting the boxed value to the type that group needs.
        /// calcAsFahrenheit affects only format 0x04; the float formats take their unit from ui
        /// instead.
        /// </summary>
        internal static byte[] parameterWrite(object value, int format, byte[] ui, bool calcAsFahrenheit = false)
        {
            int x = 0;
            if (format == 0x01 || format == 0x02 || format == 0x04 || format == 0x06 || format == 0x07 || format == 0x08 ||
                                        format == 0x0a || format == 0x0b || format == 0x0c || format == 0x13 || format >= 0x80)
            {
                // Floats become integers through Convert.ToInt16, which rounds to nearest with
                // halves going to even, so 2.5 gives 2 and 3.5 gives 4. Bools become 1 or 0, and
                // anything else must be a boxed int or the unboxing throws.
                if (value.GetType().Equals(typeof(float)))
                    x = Convert.ToInt16((float)value);
                else if (value.GetType().Equals(typeof(bool)))
                    x = Convert.ToInt16((bool)value);
                else
                    x = (int)value;
                return packetIntWrite(x, format, calcAsFahrenheit);
            }
            else if (format == 0x03 || format == 0x05 || format == 0x0e || format == 0x0f || format == 0x10 || format == 0x11 || format == 0x12)
            {
                // Ints are widened to float. Other values are cast to float inside the try, so a
                // boxed double, or any exception from packetFloatWrite, makes the method return
                // null instead of a packet.
                if (value.GetType().Equals(typeof(int)))
                    return packetFloatWrite(Convert.ToSingle(value), format, ui);
                else
                    try
                    {
                        return packetFloatWrite((float)value, format, ui);
                    }
                    catch
                    {
                        return null;
                    }
            }
            else if (format == 0x00 || (format >= 0x40 && format <= 0x4f))
            {
                // Bool formats need a boxed bool and flag-array formats need a bool array; any
                // other type throws from the cast.
                return packetBoolWrite((bool)value, format);
            }
            else if (format == 0x09 || format == 0x0d)
            {
                return packetBoolArrayWrite((bool[])value, format);
            }
            else
            {
                throw new Exception("Missing format specified: " + format);
            }
        }

        /// <summary>
        /// Packs an integer format with the format in byte 0, the encoded value in byte 1, and zero
        /// in byte 2. The casts to byte keep only the low eight bits of each result.
        /// </summary>
        private static byte[] packetIntWrite(int value, int format, bool calcAsFahrenheit)
        {
            byte[] cmds = new byte[3];
            cmds[0] = (byte)format;
            cmds[2] = 0;

            if (format == 0x01)
            {
                cmds[1] = (byte)value;
                return cmds;
            }
            else if (format == 0x02)
            {
                cmds[1] = (byte)value;
                return cmds;
            }
            else if (format == 0x04)
            {
                // Inverse of the 0x04 read: 0 in Celsius gives 50, and 42 in Fahrenheit gives (42
                // + 58) / 2 = 50. The Fahrenheit division is integer division, so an odd sum drops
                // its half.
                if (calcAsFahrenheit)
                    cmds[1] = (byte)(((value + 58) / 2));
                else
                    cmds[1] = (byte)(value + 50);
                return cmds;
            }
            else if (format == 0x06)
            {
                // Uses the same bands as GetByteTimeFormat112.
                if (value < 300)
                    cmds[1] = (byte)(value / 5);
                else if (value > 299 && value < 3600)
                    cmds[1] = (byte)((value / 30) + 50);
                else
                    cmds[1] = (byte)((value / 600) + 164);
                return cmds;
            }
            else if (format == 0x07)
            {
                // Integer division truncates, so 175 packs to 3 and reads back as 150.
                cmds[1] = (byte)(value / 50);
                return cmds;
            }
            else if (format == 0x08)
            {
                cmds[1] = (byte)(value / 15);
                return cmds;
            }
            else if (format >= 0x80 && format < (0x80 + 0x10))
            {
                cmds[1] = (byte)(value);
                return cmds;
            }
            else if (format >= (0x80 + 0x10) && format < (0x80 + 0x10 + 0x10))
            {
                // 0x90 to 0x9F put the value in the high nibble: 10 becomes 0xA0, which
                // packetIntRead reads back as 10.
                byte buffer = (byte)(value << 4);
                cmds[1] = buffer;
                return cmds;
            }
            else if (format >= (0x80 + 0x10 + 0x10) && format < (0x80 + 0x10 + 0x10 + 0x10))
            {
                // 0xA0 to 0xAF keep only the low nibble, so 18 packs as 2.
                cmds[1] = (byte)(0b00001111 & value);
                return cmds;
            }
            else if (format > (0x80 + 0x10 + 0x10 + 0x10) && format < (0x80 + 0x10 + 0x10 + 0x10 + 0x10 - 1))
            {
                // 0xB1 to 0xBE shift the value into the high nibble, as 0x90 to 0x9F do.
                cmds[1] = (byte)(value << 4);
                return cmds;
            }
            else
            {
                throw new Exception("Missing format specified when writing: " + format);
            }
        }
        /// <summary>
        /// Packs a float format from the same scale settings packetFloatRead uses, undoing each
        /// read formula in reverse order.
        /// </summary>
        private static byte[] packetFloatWrite(float value, int format, byte[] ui)
        {
            object[] os = ByteUIValues(ui);
            float min = (float)os[0];
            float max = (float)os[1];
            float backlight = (float)os[2];
            float res = (float)os[3];
            bool fah = (bool)os[4];
            byte[] cmds = new byte[3];
            cmds[0] = (byte)format;
            cmds[2] = 0;
            switch (format)
            {
                case 0x3:
                    // Tenths: 23.5 becomes 235.
                    cmds[1] = (byte)(Math.Round(value * 10));
                    return cmds;
                case 0x5:
                    // Inverse of the 0x05 read: 50 gives 63.75 / 0.5 = 127.5, which rounds away
                    // from zero to 128.
                    cmds[1] = (byte)(Math.Round(((value / 200) * 255) / .5, 0, MidpointRounding.AwayFromZero));
                    return cmds;
                case 0x0e:
                    // Inverse of the format 0x0e read: divides by max and recentres on 127, so
                    // with max 0.1, 2.3 gives 23 + 127 = 150. In Fahrenheit the count is halved
                    // and rounded first, so 4.6 gives 46/2 + 127 = 150.
                    float rsvalues = value / max;
                    if (fah)
                        rsvalues = (byte)((int)(Math.Round((rsvalues / 2f), 0)) + 127);
                    else
                        rsvalues += 127;
                    cmds[1] = (byte)rsvalues;
                    return cmds;
                case 0x0f:
                    // Divides out each scale and then halves in Fahrenheit, so 10 with min 5, max
                    // 0.1 and res 1 gives 20.
                    float rsvalues2 = (((value) / min) / max) / res;
                    if (fah)
                        rsvalues2 /= 2;
                    cmds[1] = (byte)Math.Round(rsvalues2);
                    return cmds;
                case 0x10:
                    // Undoes the 0x10 read step by step: divide by max, remove the Fahrenheit
                    // doubling and the 500 or 580 shift, add back the backlight shift, then divide
                    // by min and res. With max 0.1, Celsius, res 1, backlight 50 and min 1, 10
                    // becomes 100 + 500 - 500 = 100.
                    float rsvalues3 = (((value) / max));
                    if (fah)
                    {
                        if (res == 1)
                            rsvalues3 = (rsvalues3 + 580) / 2 - (backlight * 10);
                        else
                            rsvalues3 = (rsvalues3) / 2 + (backlight * 10);
                    }
                    else
                    {
                        if (res == 1)
                            rsvalues3 = rsvalues3 + 500 - (backlight * 10);
                        else
                            rsvalues3 += (backlight * 10);
                    }
                    cmds[1] = (byte)(Math.Round((rsvalues3) / min / res));
                    return cmds;
                case 0x11:
                    // Follows the same steps as 0x10 without res, then splits the result into two
                    // bytes.
                    float temp = ((value) / max);
                    if (fah)
                        temp = ((temp + 580) / 2) - (backlight * 10);
                    else
                        temp = temp + 500 - (backlight * 10);

                    temp = (temp / min);

                    // The low byte goes in cmds[1] and the top bits in cmds[2], the order
                    // packetFloatRead expects for valuesL and valuesH; 300 splits into 0x2C and
                    // 0x01. Convert.ToInt16 rounds, and it throws on results outside the 16-bit
                    // signed range, which parameterWrite turns into null.
                    cmds[2] = (byte)(((Convert.ToInt16(temp) & 0xff00) >> 8));
                    cmds[1] = (byte)(Convert.ToInt16(temp) & 0x00ff);

                    return cmds;
                case 0x12:
                    // Multiplies by 10.23 to undo the read's 1000 / 1023 and 0.1 factors, so 9.7
                    // gives 99.231, which rounds to 99.
                    float temp2 = (value * 1023) / .1f / 1000;
                    cmds[2] = (byte)(((Convert.ToInt16(temp2) & 0xff00) >> 8));
                    cmds[1] = (byte)(Convert.ToInt16(temp2) & 0x00ff);
                    return cmds;
                default:
                    throw new Exception("Missing format specified: " + format);
            }
        }

        /// <summary>
        /// 0x00 stores 1 or 0, and 0x40 to 0x4F shift that bit to the position given by the low
        /// nibble of the format, so true with 0x43 gives 0x08.
        /// </summary>
        private static byte[] packetBoolWrite(bool value, int format)
        {
            byte[] cmds = new byte[3];
            cmds[0] = (byte)format;
            cmds[2] = 0;
            if (format == 0x00)
            {
                cmds[1] = Convert.ToByte(value);
            }
            else if (format >= 0x40 && format < 0x50)
            {
                int shift = format - 0x40;
                cmds[1] = (byte)(Convert.ToByte(value) << shift);
            }
            else
            {
                throw new Exception("Missing format specified: " + format);
            }
            return cmds;
        }

        /// <summary>
        /// Packs flags so that flag i lands on bit i, the layout packetBoolArrayRead unpacks.
        /// </summary>
        private static byte[] packetBoolArrayWrite(bool[] value, int format)
        {
            byte[] cmds = new byte[3];
            cmds[0] = (byte)format;
            cmds[2] = 0;

            if (format == 0x09)
            {
                byte buffer = 0;
                //7 indexes
                for (int i = 6; i >= 0; i--)
                {
                    // 0x09 always reads flags 6 down to 0, so the array needs at least seven
                    // entries; each step adds one flag and then shifts left, except after flag 0.
                    buffer = (byte)(buffer + Convert.ToInt16(value[i]));
                    if (i > 0)
                        buffer = (byte)(buffer << 1);
                }
                cmds[1] = buffer;
            }
            else if (format == 0x0d)
            {
                byte buffer = 0;
                //8 indexes
                for (int i = value.Length - 1; i >= 0; i--)
                {
                    // 0x0d packs every entry of the array the same way, so with nine entries
                    // value[8] would land on bit 8 and drop out of the byte.
                    buffer = (byte)(buffer + Convert.ToInt16(value[i]));
                    if (i > 0)
                        buffer = (byte)(buffer << 1);
                }
                cmds[1] = buffer;
            }
            else
            {
                throw new Exception("Missing format specified: " + format);
            }
            return cmds;
        }
        #endregion
        #endregion
    }
}
