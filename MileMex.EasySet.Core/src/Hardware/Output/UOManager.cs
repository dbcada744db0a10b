/*
 * Holds the analog outputs (AO), binary outputs (BO) and fans of one hardware configuration, built
 * either from a HardwareBuilder's counts or from an XML document, and written back to XML in the
 * same shape. The alarm, control-loop and input managers are attached afterwards through setters.
 * Activation notices from those managers are passed on to the outputs, and AO, BO and fan
 * activation notices are passed on to the alarm manager. Each output holds a reference to this
 * manager, given through setManager or its XML constructor, and internal methods here look up
 * input and loop ranges and active lists for them. loadXML replaces all three arrays.
 */
using System;
using MileMex.EasySet.Core.Hardware.Alarm;
using MileMex.EasySet.Core.Hardware.Input;
using MileMex.EasySet.Core.Hardware.ControlLoops;
using MileMex.EasySet.Core.Properties;
using System.Xml.Linq;
using System.Linq;
using System.Text;

namespace MileMex.EasySet.Core.Hardware.Output
{
    /// <summary>
    /// Unified output entity Manager for a HardwareBuilder instance.
    /// </summary>
    /// <example>AOs, BOs, and FANs</example>
    public class UOManager : Manager
    {
        /// <summary>
        /// Output arrays are public and read by index across the class; each entity is given a
        /// 1-based number at creation, so aos[0] is output 1.
        /// </summary>
        public AO[] aos;
        public BO[] bos;
        public FAN[] fans;
        /// <summary>
        /// Peer managers stay null until the matching setter runs; range lookups and alarm
        /// forwarding check for null, but getActiveUI and getActiveCL dereference them directly.
        /// </summary>
        private ALManager alm;
        private UIManager uim;
        private CLManager clm;

        /// <summary>
        /// Creates a new UOManager to handle a given HardwareBuilder instance.
        /// </summary>
        public UOManager(HardwareBuilder builder)
        {
            this.aos = new AO[builder._AOCOUNT];

            for(int i=0; i<this.aos.Length; i++)
            {
                this.aos[i] = new AO(i + 1, builder);
                this.aos[i].setManager(this);
            }

            // Digital outputs and triacs share one BO array and one numbering, so 4 DOs and 2
            // triacs give six BOs numbered 1 to 6.
            this.bos = new BO[builder._DOCOUNT + builder._TRIACCOUNT];

            for (int i = 0; i < this.bos.Length; i++)
            {
                this.bos[i] = new BO(i + 1, builder);
                this.bos[i].setManager(this);
            }
            this.fans = new FAN[builder._FANCOUNT];

            for (int i = 0; i < this.fans.Length; i++)
            {
                this.fans[i] = new FAN(i + 1, builder);
                this.fans[i].setManager(this);
            }
        }

        /// <summary>
        /// Leaves every array null, so loadXML must run before any method that reads an array
        /// Length.
        /// </summary>
        public UOManager() { }
        /// <summary>
        /// Fills the manager from XML and reports how many AO, BO and fan entries could not be
        /// built.
        /// </summary>
        public UOManager(XDocument doc, bool includeMeta, out int aofails, out int bofails, out int fanfails)
        {
            loadXML(doc, includeMeta, out aofails, out bofails, out fanfails);
        }

