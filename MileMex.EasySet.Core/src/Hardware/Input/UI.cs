using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using MileMex.EasySet.Core.Data;
using MileMex.EasySet.Core.Properties;

namespace MileMex.EasySet.Core.Hardware.Input
{
    /// <summary>
    /// One physical input: its signal type, display range, unit and math function. UIManager
    /// builds the inputs in blocks and marks each block with one flag: internal inputs
    /// (Internal), binary-only inputs (BIOnly) and analog inputs (Analog); an input with no flag
    /// is a universal input. Point parameter ids follow VI: ParameterHeader ("03 " for input 3)
    /// plus "u" and the device parameter number, so input 3 has "03 u0" for its signal type.
    /// </summary>
    public class UI : PointCollection, IEquatable<UI>
    {
        /// <summary>
        /// Null until setManager or the XML constructor assigns it. Every notification is skipped
        /// while it is null.
        /// </summary>
        private UIManager manager;

        private EnumPoint signalType;
        /// <summary>
        /// Display min and max are stored as fractions of [valueFloor, valueCeiling], as in VI;
        /// the getters and setters work in display units.
        /// </summary>
        private FloatPoint displayMin;
        private FloatPoint displayMax;
        private EnumPoint unit;
        private EnumPoint mathFunction;

        /// <summary>
        /// The kind of input, set by the constructor and saved in the XML. The desktop names the
        /// inputs by it, the signal type options depend on it, and UIManager.rangeOf gives
        /// signal type 7 a range around zero only on internal inputs.
        /// </summary>
        public bool Internal { get; private set; }
        public bool BIOnly { get; private set; }
        public bool Analog { get; private set; }

        /// <summary>
        /// builder is part of the signature the manager calls with; nothing in a UI is sized from
        /// it.
        /// </summary>
        public UI(int index, HardwareBuilder builder, bool biOnly, bool isInternal, bool analog)
        {
            Index = index;
            // The header is three characters for Index 0..99, e.g. 3 gives "03 " and 12 gives
            // "12 ", the numbering VI continues after the physical inputs.
            if (Index < 10)
                ParameterHeader = "0" + Index + " ";
            else
                ParameterHeader = Index + " ";

            BIOnly = biOnly;
            Internal = isInternal;
            Analog = analog;

            // Resource key for Index 1 is "_2070", the label AO, BO, UP and VI give input 1 in
            // their input lists.
            Name = Resources.ResourceManager.GetString(String.Format("_{0}", 2069 + Index));
            Notes = string.Empty;

            // The flags must be set before this call, because the signal type options depend on
            // them.
            DefaultAllPoints();

            Wizard = new UIWizard(this);

            //Attach updaters
            Changed += updateRangeFahrenheit;
        }

        /// <summary>
        /// Index, header and flags are first read into a throwaway UI, so this instance is
        /// defaulted with the saved kind of input before loadSingle copies the values in.
        /// </summary>
        public UI(XDocument doc, bool includeMeta, UIManager manager)
        {
            // Index 1 and the flags are only used so the temporary instance can be built; they
            // come from the document.
            UI tempUI = new UI(1, new HardwareBuilder(), false, false, false);
            tempUI.loadXML(doc, includeMeta);
            tempUI.dispose();

            // The manager is set before loadSingle so its notifications reach it.
            this.manager = manager;

            Index = tempUI.Index;
            ParameterHeader = tempUI.ParameterHeader;
            BIOnly = tempUI.BIOnly;
            Internal = tempUI.Internal;
            Analog = tempUI.Analog;

            DefaultAllPoints();

            //Attach updaters
            Changed += updateRangeFahrenheit;

            // Loading goes through loadSingle, not loadXML, so this instance keeps its own point
            // objects and option lists and only takes values from the document.
            loadSingle(doc, includeMeta);
            Wizard = new UIWizard(this);
        }

        /// <summary>
        /// Detaches the handler so the throwaway instances used while loading stop reacting to
        /// Changed.
        /// </summary>
        private void dispose()
        {
            Changed -= updateRangeFahrenheit;
        }

        private void updateRangeFahrenheit()
        {
            // Re-derives the display limits from the unit whenever the Fahrenheit setting changes.
            changeRange();
            if (manager != null)
                manager.notifyChangedRange(Index);
        }

