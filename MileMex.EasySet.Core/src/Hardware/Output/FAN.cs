using System;
using System.Collections.Generic;
using System.Xml.Linq;
using MileMex.EasySet.Core.Data;
using MileMex.EasySet.Core.Properties;

namespace MileMex.EasySet.Core.Hardware.Output
{
    /// <summary>
    /// This class stores data connected to a Fan output in an Easy Set application. A fan is
    /// driven by a control loop and switches its speeds either through one analog output (the AO
    /// with the fan's number) or through a block of three binary outputs (BOs 3(n-1)+1 to
    /// 3(n-1)+3); the speed settings themselves belong to those outputs.
    /// </summary>
    /// <remarks>This class is to be created with a <see cref="HardwareBuilder"/>, and its values
    /// and capability depend upon the <see cref="HardwareBuilder"/> used. Point parameter ids are
    /// ParameterHeader plus a two-digit suffix matching the device parameter number.</remarks>
    public class FAN : PointCollection, IEquatable<FAN>
    {
        #region FIELDS
        private EnumPoint source;
        private EnumPoint outputType;
        private BoolArrayPoint alarmOff;
        /// <summary>
        /// Source options 1 to LOOPSLOTS are control loops, as for AO and BO.
        /// </summary>
        private const int LOOPSLOTS = 4;
        /// <summary>
        /// Loop labels come from CLCount and the alarm list is sized from ALCount. AOCount, BOCount
        /// and FANCount decide which output types the hardware offers. They are set before
        /// DefaultAllPoints runs and saved with the XML so a load rebuilds the same points.
        /// </summary>
        private int CLCount;
        private int ALCount;
        private int AOCount;
        private int BOCount;
        private int FANCount;
        private UOManager uom;
        #endregion FIELDS

        #region INIT
        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="index">The index to store this Fan as.</param>
        /// <param name="builder">The hardware type of this Fan.</param>
        public FAN(int index, HardwareBuilder builder)
        {
            Index = index;
            // Resource key is "_" plus 3779 + Index, e.g. index 1 looks up "_3780".
            Name = Resources.ResourceManager.GetString("_" + (3779 + Index));
            Notes = "";
            // Index 2 gives header "2F ", and the points built from it get ids such as "2F 01".
            ParameterHeader = Index.ToString() + "F ";

            CLCount = builder._CLCOUNT;
            ALCount = builder._ALCOUNT;
            AOCount = builder._AOCOUNT;
            // The binary outputs are the DOs followed by the triacs, as in UOManager.
            BOCount = builder._DOCOUNT + builder._TRIACCOUNT;
            FANCount = builder._FANCOUNT;

            DefaultAllPoints();

            Wizard = new FANWizard(this);
        }

        /// <summary>
        /// Resets the Fan to factory defaults. Loop options added by the manager are lost and must
        /// be added again, as UpdateOptionAvailability does.
        /// </summary>
        public override void DefaultAllPoints()
        {
            defaultSource();
            defaultOutputType();
            defaultAlarmOff();
        }

        /// <summary>
        /// Re-adds the source options of the loops the manager reports active.
        /// </summary>
        internal override void UpdateOptionAvailability()
        {
            if (uom != null)
            {
                loopAll();
            }
        }

        /// <summary>
        /// Reads an XML saved copy of a Fan. A throwaway Fan first reads the saved counts and
        /// header, so this instance is defaulted with points built for the file before the values
        /// are copied in.
        /// </summary>
        /// <param name="doc">The XDocument containing XML saved Fan data.</param>
        /// <param name="includeMeta">Value indicating whether meta xml attributes were included.</param>
        /// <param name="manager">Existing <see cref="UOManager"/>.</param>
        public FAN(XDocument doc, bool includeMeta, UOManager manager)
        {
            FAN intermediate = new FAN(1, new HardwareBuilder().fromHardware(PointCollection.Hardware));
            intermediate.loadXML(doc, includeMeta);

            this.uom = manager;

            Index = intermediate.Index;
            ParameterHeader = intermediate.ParameterHeader;
            CLCount = intermediate.CLCount;
            ALCount = intermediate.ALCount;
            AOCount = intermediate.AOCount;
            BOCount = intermediate.BOCount;
            FANCount = intermediate.FANCount;

            DefaultAllPoints();

            // Active loops are enabled before loadSingle copies values, or a saved loop source
            // would be refused.
            if (manager != null)
            {
                loopAll();
            }

            loadSingle(doc, includeMeta);

            Wizard = new FANWizard(this);
        }