        /// <summary>
        /// The root must be named after this class and contain aos, bos and fans elements, which
        /// are read in that order. Each entry's number and settings come from its own XML, not from
        /// its position.
        /// </summary>
        public void loadXML(XDocument doc, bool includeMeta, out int aofails, out int bofails, out int fanfails)
        {
            if (doc == null)
            {
                throw new NullReferenceException("XDocument cannot be null.");
            }
            //Set the root element and the name it should be and target that manager
            XElement rt = doc.Root;
            // The expected root name is taken from the class name at run time, so renaming the
            // class changes which documents load.
            if (rt.Name.ToString() != typeof(UOManager).Name)
            {
                throw new Exception("Element type must be 'UOManager'");
            }
            // Descendants also finds AO elements nested at any depth under aos, and all of them
            // are counted and loaded.
            int totalaos = rt.Element("aos").Descendants("AO").Count();
            int curao = 0;
            XElement[] aosx = rt.Element("aos").Descendants("AO").ToArray();
            this.aos = new AO[totalaos];
            // An entry whose constructor throws is skipped and counted as a failure. Successful
            // entries are packed at the front of the array, which is then cut to them.
            // Loading 5 AOs with 1 failure leaves 4 aos and sets aofails to 1.
            foreach (XElement a in aosx)
            {
                try
                {
                    // Wrapping the element in a new XDocument copies it, because it already has a
                    // parent, so the entity parses a standalone document with the AO as its root.
                    this.aos[curao] = new AO(new XDocument(a), includeMeta, this);
                    curao++;
                }
                catch(Exception ex){ };
            }
            Array.Resize(ref this.aos, curao);
            aofails = totalaos - curao;
            // BOs follow the same skip-and-pack pattern, with bofails set from the same
            // subtraction.
            int totalbos = rt.Element("bos").Descendants("BO").Count();
            int curbo = 0;
            XElement[] bosx = rt.Element("bos").Descendants("BO").ToArray();
            this.bos = new BO[totalbos];
            foreach (XElement b in bosx)
            {
                try
                {
                    this.bos[curbo] = new BO(new XDocument(b), includeMeta, this);
                    curbo++;
                }
                catch (Exception ex) { };
            }
            Array.Resize(ref this.bos, curbo);
            bofails = totalbos - curbo;
            // Fans follow the same pattern, so after loadXML every array holds only successfully
            // built entries.
            int totalfan = rt.Element("fans").Descendants("FAN").Count();
            int curfan = 0;
            XElement[] fansx = rt.Element("fans").Descendants("FAN").ToArray();
            this.fans = new FAN[totalfan];
            foreach (XElement f in fansx)
            {
                try
                {
                    this.fans[curfan] = new FAN(new XDocument(f), includeMeta, this);
                    curfan++;
                }
                catch (Exception ex) { };
            }
            Array.Resize(ref this.fans, curfan);
            fanfails = totalfan - curfan;
        }

        /// <summary>
        /// Builds a UOManager root with aos, bos and fans containers in the layout loadXML reads
        /// back. Null slots are skipped silently, while an entity whose serialization throws is
        /// left out and counted, so a failed entry never stops the rest from being saved.
        /// </summary>
        public XDocument GetXDocument(out int aosavefail, out int bosavefail, out int fansavefail)
        {
            aosavefail = 0;
            bosavefail = 0;
            fansavefail = 0;
            XDocument retDoc = new XDocument();
            //Define the root node based on this class name.
            XElement rootNode = new XElement(typeof(UOManager).Name);
            rootNode.Add(new XElement("aos"));
            rootNode.Add(new XElement("bos"));
            rootNode.Add(new XElement("fans"));
            //Serialize every AO entity in this Manager
            for (int i = 0; i < this.aos.Length; i++)
            {
                try
                {
                    if (this.aos[i] != null)
                    {
                        // Each entity serializes itself; its document root is added here and
                        // copied into this tree.
                        rootNode.Element("aos").Add(this.aos[i].GetXDocument().Root);
                    }
                }
                catch (Exception ex)
                {
                    aosavefail++;
                }
            }
            for (int i = 0; i < this.bos.Length; i++)
            {
                try
                {
                    if (this.bos[i] != null)
                    {
                        rootNode.Element("bos").Add(this.bos[i].GetXDocument().Root);
                    }
                }
                catch (Exception ex)
                {
                    bosavefail++;
                }
            }
            for (int i = 0; i < this.fans.Length; i++)
            {
                try
                {
                    if (this.fans[i] != null)
                    {
                        rootNode.Element("fans").Add(this.fans[i].GetXDocument().Root);
                    }
                }
                catch (Exception ex)
                {
                    fansavefail++;
                }
            }
            //Return the compiled, serialized document
            retDoc.Add(rootNode);
            return retDoc;
        }

        /// <summary>
        /// Managers with different output counts are unequal; otherwise the outputs are compared
        /// element by element, in order. The result is true only if every compared pair is equal.
        /// </summary>
        public bool Equals(UOManager other)
        {
            bool retval = true;
            if (this.aos.Length != other.aos.Length || this.bos.Length != other.bos.Length || this.fans.Length != other.fans.Length)
            {
                return false;
            }

            // The loops keep scanning after a mismatch, which gives the same result as stopping
            // early. Pairs are matched by position, so equal outputs in a different order compare
            // unequal.
            for (int i = 0; i < other.aos.Length; i++)
            {
                if (!this.aos[i].Equals(other.aos[i]))
                {
                    retval = false;
                }
            }
            for (int i = 0; i < other.bos.Length; i++)
            {
                if (!this.bos[i].Equals(other.bos[i]))
                {
                    retval = false;
                }
            }
            for (int i = 0; i < other.fans.Length; i++)
            {
                if (!this.fans[i].Equals(other.fans[i]))
                {
                    retval = false;
                }
            }

            return retval;
        }