        /// <summary>
        /// Replaces the point objects wholesale with the deserialized ones, option lists included,
        /// unlike loadSingle. Flags missing from the document keep their current values.
        /// </summary>
        public void loadXML(XDocument doc, bool includeMeta)
        {
            if (doc == null) { throw new NullReferenceException("XDocument cannot be null."); }

            object retVal;
            XElement xel = doc.Root;
            // The root name must match what GetXDocument writes, typeof(UI).Name.
            if (xel.Name.ToString() != "UI") throw new Exception("Element type must be 'UI'");

            LoadXML(doc);

            if (xel.Element("BIOnly") != null) BIOnly = bool.Parse(xel.Element("BIOnly").Value);
            if (xel.Element("Internal") != null) Internal = bool.Parse(xel.Element("Internal").Value);
            if (xel.Element("Analog") != null) Analog = bool.Parse(xel.Element("Analog").Value);

            Util.ReadObjectSingleOrArray(xel, "signalType", typeof(EnumPoint), out retVal);
            signalType = (EnumPoint)retVal;
            Util.ReadObjectSingleOrArray(xel, "displayMin", typeof(FloatPoint), out retVal);
            displayMin = (FloatPoint)retVal;
            Util.ReadObjectSingleOrArray(xel, "displayMax", typeof(FloatPoint), out retVal);
            displayMax = (FloatPoint)retVal;
            Util.ReadObjectSingleOrArray(xel, "unit", typeof(EnumPoint), out retVal);
            unit = (EnumPoint)retVal;
            Util.ReadObjectSingleOrArray(xel, "mathFunction", typeof(EnumPoint), out retVal);
            mathFunction = (EnumPoint)retVal;

            // Extras are cleared first because GetXDocument writes ExtraElements back. That way
            // the reference document holds only known elements, and anything else in the input is
            // kept for the next save.
            ExtraElements = null;
            ExtraElements = Util.GetExtraXElements(doc.Root, GetXDocument().Root);
        }

        /// <summary>
        /// Values are read into a temporary UI with the same Index and flags, so parameter strings
        /// and valid options line up. Each loaded point is then passed to CopyValues together with
        /// this instance's matching point, so a value this input does not offer is not taken.
        /// Name and Notes come from the document, Index and flags stay.
        /// </summary>
        public void loadSingle(XDocument doc, bool includeMeta)
        {
            if (doc == null) { throw new NullReferenceException("XDocument cannot be null."); }

            UI temp = new UI(Index, new HardwareBuilder(), BIOnly, Internal, Analog);
            temp.loadXML(doc, true);
            temp.dispose();

            Name = temp.Name;
            Notes = temp.Notes;

            CopyValues(temp.signalType, signalType);
            CopyValues(temp.displayMin, displayMin);
            CopyValues(temp.displayMax, displayMax);
            CopyValues(temp.unit, unit);
            // The differential option is added by the manager while the input before this one is
            // active. When it was offered in the document it is offered here too, so a saved
            // differential math function is kept.
            if (temp.mathFunction != null && temp.mathFunction.validOptions.Contains(4))
                addDifferential();
            CopyValues(temp.mathFunction, mathFunction);

            // The copied display values are fractions; the copied unit sets the range they are
            // fractions of.
            changeRange();

            //Notify manager
            if (manager != null)
            {
                if (signalType.enumIndex == 0)
                    manager.notifyInactiveInput(Index);
                else
                    manager.notifyActiveInput(Index);
                manager.notifyChangedRange(Index);
            }
        }

        public XDocument GetXDocument()
        {
            XDocument doc = new XDocument();
            XElement xel = new XElement(typeof(UI).Name);
            SaveXML(xel);

            // The flags are saved so a load rebuilds the same kind of input.
            Util.WriteObjectSingleOrArray(xel, BIOnly, "BIOnly");
            Util.WriteObjectSingleOrArray(xel, Internal, "Internal");
            Util.WriteObjectSingleOrArray(xel, Analog, "Analog");
            Util.WriteObjectSingleOrArray(xel, signalType, "signalType");
            Util.WriteObjectSingleOrArray(xel, displayMin, "displayMin");
            Util.WriteObjectSingleOrArray(xel, displayMax, "displayMax");
            Util.WriteObjectSingleOrArray(xel, unit, "unit");
            Util.WriteObjectSingleOrArray(xel, mathFunction, "mathFunction");

            // Write back any unassigned XElements
            xel.Add(ExtraElements);
            doc.Add(xel);
            return doc;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as UI);
        }