        /// <summary>
        /// Reads an XML saved copy of a Fan into this instance, replacing its points.
        /// </summary>
        /// <param name="doc">The XDocument containing XML saved Fan data.</param>
        /// <param name="includeMeta">Value indicating whether meta xml attributes were included.</param>
        public void loadXML(XDocument doc, bool includeMeta)
        {
            if (doc == null)
            {
                throw new NullReferenceException("XDocument cannot be null.");
            }

            XElement root = doc.Root;

            // The root element name must be "FAN", the name GetXDocument writes.
            if (root.Name.ToString() != typeof(FAN).Name)
            {
                throw new Exception("Element type must be 'FAN'");
            }

            base.LoadXML(doc);

            object returned;

            Util.ReadObjectSingleOrArray(root, "source", typeof(EnumPoint), out returned);
            source = (EnumPoint)returned;
            Util.ReadObjectSingleOrArray(root, "outputType", typeof(EnumPoint), out returned);
            outputType = (EnumPoint)returned;
            Util.ReadObjectSingleOrArray(root, "alarmOff", typeof(BoolArrayPoint), out returned);
            alarmOff = (BoolArrayPoint)returned;

            // Count elements are optional. When absent, the counts keep the values taken from the
            // constructing builder.
            if (root.Element("CLCount") != null)
            {
                CLCount = int.Parse(root.Element("CLCount").Value);
            }
            if (root.Element("ALCount") != null)
            {
                ALCount = int.Parse(root.Element("ALCount").Value);
            }
            if (root.Element("AOCount") != null)
            {
                AOCount = int.Parse(root.Element("AOCount").Value);
            }
            if (root.Element("BOCount") != null)
            {
                BOCount = int.Parse(root.Element("BOCount").Value);
            }
            if (root.Element("FANCount") != null)
            {
                FANCount = int.Parse(root.Element("FANCount").Value);
            }

            // Clearing first keeps earlier extras out of the comparison document. What remains
            // are root elements this class does not write, which GetXDocument adds back on save.
            ExtraElements = null;
            ExtraElements = Util.GetExtraXElements(doc.Root, GetXDocument().Root);
        }

        /// <summary>
        /// Sets all values based on an existing XML, keeping this Fan's own points, option lists
        /// and header. With a manager, the outputs and alarms are then told whether the loaded
        /// Fan is in use.
        /// </summary>
        /// <param name="doc">XDocument that Fan reads from.</param>
        /// <param name="includeMeta">Indicates whether XML contains meta attributes.</param>
        public void loadSingle(XDocument doc, bool includeMeta)
        {
            if (doc == null)
            {
                throw new NullReferenceException("XDocument cannot be null.");
            }

            FAN intermediate = new FAN(this.Index, new HardwareBuilder().fromHardware(PointCollection.Hardware));
            intermediate.loadXML(doc, true);

            this.Name = intermediate.Name;
            this.Notes = intermediate.Notes;
            // Each call copies from the stored point (first argument) into the live one (second).
            // A stored option that is not valid here is not copied.
            this.CopyValues(intermediate.source, this.source);
            this.CopyValues(intermediate.outputType, this.outputType);
            this.CopyValues(intermediate.alarmOff, this.alarmOff);

            notifyActivation();
        }
        #endregion INIT