        /// <summary>
        /// Restores every output's points to their defaults, going through AOs, then BOs, then
        /// fans.
        /// </summary>
        public override void defaultAll()
        {
            for(int i=0; i<this.aos.Length; i++)
            {
                this.aos[i].DefaultAllPoints();
            }
            for (int i = 0; i < this.bos.Length; i++)
            {
                this.bos[i].DefaultAllPoints();
            }
            for (int i = 0; i < this.fans.Length; i++)
            {
                this.fans[i].DefaultAllPoints();
            }
        }

        /// <summary>
        /// Only stores the reference and sends nothing to the alarm manager; AO, BO and fan notices
        /// are forwarded only after this is called.
        /// </summary>
        public void setALManager(ALManager alm)
        {
            this.alm = alm;
        }

        /// <summary>
        /// Without a control-loop manager, getCLRange returns its fixed fallback pair.
        /// </summary>
        public void setCLManager(CLManager clm)
        {
            this.clm = clm;
        }

        /// <summary>
        /// Without an input manager, getUIRange returns its fixed fallback pair.
        /// </summary>
        public void setUIManager(UIManager uim)
        {
            this.uim = uim;
        }
        /// <summary>
        /// Retrieve a count of all entities currently managed.
        /// </summary>
        public override int getCount()
        {
            // Sums the three arrays, e.g. 3 AOs, 6 BOs and 1 fan give 10.
            return this.aos.Length + this.bos.Length + this.fans.Length;
        }

        public int getAOCount()
        {
            return this.aos.Length;
        }

        public int getBOCount()
        {
            return this.bos.Length;
        }

        public int getFANCount()
        {
            return this.fans.Length;
        }

        /// <summary>
        /// index is a 1-based fan number. Fan n maps to AO n-1 and to the three BOs starting at
        /// 3(n-1), so fan 2 uses aos[1] and bos[3] to bos[5]. When activated, an analog fan flags
        /// its AO and clears the BOs, a digital fan does the reverse, and deactivation clears all
        /// four.
        /// </summary>
        internal void setFans(bool isAnalog, int index, bool activated)
        {
            bool isao = isAnalog;
            bool isdo = !isAnalog;
            //If the hardware is present then set the AO or DO based upon fan selection
            if (this.aos.Length >= this.fans.Length)
            {
                if (activated)
                    this.aos[index - 1].setIsFans(isao);
                else
                    this.aos[index - 1].setIsFans(false);
            }
            // Requires enough BOs for this fan's whole block, e.g. fan 2 needs at least six BOs.
            // With fewer, the BOs are left unchanged.
            if (this.bos.Length >= (index * 3))
            {
                int startpoint = (index - 1) * 3;
                if (activated)
                {
                    this.bos[startpoint].setIsFans(isdo);
                    this.bos[startpoint + 1].setIsFans(isdo);
                    this.bos[startpoint + 2].setIsFans(isdo);
                }
                else
                {
                    this.bos[startpoint].setIsFans(false);
                    this.bos[startpoint + 1].setIsFans(false);
                    this.bos[startpoint + 2].setIsFans(false);
                }
            }
        }

        internal void setFO(bool value, int index)
        {
        }

        internal void setBOFans(bool value, int index)
        {
        }

        /// <summary>
        /// Asks each output to update its firmware versioning data, going through BOs, then AOs,
        /// then fans.
        /// </summary>
        public void UpdateVersioning()
        {
            for (int i=0; i<this.bos.Length; i++)
            {
                this.bos[i].UpdateFirmwareVersioning();
            }
            for(int i=0; i<this.aos.Length; i++)
            {
                this.aos[i].UpdateFirmwareVersioning();
            }

            for(int i=0; i<this.fans.Length; i++)
            {
                this.fans[i].UpdateFirmwareVersioning();
            }
        }

        /// <summary>
        /// Writes a heading from resources, then each fan, AO and BO as a name line followed by its
        /// details, with a blank line between the groups.
        /// </summary>
        public override string ToString()
        {
            StringBuilder retval = new StringBuilder();
            retval.AppendLine(Resources._212);

            for (int i = 0; i < this.fans.Length; i++)
            {
                retval.AppendLine(this.fans[i].GetName());
                retval.AppendLine(this.fans[i].ToString());
            }
            retval.AppendLine();
            for (int i = 0; i < this.aos.Length; i++)
            {
                retval.AppendLine(this.aos[i].GetName());
                retval.AppendLine(this.aos[i].ToString());
            }
            retval.AppendLine();
            for (int i = 0; i < this.bos.Length; i++)
            {
                retval.AppendLine(this.bos[i].GetName());
                retval.AppendLine(this.bos[i].ToString());
            }
            return retval.ToString();
        }