        public bool Equals(UI obj)
        {
            if (obj == null) return false;
            if (!base.Equals(obj)) return false;
            if (!ParameterHeader.Equals(obj.ParameterHeader)) return false;
            if (BIOnly != obj.BIOnly || Internal != obj.Internal || Analog != obj.Analog) return false;
            if (!signalType.Equals(obj.signalType)) return false;
            if (!displayMin.Equals(obj.displayMin)) return false;
            if (!displayMax.Equals(obj.displayMax)) return false;
            if (!unit.Equals(obj.unit)) return false;
            if (!mathFunction.Equals(obj.mathFunction)) return false;
            return true;
        }

        /// <summary>
        /// Only ParameterHeader feeds the hash. Equals requires equal headers, so equal objects
        /// always share a hash.
        /// </summary>
        public override int GetHashCode()
        {
            return ParameterHeader != null ? ParameterHeader.GetHashCode() : base.GetHashCode();
        }

        /// <summary>
        /// Each default builds new point objects from ParameterHeader and the flags, replacing
        /// anything loaded before.
        /// </summary>
        public override void DefaultAllPoints()
        {
            defaultSignalType();
            defaultDisplayMin();
            defaultDisplayMax();
            defaultUnit();
            defaultMathFunction();
        }

        /// <summary>
        /// DefaultAllPoints drops the differential option; it comes back when the input before
        /// this one is active, the pairing setSignalType passes to differentialAdd.
        /// </summary>
        internal override void UpdateOptionAvailability()
        {
            if (manager != null && Index > 1)
            {
                bool[] active = manager.activeUI();
                if (Index - 2 < active.Length && active[Index - 2])
                    addDifferential();
            }
        }

        internal override void setManager(Manager manager)
        {
            // Throws InvalidCastException unless the manager is a UIManager.
            this.manager = (UIManager)manager;
        }

        // Convenience methods
        public EnumPoint getSignalType()
        {
            // Getters return clones, so callers cannot change the stored points through them.
            return (EnumPoint)signalType.Clone();
        }

        /// <summary>
        /// Options 0..4 carry the labels VI shares (0 is not used, 3 is digital). 7 and 8 are the
        /// types UIManager.rangeOf treats apart: 7 on an internal input has a range around zero,
        /// and 8 (thermistor II) keeps its display range with the differential math function.
        /// A binary-only input offers only 0, 1 (active signal) and 3; an analog input offers
        /// everything but 3.
        /// Internal inputs show their own title, which the desktop uses to open the internal
        /// input help.
        /// </summary>
        internal void defaultSignalType()
        {
            var availableOptions = new[]
            {
                new Option {value = 0, langIndex = 2021},
                new Option {value = 1, langIndex = 2022},
                new Option {value = 2, langIndex = 2023},
                new Option {value = 3, langIndex = 2024},
                new Option {value = 4, langIndex = 2025},
                new Option {value = 7, langIndex = 2018},
                new Option {value = 8, langIndex = 2019}
            };

            List<int> validOptions;
            if (BIOnly)
                validOptions = new List<int> {0, 1, 3};
            else if (Analog)
                validOptions = new List<int> {0, 1, 2, 4, 7, 8};
            else
                validOptions = new List<int> {0, 1, 2, 3, 4, 7, 8};

            // Suffix "u0" puts digit 0 after the header, matching device parameter 0.
            string destinationString = ParameterHeader + "u0";
            if (Internal)
                signalType = new EnumPoint(0, 0, availableOptions, validOptions, destinationString, 4500, 4501); // _(Internal sensor type,The type of the internal sensor read by this input.,)
            else
                signalType = new EnumPoint(0, 0, availableOptions, validOptions, destinationString, 2008, 2009); // _(Signal type,The type of signal connected to this input.,)
        }

        // returns true if the set was successful
        public bool setSignalType(int value)
        {
            if (signalType.validOptions.Contains(value))
            {
                signalType.enumIndex = value;

                if (manager != null)
                {
                    // Signal type 0 marks the input inactive for the manager; any other type marks
                    // it active. The input after this one can only take a differential against an
                    // active input.
                    if (signalType.enumIndex == 0)
                    {
                        manager.notifyInactiveInput(Index);
                        manager.differentialRemove(Index + 1);
                    }
                    else
                    {
                        manager.notifyActiveInput(Index);
                        manager.differentialAdd(Index + 1);
                    }
                    // UIManager.rangeOf reads the signal type (7 and 8).
                    manager.notifyChangedRange(Index);
                }
                return true;
            }
            else
                return false;
        }

