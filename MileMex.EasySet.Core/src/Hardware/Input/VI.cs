/*
 * Holds the settings of one virtual input as a set of typed points: signal type, display range,
 * range multiplier, unit, virtual function, calibration, math function, timeout and second id.
 * Several settings are arrays. The current signal type, and sometimes the calibration or timeout
 * choice, picks which element the getters and setters use. Setters check values against each
 * point's validOptions or floor and ceiling, store floats as fractions of that range, and tell an
 * attached UIManager. Getters return clones and turn floats back into display units. XML load and
 * save round-trip the points and the hardware counts, and ConnectionRead and ConnectionWrite map
 * the points to device byte records through the nested wizard's AdvancedSteps.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using MileMex.EasySet.Core.Data;
using MileMex.EasySet.Core.Properties;

namespace MileMex.EasySet.Core.Hardware.Input
{
    /// <summary>
    /// Index, ParameterHeader, Name, Notes, Changed, Wizard, Hardware, Fahrenheit, ExtraElements,
    /// FirmwareVersionAtLeast, NOT_ALLOWED_INDEX, CopyValues, parameterRead and parameterWrite are
    /// used here but not declared, so they come from PointCollection or its bases.
    /// </summary>
    public class VI : PointCollection, IEquatable<VI>
    {
        /// <summary>
        /// Stays null until the XML constructor or setManager assigns it. Every notify call is
        /// wrapped in a null check, so a VI with no manager still validates and stores values but
        /// reports nothing.
        /// </summary>
        private UIManager manager;

        /// <summary>
        /// Written to XML and read back, and compared in Equals. Both constructors start it as an
        /// empty string, and loadXML only replaces it with an element's Value, so it is never null
        /// here.
        /// </summary>
        private string overrideUnit;
        private EnumPoint signalType; //unique
        private FloatPoint displayMin; //unique
        private FloatPoint displayMax; //unique
        private EnumPoint rangeMultiplier; //unique
        /// <summary>
        /// Element 0 is the temperature unit, used for every signal type except 5. Element 1 is the
        /// range unit, used when the signal type is 5. Both write to the same "u4" parameter.
        /// </summary>
        private EnumPoint[] unit; //unique
        /// <summary>
        /// Element 1 is used for signal type 3 and element 2 for signal type 4. Element 0 is a
        /// single-option placeholder, returned for every other signal type.
        /// </summary>
        private EnumPoint[] virtualFunction; // unique
        /// <summary>
        /// Element 0 is a FloatPoint offset, used unless the signal type is 3. Element 1 is an
        /// EnumPoint, used for signal type 3, and its enumIndex also chooses which mathFunction
        /// element is active.
        /// </summary>
        private Point[] calibration; // unique
        /// <summary>
        /// Element 0 is used unless the signal type is 3. For type 3, elements 1 to 5 are chosen by
        /// calibration[1].enumIndex: 0 gives 1, 1 to 3 give 2, 4 gives 3, 5 gives 4 and 6 gives 5.
        /// </summary>
        private EnumPoint[] mathFunction; // unique
        /// <summary>
        /// Six variants selected in getTimeout by signal type, virtual function and range unit.
        /// Element 0 is an IntPoint for the common case, element 4 is an IntPoint, and the rest are
        /// EnumPoints.
        /// </summary>
        private Point[] timeout; // unique
        /// <summary>
        /// Nine variants. For signal type 3, the virtual function picks elements 6, 7 or 8;
        /// otherwise timeout[1].enumIndex picks elements 1 to 5. Element 0 is the placeholder for
        /// every other signal type.
        /// </summary>
        private Point[] secondId; // unique

        /// <summary>
        /// Hardware counts taken from the builder or the XML metadata. They size the option lists
        /// of mathFunction and secondId and offset some label indexes, so they must be set before
        /// DefaultAllPoints runs.
        /// </summary>
        private int UICount;
        private int VICount;
        private int CLCount;
        private int AOCount;
        private int DOCount;
        private int FANCount;

        /// <summary>
        /// Builds a VI with default points for input number VINumber, using the builder's hardware
        /// counts. The order matters: the header is set first, then the counts, then the points
        /// that embed both, and the wizard last.
        /// </summary>
        public VI(int VINumber,HardwareBuilder builder)
        {
            Index = VINumber;            
            // Pads the number to two digits and adds a space. For example, Index 7 gives "07 " and
            // Index 12 gives "12 ". Every point's parameter string starts with this header, so the
            // setting digit always sits at character 4 ("07 u5"[4] is '5'), which ConnectionRead
            // relies on.
            if (Index < 10)
                ParameterHeader = "0" + Index + " ";
            else
                ParameterHeader = Index + " "; // shift

           
            UICount = builder.GetTotalPhysicalInputs();
            VICount = builder.GetTotalVirtualInputs();
            CLCount = builder._CLCOUNT;
            AOCount = builder._AOCOUNT;
            // Digital and triac outputs share one count, so the digital/triac option lists in
            // mathFunction[4] and secondId[4] offer both kinds.
            DOCount = builder._DOCOUNT + builder._TRIACCOUNT;
            FANCount = builder._FANCOUNT;
            // The resource key is built from the index. For example, Index 1 gives key "_2085" and
            // Index 3 gives "_2087".
            Name = Resources.ResourceManager.GetString(String.Format("_{0}", 2085 + Index - 1));
            overrideUnit = string.Empty;
            Notes = string.Empty;

            // Must follow the count and header assignments above, because defaultMathFunction and
            // defaultSecondId size their option arrays from the counts and every point's parameter
            // string is built from ParameterHeader.
            DefaultAllPoints();

            //Setting up UIWizard for keeping track of steps during configuration
            Wizard = new VIWizard(this);

            //Attach updaters
            Changed += updateRangeFahrenheit;
        }

        /// <summary>
        /// Removes the handler the constructors attach to Changed. The loading code calls it on its
        /// temporary VIs once their values have been copied out.
        /// </summary>
        private void dispose()
        {
            Changed -= updateRangeFahrenheit;
        }

        /// <summary>
        /// Runs on every Changed event. It recomputes the display and calibration bounds for the
        /// current multiplier, which picks up a change in Fahrenheit or in the temperature unit,
        /// and then reports the range change to the manager if one is set.
        /// </summary>
        private void updateRangeFahrenheit()
        {
            changeMinMax(rangeMultiplier.enumIndex);
            if (manager != null)
                manager.notifyChangedRange(Index);            
        }

        /// <summary>
        /// Builds a VI from a saved document. A temporary VI parses the file first so that this
        /// instance can take its index, header and counts. It then creates its own default points
        /// sized by those counts, and loadSingle copies the saved values into them. The manager is
        /// assigned before loadSingle, so its notifications reach the manager.
        /// </summary>
        public VI(XDocument doc, bool includeMeta, UIManager manager)
        {
            VI tempVI = new VI(1, new HardwareBuilder().fromHardware(Hardware));
            this.manager = manager;
            tempVI.loadXML(doc, includeMeta);
            tempVI.dispose();

            // Index and ParameterHeader are taken from the parsed temporary VI, so the document's
            // values replace the 1 used to build it.
            Index = tempVI.Index;
            ParameterHeader = tempVI.ParameterHeader;
            overrideUnit = string.Empty;
            UICount = tempVI.UICount;
            VICount = tempVI.VICount;
            CLCount = tempVI.CLCount;
            AOCount = tempVI.AOCount;
            DOCount = tempVI.DOCount;
            FANCount = tempVI.FANCount;

            // Runs after the counts are copied, so the option arrays built here have the
            // document's sizes before loadSingle copies values into them.
            DefaultAllPoints();

            //Attach updaters
            Changed += updateRangeFahrenheit;

            // loadSingle parses the document a second time into another temporary VI built at this
            // Index, and copies from that one.
            loadSingle(doc, includeMeta);
            Wizard = new VIWizard(this);
        }

        /// <summary>
        /// Replaces this VI's fields with what the document holds. The root must be named "VI".
        /// Base fields load first, then any count elements present and overrideUnit, then every
        /// point. Point objects are replaced whole, option lists included, rather than having
        /// values copied into them.
        /// </summary>
        public void loadXML(XDocument doc, bool includeMeta)
        {
            // A null document throws NullReferenceException. A root with another name throws a
            // plain Exception before any field changes.
            if (doc == null) { throw new NullReferenceException("XDocument cannot be null."); }

            object retVal;
            XElement xel = doc.Root;
            if (xel.Name.ToString() != "VI") throw new Exception("Element type must be 'VI'");

            LoadXML(doc);

            // Loads meta data if it exists and if customer specified
            if (xel.Element("UICOUNT") != null) UICount = short.Parse(xel.Element("UICOUNT").Value);
            // Each count is read only if its element exists, so older files keep the builder's
            // counts. short.Parse throws on text that is not a number or does not fit in a short.
            if (xel.Element("VICOUNT") != null) VICount = short.Parse(xel.Element("VICOUNT").Value);
            if (xel.Element("CLCOUNT") != null) CLCount = short.Parse(xel.Element("CLCOUNT").Value);
            if (xel.Element("AOCOUNT") != null) AOCount = short.Parse(xel.Element("AOCOUNT").Value);
            if (xel.Element("DOCOUNT") != null) DOCount = short.Parse(xel.Element("DOCOUNT").Value);
            if (xel.Element("FANCOUNT") != null) FANCount = short.Parse(xel.Element("FANCOUNT").Value);

            if (xel.Element("overrideUnit") != null) overrideUnit = xel.Element("overrideUnit").Value;

            // retVal is reused for every field. Each cast assumes Util.ReadObjectSingleOrArray
            // produced the requested type for that element name.
            Util.ReadObjectSingleOrArray(xel, "signalType", typeof(EnumPoint), out retVal);
            signalType = (EnumPoint)retVal;
            Util.ReadObjectSingleOrArray(xel, "displayMin", typeof(FloatPoint), out retVal);
            displayMin = (FloatPoint)retVal;
            Util.ReadObjectSingleOrArray(xel, "displayMax", typeof(FloatPoint), out retVal);
            displayMax = (FloatPoint)retVal;
            Util.ReadObjectSingleOrArray(xel, "rangeMultiplier", typeof(EnumPoint), out retVal);
            rangeMultiplier = (EnumPoint)retVal;
            Util.ReadObjectSingleOrArray(xel, "unit", typeof(EnumPoint[]), out retVal);
            unit = (EnumPoint[])retVal;
            Util.ReadObjectSingleOrArray(xel, "virtualFunction", typeof(EnumPoint[]), out retVal);
            virtualFunction = (EnumPoint[])retVal;
            Util.ReadObjectSingleOrArray(xel, "calibration", typeof(Point[]), out retVal);
            calibration = (Point[])retVal;
            Util.ReadObjectSingleOrArray(xel, "mathFunction", typeof(EnumPoint[]), out retVal);
            mathFunction = (EnumPoint[])retVal;
            Util.ReadObjectSingleOrArray(xel, "timeout", typeof(Point[]), out retVal);
            timeout = (Point[])retVal;
            Util.ReadObjectSingleOrArray(xel, "secondId", typeof(Point[]), out retVal);
            secondId = (Point[])retVal;

            // Read in any unassigned Xelements and save them if there are any
            ExtraElements = null;
            // GetXDocument runs after all fields are loaded, so it describes what this VI would
            // write now. Elements in the input that it would not write are kept in ExtraElements
            // and added back on save.
            ExtraElements = Util.GetExtraXElements(doc.Root, GetXDocument().Root);
        }

        /// <summary>
        /// Loads values from a document without replacing this VI's point objects. The temporary VI
        /// is built with the current Index and hardware and always loads with includeMeta true.
        /// CopyValues then moves its settings into the existing points, which keeps the option
        /// lists this instance built from its own counts and firmware.
        /// </summary>
        public void loadSingle(XDocument doc, bool includeMeta)
        {
            if (doc == null) { throw new NullReferenceException("XDocument cannot be null."); }

            VI temp = new VI(Index, new HardwareBuilder().fromHardware(Hardware));
            temp.loadXML(doc, true);

            Name = temp.Name;
            Notes = temp.Notes;

            // Each call copies from the parsed temporary VI into this VI's point; the temporary VI
            // is released right after. signalType is copied first because the branch below reads
            // it.
            CopyValues(temp.signalType, signalType);
            CopyValues(temp.displayMin, displayMin);
            CopyValues(temp.displayMax, displayMax);
            CopyValues(temp.rangeMultiplier, rangeMultiplier);
            CopyValues(temp.unit, unit);
            CopyValues(temp.virtualFunction, virtualFunction);
            CopyValues(temp.timeout, timeout);
            CopyValues(temp.calibration, calibration);
            CopyValues(temp.mathFunction, mathFunction);
            CopyValues(temp.secondId, secondId);
            temp.dispose();

            //Notify manager
            if (manager != null)
            {
                // Tells the manager the input is active without checking the loaded signal type,
                // and then reports a range change.
                manager.notifyActiveInput(Index);
                manager.notifyChangedRange(Index);
            }
            
            // Re-runs setVirtualFunction with the loaded value so its side effects match the
            // loaded function. These are turning the multiplier and smiley options on or off,
            // which a plain value copy does not do.
            if (signalType.enumIndex == 3)
            {
                setVirtualFunction(virtualFunction[1].enumIndex);
            }
        }

        /// <summary>
        /// Writes the VI as a document whose root is named after the type, "VI", which matches the
        /// name loadXML requires. Base fields go first, then overrideUnit, the counts and every
        /// point. Element order differs from the read order (DOCOUNT comes before AOCOUNT), which
        /// is harmless because loadXML finds elements by name.
        /// </summary>
        public XDocument GetXDocument()
        {
            XDocument doc = new XDocument();
            XElement xel = new XElement(typeof(VI).Name);
            SaveXML(xel);

            Util.WriteObjectSingleOrArray(xel, overrideUnit, "overrideUnit");
            Util.WriteObjectSingleOrArray(xel, UICount, "UICOUNT");
            Util.WriteObjectSingleOrArray(xel, VICount, "VICOUNT");
            Util.WriteObjectSingleOrArray(xel, CLCount, "CLCOUNT");
            Util.WriteObjectSingleOrArray(xel, DOCount, "DOCOUNT");
            Util.WriteObjectSingleOrArray(xel, AOCount, "AOCOUNT");
            Util.WriteObjectSingleOrArray(xel, FANCount, "FANCOUNT");
            Util.WriteObjectSingleOrArray(xel, signalType, "signalType");
            Util.WriteObjectSingleOrArray(xel, displayMin, "displayMin");
            Util.WriteObjectSingleOrArray(xel, displayMax, "displayMax");
            Util.WriteObjectSingleOrArray(xel, rangeMultiplier, "rangeMultiplier");
            Util.WriteObjectSingleOrArray(xel, unit, "unit");
            Util.WriteObjectSingleOrArray(xel, virtualFunction, "virtualFunction");
            Util.WriteObjectSingleOrArray(xel, calibration, "calibration");
            Util.WriteObjectSingleOrArray(xel, mathFunction, "mathFunction");
            Util.WriteObjectSingleOrArray(xel, timeout, "timeout");
            Util.WriteObjectSingleOrArray(xel, secondId, "secondId");

            // Write back any unassigned XElements
            xel.Add(ExtraElements);
            // ExtraElements, added just above, puts back any unrecognized elements from the last
            // load, so they survive a load-save round trip.
            doc.Add(xel);
            return doc;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as VI);
        }

        /// <summary>
        /// Compares the base fields, the header, overrideUnit and every point. Array fields are
        /// compared without regard to order through Comparer.AreEqualUnordered. The hardware counts
        /// and the manager are not compared.
        /// </summary>
        public bool Equals(VI obj)
        {
            //Check for null and compare run-time types.
            if (obj == null) return false;
            if (!base.Equals(obj)) return false;
            if (!ParameterHeader.Equals(obj.ParameterHeader)) return false;
            if (!overrideUnit.Equals(obj.overrideUnit)) return false;
            if (!signalType.Equals(obj.signalType)) return false;
            if (!displayMin.Equals(obj.displayMin)) return false;
            if (!displayMax.Equals(obj.displayMax)) return false;
            if (!rangeMultiplier.Equals(obj.rangeMultiplier)) return false;
            if (!Comparer.AreEqualUnordered(unit, obj.unit)) return false;
            if (!Comparer.AreEqualUnordered(virtualFunction, obj.virtualFunction)) return false;
            if (!Comparer.AreEqualUnordered(calibration, obj.calibration)) return false;
            if (!Comparer.AreEqualUnordered(mathFunction, obj.mathFunction)) return false;
            if (!Comparer.AreEqualUnordered(timeout, obj.timeout)) return false;
            if (!Comparer.AreEqualUnordered(secondId, obj.secondId)) return false;
            return true;
        }

        public override int GetHashCode()
        {
            // Uses the header when it is set, so VIs that are equal (which requires the same
            // header) give the same hash. VIs with the same header but different settings share a
            // hash.
            return ParameterHeader != null ? ParameterHeader.GetHashCode() : base.GetHashCode();
        }

        /// <summary>
        /// Rebuilds every point from scratch, using the current ParameterHeader, counts and
        /// firmware checks. Options added later by the activate helpers, and bounds changed by
        /// changeMinMax, return to their defaults until those run again.
        /// </summary>
        public override void DefaultAllPoints()
        {
            defaultSignalType();
            defaultDisplayMin();
            defaultDisplayMax();
            defaultRangeMultiplier();
            defaultUnit();
            defaultVirtualFunction();
            defaultVirtualFunction();
            defaultCalibration();
            defaultMathFunction();
            defaultTimeout();
            defaultSecondId();
        }

        /// <summary>
        /// Nothing happens here. In this class, option lists are adjusted by the setters and the
        /// activate and deactivate helpers.
        /// </summary>
        internal override void UpdateOptionAvailability()
        {            
        }

        // Convenience methods
        public EnumPoint getSignalType()
        {
            // The getters return the result of Clone, while the setters change the fields
            // directly. Changes to a returned point therefore have to go through the matching
            // setter.
            return (EnumPoint)signalType.Clone();
        }

        internal void defaultSignalType()
        {
            // Option 1's label index depends on the input's position past the physical inputs. For
            // example, Index 13 with UICount 12 gives 4694 + 13 - 12 = 4695.
            var availableOptions = new[]
            {
                new Option {value = 0, langIndex = 2021},
                new Option {value = 1, langIndex = 4694 + Index - UICount},
                new Option {value = 2, langIndex = 2023},
                new Option {value = 3, langIndex = 2024},
                new Option {value = 4, langIndex = 2025},
                new Option {value = 5, langIndex = 4919}
            };

            // On older firmware the value stays in validOptions, which always lists all six
            // values, and only its label is swapped for the NOT_ALLOWED_INDEX entry.
            if (!FirmwareVersionAtLeast(1, 5))
                availableOptions[4].langIndex = NOT_ALLOWED_INDEX[4]; // temp, remote temp, etc.

            if (!FirmwareVersionAtLeast(1, 7))
                availableOptions[5].langIndex = NOT_ALLOWED_INDEX[5]; // display accumulator

            string destinationString = ParameterHeader + "u0";
            var validOptions = new System.Collections.Generic.List<int> {0, 1, 2, 3, 4, 5};
            signalType = new EnumPoint(0, 0, availableOptions, validOptions, destinationString, 2008, 2020); // _(Signal type,The type of signal to monitor for the virtual input,)
        }
        // returns true if the set was successful
        public bool setSignalType(int value)
        {
            // Accepts only values in validOptions and returns false otherwise, leaving everything
            // unchanged. On success it relabels the event-delay timeout to suit the new type. The
            // manager notifications, and clearing the multiplier and smiley options for types
            // other than 3, happen only when a manager is attached.
            if (signalType.validOptions.Contains(value))
            {
                signalType.enumIndex = value;
                switchTimeoutStrings();

                if (manager != null)
                {
                    // Signal type 0 marks the input inactive; any other accepted value marks it
                    // active. The differential list is updated at Index + 1 either way.
                    if (signalType.enumIndex == 0)
                    {
                        manager.notifyInactiveInput(Index);
                        manager.differentialRemove(Index + 1); // remove differentials keeping track of self
                    }
                    else
                    {
                        manager.notifyActiveInput(Index);
                        manager.differentialAdd(Index + 1);
                    }
                    // Change multiplier display max/min if smileyface or begin/end override selected, or if something else was selected
                    if (signalType.enumIndex != 3)
                    {
                        deactivateMultiplierOptions();
                        deactivateSmileyOptions();
                    }
                }
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Stored values are fractions of the current range, and this turns them back into whole
        /// display units with value × (ceiling − floor) + floor. For example, with the x1 range of
        /// −50 to 205, a stored 0.5 gives 77.5, which Math.Round (to even) makes 78. The default 0
        /// gives −50.
        /// </summary>
        public FloatPoint getDisplayMin()
        {   // Returns the display min in decimal (Max = 205, Min = -50)

            FloatPoint fp = (FloatPoint)displayMin.Clone();
            fp.value = (float)Math.Round(fp.value * (fp.valueCeiling - fp.valueFloor) + fp.valueFloor, 0);
            fp.defaultValue = (float)Math.Round(fp.defaultValue * (fp.valueCeiling - fp.valueFloor) + fp.valueFloor, 0);

            return fp;
        }

        internal void defaultDisplayMin()
        {
            displayMin = new FloatPoint(0.0f, 0.0f, 205, -50, 116, ParameterHeader + "u1", 2026, 2027); // _(Display minimum,Display the minimum temperature, amount or value of virtual input.,)        

        }

        // returns true if the set was successful
        public bool setDisplayMin(float value)
        {
            // Accepts only values within the current bounds, which depend on the multiplier (−500
            // to 2050 at x10). It stores the value as a fraction of that range: 0 at x1 becomes 50
            // / 255, about 0.196.
            if (value <= displayMin.valueCeiling && value >= displayMin.valueFloor)
            {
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
            // The default fraction of 1 puts the display maximum at the range ceiling, which is
            // 205 with the x1 bounds set here.
            displayMax = new FloatPoint(1f, 1f, 205, -50, 116, ParameterHeader + "u2", 2030, 2031); // _(Display maximum,Display the maximum temperature, amount or value of virtual input.,)        
        }

        // returns true if the set was successful
        public bool setDisplayMax(float value)
        {
            if (value <= displayMax.valueCeiling && value >= displayMax.valueFloor)
            {
                // Only the fraction is stored. When changeMinMax later widens the bounds, the same
                // fraction reads as a larger value: a stored 1 gives 205 at x1 and 2050 at x10.
                displayMax.value = (value - displayMax.valueFloor) / (displayMax.valueCeiling -displayMax.valueFloor);
                if (manager != null)
                    manager.notifyChangedRange(Index);
                return true;
            }
            else
                return false;            
        }

        public EnumPoint getRangeMultiplier()
        {
            return (EnumPoint)rangeMultiplier.Clone();
        }
        internal void defaultRangeMultiplier()
        {
            // There are six labelled options, but only 0 to 2 are valid by default. Values 3 to 5
            // become valid only through activateMultiplierOptions on firmware 1.7 or later.
            var availableOptions = new []
            {
                new Option {value = 0, langIndex = 2036},
                new Option {value = 1, langIndex = 2037},
                new Option {value = 2, langIndex = 2038},
                new Option {value = 3, langIndex = 2039},
                new Option {value = 4, langIndex = 2040},
                new Option {value = 5, langIndex = 2041}
            };
            var validOptions = new System.Collections.Generic.List<int> {0, 1, 2};
            rangeMultiplier = new EnumPoint(0, 0, availableOptions, validOptions, ParameterHeader + "u3", 2034, 2035); // _(Range multiplier,Range multipler for the display minimum and maximum.,)
        }
        /// <summary>
        /// Sets the multiplier and rescales the display and calibration bounds right away. The
        /// stored fractions are not changed, so values read back through the getters scale with the
        /// new multiplier.
        /// </summary>
        public bool setRangeMultiplier(int value)
        {
            if (rangeMultiplier.validOptions.Contains(value))
            {
                rangeMultiplier.enumIndex = value;
                changeMinMax(value);
                if (manager != null)
                    manager.notifyChangedRange(Index);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Sets the calibration, display-minimum and display-maximum bounds for a multiplier value.
        /// It starts from the x1 base and scales it by 1, 10 or 100. Values 3 to 5 scale the same
        /// way as 0 to 2. Any other value throws ArgumentOutOfRangeException.
        /// </summary>
        private void changeMinMax(int value)
        {
            int ceiling = 205, floor = -50; //x1
            float ceilingCalibration = 12.8f, floorCalibration = -12.7f;
            // When Fahrenheit is true and the temperature unit is 2, the base becomes −58 to 400
            // with calibration −25.4 to 25.6. With multiplier 2, for example, that gives display
            // bounds of −5800 to 40000 and calibration bounds of about −2540 to 2560.
            if (Fahrenheit && unit[0].enumIndex == 2)
            {
                ceiling = 400;
                floor = -58;
                ceilingCalibration = 25.6f;
                floorCalibration = -25.4f;
            }
            switch (value)
            {
                case 0://x1
                    ((FloatPoint)calibration[0]).valueCeiling = ceilingCalibration * 1;
                    ((FloatPoint)calibration[0]).valueFloor = floorCalibration * 1;
                    displayMin.valueCeiling = ceiling;
                    displayMin.valueFloor = floor;
                    displayMax.valueCeiling = ceiling;
                    displayMax.valueFloor = floor;
                    break;
                case 1://x10
                    ((FloatPoint)calibration[0]).valueCeiling = ceilingCalibration * 10;
                    ((FloatPoint)calibration[0]).valueFloor = floorCalibration * 10;
                    displayMin.valueCeiling = ceiling * 10;
                    displayMin.valueFloor = floor * 10;
                    displayMax.valueCeiling = ceiling * 10;
                    displayMax.valueFloor = floor * 10;
                    break;
                case 2://x100
                    ((FloatPoint)calibration[0]).valueCeiling = ceilingCalibration * 100;
                    ((FloatPoint)calibration[0]).valueFloor = floorCalibration * 100;
                    displayMin.valueCeiling = ceiling * 100;
                    displayMin.valueFloor = floor * 100;
                    displayMax.valueCeiling = ceiling * 100;
                    displayMax.valueFloor = floor * 100;
                    break;
                case 3://x1
                    ((FloatPoint)calibration[0]).valueCeiling = ceilingCalibration * 1;
                    ((FloatPoint)calibration[0]).valueFloor = floorCalibration * 1;
                    displayMin.valueCeiling = ceiling;
                    displayMin.valueFloor = floor;
                    displayMax.valueCeiling = ceiling;
                    displayMax.valueFloor = floor;
                    break;
                case 4://x10
                    ((FloatPoint)calibration[0]).valueCeiling = ceilingCalibration * 10;
                    ((FloatPoint)calibration[0]).valueFloor = floorCalibration * 10;
                    displayMin.valueCeiling = ceiling * 10;
                    displayMin.valueFloor = floor * 10;
                    displayMax.valueCeiling = ceiling * 10;
                    displayMax.valueFloor = floor * 10;
                    break;
                case 5://x100
                    ((FloatPoint)calibration[0]).valueCeiling = ceilingCalibration * 100;
                    ((FloatPoint)calibration[0]).valueFloor = floorCalibration * 100;
                    displayMin.valueCeiling = ceiling * 100;
                    displayMin.valueFloor = floor * 100;
                    displayMax.valueCeiling = ceiling * 100;
                    displayMax.valueFloor = floor * 100;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // Applied after the switch so that a rescale does not undo it. On firmware 1.6 (but
            // not 1.7), while the input is a digital input with virtual function 10, the
            // display-maximum bounds stay at 0 to 99, as activateMultiplierOptions sets them.
            if (FirmwareVersionAtLeast(1, 6) && !FirmwareVersionAtLeast(1, 7) && signalType.enumIndex == 3 && virtualFunction[1].enumIndex == 10)
            {
                displayMax.valueFloor = 0;
                displayMax.valueCeiling = 99;
            }
        }

        public EnumPoint getUnit()
        {
            if (signalType.enumIndex == 5)
                return (EnumPoint)unit[1].Clone();
            return (EnumPoint)unit[0].Clone();
        }

        /// <summary>
        /// Both unit points write to parameter "u4", so only the one chosen by the signal type is
        /// meaningful at a time. The range unit allows option 3 only on firmware 1.7 or later.
        /// </summary>
        internal void defaultUnit()
        {
            var availableOptions1 = new []
            {
                new Option {value = 0, langIndex = 2046},
                new Option {value = 1, langIndex = 2047},
                new Option {value = 2, langIndex = 2048},
                new Option {value = 3, langIndex = 2049}
            };
            var validOptions1 = new System.Collections.Generic.List<int> {0, 1, 2, 3};
            
            var availableOptions2 = new []
            {
                new Option {value = 0, langIndex = 4922},
                new Option {value = 1, langIndex = 4923},
                new Option {value = 2, langIndex = 4924},
                new Option {value = 3, langIndex = 4925}
            };
            var validOptions2 = new System.Collections.Generic.List<int>{0, 1, 2};
            if (FirmwareVersionAtLeast(1, 7))
                validOptions2.Add(3);

            unit = new EnumPoint[2];
            unit[0] = new EnumPoint(0, 0, availableOptions1, validOptions1, ParameterHeader + "u4", 2044, 2045); // _(Temperature unit,Temperature measurement unit when using this virtual input in a virtual unit.,)
            unit[1] = new EnumPoint(0, 0, availableOptions2, validOptions2, ParameterHeader + "u4", 4920, 4921); // _(Range unit,Range display unit when using this virtual input in a virtual unit.,)
        }
        /// <summary>
        /// Only the temperature unit calls changeMinMax, because only unit[0] enters the Fahrenheit
        /// bounds check. A range-unit change leaves the bounds as they are.
        /// </summary>
        public bool setUnit(int value)
        {
            if (signalType.enumIndex == 5)
            {
                if (unit[1].validOptions.Contains(value))
                {
                    unit[1].enumIndex = value;
                    return true;
                }
                else
                    return false;
            }
            else
            {
                if (unit[0].validOptions.Contains(value))
                {
                    unit[0].enumIndex = value;
                    changeMinMax(rangeMultiplier.enumIndex);
                    return true;
                }
                else
                    return false;
            }
        }

        public EnumPoint getVirtualFunction()
        {
            if (signalType.enumIndex == 3)
                return (EnumPoint)virtualFunction[1].Clone();
            if (signalType.enumIndex == 4)
                return (EnumPoint)virtualFunction[2].Clone();
            return (EnumPoint)virtualFunction[0].Clone();
        }

        /// <summary>
        /// Element 0 has only option 0. Element 1 has twelve options and all twelve are valid, but
        /// on older firmware options 8 to 10 (before 1.5) and option 11 (before 1.6) carry the
        /// NOT_ALLOWED_INDEX label. Element 2 has eight options with 7 removed from the valid list.
        /// </summary>
        internal void defaultVirtualFunction()
        {
            virtualFunction = new EnumPoint[3];

            virtualFunction[0] = new EnumPoint(0, 0, new [] { new Option() {langIndex = 4250, value = 0} }, new System.Collections.Generic.List<int> {0}, ParameterHeader + "u5", 4250, 4251); //_(Virtual function,Virtual input of zero indicates setting is not applicable to this input type.,
            var availableOptions2 = new Option[12];
            var validOptions2 = new System.Collections.Generic.List<int>();
            for (int i = 0; i < 8; i++)
            {
                availableOptions2[i] = new Option() { langIndex = 4521 + i, value = i };
                validOptions2.Add(i);
            }
            for (int i = 0; i < 3; i++)
            {
                availableOptions2[8 + i] = new Option() {langIndex = 4630 + i, value = 8 + i};
                validOptions2.Add(8 + i);
                if (!FirmwareVersionAtLeast(1, 5))
                    availableOptions2[8 + i].langIndex = NOT_ALLOWED_INDEX[8 + i];
            }

            if (FirmwareVersionAtLeast(1, 6))
            {
                availableOptions2[11] = new Option() {value = 11, langIndex = 4633};
            }
            else
            {
                availableOptions2[11] = new Option() {value = 11, langIndex = NOT_ALLOWED_INDEX[11]};
            }
            validOptions2.Add(11);
            virtualFunction[1] = new EnumPoint(0, 0, availableOptions2, validOptions2, ParameterHeader + "u5", 4519, 4520);

            var availableOptions3 = new Option[8];
            var validOptions3 = new System.Collections.Generic.List<int>();
            for (int i = 0; i < availableOptions3.Length; i++)
            {
                availableOptions3[i] = new Option() { langIndex = 2010 + i, value = i };
                validOptions3.Add(i);
            }
            validOptions3.Remove(7); // Remove differential

            // The label index depends on the input's position past the physical inputs. For
            // example, Index 13 with UICount 12 gives 4620 + 13 − 12 − 1 = 4620.
            virtualFunction[2] = new EnumPoint(0, 0, availableOptions3, validOptions3, ParameterHeader + "u5", 4620 + (Index - UICount - 1), 4624); // _(Virtual averaging,Input used for spot, rate of rise and average calculations for the virtual input.,)
        }
        /// <summary>
        /// The signal type decides which element is written and which option sets are switched. For
        /// type 3, value 10 turns on the multiplier options and turns off the smileys, value 11
        /// does the opposite, and any other value turns both off.
        /// </summary>
        public bool setVirtualFunction(int value)
        {
            if (signalType.enumIndex == 3)
            {
                if (virtualFunction[1].validOptions.Contains(value))
                {
                    virtualFunction[1].enumIndex = value;
                    // enumIndex is set before the helpers run. This matters because
                    // deactivateMultiplierOptions calls changeMinMax, whose 1.6 override checks
                    // virtualFunction[1]. Moving from 10 to 5, for example, finds 5 there and so
                    // restores the normal display-maximum bounds.
                    if (value == 10)
                    {
                        //change end smile
                        deactivateSmileyOptions(); // Removes smileys
                        activateMultiplierOptions(); // Activates xTen, xOneHundred
                    }
                    else if (value == 11)
                    {
                        //change begin smile
                        deactivateMultiplierOptions(); // Deactivates xTen, xOneHundred
                        activateSmileyOptions(); // Activates smileys
                    }
                    else
                    {
                        deactivateMultiplierOptions();
                        deactivateSmileyOptions();
                    }
                    return true;
                }
                else
                    return false;
            }
            else if (signalType.enumIndex == 4)
            {
                // For type 4, both option sets are turned off before validation, so this happens
                // even when the value is then rejected and false is returned.
                deactivateMultiplierOptions();
                deactivateSmileyOptions();
                if (virtualFunction[2].validOptions.Contains(value))
                {
                    virtualFunction[2].enumIndex = value;
                    return true;
                }
                else
                    return false;
            }
            else
            {
                // Other signal types store nothing, because element 0 only offers 0. Both option
                // sets are turned off and the call reports success whatever the value.
                deactivateMultiplierOptions();
                deactivateSmileyOptions();
                return true;
            }

        }


        /// <summary>
        /// Only on firmware 1.6 or later, this forces the smiley calibration to 0 and allows only
        /// 0. That routes getMathfunction and setMathFunction to mathFunction[1] and getSecondId
        /// and setSecondId to secondId[1]. It also swaps the display minimum and maximum labels.
        /// </summary>
        private void activateSmileyOptions()
        {
            if (FirmwareVersionAtLeast(1, 6))
            {
                ((EnumPoint) calibration[1]).enumIndex = 0;
                ((EnumPoint) calibration[1]).validOptions = new System.Collections.Generic.List<int> {0};

                displayMin.LangIndex = 4675;
                displayMin.HelpIndex = 4676;
                displayMax.LangIndex = 4677;
                displayMax.HelpIndex = 4678;
            }
        }

        /// <summary>
        /// Restores the full 0 to 6 list and the default display labels on firmware 1.6 or later.
        /// It keeps the current smiley calibration choice.
        /// </summary>
        private void deactivateSmileyOptions()
        {
            if (FirmwareVersionAtLeast(1, 6))
            {
                ((EnumPoint) calibration[1]).validOptions = new System.Collections.Generic.List<int>
                {
                    0,
                    1,
                    2,
                    3,
                    4,
                    5,
                    6
                };
                displayMin.LangIndex = 2026;
                displayMin.HelpIndex = 2027;
                displayMax.LangIndex = 2030;
                displayMax.HelpIndex = 2031;
            }
        }

        /// <summary>
        /// On firmware 1.6 only, this limits the display maximum to 0 to 99 and relabels it. On 1.7
        /// or later it adds multiplier values 3 to 5 instead. The Contains(3) check keeps repeated
        /// calls from adding duplicates.
        /// </summary>
        private void activateMultiplierOptions()
        {
            if (FirmwareVersionAtLeast(1, 6) && !FirmwareVersionAtLeast(1, 7))
            {
                displayMax.valueFloor = 0;
                displayMax.valueCeiling = 99;
                displayMax.LangIndex = 4638;
                displayMax.HelpIndex = 4639;
            }
            else if (FirmwareVersionAtLeast(1, 7))
            {
                if (!rangeMultiplier.validOptions.Contains(3))
                {
                    rangeMultiplier.validOptions.Add(3);
                    rangeMultiplier.validOptions.Add(4);
                    rangeMultiplier.validOptions.Add(5);
                }
            }
        }

        /// <summary>
        /// Reverses activateMultiplierOptions. On firmware 1.6 only, it recomputes the normal
        /// bounds and restores the labels; on 1.7 or later it removes multiplier values 3 to 5 from
        /// the valid list. The Contains(3) check makes repeat calls harmless.
        /// </summary>
        private void deactivateMultiplierOptions()
        {
            if (FirmwareVersionAtLeast(1, 6) && !FirmwareVersionAtLeast(1, 7))
            {
                changeMinMax(rangeMultiplier.enumIndex);
                displayMax.LangIndex = 2030;
                displayMax.HelpIndex = 2031;
            }
            else if (FirmwareVersionAtLeast(1, 7))
            {                
                if (rangeMultiplier.validOptions.Contains(3))
                {
                    rangeMultiplier.validOptions.Remove(3);
                    rangeMultiplier.validOptions.Remove(4);
                    rangeMultiplier.validOptions.Remove(5);
                }
            }
        }

        /// <summary>
        /// Only timeout[0]'s labels change: signal type 5 gets one pair and every other type gets
        /// the default pair set in defaultTimeout.
        /// </summary>
        private void switchTimeoutStrings()
        {
            if (signalType.enumIndex == 5)
            {
                timeout[0].LangIndex = 2058;
                timeout[0].HelpIndex = 2059;
            }
            else
            {
                timeout[0].LangIndex = 2067;
                timeout[0].HelpIndex = 2068;
            }
        }

        /// <summary>
        /// For the float offset, the stored fraction is converted like the display values but
        /// rounded to one decimal. The default 0.498 over −12.7 to 12.8 gives 0.498 × 25.5 − 12.7,
        /// about −0.001, which rounds to 0.0.
        /// </summary>
        public Point getCalibration()
        {
            // Returns float values for both EnumPoints and FloatPoints since its GUA window requires the current value for both option types
            if (signalType.enumIndex == 3)
                return (EnumPoint)calibration[1].Clone();

            FloatPoint fp = (FloatPoint)calibration[0].Clone();
            fp.value = (float)Math.Round(fp.value * (fp.valueCeiling - fp.valueFloor) + fp.valueFloor, 1);
            fp.defaultValue = (float)Math.Round(fp.defaultValue * (fp.valueCeiling - fp.valueFloor) + fp.valueFloor, 1);

            return fp;
        }

        internal void defaultCalibration()
        {
            calibration = new Point[2];
            // The default bounds match the x1, non-Fahrenheit case in changeMinMax. Later
            // multiplier changes rescale them there.
            calibration[0] = new FloatPoint(0.498f, 0.498f, 12.8f, -12.7f, 116, ParameterHeader + "u6", 2056, 2057); // replace with offset and x10,x100 versions _(Calibration,For compensation of lead wire length.,)

            var availableOptions = new Option[7];
            var validOptions = new System.Collections.Generic.List<int>();
            for (int i = 0; i < availableOptions.Length; i++)
            {
                availableOptions[i] = new Option() { langIndex = 4534 + i, value = i };
                validOptions.Add(i);
            }
            // Its seven options use the same label range (4534 onward) as timeout[1]. Its
            // enumIndex decides which mathFunction element is active for signal type 3.
            calibration[1] = new EnumPoint(0, 0, availableOptions, validOptions, ParameterHeader + "u6", 4530, 4531); // replace with offset and x10,x100 versions _(Smiley calibration,Setpoint for calibration lead resistance adjustment for this virtual input.,)

        }
        /// <summary>
        /// For signal type 3 the float is cast to int, so 2.7 becomes 2, which is then checked
        /// against the enum's options. Otherwise the value must fall within the current offset
        /// bounds and is stored as a fraction of them, with a range-change notice to the manager.
        /// </summary>
        public bool setCalibration(float value)
        {
            if (signalType.enumIndex == 3)
            {
                int eValue = (int) value;
                if (((EnumPoint) calibration[1]).validOptions.Contains(eValue))
                {
                    ((EnumPoint) calibration[1]).enumIndex = eValue;
                    return true;
                }
                else
                    return false;
            }
            else
            {
                if (value <= ((FloatPoint) calibration[0]).valueCeiling && value >= ((FloatPoint) calibration[0]).valueFloor)
                {
                    ((FloatPoint) calibration[0]).value = ((value - ((FloatPoint) calibration[0]).valueFloor) /
                                                           (((FloatPoint) calibration[0]).valueCeiling -
                                                            ((FloatPoint) calibration[0]).valueFloor));
                    if (manager != null)
                        manager.notifyChangedRange(Index);
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// For signal type 3, the smiley calibration choice selects the element. Choices 1 to 3
        /// share mathFunction[2]. Any value outside 0 to 6 throws a plain Exception.
        /// </summary>
        public EnumPoint getMathfunction()
        {
            if (signalType.enumIndex == 3)
            {
                switch (((EnumPoint)calibration[1]).enumIndex)
                {
                    case 0:
                        return (EnumPoint)mathFunction[1].Clone();
                    case 1:
                    case 2:
                    case 3:
                        return (EnumPoint)mathFunction[2].Clone();
                    case 4:
                        return (EnumPoint)mathFunction[3].Clone();
                    case 5:
                        return (EnumPoint)mathFunction[4].Clone();
                    case 6:
                        return (EnumPoint)mathFunction[5].Clone();
                    default:
                        throw new Exception();
                }
            }
            return (EnumPoint)mathFunction[0].Clone();
        }

        /// <summary>
        /// Element 0 offers five labelled functions, but only 0 to 3 are valid; addDifferential
        /// adds 4. Elements 1 to 5 are lists of inputs or outputs that each start with option 0.
        /// Their sizes come from the hardware counts, so a count of zero leaves only option 0.
        /// </summary>
        internal void defaultMathFunction() {
            mathFunction = new EnumPoint[6];

            var availableOptions = new []
            {
                new Option {value = 0, langIndex = 2062},
                new Option {value = 1, langIndex = 2063},
                new Option {value = 2, langIndex = 2064},
                new Option {value = 3, langIndex = 2065},
                new Option {value = 4, langIndex = 2066}
            };
            var validOptions = new System.Collections.Generic.List<int> {0, 1, 2, 3};
            mathFunction[0] = new EnumPoint(0, 0, availableOptions, validOptions, ParameterHeader + "u7", 2060, 2061);// replace with differential functions _(Math function,Calculation method for the input value.,)

            // Option values run past the physical inputs into the virtual ones. With UICount 12
            // and VICount 4, for example, there are 17 options: 1 to 12 are physical inputs and 13
            // to 16 are virtual inputs labelled 2085 to 2088.
            var availableOptions2 = new Option[UICount + VICount + 1];
            var validOptions2 = new System.Collections.Generic.List<int>();
            availableOptions2[0] = new Option() {langIndex = 4521, value = 0};
            validOptions2.Add(0);
            for (int i = 1; i < UICount + 1; i++)
            {
                availableOptions2[i] = new Option() { langIndex = 2069 + i, value = i };
                validOptions2.Add(i);
            }
            for (int i = 1; i < VICount + 1; i++)
            {
                availableOptions2[UICount + i] = new Option() { langIndex = 2084 + i, value = UICount + i };
                validOptions2.Add(i + UICount);
            }
            mathFunction[1] = new EnumPoint(0, 0, availableOptions2, validOptions2, ParameterHeader + "u7", 4545, 4546); // replace with differential functions _(Math function (End smiley),Input used for "end smileys" function for this virtual input.,)

            var availableOptions3 = new Option[CLCount + 1];
            var validOptions3 = new System.Collections.Generic.List<int>();
            availableOptions3[0] = new Option() {langIndex = 4521, value = 0};
            validOptions3.Add(0);
            for (int i = 1; i < CLCount + 1; i++)
            {
                availableOptions3[i] = new Option() { langIndex = 2479 + i, value = i };
                validOptions3.Add(i);
            }
            mathFunction[2] = new EnumPoint(0, 0, availableOptions3, validOptions3, ParameterHeader + "u7", 4549, 4550); // replace with differential functions _(Math function (Begin override),Input used for "begin override" function for this virtual input.,)

            var availableOptions4 = new Option[AOCount + 1];
            var validOptions4 = new System.Collections.Generic.List<int>();
            availableOptions4[0] = new Option() {langIndex = 4521, value = 0};
            validOptions4.Add(0);
            for (int i = 1; i < AOCount + 1; i++)
            {
                availableOptions4[i] = new Option() { langIndex = 3179 + i, value = i };
                validOptions4.Add(i);
            }
            mathFunction[3] = new EnumPoint(0, 0, availableOptions4, validOptions4, ParameterHeader + "u7", 4554, 4555); // replace with differential functions _(Math function (Analog output),Analog Output setpoint to use for comparison in "Smiley at Analog Output" function.,)

            var availableOptions5 = new Option[DOCount + 1];
            var validOptions5 = new System.Collections.Generic.List<int>();
            availableOptions5[0] = new Option() {langIndex = 4521, value = 0};
            validOptions5.Add(0);
            for (int i = 1; i < DOCount + 1; i++)
            {
                availableOptions5[i] = new Option() { langIndex = 3379 + i, value = i };
                validOptions5.Add(i);
            }
            mathFunction[4] = new EnumPoint(0, 0, availableOptions5, validOptions5, ParameterHeader + "u7", 4557, 4558); // replace with differential functions _(Math function (Digital/Triac output),%Smiley manager: select output for "Smiley at Digital Output" setpoint to use for comparison in "Smiley at Digital Output" function.,ELossyCompile)

            var availableOptions6 = new Option[FANCount + 1];
            var validOptions6 = new System.Collections.Generic.List<int>();
            availableOptions6[0] = new Option() {langIndex = 4521, value = 0};
            validOptions6.Add(0);
            for (int i = 1; i < FANCount + 1; i++)
            {
                availableOptions6[i] = new Option() { langIndex = 3779 + i, value = i };
                validOptions6.Add(i);
            }
            mathFunction[5] = new EnumPoint(0, 0, availableOptions6, validOptions6, ParameterHeader + "u7", 4561, 4562); // replace with differential functions _(Math function (Fan output),%Smiley manager: select fan output for "Smiley at Fan Output" setpoint to use for comparison in "Smiley at Fan Output" function.,)
        }
        /// <summary>
        /// Uses the same mapping as getMathfunction, so a value is checked against the options of
        /// the element the getter would return. An unexpected smiley calibration choice throws a
        /// plain Exception.
        /// </summary>
        public bool setMathFunction(int value)
        {
            if (signalType.enumIndex == 3)
            {
                switch (((EnumPoint) calibration[1]).enumIndex)
                {
                    case 0:
                        if (mathFunction[1].validOptions.Contains(value))
                        {
                            mathFunction[1].enumIndex = value;
                            return true;
                        }
                        else
                            return false;
                    case 1:
                    case 2:
                    case 3:
                        if (mathFunction[2].validOptions.Contains(value))
                        {
                            mathFunction[2].enumIndex = value;
                            return true;
                        }
                        else
                            return false;
                    case 4:
                        if (mathFunction[3].validOptions.Contains(value))
                        {
                            mathFunction[3].enumIndex = value;
                            return true;
                        }
                        else
                            return false;
                    case 5:
                        if (mathFunction[4].validOptions.Contains(value))
                        {
                            mathFunction[4].enumIndex = value;
                            return true;
                        }
                        else
                            return false;
                    case 6:
                        if (mathFunction[5].validOptions.Contains(value))
                        {
                            mathFunction[5].enumIndex = value;
                            return true;
                        }
                        else
                            return false;
                    default:
                        throw new Exception();
                }
            }
            else
            {
                if (mathFunction[0].validOptions.Contains(value))
                {
                    mathFunction[0].enumIndex = value;
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// The Contains checks make adding and removing the differential option idempotent, so
        /// repeat calls neither duplicate nor fail.
        /// </summary>
        internal void addDifferential()
        {
            if (!mathFunction[0].validOptions.Contains(4))
                mathFunction[0].validOptions.Add(4);
        }

        internal void removeDifferential()
        {
            if (mathFunction[0].validOptions.Contains(4))
                mathFunction[0].validOptions.Remove(4);
        }

        /// <summary>
        /// Checks run in order. For signal type 3, virtual functions 9, 10 and 11 get elements 3, 4
        /// and 5, and any other function gets element 1. Types 4 and 1, and type 5 with range unit
        /// 2, get placeholder element 2. Everything else gets the IntPoint in element 0.
        /// </summary>
        public Point getTimeout()
        {
            //Special case for digital input (input.000)
            if (signalType.enumIndex == 3 && getVirtualFunction().enumIndex == 9) // totalizer
                return (EnumPoint)timeout[3].Clone();
            if (signalType.enumIndex == 3 && getVirtualFunction().enumIndex == 10) // totalizer
                return (IntPoint) timeout[4].Clone();
            if (signalType.enumIndex == 3 && getVirtualFunction().enumIndex == 11) // totalizer
                return (EnumPoint) timeout[5].Clone();

            if (signalType.enumIndex == 3) 
                return (EnumPoint)timeout[1].Clone();

            //Special cases for differential(4) humidity(1)
            if (signalType.enumIndex == 4 || signalType.enumIndex == 1) 
                return (EnumPoint)timeout[2].Clone();
            if (signalType.enumIndex == 5 && getUnit().enumIndex == 2)
                return (EnumPoint)timeout[2].Clone();

            return (IntPoint)timeout[0].Clone();
        }

        internal void defaultTimeout()
        {
            // Element 0 defaults to 60, with a range of 0 to 54600. Element 4 defaults to 10, with
            // a range of 0 to 255.
            timeout = new Point[6];
            timeout[0] = new IntPoint(60, 60, 0, 54600, 112, ParameterHeader + "u8", 2067, 2068); // _(Event delay,Delay applied to the event alarm detection of this virtual input.,)

            var availableOptions1 = new Option[7];
            var validOptions1 = new System.Collections.Generic.List<int>();
            for (int i = 0; i < availableOptions1.Length; i++)
            {
                availableOptions1[i] = new Option() { langIndex = 4534 + i, value = i };
                validOptions1.Add(i);
            }
            timeout[1] = new EnumPoint(0, 0, availableOptions1, validOptions1, ParameterHeader + "u8", 4532, 4533); // replace with other items _(Comparison time,Time used when comparing this virtual input to another.,H)

            var availableOptions2 = new []
            {
                new Option() {langIndex = 4250, value = 0}
            };
            var validOptions2 = new System.Collections.Generic.List<int> {0};
            timeout[2] = new EnumPoint(0, 0, availableOptions2, validOptions2, ParameterHeader + "u8", 4250, 4251); //Dummy point for non-applicable, mostly

            var availableOptions3 = new []
            {
                new Option() {langIndex = 4645, value = 0},
                new Option() {langIndex = 4646, value = 1},
                new Option() {langIndex = 4647, value = 2}
            };
            var validOptions3 = new System.Collections.Generic.List<int> {0, 1, 2};
            timeout[3] = new EnumPoint(0, 0, availableOptions3, validOptions3, ParameterHeader + "u8", 4643, 4644); // _(Count mode,Count mode for the totalizer.,)

            timeout[4] = new IntPoint(10, 10, 0, 255, 111, ParameterHeader + "u8", 4640, 4641); // _(Count multiplier,%Totalizer Manager: select totalizer multiplier.,)

            var availableOptions6 = new Option[4];
            var validOptions6 = new System.Collections.Generic.List<int>();
            for (int i = 0; i < availableOptions6.Length; i++)
            {
                availableOptions6[i] = new Option() {value = i, langIndex = 4681 + i};
                validOptions6.Add(i);
            }
            //addition - firmware 1.6.0
            if (FirmwareVersionAtLeast(1, 6))
                timeout[5] = new EnumPoint(0, 0, availableOptions6, validOptions6, ParameterHeader + "u8", 4679, 4680); // _(Totalizer rate,%Totalizer Manager: select totalizer rate.,)
            else
                timeout[5] = timeout[2];
        }
        /// <summary>
        /// Mirrors getTimeout's selection for signal type 3. Type 4 accepts any value without
        /// storing it. Every other type checks the value against timeout[0]'s range and stores it
        /// after RoundTimeFormat112.
        /// </summary>
        public bool setTimeout(int value)
        {
            if (signalType.enumIndex == 3) //Special case for digital input (input.000)  
            {
                if (getVirtualFunction().enumIndex == 9)
                {
                    if (((EnumPoint)timeout[3]).validOptions.Contains(value))
                    {
                        ((EnumPoint)timeout[3]).enumIndex = value;
                        return true;
                    }
                    else
                        return false;
                }
                else if (getVirtualFunction().enumIndex == 10)
                {
                    if (value <= ((IntPoint)timeout[4]).valueCeiling && value >= ((IntPoint)timeout[4]).valueFloor)
                    {
                        ((IntPoint)timeout[4]).value = value; //OK so we don't have to round as bounds is within whole digits for this

                        return true;
                    }
                    else
                        return false;
                }
                else if (getVirtualFunction().enumIndex == 11)
                {
                    if (((EnumPoint)timeout[5]).validOptions.Contains(value))
                    {
                        ((EnumPoint)timeout[5]).enumIndex = value;                        
                        return true;
                    }
                    else
                        return false;
                }
                else
                {
                    if (((EnumPoint)timeout[1]).validOptions.Contains(value))
                    {
                        ((EnumPoint) timeout[1]).enumIndex = value;
                        return true;
                    }
                    else
                        return false;                    
                }
            }
            else if (signalType.enumIndex == 4) return true; //special case for differential (no timeout)
            
            if (value <= ((IntPoint) timeout[0]).valueCeiling && value >= ((IntPoint) timeout[0]).valueFloor)
            {
                ((IntPoint)timeout[0]).value = RoundTimeFormat112(value);
                return true;
            }
            return false;
        }

        /// <summary>
        /// For signal type 3, virtual functions 9, 11 and 10 pick elements 6, 7 and 8. Any other
        /// type-3 function is mapped through timeout[1].enumIndex in the same way calibration maps
        /// mathFunction. Element 8 is returned as a plain Point, because it is an IntPoint only on
        /// firmware 1.7 or later.
        /// </summary>
        public Point getSecondId()
        {
            //Special case for digital input 
            if (signalType.enumIndex == 3 && getVirtualFunction().enumIndex == 9)
                return (EnumPoint)secondId[6].Clone();
            if (signalType.enumIndex == 3 && getVirtualFunction().enumIndex == 11)
                return (EnumPoint)secondId[7].Clone();
            if (signalType.enumIndex == 3 && getVirtualFunction().enumIndex == 10)
                return secondId[8].Clone();
            if (signalType.enumIndex == 3 && getVirtualFunction().enumIndex != 10)
            {
                switch (((EnumPoint) timeout[1]).enumIndex)
                {
                    case 0:
                        return (EnumPoint)secondId[1].Clone();
                    case 1:
                    case 2:
                    case 3:
                        return (EnumPoint)secondId[2].Clone();
                    case 4:
                        return (EnumPoint)secondId[3].Clone();
                    case 5:
                        return (EnumPoint)secondId[4].Clone();
                    case 6:
                        return (EnumPoint)secondId[5].Clone();
                    default:
                        throw new Exception();
                }
            }
                
            
            //Always just sending a 0 for VI's other than digital (input.000)
            return (EnumPoint)secondId[0].Clone();
        }

        /// <summary>
        /// Elements 1 to 5 repeat the input and output lists built in defaultMathFunction, with
        /// different labels. On 1.6 or later, element 7 defaults to 1. Before 1.6, element 7 refers
        /// to element 0, and before 1.7 element 8 does too.
        /// </summary>
        internal void defaultSecondId() {
            secondId = new Point[9];
            secondId[0] = new EnumPoint(0, 0, new [] { new Option() {langIndex = 4250, value = 0} }, new System.Collections.Generic.List<int> {0}, ParameterHeader + "u9", 4250, 4251); // replace with other items and val=0 lang = 4521 _(Comparison input,Input used for comparison relative to the input set in "Time".,16)

            var availableOptions2 = new Option[UICount + VICount + 1];
            var validOptions2 = new System.Collections.Generic.List<int>();
            availableOptions2[0] = new Option() {langIndex = 4521, value = 0};
            validOptions2.Add(0);
            for (int i = 1; i < UICount + 1; i++)
            {
                availableOptions2[i] = new Option() { langIndex = 2069 + i, value = i };
                validOptions2.Add(i);
            }
            for (int i = 1; i < VICount + 1; i++)
            {
                availableOptions2[UICount + i] = new Option() { langIndex = 2084 + i, value = UICount + i };
                validOptions2.Add(i + UICount);
            }
            secondId[1] = new EnumPoint(0, 0, availableOptions2, validOptions2, ParameterHeader + "u9", 4547, 4548);

            var availableOptions3 = new Option[CLCount + 1];
            var validOptions3 = new System.Collections.Generic.List<int>();
            availableOptions3[0] = new Option() {langIndex = 4521, value = 0};
            validOptions3.Add(0);
            for (int i = 1; i < CLCount + 1; i++)
            {
                availableOptions3[i] = new Option() { langIndex = 2479 + i, value = i };
                validOptions3.Add(i);
            }
            secondId[2] = new EnumPoint(0, 0, availableOptions3, validOptions3, ParameterHeader + "u9", 4551, 4552);

            var availableOptions4 = new Option[AOCount + 1];
            var validOptions4 = new System.Collections.Generic.List<int>();
            availableOptions4[0] = new Option() {langIndex = 4521, value = 0};
            validOptions4.Add(0);
            for (int i = 1; i < AOCount + 1; i++)
            {
                availableOptions4[i] = new Option() { langIndex = 3179 + i, value = i };
                validOptions4.Add(i);
            }
            secondId[3] = new EnumPoint(0, 0, availableOptions4, validOptions4, ParameterHeader + "u9", 4556, 4557);

            var availableOptions5 = new Option[DOCount + 1];
            var validOptions5 = new System.Collections.Generic.List<int>();
            availableOptions5[0] = new Option() {langIndex = 4521, value = 0};
            validOptions5.Add(0);
            for (int i = 1; i < DOCount + 1; i++)
            {
                availableOptions5[i] = new Option() { langIndex = 3379 + i, value = i };
                validOptions5.Add(i);
            }
            secondId[4] = new EnumPoint(0, 0, availableOptions5, validOptions5, ParameterHeader + "u9", 4559, 4560); // replace with fan _(Output (digital/triac),Output selection used for comparison relative to digital or triac output when this virtual input is in the "true" state.,%Smiley manager: Smiley at Digital/Triac Output select output for "Smiley at Digital/Triac Output" setpoint and "Diff at Digital/Triac Output" for differential output setpoint to use for comparison in "Smiley at Digital/Triac Output" and "Differential at Digital/Triac Output" functions, respectively.,)

            var availableOptions6 = new Option[FANCount + 1];
            var validOptions6 = new System.Collections.Generic.List<int>();
            availableOptions6[0] = new Option() {langIndex = 4521, value = 0};
            validOptions6.Add(0);
            for (int i = 1; i < FANCount + 1; i++)
            {
                availableOptions6[i] = new Option() { langIndex = 3779 + i, value = i };
                validOptions6.Add(i);
            }
            secondId[5] = new EnumPoint(0, 0, availableOptions6, validOptions6, ParameterHeader + "u9", 4563, 4564); // replace with fan ,_(Fan,Fan selection used for comparison relative to the fan stage when this virtual input is in the "true" state.,)

            var availableOptions7 = new Option[6];
            var validOptions7 = new System.Collections.Generic.List<int>();
            for (int i = 0; i < availableOptions7.Length; i++)
            {
                availableOptions7[i] = new Option() { langIndex = 4652 + i, value = i };
                validOptions7.Add(i);
            }
            secondId[6] = new EnumPoint(0, 0, availableOptions7, validOptions7, ParameterHeader + "u9", 4650, 4651);

            var availableOptions8 = new []
            {
                new Option() {value = 0, langIndex = 4689},
                new Option() {value = 1, langIndex = 4690}
            };
            var validOptions8 = new System.Collections.Generic.List<int> {0, 1};
            if (FirmwareVersionAtLeast(1, 6))
                secondId[7] = new EnumPoint(1, 1, availableOptions8, validOptions8, ParameterHeader + "u9", 4687, 4688); // replace with other items _(Compensation,Total count increased with changes to averaged virtual input value.,h)
            else
                secondId[7] = secondId[0];
            if (FirmwareVersionAtLeast(1, 7))
                secondId[8] = new IntPoint(0, 0, 0, 99, 111, ParameterHeader + "u9", 4638, 4639); // _(Count modifer,%Totalizer Manager: select totalizer count modifer.,)
            else
                secondId[8] = secondId[0];
            
            
        }
        /// <summary>
        /// Follows getSecondId's selection. For virtual function 10 on firmware older than 1.7,
        /// nothing is stored and true is returned. On 1.7 or later, an out-of-range value returns
        /// false. A comparison-time value outside 0 to 6 throws a plain Exception.
        /// </summary>
        public bool setSecondId(int value)
        {
            //Special case for digital input
            if (signalType.enumIndex == 3 && getVirtualFunction().enumIndex == 9)
            {
                if (((EnumPoint) secondId[6]).validOptions.Contains(value))
                {
                    ((EnumPoint) secondId[6]).enumIndex = value;
                    return true;
                }
                else
                    return false;
            }
            if (signalType.enumIndex == 3 && getVirtualFunction().enumIndex == 11)
            {
                if (((EnumPoint)secondId[7]).validOptions.Contains(value))
                {
                    ((EnumPoint)secondId[7]).enumIndex = value;
                    return true;
                }
                else
                    return false;
            }
            if (signalType.enumIndex == 3 && getVirtualFunction().enumIndex == 10)
            {
                if (FirmwareVersionAtLeast(1, 7) && value <= ((IntPoint) secondId[8]).valueCeiling && value >= ((IntPoint) secondId[8]).valueFloor)
                {
                    ((IntPoint)secondId[8]).value = value;
                    return true;
                }
                return !FirmwareVersionAtLeast(1, 7);
            }
            if (signalType.enumIndex == 3 && getVirtualFunction().enumIndex != 10)
            {
                switch (((EnumPoint) timeout[1]).enumIndex)
                {
                    case 0:
                        if (((EnumPoint) secondId[1]).validOptions.Contains(value))
                        {
                            ((EnumPoint) secondId[1]).enumIndex = value;
                            return true;
                        }
                        else
                            return false;
                    case 1:
                    case 2:
                    case 3:
                        if (((EnumPoint) secondId[2]).validOptions.Contains(value))
                        {
                            ((EnumPoint) secondId[2]).enumIndex = value;
                            return true;
                        }
                        else
                            return false;
                    case 4:
                        if (((EnumPoint) secondId[3]).validOptions.Contains(value))
                        {
                            ((EnumPoint) secondId[3]).enumIndex = value;
                            return true;
                        }
                        else
                            return false;
                    case 5:
                        if (((EnumPoint) secondId[4]).validOptions.Contains(value))
                        {
                            ((EnumPoint) secondId[4]).enumIndex = value;
                            return true;
                        }
                        else
                            return false;
                    case 6:
                        if (((EnumPoint) secondId[5]).validOptions.Contains(value))
                        {
                            ((EnumPoint) secondId[5]).enumIndex = value;
                            return true;
                        }
                        else
                            return false;
                    default:
                        throw new Exception();
                }
            }

            if (((EnumPoint)secondId[0]).validOptions.Contains(value))
            {
                ((EnumPoint)secondId[0]).enumIndex = value;
                return true;
            }
            return false;            
        }

        internal override void setManager(Manager manager)
        {
            // The cast throws InvalidCastException for a Manager that is not a UIManager.
            this.manager = (UIManager)manager;
        }

        /// <summary>
        /// Applies values read from the device. Each record after data[0] is decoded with data[0]
        /// passed alongside, and its third byte is taken as the AdvancedSteps index. The value is
        /// set only when that index matches the digit in the point's parameter string and the
        /// decoded type fits the point type. Unmatched records are skipped without error. One
        /// failed set makes the result false, but the loop keeps going.
        /// </summary>
        public override bool ConnectionRead(byte[][] data)
        {           
            if (data == null) return false;            
            object buffer;
            Point point;
            int advancedIndex;
            bool success = true;
            for (int i = 1; i < data.Length; i++)
            {
                buffer = parameterRead(data[i], data[0]);
                advancedIndex = data[i][2];
                point = Wizard.AdvancedSteps[advancedIndex].Get();
                // char.GetNumericValue reads the setting digit after the header. For example, "07
                // u5"[4] is '5', which equals the index of the virtual function step. This works
                // because AdvancedSteps lists the settings in u0 to u9 order.
                if (advancedIndex == (int)char.GetNumericValue(point.Parameter[4]))
                {
                    if (point.GetType().Equals(typeof(EnumPoint)) && buffer.GetType().Equals(typeof(int)))
                    {
                        bool setBuff = Wizard.AdvancedSteps[advancedIndex].Set((int)buffer);
                        if (!setBuff) success = setBuff;
                    }
                    else if (point.GetType().Equals(typeof(IntPoint)) && buffer.GetType().Equals(typeof(int)))
                    {
                        bool setBuff = Wizard.AdvancedSteps[advancedIndex].Set((int)buffer);
                        if (!setBuff) success = setBuff;
                    }
                    else if (point.GetType().Equals(typeof(FloatPoint)) && (buffer.GetType().Equals(typeof(float)) || buffer.GetType().Equals(typeof(int))))
                    {
                        float value;
                        if (buffer.GetType().Equals(typeof(int)))
                            value = Convert.ToSingle((int) buffer);
                        else
                            value = (float)buffer;
                        bool setBuff = Wizard.AdvancedSteps[advancedIndex].Set(value);
                        if (!setBuff) success = setBuff;
                    }
                    else if (point.GetType().Equals(typeof(BoolPoint)) && buffer.GetType().Equals(typeof(bool)))
                    {
                        bool setBuff = Wizard.AdvancedSteps[advancedIndex].Set((bool)buffer);
                        if (!setBuff) success = setBuff;
                    }
                    else if (point.GetType().Equals(typeof(BoolArrayPoint)) && buffer.GetType().Equals(typeof(bool[])))
                    {
                        bool setBuff = Wizard.AdvancedSteps[advancedIndex].Set((bool[])buffer);
                        if (!setBuff) success = setBuff;
                    }
                }
            }

            // Set the range unit
            setRangeMultiplier((int) parameterRead(data[4], data[0]));

            // The range multiplier is then set again from data[4]. The cast requires parameterRead
            // to return an int for that record, and the setter's result does not affect the return
            // value.
            return success;
        }

        public override byte[][] ConnectionWrite(byte[] ui, int[] formats)
        {
            // This writes into the caller's formats array, so the change is still visible after
            // the call returns. formats must hold at least seven entries; formats[0] to [3]
            // are read below too.
            if (signalType.enumIndex == 3) // Special case for digital input, change format
                formats[6] = 150;
            else
                formats[6] = 14;

            // Uses the same condition as changeMinMax, so the encoder is told Fahrenheit exactly
            // when the bounds are on the Fahrenheit base.
            var isFahrenheitTemp = Fahrenheit && unit[0].enumIndex == 2; // Check for fahrenheit celcius
            // Each record is five bytes: input index, record number, format, encoded value byte
            // and 0. Some slots stay null. Slot 3 is always null, and non-digital inputs leave
            // slots 7 and 9 null. Only a digital input with virtual function 10 on firmware 1.7 or
            // later fills slot 9.
            var data = new byte[10][];
            //Byte0_(Format_137),
            data[0] = new byte[5];
            data[0][0] = (byte)Index;
            data[0][1] = 0;
            data[0][2] = 137;
            // Signal type (format slot 0) and range multiplier (format slot 3) are each encoded
            // and combined into one byte with bitwise OR.
            data[0][3] = (byte)(findType(0, 0, formats, ui, isFahrenheitTemp)[1] | findType(3, 3, formats, ui, isFahrenheitTemp)[1]);
            data[0][4] = 0;

            //Byte1
            data[1] = new byte[5];
            data[1][0] = (byte)Index;
            data[1][1] = 1;
            // Display min is encoded with formats[1] and display max with formats[2]. Their
            // values go through reduceMinMax in findType, so the device gets the x1-scaled figure.
            data[1][2] = (byte)formats[1];
            // findType passes display values through reduceMinMax, so the device gets the
            // x1-scaled figure.
            data[1][3] = (findType(1, 1, formats, ui, isFahrenheitTemp)[1]);
            data[1][4] = 0;

            //Byte2
            data[2] = new byte[5];
            data[2][0] = (byte)Index;
            data[2][1] = 2;
            data[2][2] = (byte)formats[2];
            data[2][3] = findType(2, 2, formats, ui, isFahrenheitTemp)[1];
            data[2][4] = 0;

            //SKIPPED IN THE CODE
            data[3] = null; //Byte3_(Format_YY),

            //Byte4
            if (signalType.enumIndex == 3) // digital input
            {
                data[4] = new byte[5];
                data[4][0] = (byte)Index;
                data[4][1] = 4;
                data[4][2] = 131;
                // For a digital input, the unit and virtual function bytes are added together into
                // record 4, and calibration and math function are added into record 6.
                data[4][3] = (byte)(findType(4, 4, 131, ui, isFahrenheitTemp)[1] + findType(5, 5, 151, ui, isFahrenheitTemp)[1]);
                data[4][4] = 0;

                //Byte5
                data[5] = new byte[5];
                data[5][0] = (byte)Index;
                data[5][1] = 6;
                data[5][2] = 150;
                data[5][3] = (byte)(findType(6, 6, 150, ui, isFahrenheitTemp)[1] + findType(7, 7, 140, ui, isFahrenheitTemp)[1]);
                data[5][4] = 0;

                // Virtual function 10 sends timeout alone as record 8, plus second id as record 9
                // on 1.7 or later. Every other digital function adds timeout and second id into a
                // single record 8.
                if (virtualFunction[1].enumIndex == 10) // if totalizer
                {
                    //Byte6
                    data[6] = new byte[5];
                    data[6][0] = (byte)Index;
                    data[6][1] = 8;
                    data[6][2] = 2;
                    data[6][3] = (findType(8, 8, 2, ui, isFahrenheitTemp)[1]);
                    data[6][4] = 0;

                    //Byte9 - Totalizer Count Modifier
                    if (FirmwareVersionAtLeast(1, 7))
                    {
                        data[9] = new byte[5];
                        data[9][0] = (byte)Index;
                        data[9][1] = 9;
                        data[9][2] = 2;
                        data[9][3] = (findType(9, 9, 2, ui, isFahrenheitTemp)[1]);
                        data[9][4] = 0;
                    }
                }
                else
                {
                    //Byte6
                    data[6] = new byte[5];
                    data[6][0] = (byte)Index;
                    data[6][1] = 8;
                    data[6][2] = 150;
                    data[6][3] = (byte)(findType(8, 8, 150, ui, isFahrenheitTemp)[1] + findType(9, 9, 140, ui, isFahrenheitTemp)[1]);
                    data[6][4] = 0;
                }
                // Slots 7 and 8 hold the same array instances as slots 5 and 6, so changing one
                // changes the other.
                data[7] = data[5]; //Byte7_(Format_150),Byte5
                data[8] = data[6]; //Byte8_(Format_YY),Byte6
            }
            else //not digital input
            {
                //Byte4
                data[4] = new byte[5];
                data[4][0] = (byte)Index;
                data[4][1] = 4;
                data[4][2] = 132;
                // For a non-digital input, record 4 combines the unit (step 4) with the math
                // function (step 7) instead of the virtual function.
                data[4][3] = (byte)(findType(4, 4, 132, ui, isFahrenheitTemp)[1] + findType(7, 7, 148, ui, isFahrenheitTemp)[1]);
                data[4][4] = 0;

                // Differential inputs (type 4) encode the virtual function with format 135; every
                // other type uses 2.
                var format = signalType.enumIndex == 4 ? 135 : 2; // differential differs
                //Byte5
                data[5] = new byte[5];
                data[5][0] = (byte)Index;
                data[5][1] = 5;
                data[5][2] = (byte)format; 
                data[5][3] = (findType(5, 5, format, ui, isFahrenheitTemp)[1]);
                data[5][4] = 0;

                //Byte6
                data[6] = new byte[5];
                data[6][0] = (byte)Index;
                data[6][1] = 6;
                data[6][2] = 14;
                // Calibration is step 6, so findType passes it through reduceMinMax before
                // encoding.
                data[6][3] = (findType(6, 6, 14, ui, isFahrenheitTemp)[1]);
                data[6][4] = 0;
                                
                if (signalType.enumIndex != 4 && signalType.enumIndex != 3) // neither differential nor digital input
                { 
                    data[8] = new byte[5];
                    data[8][0] = (byte) Index;
                    data[8][1] = 8;
                    data[8][2] = 6;
                    data[8][3] = findType(8, 8, 6, ui, isFahrenheitTemp)[1];
                    data[8][4] = 0;
                }
                else
                    data[8] = null;
            }           

            return data;
        }

        // Reduces digital input count to ten if multiplier is active in response to firmware updates
        private float reduceMinMax(float value)
        {
            // Turns a display value shown at x10 or x100 back to its x1 figure. For example, a
            // display maximum of 2050 at multiplier 1 or 4 becomes 205, and a calibration of 1280
            // at multiplier 2 or 5 becomes 12.8.
            if (rangeMultiplier.enumIndex == 1 || rangeMultiplier.enumIndex == 4)
                return (value / 10);
            if (rangeMultiplier.enumIndex == 2 || rangeMultiplier.enumIndex == 5)
                return (value / 100);

            return value;
        }


        /// <summary>
        /// Encodes step advancedIndex with format formats[index]. It picks the field by the runtime
        /// type of the point the step returns: value for int and float points, enumIndex for enum
        /// points, isOn for bool and bool-array points. Indexes 1, 2 and 6 (display minimum,
        /// display maximum and calibration) are reduced to x1 scale first.
        /// </summary>
        private byte[] findType(int index, int advancedIndex, int[] formats, byte[] ui, bool isFahrenheitTemp)
        {
            if (Wizard.AdvancedSteps[advancedIndex].Get().GetType().Equals(typeof(IntPoint)))
                return parameterWrite(((IntPoint)Wizard.AdvancedSteps[advancedIndex].Get()).value, formats[index], ui, isFahrenheitTemp);
            if (Wizard.AdvancedSteps[advancedIndex].Get().GetType().Equals(typeof(EnumPoint)))
                return parameterWrite(((EnumPoint)Wizard.AdvancedSteps[advancedIndex].Get()).enumIndex, formats[index], ui, isFahrenheitTemp);
            if(Wizard.AdvancedSteps[advancedIndex].Get().GetType().Equals(typeof(FloatPoint)))
            {
                if (index == 1 || index == 2 || index == 6)
                    return parameterWrite(reduceMinMax(((FloatPoint)Wizard.AdvancedSteps[advancedIndex].Get()).value), formats[index], ui, isFahrenheitTemp);
                return parameterWrite(((FloatPoint)Wizard.AdvancedSteps[advancedIndex].Get()).value, formats[index], ui, isFahrenheitTemp);
            }
            if (Wizard.AdvancedSteps[advancedIndex].Get().GetType().Equals(typeof(BoolPoint)))
                return parameterWrite(((BoolPoint)Wizard.AdvancedSteps[advancedIndex].Get()).isOn, formats[index], ui, isFahrenheitTemp);
            if (Wizard.AdvancedSteps[advancedIndex].Get().GetType().Equals(typeof(BoolArrayPoint)))
                return parameterWrite(((BoolArrayPoint)Wizard.AdvancedSteps[advancedIndex].Get()).isOn, formats[index], ui, isFahrenheitTemp);

            // Reached only when the point is none of the five handled types.
            throw new Exception("VI Advanced "+index+" type couldnt be found: "+Wizard.AdvancedSteps[index].Get().GetType());
        }

        /// <summary>
        /// The same as the overload above, except that the format is given directly instead of
        /// being looked up in an array.
        /// </summary>
        private byte[] findType(int index, int advancedIndex, int format, byte[] ui, bool isFahrenheitTemp)
        {
            if (Wizard.AdvancedSteps[advancedIndex].Get().GetType().Equals(typeof(IntPoint)))
                return parameterWrite(((IntPoint)Wizard.AdvancedSteps[advancedIndex].Get()).value, format, ui, isFahrenheitTemp);
            if (Wizard.AdvancedSteps[advancedIndex].Get().GetType().Equals(typeof(EnumPoint)))
                return parameterWrite(((EnumPoint)Wizard.AdvancedSteps[advancedIndex].Get()).enumIndex, format, ui, isFahrenheitTemp);
            if (Wizard.AdvancedSteps[advancedIndex].Get().GetType().Equals(typeof(FloatPoint)))
            {
                if (index == 1 || index == 2 || index == 6)
                    return parameterWrite(reduceMinMax(((FloatPoint)Wizard.AdvancedSteps[advancedIndex].Get()).value), format, ui, isFahrenheitTemp);
                return parameterWrite(((FloatPoint)Wizard.AdvancedSteps[advancedIndex].Get()).value, format, ui, isFahrenheitTemp);
            }
            if (Wizard.AdvancedSteps[advancedIndex].Get().GetType().Equals(typeof(BoolPoint)))
                return parameterWrite(((BoolPoint)Wizard.AdvancedSteps[advancedIndex].Get()).isOn, format, ui, isFahrenheitTemp);
            if (Wizard.AdvancedSteps[advancedIndex].Get().GetType().Equals(typeof(BoolArrayPoint)))
                return parameterWrite(((BoolArrayPoint)Wizard.AdvancedSteps[advancedIndex].Get()).isOn, format, ui, isFahrenheitTemp);

            throw new Exception("VI Advanced "+index+" type couldnt be found: "+Wizard.AdvancedSteps[index].Get().GetType());
        }

        // Convenience classes
        public class VIWizard : Wizard
        {
            /// <summary>
            /// Every step lambda reads the VI through this field, so the wizard always acts on the
            /// VI it was built for.
            /// </summary>
            VI referencedVI_;
            // Dummy value required for system.func to recognize method from an existing class
            private readonly object placeholder = new object();

            public VIWizard(VI linkedVI)
            {
                referencedVI_ = linkedVI;
                stepHistory = new System.Collections.Generic.List<int>();
                CurrentStep = 0;
                // The nine guided steps in user order. Range multiplier comes second so the
                // display bounds are set before minimum and maximum are entered. There is no
                // virtual function step.
                wizardSteps = new []
                {
                    new Step()
                    {
                        Get = () => { return referencedVI_.getSignalType(); },
                        Set = s => referencedVI_.setSignalType((int)s)
                    },
                    new Step()
                    {
                        Get = () => { return referencedVI_.getRangeMultiplier(); },
                        Set = s => referencedVI_.setRangeMultiplier((int)s)
                    },
                    new Step()
                    {
                        Get = () => { return referencedVI_.getDisplayMin(); },
                        Set = s => referencedVI_.setDisplayMin((float)s)
                    },
                    new Step()
                    {
                        Get = () => { return referencedVI_.getDisplayMax(); },
                        Set = s => referencedVI_.setDisplayMax((float)s)
                    },
                    new Step()
                    {
                        Get = () => { return referencedVI_.getUnit(); },
                        Set = s => referencedVI_.setUnit((int)s)
                    },
                    new Step()
                    {
                        Get = () => { return referencedVI_.getCalibration(); },
                        Set = s => referencedVI_.setCalibration(Convert.ToSingle(s))
                    },
                    new Step()
                    {
                        Get = () => { return referencedVI_.getMathfunction(); },
                        Set = s => referencedVI_.setMathFunction((int)s)
                    },
                    new Step() {
                        Get = () => { return referencedVI_.getTimeout(); },
                        Set = s => referencedVI_.setTimeout((int)s)
                    },
                    new Step()
                    {
                        Get = () => { return referencedVI_.getSecondId(); },
                        Set = s => referencedVI_.setSecondId((int)s)
                    }
                };

                // Ten steps in parameter order, u0 to u9. ConnectionRead and findType index this
                // array by that digit, so the order has to match the parameter strings.
                AdvancedSteps = new []
                {
                    new Step()
                    {
                        Get = () => { return referencedVI_.getSignalType(); },
                        Set = s => referencedVI_.setSignalType((int)s)
                    },
                    new Step()
                    {
                        Get = () => { return referencedVI_.getDisplayMin(); },
                        Set = s => referencedVI_.setDisplayMin((float)s)
                    },
                    new Step()
                    {
                        Get = () => { return referencedVI_.getDisplayMax(); },
                        Set = s => referencedVI_.setDisplayMax((float)s)
                    },
                    new Step()
                    {
                        Get = () => { return referencedVI_.getRangeMultiplier(); },
                        Set = s => referencedVI_.setRangeMultiplier((int)s)
                    },
                    new Step()
                    {
                        Get = () => { return referencedVI_.getUnit(); },
                        Set = s => referencedVI_.setUnit((int)s)
                    },
                    new Step()
                    {
                        Get = () => { return referencedVI_.getVirtualFunction(); },
                        Set = s => referencedVI_.setVirtualFunction((int)s)
                    },
                    new Step()
                    {
                        Get = () => { return referencedVI_.getCalibration(); },
                        Set = s => referencedVI_.setCalibration(Convert.ToSingle(s))
                    },
                    new Step()
                    {
                        Get = () => { return referencedVI_.getMathfunction(); },
                        Set = s => referencedVI_.setMathFunction((int)s)
                    },
                    new Step() {
                        Get = () => { return referencedVI_.getTimeout(); },
                        Set = s => referencedVI_.setTimeout((int)s)
                    },
                    new Step()
                    {
                        Get = () => { return referencedVI_.getSecondId(); },
                        Set = s => referencedVI_.setSecondId((int)s)
                    }
                };                
            }

            /// <summary>
            /// Checks the boxed type for the current step before passing the value on. Steps 2 and
            /// 3 need a float and every other step needs an int, with an exact type match, so a
            /// double or a long is rejected. Null and unknown steps return false.
            /// </summary>
            public override bool Set(object value)
            {
                if (value == null) { return false; }

                switch (CurrentStep)
                {
                    case 0:
                        return value.GetType().Equals(typeof(int)) ? processInt(Convert.ToInt32(value)) : false;
                    case 1:
                        return value.GetType().Equals(typeof(int)) ? processInt(Convert.ToInt32(value)) : false;
                    case 2:
                        return value.GetType().Equals(typeof(float)) ? processFloat(Convert.ToSingle(value)) : false;
                    case 3:
                        return value.GetType().Equals(typeof(float)) ? processFloat(Convert.ToSingle(value)) : false;
                    case 4:
                    {
                        if (value.GetType().Equals(typeof(int)))
                        {
                            var temp = processInt(Convert.ToInt32(value));
                            // After a unit is accepted, any input other than a digital input jumps
                            // CurrentStep to 9, so steps 5 to 8 (calibration, math function,
                            // timeout and second id) are skipped.
                            if (temp && referencedVI_.signalType.enumIndex != 3)
                                this.CurrentStep = 9;
                            return temp;
                        }
                        else
                            return false;
                    }
                    case 5:
                        return value.GetType().Equals(typeof(int)) ? processInt(Convert.ToInt32(value)) : false;
                    case 6:
                        return value.GetType().Equals(typeof(int)) ? processInt(Convert.ToInt32(value)) : false;
                    case 7:
                        return value.GetType().Equals(typeof(int)) ? processInt(Convert.ToInt32(value)) : false;
                    case 8:
                        return value.GetType().Equals(typeof(int)) ? processInt(Convert.ToInt32(value)) : false;
                    default:
                        return false;
                }
            }

        }
    }
}