        /// <summary>
        /// Tells every AO, fan and BO that control loop cl became active. The aos null check covers
        /// all three arrays because they are always assigned together.
        /// </summary>
        public void notifyActiveCL(int cl)
        {
            if(this.aos!=null)
            {
                for(int i=0; i<this.aos.Length; i++)
                {
                    this.aos[i].clOn(cl);
                }

                for(int i=0; i<this.fans.Length; i++)
                {
                    this.fans[i].clOn(cl);
                }

                for(int i=0; i<this.bos.Length; i++)
                {
                    this.bos[i].clOn(cl);
                }
            }
        }

        /// <summary>
        /// Tells every AO, fan and BO that control loop cl became inactive.
        /// </summary>
        public void notifyInactiveCL(int cl)
        {
            if (this.aos != null)
            {
                for (int i = 0; i < this.aos.Length; i++)
                {
                    this.aos[i].clOff(cl);
                }

                for (int i = 0; i < this.fans.Length; i++)
                {
                    this.fans[i].clOff(cl);
                }

                for (int i = 0; i < this.bos.Length; i++)
                {
                    this.bos[i].clOff(cl);
                }
            }
        }

        /// <summary>
        /// Tells every AO, fan and BO that alarm al became active.
        /// </summary>
        public void notifyActiveAL(int al)
        {
            if (this.aos != null)
            {
                for (int i = 0; i < this.aos.Length; i++)
                {
                    this.aos[i].alOn(al);
                }

                for (int i = 0; i < this.fans.Length; i++)
                {
                    this.fans[i].alOn(al);
                }

                for (int i = 0; i < this.bos.Length; i++)
                {
                    this.bos[i].alOn(al);
                }
            }
        }

        /// <summary>
        /// Tells every AO, fan and BO that alarm al became inactive.
        /// </summary>
        public void notifyInactiveAL(int al)
        {
            if (this.aos != null)
            {
                for (int i = 0; i < this.aos.Length; i++)
                {
                    this.aos[i].alOff(al);
                }

                for (int i = 0; i < this.fans.Length; i++)
                {
                    this.fans[i].alOff(al);
                }

                for (int i = 0; i < this.bos.Length; i++)
                {
                    this.bos[i].alOff(al);
                }
            }
        }
        /// <summary>
        /// Input notices reach only AOs and BOs; fans are not told.
        /// </summary>
        public void notifyActiveUI(int ui)
        {
            if (this.aos != null)
            {
                for (int i = 0; i < this.aos.Length; i++)
                {
                    this.aos[i].inputOn(ui);
                }

                for (int i = 0; i < this.bos.Length; i++)
                {
                    this.bos[i].inputOn(ui);
                }
            }
        }

        /// <summary>
        /// Tells every AO and BO that input ui became inactive.
        /// </summary>
        public void notifyInactiveUI(int ui)
        {
            if (this.aos != null)
            {
                for (int i = 0; i < this.aos.Length; i++)
                {
                    this.aos[i].inputOff(ui);
                }

                for (int i = 0; i < this.bos.Length; i++)
                {
                    this.bos[i].inputOff(ui);
                }
            }
        }

        /// <summary>
        /// An AO is refreshed when its input number index equals input. A BO is refreshed only when
        /// its control input index is 9 and its input configuration index equals input.
        /// </summary>
        public void notifyChangedUIRange(int input)
        {
            if (this.aos != null)
            {
                for (int i = 0; i < this.aos.Length; i++)
                {
                    if (this.aos[i].getInputNumber().enumIndex == input)
                    {
                        this.aos[i].rangeChange();
                    }
                }
            }
            if (this.bos != null)
            {
                for (int i = 0; i < this.bos.Length; i++)
                {
                    if (this.bos[i].getControlInput().enumIndex == 9 && this.bos[i].getInputConfiguration().enumIndex == input)
                    {
                        this.bos[i].rangeChange();
                    }

                }
            }
        }