        public FloatPoint getDisplayMin()
        {   // Returns the display min in decimal (Max = 205, Min = -50)
            FloatPoint fp = (FloatPoint)displayMin.Clone();
            // The stored value is a fraction of [floor, ceiling]: 0 gives -50 and 1 gives 205.
            fp.value = (float)Math.Round(fp.value * (fp.valueCeiling - fp.valueFloor) + fp.valueFloor, 0);
            fp.defaultValue = (float)Math.Round(fp.defaultValue * (fp.valueCeiling - fp.valueFloor) + fp.valueFloor, 0);

            return fp;
        }

        internal void defaultDisplayMin()
        {
            displayMin = new FloatPoint(0.0f, 0.0f, 205, -50, 116, ParameterHeader + "u1", 2026, 2027); // _(Display minimum,Minimum temperature, amount or value shown for the input.,)
        }

        // returns true if the set was successful
        public bool setDisplayMin(float value)
        {
            if (value <= displayMin.valueCeiling && value >= displayMin.valueFloor)
            {
                // Stored as a fraction of the current range: 25 with -50..205 gives 75 / 255.
                displayMin.value = (value - displayMin.valueFloor) / (displayMin.valueCeiling - displayMin.valueFloor);
                if (manager != null)
                    manager.notifyChangedRange(Index);
                return true;
            }
            else
                return false;
        }

        public FloatPoint getDisplayMax()
        {   // Returns the display max in decimal (Max = 205, Min = -50)
            FloatPoint fp = (FloatPoint)displayMax.Clone();
            fp.value = (float)Math.Round(fp.value * (fp.valueCeiling - fp.valueFloor) + fp.valueFloor, 0);
            fp.defaultValue = (float)Math.Round(fp.defaultValue * (fp.valueCeiling - fp.valueFloor) + fp.valueFloor, 0);

            return fp;
        }

        internal void defaultDisplayMax()
        {
            displayMax = new FloatPoint(1f, 1f, 205, -50, 116, ParameterHeader + "u2", 2030, 2031); // _(Display maximum,Maximum temperature, amount or value shown for the input.,)
        }