        #region XML
        /// <summary>
        /// Generates an XML document containing the Fan data, with root element "FAN". No child
        /// element is named "FAN", because the manager finds Fans with Descendants("FAN").
        /// </summary>
        /// <returns>An XDocument containing the Fan data.</returns>
        public XDocument GetXDocument()
        {
            XDocument doc = new XDocument();
            XElement root = new XElement(typeof(FAN).Name);

            SaveXML(root);

            Util.WriteObjectSingleOrArray(root, source, "source");
            Util.WriteObjectSingleOrArray(root, outputType, "outputType");
            Util.WriteObjectSingleOrArray(root, alarmOff, "alarmOff");

            Util.WriteObjectSingleOrArray(root, CLCount, "CLCount");
            Util.WriteObjectSingleOrArray(root, ALCount, "ALCount");
            Util.WriteObjectSingleOrArray(root, AOCount, "AOCount");
            Util.WriteObjectSingleOrArray(root, BOCount, "BOCount");
            Util.WriteObjectSingleOrArray(root, FANCount, "FANCount");

            root.Add(ExtraElements);
            doc.Add(root);

            return doc;
        }
        #endregion XML

        #region FUNCTIONS
        /// <summary>
        /// Compares this Fan to another object to determine whether they are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as FAN);
        }