        /// <summary>
        /// Only AOs are checked here. An AO is refreshed when its source type index equals loop and
        /// its source detail index is 5.
        /// </summary>
        public void notifyChangedCLRange(int loop)
        {
            if (this.aos != null)
            {
                for (int i = 0; i < this.aos.Length; i++)
                {
                    if (this.aos[i].getSourceType().enumIndex == loop && this.aos[i].getSourceDetail().enumIndex == 5)
                    {
                        this.aos[i].rangeChange();
                    }
                }
            }
        }

        /// <summary>
        /// Source type index 0 counts as inactive, so AO sources with indexes [0, 2, 0] give
        /// [false, true, false]. The result is parallel to aos.
        /// </summary>
        public bool[] activeAO()
        {
            Boolean[] retval = new Boolean[this.aos.Length];
            for (int i = 0; i < retval.Length; i++)
            {
                retval[i] = (this.aos[i].getSourceType().enumIndex != 0);
            }
            return retval;
        }

        /// <summary>
        /// A fan is active when its source index is non-zero; the result is parallel to fans.
        /// </summary>
        public bool[] activeFAN()
        {
            Boolean[] retval = new Boolean[this.fans.Length];
            for (int i = 0; i < retval.Length; i++)
            {
                retval[i] = (this.fans[i].getSource().enumIndex != 0);
            }
            return retval;
        }

        /// <summary>
        /// A BO is active when its control input index is non-zero; the result is parallel to bos.
        /// </summary>
        public bool[] activeBO()
        {
            Boolean[] retval = new Boolean[this.bos.Length];
            for (int i = 0; i < retval.Length; i++)
            {
                retval[i] = (this.bos[i].getControlInput().enumIndex != 0);
            }
            return retval;
        }

        /// <summary>
        /// index is 0-based. A BO with FO enabled or a PWM cycle above zero spans 0 to 100,
        /// otherwise 0 to 1. An index out of range also gives 0 to 1.
        /// </summary>
        public float[] rangeOfBO(int index)
        {
            if (index < this.bos.Length && index >= 0)
            {
                if (this.bos[index].getEnableFO().isOn || this.bos[index].getPWMCycle().value > 0)
                {
                    return new float[2] { 0, 100 };
                }
                else
                {
                    return new float[2] { 0, 1 };
                }
            }
            else
            {
                return new float[2] { 0, 1 };
            }
        }

        /// <summary>
        /// Returns the fixed pair {205, -50} when no input manager is attached or input is 0;
        /// otherwise the input manager supplies the range.
        /// </summary>
        internal float[] getUIRange(int input)
        {
            if (uim == null || input == 0)
            {
                return new float[2] { 205, -50 };
            }
            else
            {
                return uim.rangeOf(input);
            }
        }

        /// <summary>
        /// Uses the same {205, -50} fallback for loop 0 or a missing control-loop manager;
        /// otherwise the control-loop manager supplies the range.
        /// </summary>
        internal float[] getCLRange(int loop)
        {
            if (clm == null || loop == 0)
            {
                return new float[2] { 205, -50 };
            }
            else
            {
                return clm.rangeOfCLInput(loop);
            }
        }

        /// <summary>
        /// Requires setUIManager to have been called first.
        /// </summary>
        internal bool[] getActiveUI()
        {
            return this.uim.activeUI();
        }

        /// <summary>
        /// Requires setCLManager to have been called first.
        /// </summary>
        internal bool[] getActiveCL()
        {
            return this.clm.activeCL();
        }

        /// <summary>
        /// Passes index unchanged to the alarm manager and does nothing when none is attached; the
        /// other AO, BO and fan notices below follow the same pattern.
        /// </summary>
        internal void notifyActiveAO(int index)
        {
            if (this.alm != null)
            {
                this.alm.notifyActiveAO(index);
            }
        }

        internal void notifyInactiveAO(int index)
        {
            if (this.alm != null)
            {
                this.alm.notifyInactiveAO(index);
            }
        }

        internal void notifyActiveFAN(int index)
        {
            if (this.alm != null)
            {
                this.alm.notifyActiveFAN(index);
            }
        }
        internal void notifyInactiveFan(int index)
        {
            if (this.alm != null)
            {
                this.alm.notifyInactiveFan(index);
            }
        }

        internal void notifyActiveBO(int index)
        {
            if (this.alm != null)
            {
                this.alm.notifyActiveBO(index);
            }
        }

        internal void notifyInactiveBO(int index)
        {
            if (this.alm != null)
            {
                this.alm.notifyInactiveBO(index);
            }
        }
    }
}