        // returns true if the set was successful
        public bool setDisplayMax(float value)
        {
            if (value <= displayMax.valueCeiling && value >= displayMax.valueFloor)
            {
                displayMax.value = (value - displayMax.valueFloor) / (displayMax.valueCeiling - displayMax.valueFloor);
                if (manager != null)
                    manager.notifyChangedRange(Index);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Recomputes only the limits; the stored fractions stay, so displayed values follow the
        /// new range. The temperature unit (2) with Fahrenheit gives -58..400, anything else
        /// -50..205.
        /// </summary>
        private void changeRange()
        {
            int ceiling = 205, floor = -50;
            if (Fahrenheit && unit.enumIndex == 2)
            {
                ceiling = 400;
                floor = -58;
            }
            displayMin.valueCeiling = ceiling;
            displayMin.valueFloor = floor;
            displayMax.valueCeiling = ceiling;
            displayMax.valueFloor = floor;
        }

        public EnumPoint getUnit()
        {
            return (EnumPoint)unit.Clone();
        }

        internal void defaultUnit()
        {
            var availableOptions = new[]
            {
                new Option {value = 0, langIndex = 2046},
                new Option {value = 1, langIndex = 2047},
                new Option {value = 2, langIndex = 2048},
                new Option {value = 3, langIndex = 2049}
            };
            var validOptions = new List<int> {0, 1, 2, 3};
            unit = new EnumPoint(0, 0, availableOptions, validOptions, ParameterHeader + "u4", 2044, 2045); // _(Temperature unit,Measurement unit of the input.,)
        }

        public bool setUnit(int value)
        {
            if (unit.validOptions.Contains(value))
            {
                unit.enumIndex = value;
                // Unit index 2 with Fahrenheit widens the limits, which moves the display range.
                changeRange();
                if (manager != null)
                    manager.notifyChangedRange(Index);
                return true;
            }
            else
                return false;
        }

        public EnumPoint getMathfunction()
        {
            return (EnumPoint)mathFunction.Clone();
        }

        internal void defaultMathFunction()
        {
            var availableOptions = new[]
            {
                new Option {value = 0, langIndex = 2062},
                new Option {value = 1, langIndex = 2063},
                new Option {value = 2, langIndex = 2064},
                new Option {value = 3, langIndex = 2065},
                new Option {value = 4, langIndex = 2066}
            };
            // Option 4 (differential) has a label but becomes valid only through addDifferential.
            var validOptions = new List<int> {0, 1, 2, 3};
            mathFunction = new EnumPoint(0, 0, availableOptions, validOptions, ParameterHeader + "u7", 2060, 2061); // _(Math function,Calculation method for the input value.,)
        }

        public bool setMathFunction(int value)
        {
            if (mathFunction.validOptions.Contains(value))
            {
                mathFunction.enumIndex = value;
                // UIManager.rangeOf gives the differential (4) a range around zero.
                if (manager != null)
                    manager.notifyChangedRange(Index);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Touches only the valid list; the selected index is not changed.
        /// </summary>
        internal void addDifferential()
        {
            if (!mathFunction.validOptions.Contains(4))
                mathFunction.validOptions.Add(4);
        }

        internal void removeDifferential()
        {
            if (mathFunction.validOptions.Contains(4))
                mathFunction.validOptions.Remove(4);
        }

        /// <summary>
        /// UIManager tells every UI when an input becomes active. The differential of this input
        /// is taken against the input before it, so that input becoming active makes the
        /// differential available here, as setSignalType's differentialAdd(Index + 1) does.
        /// </summary>
        internal void inputOn(int input)
        {
            if (input == Index - 1)
                addDifferential();
        }

        /// <summary>
        /// data[0] is the UI-settings block passed to parameterRead. Rows 1..n are packets whose
        /// byte 2 is the device parameter number (the digit after "u" in the point's parameter),
        /// byte 3 the format and bytes 4 and 5 the value. Rows for parameters this class does not
        /// hold are skipped. Rows are applied in array order, so the unit row must come before
        /// display values that only fit the Fahrenheit range. A refused set makes the result false
        /// but the remaining rows are still applied.
        /// </summary>
        public override bool ConnectionRead(byte[][] data)
        {
            if (data == null) return false;
            bool success = true;
            for (int i = 1; i < data.Length; i++)
            {
                if (data[i] == null) continue;

                Wizard.Step step = Wizard.AdvancedSteps.FirstOrDefault(s => parameterNumber(s.Get()) == data[i][2]);
                if (step == null) continue;

                object buffer = parameterRead(data[i], data[0]);
                Point point = step.Get();
                if (point.GetType().Equals(typeof(EnumPoint)) && buffer.GetType().Equals(typeof(int)))
                {
                    if (!step.Set((int)buffer)) success = false;
                }
                else if (point.GetType().Equals(typeof(FloatPoint)) && (buffer.GetType().Equals(typeof(float)) || buffer.GetType().Equals(typeof(int))))
                {
                    if (!step.Set(Convert.ToSingle(buffer))) success = false;
                }
            }
            return success;
        }

        /// <summary>
        /// The device parameter number of a point, the number after ParameterHeader and "u".
        /// </summary>
        private int parameterNumber(Point point)
        {
            return int.Parse(point.Parameter.Substring(ParameterHeader.Length + 1));
        }

        /// <summary>
        /// Rows are [Index, device byte, format, value, 0], laid out as VI's rows for an input
        /// that is not digital. Byte 0 holds the signal type (encoded with formats[0], row format
        /// 137); VI packs its range multiplier into the same byte, which a UI does not hold, so it
        /// is written as x1. Bytes 1 and 2 hold display min and max (formats[1] and formats[2]).
        /// Byte 4 holds the unit in the low nibble (132) and the math function in the high nibble
        /// (148). Row 3 is null and the bytes a UI does not hold are not written.
        /// </summary>
        public override byte[][] ConnectionWrite(byte[] ui, int[] formats)
        {
            var isFahrenheitTemp = Fahrenheit && unit.enumIndex == 2; // Check for fahrenheit celcius
            var data = new byte[5][];

            //Byte0_(Format_137)
            data[0] = new byte[5];
            data[0][0] = (byte)Index;
            data[0][1] = 0;
            data[0][2] = 137;
            data[0][3] = parameterWrite(signalType.enumIndex, formats[0], ui, isFahrenheitTemp)[1];
            data[0][4] = 0;

            //Byte1
            data[1] = new byte[5];
            data[1][0] = (byte)Index;
            data[1][1] = 1;
            data[1][2] = (byte)formats[1];
            data[1][3] = parameterWrite(getDisplayMin().value, formats[1], ui, isFahrenheitTemp)[1];
            data[1][4] = 0;

            //Byte2
            data[2] = new byte[5];
            data[2][0] = (byte)Index;
            data[2][1] = 2;
            data[2][2] = (byte)formats[2];
            data[2][3] = parameterWrite(getDisplayMax().value, formats[2], ui, isFahrenheitTemp)[1];
            data[2][4] = 0;

            // The range multiplier shares byte 0.
            data[3] = null;

            //Byte4
            data[4] = new byte[5];
            data[4][0] = (byte)Index;
            data[4][1] = 4;
            data[4][2] = 132;
            // Unit and math function share device byte 4; the two nibble encodings are added.
            data[4][3] = (byte)(parameterWrite(unit.enumIndex, 132, ui, isFahrenheitTemp)[1] + parameterWrite(mathFunction.enumIndex, 148, ui, isFahrenheitTemp)[1]);
            data[4][4] = 0;

            return data;
        }

        // Convenience classes
        public class UIWizard : Wizard
        {
            /// <summary>
            /// Every step reads and writes through this instance, so the wizard must not outlive
            /// it.
            /// </summary>
            UI referencedUI_;

            public UIWizard(UI linkedUI)
            {
                referencedUI_ = linkedUI;
                stepHistory = new List<int>();
                CurrentStep = 0;
                // The guided steps stop after the unit, as VI's do for an input that is not
                // digital; the math function is set from the advanced steps.
                wizardSteps = new[]
                {
                    new Step()
                    {
                        Get = () => { return referencedUI_.getSignalType(); },
                        Set = s => referencedUI_.setSignalType((int)s)
                    },
                    new Step()
                    {
                        Get = () => { return referencedUI_.getDisplayMin(); },
                        Set = s => referencedUI_.setDisplayMin((float)s)
                    },
                    new Step()
                    {
                        Get = () => { return referencedUI_.getDisplayMax(); },
                        Set = s => referencedUI_.setDisplayMax((float)s)
                    },
                    new Step()
                    {
                        Get = () => { return referencedUI_.getUnit(); },
                        Set = s => referencedUI_.setUnit((int)s)
                    }
                };

                // AdvancedSteps follow the device parameter numbers u0, u1, u2, u4, u7: signal
                // type, display min, display max, unit, math function. ConnectionRead finds a
                // step by that number.
                AdvancedSteps = new[]
                {
                    new Step()
                    {
                        Get = () => { return referencedUI_.getSignalType(); },
                        Set = s => referencedUI_.setSignalType((int)s)
                    },
                    new Step()
                    {
                        Get = () => { return referencedUI_.getDisplayMin(); },
                        Set = s => referencedUI_.setDisplayMin((float)s)
                    },
                    new Step()
                    {
                        Get = () => { return referencedUI_.getDisplayMax(); },
                        Set = s => referencedUI_.setDisplayMax((float)s)
                    },
                    new Step()
                    {
                        Get = () => { return referencedUI_.getUnit(); },
                        Set = s => referencedUI_.setUnit((int)s)
                    },
                    new Step()
                    {
                        Get = () => { return referencedUI_.getMathfunction(); },
                        Set = s => referencedUI_.setMathFunction((int)s)
                    }
                };
            }

            public override bool Set(object value)
            {
                if (value == null) { return false; }

                switch (CurrentStep)
                {
                    case 0:
                        return value.GetType().Equals(typeof(int)) ? processInt(Convert.ToInt32(value)) : false;
                    case 1:
                        // Display min and max accept only a boxed float, as in VI.
                        return value.GetType().Equals(typeof(float)) ? processFloat(Convert.ToSingle(value)) : false;
                    case 2:
                        return value.GetType().Equals(typeof(float)) ? processFloat(Convert.ToSingle(value)) : false;
                    case 3:
                        return value.GetType().Equals(typeof(int)) ? processInt(Convert.ToInt32(value)) : false;
                    default:
                        return false;
                }
            }
        }
    }
}