        /// <summary>
        /// Compares this Fan to another Fan, point by point, header and counts included.
        /// </summary>
        public bool Equals(FAN obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (!base.Equals(obj))
            {
                return false;
            }

            if (!source.Equals(obj.source))
            {
                return false;
            }

            if (!outputType.Equals(obj.outputType))
            {
                return false;
            }

            if (!alarmOff.Equals(obj.alarmOff))
            {
                return false;
            }

            if (!ParameterHeader.Equals(obj.ParameterHeader))
            {
                return false;
            }

            if (!CLCount.Equals(obj.CLCount))
            {
                return false;
            }

            if (!ALCount.Equals(obj.ALCount))
            {
                return false;
            }

            if (!AOCount.Equals(obj.AOCount))
            {
                return false;
            }

            if (!BOCount.Equals(obj.BOCount))
            {
                return false;
            }

            if (!FANCount.Equals(obj.FANCount))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Equal Fans have equal headers, so hashing the header keeps equal objects hashing alike.
        /// </summary>
        public override int GetHashCode()
        {
            if (ParameterHeader != null)
            {
                return ParameterHeader.GetHashCode();
            }

            return base.GetHashCode();
        }

        /// <summary>
        /// Tells the manager which outputs this Fan drives and whether it is in use: a non-zero
        /// source claims the AO (analog) or the three BOs (digital) and reports the Fan active to
        /// the alarms; source 0 releases both and reports it inactive.
        /// </summary>
        private void notifyActivation()
        {
            if (uom != null)
            {
                if (source.enumIndex != 0)
                {
                    uom.setFans(outputType.enumIndex == 0, Index, true);
                    uom.notifyActiveFAN(Index);
                }
                else
                {
                    uom.setFans(outputType.enumIndex == 0, Index, false);
                    uom.notifyInactiveFan(Index);
                }
            }
        }

        /// <summary>
        /// Offers loop cl as a source.
        /// </summary>
        /// <param name="cl">The loop to enable, 1 to LOOPSLOTS.</param>
        internal void clOn(int cl)
        {
            // Option 0 is never added or removed here, so it stays valid.
            if (!source.validOptions.Contains(cl) && cl < source.enumPoints.Length && cl > 0)
            {
                source.validOptions.Add(cl);
            }
        }

        /// <summary>
        /// Withdraws loop cl as a source.
        /// </summary>
        /// <param name="cl">The loop to disable, 1 to LOOPSLOTS.</param>
        internal void clOff(int cl)
        {
            if (source.validOptions.Contains(cl) && cl > 0)
            {
                source.validOptions.Remove(cl);
                // A Fan driven by the removed loop falls back to the default source through
                // setSource, so its outputs are released and the alarms told.
                if (source.enumIndex == cl)
                {
                    setSource(source.defaultValue);
                }
            }
        }

        /// <summary>
        /// Offers every loop the manager reports active as a source. Active flag i maps to option
        /// i + 1. Needs the manager, so callers check uom first.
        /// </summary>
        internal void loopAll()
        {
            bool[] active = uom.getActiveCL();
            for (int i = 0; i < active.Length; i++)
            {
                if (active[i])
                {
                    clOn(i + 1);
                }
            }
        }

        /// <summary>
        /// Enables an alarm for possible use.
        /// </summary>
        /// <param name="al">An int representing the alarm to enable.</param>
        internal void alOn(int al)
        {
            // Same numbering as AO and BO, which hear the same alarm notices.
            if (!alarmOff.validOptions.Contains(al) && al < alarmOff.isOn.Length && al >= 0)
            {
                alarmOff.validOptions.Add(al);
            }
        }

        /// <summary>
        /// Disables an alarm.
        /// </summary>
        /// <param name="al">An int representing the alarm to disable.</param>
        internal void alOff(int al)
        {
            if (alarmOff.validOptions.Contains(al) && al >= 0)
            {
                alarmOff.validOptions.Remove(al);
                // A removed alarm is also switched off so no disabled alarm stays flagged.
                if (alarmOff.isOn[al])
                {
                    alarmOff.isOn[al] = false;
                }
            }
        }
        #endregion FUNCTIONS

        #region POINTS
        //source
        /// <summary>
        /// Gets the source <see cref="Point">Point</see>. Option 0 means the Fan is not used;
        /// options 1 to LOOPSLOTS are control loops.
        /// </summary>
        /// <returns>Clone of the source point.</returns>
        public EnumPoint getSource()
        {
            return (EnumPoint)source.Clone();
        }

        internal void defaultSource()
        {
            // Options 0 and 1 to LOOPSLOTS. Example with CLCount 2: options 1 and 2 get labels
            // 2480 and 2481, and slots 3 and 4 get 2308. Only 0 starts valid; loop slots are
            // enabled through clOn or loopAll.
            int numberOfOptions = LOOPSLOTS + 1;
            Option[] options = new Option[numberOfOptions];
            List<int> validOptions = new List<int> { 0 };

            options[0] = new Option { value = 0, langIndex = 3612 };
            for (int i = 1; i <= CLCount && i <= LOOPSLOTS; i++)
            {
                options[i] = new Option { value = i, langIndex = 2479 + i };
            }
            for (int i = CLCount + 1; i <= LOOPSLOTS; i++)
            {
                options[i] = new Option { value = i, langIndex = 2308 };
            }

            source = new EnumPoint(0, 0, options, validOptions, ParameterHeader + "00", 3610, 3611);
        }

        /// <summary>
        /// Sets the source <see cref="Point">Point</see>.
        /// </summary>
        /// <param name="value">0 for no source, or a loop offered through clOn.</param>
        /// <returns>Whether the set was successful.</returns>
        public bool setSource(int value)
        {
            if (source.validOptions.Contains(value))
            {
                source.enumIndex = value;
                notifyActivation();
                return true;
            }
            return false;
        }

        //outputType
        /// <summary>
        /// Gets the output type <see cref="Point">Point</see>: 0 drives the fan through the
        /// analog output with the fan's number, 1 through its block of three binary outputs.
        /// </summary>
        /// <returns>Clone of the output type point.</returns>
        public EnumPoint getOutputType()
        {
            return (EnumPoint)outputType.Clone();
        }

        internal void defaultOutputType()
        {
            Option[] options = new Option[]
            {
                new Option { value = 0, langIndex = 3622 },
                new Option { value = 1, langIndex = 3623 },
            };

            // An output type is offered only where UOManager.setFans can drive it: the analog
            // output when there are at least as many AOs as fans, the binary outputs when the
            // Fan's block of three BOs exists.
            List<int> validOptions = new List<int>();
            if (AOCount >= FANCount)
            {
                validOptions.Add(0);
            }
            if (BOCount >= Index * 3)
            {
                validOptions.Add(1);
            }

            int defaultValue = (validOptions.Count > 0) ? validOptions[0] : 0;

            outputType = new EnumPoint(defaultValue, defaultValue, options, validOptions, ParameterHeader + "01", 3620, 3621);
        }

        /// <summary>
        /// Sets the output type <see cref="Point">Point</see>. While the Fan is in use the
        /// outputs it drives are switched over at once.
        /// </summary>
        /// <param name="value">0 for the analog output, 1 for the binary outputs.</param>
        /// <returns>Whether the set was successful.</returns>
        public bool setOutputType(int value)
        {
            if (outputType.validOptions.Contains(value))
            {
                outputType.enumIndex = value;
                if (source.enumIndex != 0)
                {
                    notifyActivation();
                }
                return true;
            }
            return false;
        }

        //alarmOff
        /// <summary>
        /// Gets the alarmOff <see cref="Point">Point</see>: the alarms that switch the Fan off.
        /// </summary>
        /// <returns>Clone of the alarmOff point.</returns>
        public BoolArrayPoint getAlarmOff()
        {
            return (BoolArrayPoint)alarmOff.Clone();
        }

        internal void defaultAlarmOff()
        {
            // Every alarm starts valid and off, labelled 4380 + i as in AO and BO.
            int length = ALCount;
            bool[] states = new bool[length];
            bool[] defaults = new bool[length];
            int[] langs = new int[length];
            List<int> validOptions = new List<int>();

            for (int i = 0; i < length; i++)
            {
                langs[i] = 4380 + i;
                validOptions.Add(i);
            }

            alarmOff = new BoolArrayPoint(states, defaults, langs, validOptions, ParameterHeader + "02", 3630, 3631);
        }

        /// <summary>
        /// Sets the alarmOff <see cref="Point">Point</see>.
        /// </summary>
        /// <param name="value">One flag per alarm; true flags must be valid alarms.</param>
        /// <returns>Whether the set was successful.</returns>
        public bool setAlarmOff(bool[] value)
        {
            if (value.Length == alarmOff.isOn.Length)
            {
                for (int i = 0; i < value.Length; i++)
                {
                    if (value[i] && !alarmOff.validOptions.Contains(i))
                    {
                        return false;
                    }
                }
                alarmOff.isOn = value;
                return true;
            }
            return false;
        }
        #endregion POINTS

        #region CONNECTION
        internal override void setManager(Manager manager)
        {
            // The cast throws InvalidCastException for any manager that is not a UOManager.
            uom = (UOManager)manager;
        }

        /// <summary>
        /// data[0] is the UI-settings block passed with every record; record i + 1 pairs with
        /// AdvancedSteps[i]. A record whose parameter number (byte 2) differs from its step's
        /// suffix, or whose value type does not fit the point, is skipped. A refused Set makes the
        /// read return false, but later records are still applied. Source comes first, so the
        /// output type read after it switches the outputs over.
        /// </summary>
        public override bool ConnectionRead(byte[][] data)
        {
            if (data == null)
            {
                return false;
            }

            bool goodReturn = true;
            for (int i = 0; i < data.Length - 1 && i < Wizard.AdvancedSteps.Length; i++)
            {
                object temp = PointCollection.parameterRead(data[i + 1], data[0]);
                int param = data[i + 1][2];
                Point p = Wizard.AdvancedSteps[i].Get();

                // The header is three characters ("2F "), so Substring(3) leaves the suffix.
                if (param == Convert.ToInt16(p.Parameter.Substring(3)))
                {
                    bool success = true;
                    if (p.GetType().Equals(typeof(EnumPoint)) && temp.GetType().Equals(typeof(int)))
                    {
                        success = Wizard.AdvancedSteps[i].Set((int)temp);
                    }
                    else if (p.GetType().Equals(typeof(BoolArrayPoint)) && temp.GetType().Equals(typeof(bool[])))
                    {
                        success = Wizard.AdvancedSteps[i].Set((bool[])temp);
                    }
                    if (!success)
                    {
                        goodReturn = false;
                    }
                }
            }

            return goodReturn;
        }

        /// <summary>
        /// Builds one 5-byte row per device parameter: the Fan index, the parameter number, then
        /// the format and value bytes of AdvancedSteps[i] with formats[i]. Steps without a format
        /// get no row.
        /// </summary>
        public override byte[][] ConnectionWrite(byte[] ui, int[] formats)
        {
            byte[][] returnValue = new byte[Wizard.AdvancedSteps.Length][];

            for (int i = 0; i < returnValue.Length && i < formats.Length; i++)
            {
                byte[] joined = this.findType(i, formats, ui);
                returnValue[i] = new byte[5];
                returnValue[i][0] = (byte)this.Index;
                returnValue[i][1] = (byte)Convert.ToInt16(Wizard.AdvancedSteps[i].Get().Parameter.Substring(3));
                for (int j = 0; j < joined.Length; j++)
                {
                    returnValue[i][j + 2] = joined[j];
                }
            }

            return returnValue;
        }
        #endregion CONNECTION

        /// <summary>
        /// Two step lists over the same Fan. AdvancedSteps follows the device parameters 0 to 2
        /// (source, output type, alarms off); the guided wizardSteps take the same order and end
        /// at once when no source is chosen. Set uses wizard numbering.
        /// </summary>
        public class FANWizard : Wizard
        {
            private FAN _fan;

            public FANWizard(FAN reference)
            {
                _fan = reference;
                result = false;
                CurrentStep = 0;
                stepHistory = new List<int>();

                wizardSteps = new Step[]
                {
                    new Step { Get = () => { return _fan.getSource(); }, Set = (placeholder) => { return _fan.setSource((int)placeholder); } },
                    new Step { Get = () => { return _fan.getOutputType(); }, Set = (placeholder) => { return _fan.setOutputType((int)placeholder); } },
                    new Step { Get = () => { return _fan.getAlarmOff(); }, Set = (placeholder) => { return _fan.setAlarmOff((bool[])placeholder); } },
                };

                AdvancedSteps = new Step[]
                {
                    new Step { Get = () => { return _fan.getSource(); }, Set = (placeholder) => { return _fan.setSource((int)placeholder); } },
                    new Step { Get = () => { return _fan.getOutputType(); }, Set = (placeholder) => { return _fan.setOutputType((int)placeholder); } },
                    new Step { Get = () => { return _fan.getAlarmOff(); }, Set = (placeholder) => { return _fan.setAlarmOff((bool[])placeholder); } },
                };
            }

            public override bool Set(object value)
            {
                if (value == null)
                {
                    return false;
                }
                switch (this.CurrentStep)
                {
                    //source
                    case 0:
                        if (value.GetType().Equals(typeof(int)))
                        {
                            result = processInt((int)value);
                            // Without a source there is nothing more to set, so the wizard ends
                            // one past the last step.
                            if (result && (int)value == 0)
                            {
                                CurrentStep = wizardSteps.Length;
                            }
                            return result;
                        }
                        return false;

                    //outputType
                    case 1:
                        if (value.GetType().Equals(typeof(int)))
                        {
                            result = processInt((int)value);
                            return result;
                        }
                        return false;

                    //alarmOff
                    case 2:
                        if (value.GetType().Equals(typeof(bool[])))
                        {
                            // Copied into an array sized to the point: extra entries are dropped
                            // and missing ones stay false, so setAlarmOff gets the exact length.
                            bool[] given = (bool[])value;
                            BoolArrayPoint point = (BoolArrayPoint)wizardSteps[this.CurrentStep].Get();
                            bool[] values = new bool[point.isOn.Length];
                            Array.Copy(given, values, Math.Min(given.Length, values.Length));
                            result = processBoolArray(values);
                            return result;
                        }
                        return false;

                    default:
                        return false;
                }
            }
        }
    }
}
