/*
 * Holds a device configuration as a set of managers plus site, firmware, count and timestamp
 * fields, and converts it to and from XML. A model is built either from a HardwareBuilder or from
 * an XDocument whose root is named "HardwareModel". Both paths wire the managers to one another
 * through setupConnections and then set PointCollection.Hardware to the new model. GetXDocument
 * writes each manager's XML under a wrapper element ("alm", "clm" and so on), which is the same
 * path loadXML reads back. clone performs that round trip.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using MileMex.EasySet.Core.Data;
using MileMex.EasySet.Core.Hardware.Alarm;
using MileMex.EasySet.Core.Hardware.ControlLoops;
using MileMex.EasySet.Core.Hardware.Input;
using MileMex.EasySet.Core.Hardware.Plugin;
using MileMex.EasySet.Core.Hardware.TimeSchedules;
using MileMex.EasySet.Core.Hardware.User;
using System.Globalization;
using MileMex.EasySet.Core.Hardware.Output;

namespace MileMex.EasySet.Core.Hardware
{
    public class HardwareModel : Hardware
    {
        /// <summary>
        /// Static copy of the release version array from ProgramInformation, shared by every
        /// instance.
        /// </summary>
        public readonly static int[] thisVersionInt = ProgramInformation.RELEASE_VERSION_INT;

        /// <summary>
        /// Stamped into createdVersion by the builder constructor and into modifiedVersion on each
        /// GetXDocument call.
        /// </summary>
        public const string thisVersion = "1.7.0.0";

        public UOManager uom;
        public UIManager uim;
        public CLManager clm;
        public PluginManager pm;
        public UP upm;
        public ALManager alm;
        public TSManager tsm;

        public String controlUse;
        public String site;
        public String siteAddress;
        public float locationLongtitude;
        public float locationLatitude;
        public String author;
        public String company;
        public DateTime modified;
        public DateTime created;
        public String createdPlatform;
        public String createdVersion;
        public String modifiedPlatform;
        public String modifiedVersion;

        /// <summary>
        /// Set to true by loadXML when the root has no IICOUNT element, meaning the counts were
        /// derived from child elements rather than read directly.
        /// </summary>
        private bool oldFile = false;

        /// <summary>
        /// Every manager except pm is built from the same builder, and pm always starts with
        /// Plugins.None whatever the builder holds. The managers must all exist before
        /// setupConnections runs, because it calls setters on each of them.
        /// </summary>
        public HardwareModel(HardwareBuilder builder)
        {
            ExtractNumbers(builder);

            uom = new UOManager(builder);
            uim = new UIManager(builder);
            clm = new CLManager(builder);
            pm = new PluginManager(Plugins.None);
            upm = new UP(builder);
            alm = new ALManager(builder);
            tsm = new TSManager(builder);

            created = DateTime.Now;
            modified = DateTime.Now;

            createdVersion = thisVersion;
            modifiedVersion = thisVersion;

            setupConnections();
            // PointCollection.Hardware is static, so the most recently constructed or loaded model
            // replaces any earlier one.
            PointCollection.Hardware = this;
        }

        /// <summary>
        /// The meta flag is not read here and is passed unchanged to every child loader.
        /// </summary>
        public HardwareModel(XDocument doc, bool meta)
        {
            loadXML(doc, meta);
        }

        public void loadXML(XDocument doc, bool meta)
        {
            if (doc == null)
            {
                throw new NullReferenceException("XDocument cannot be null.");
            }
            XElement xroot = doc.Root;

            // This must match typeof(HardwareModel).Name, which GetXDocument uses for the root, so
            // files saved by this class pass the check.
            if (xroot.Name.ToString() != "HardwareModel")
            {
                throw new Exception("Element type must be 'HardwareModel'");
            }

            // Reloading replaces these five managers with empty ones, so their earlier contents
            // are discarded. pm and upm are not reset here and change only if their elements are
            // present further down.
            uom = new UOManager();
            uim = new UIManager();
            clm = new CLManager();
            alm = new ALManager();
            tsm = new TSManager();

            // Wiring is done before any child loadXML call, so each manager already holds
            // references to its peers while it loads.
            setupConnections();

            // An absent element leaves the field at its current value. A present but non-numeric
            // value makes Int16.Parse throw, which stops the whole load.
            if (xroot.Element("firmwareMajor") != null)
                _FIRMWAREMAJOR = Int16.Parse(xroot.Element("firmwareMajor").Value);
            if (xroot.Element("firmwareMinor") != null)
                _FIRMWAREMINOR = Int16.Parse(xroot.Element("firmwareMinor").Value);
            if (xroot.Element("firmwareRevision") != null)
                _FIRMWAREREV = Int16.Parse(xroot.Element("firmwareRevision").Value);
            if (xroot.Element("productType") != null)
                Type = Int16.Parse(xroot.Element("productType").Value);
            if (xroot.Element("productSeries") != null)
                SetProductSeries(Int16.Parse(xroot.Element("productSeries").Value));
            // IICOUNT separates the two file layouts. GetXDocument always writes it, so any file
            // this class saves is read through this branch.
            if (xroot.Element("IICOUNT") != null)
            {
                if (xroot.Element("AOCOUNT") != null)
                    _AOCOUNT = Int16.Parse(xroot.Element("AOCOUNT").Value);
                if (xroot.Element("DOCOUNT") != null)
                    _DOCOUNT = Int16.Parse(xroot.Element("DOCOUNT").Value);
                if (xroot.Element("TRIACCOUNT") != null)
                    _TRIACCOUNT = Int16.Parse(xroot.Element("TRIACCOUNT").Value);
                if (xroot.Element("FANCOUNT") != null)
                    _FANCOUNT = Int16.Parse(xroot.Element("FANCOUNT").Value);
                if (xroot.Element("FOCOUNT") != null)
                    _FOCOUNT = Int16.Parse(xroot.Element("FOCOUNT").Value);
                if (xroot.Element("UICOUNT") != null)
                    _UICOUNT = Int16.Parse(xroot.Element("UICOUNT").Value);
                if (xroot.Element("IICOUNT") != null)
                    _IICOUNT = Int16.Parse(xroot.Element("IICOUNT").Value);
                if (xroot.Element("AICOUNT") != null)
                    _AICOUNT = Int16.Parse(xroot.Element("AICOUNT").Value);
                if (xroot.Element("DICOUNT") != null)
                    _DICOUNT = Int16.Parse(xroot.Element("DICOUNT").Value);
                if (xroot.Element("VICOUNT") != null)
                    _VICOUNT = Int16.Parse(xroot.Element("VICOUNT").Value);
                if (xroot.Element("CLCOUNT") != null)
                    _CLCOUNT = Int16.Parse(xroot.Element("CLCOUNT").Value);
                if (xroot.Element("ALCOUNT") != null)
                    _ALCOUNT = Int16.Parse(xroot.Element("ALCOUNT").Value);
                if (xroot.Element("TSCOUNT") != null)
                    _TSCOUNT = Int16.Parse(xroot.Element("TSCOUNT").Value);

                // Boolean.Parse accepts "true" or "false" in any letter case and throws on any
                // other text.
                if (xroot.Element("FU1USED") != null)
                    _FU1used = Boolean.Parse(xroot.Element("FU1USED").Value);
                if (xroot.Element("FU2USED") != null)
                    _FU2used = Boolean.Parse(xroot.Element("FU2USED").Value);
                if (xroot.Element("FU3USED") != null)
                    _FU3used = Boolean.Parse(xroot.Element("FU3USED").Value);
                if (xroot.Element("FU4USED") != null)
                    _FU4used = Boolean.Parse(xroot.Element("FU4USED").Value);
                if (xroot.Element("FU5USED") != null)
                    _FU5used = Boolean.Parse(xroot.Element("FU5USED").Value);
            }
            else
            {
                // Counts here come from the number of stored child elements. For example, three AO
                // elements under uom/UOManager/aos give _AOCOUNT = 3. The TRIAC, FO, II, AI and DI
                // counts are not set in this branch and keep their previous values.
                oldFile = true;

                _AOCOUNT = xroot.Element("uom").Element("UOManager").Element("aos").Descendants("AO").Count();

                // The digital output count is taken from BO elements under "bos".
                _DOCOUNT = xroot.Element("uom").Element("UOManager").Element("bos").Descendants("BO").Count();

                _FANCOUNT = xroot.Element("uom").Element("UOManager").Element("fans").Descendants("FAN").Count();

                _UICOUNT = xroot.Element("uim").Element("UIManager").Element("ui").Descendants("UI").Count();

                _VICOUNT = xroot.Element("uim").Element("UIManager").Element("vi").Descendants("VI").Count();

                _CLCOUNT = xroot.Element("clm").Element("CLManager").Element("cls").Descendants("CL").Count();

                _ALCOUNT = xroot.Element("alm").Element("ALManager").Element("als").Descendants("AL").Count();

                _TSCOUNT = xroot.Element("tsm").Element("TSManager").Element("ts").Descendants("TS").Count();

                // Files in this layout carry no FU flags, so all five are enabled.
                _FU1used = true;
                _FU2used = true;
                _FU3used = true;
                _FU4used = true;
                _FU5used = true;
            }

            // The model is registered before the child managers load, unlike the builder
            // constructor, which does it after wiring.
            PointCollection.Hardware = this;

            int uifails;
            int vifails;
            // Order matters: inputs, plugins, user settings and loops load before outputs,
            // schedules and alarms, which may reference them. The fail counts are not used here.
            if (xroot.Element("uim").Element("UIManager") != null)
            {
                uim.loadXML(new XDocument(xroot.Element("uim").Element("UIManager")), meta, out uifails, out vifails);
            }

            int pluginfails;
            if (xroot.Element("pm").Element("PluginManager") != null)
            {
                // pm and upm are replaced with new instances rather than loaded in place. If they
                // are replaced after setupConnections, this has no effect on wiring, because
                // setupConnections never touches them.
                pm = new PluginManager(new XDocument(xroot.Element("pm").Element("PluginManager")), meta, out pluginfails);
            }

            if (xroot.Element("upm").Element("UP") != null)
            {
                upm = new UP(new XDocument(xroot.Element("upm").Element("UP")), meta);
            }

            int clfails;
            int clpfails;
            if (xroot.Element("clm").Element("CLManager") != null)
            {
                clm.loadXML(new XDocument(xroot.Element("clm").Element("CLManager")), meta, out clfails, out clpfails);
            }

            int aofails;
            int bofails;
            int fanfails;
            if (xroot.Element("uom").Element("UOManager") != null)
            {
                uom.loadXML(new XDocument(xroot.Element("uom").Element("UOManager")), meta, out aofails, out bofails, out fanfails);
            }

            int tsfails;
            if (xroot.Element("tsm").Element("TSManager") != null)
            {
                tsm.loadXML(new XDocument(xroot.Element("tsm").Element("TSManager")), meta, out tsfails);
            }

            int alfails;
            if (xroot.Element("alm").Element("ALManager") != null)
            {
                alm.loadXML(new XDocument(xroot.Element("alm").Element("ALManager")), meta, out alfails);
            }

            // Each text field keeps its current value when its element is absent.
            if (xroot.Element("controlUse") != null)
                controlUse = xroot.Element("controlUse").Value;

            if (xroot.Element("site") != null)
                site = xroot.Element("site").Value;

            if (xroot.Element("siteAddress") != null)
                siteAddress = xroot.Element("siteAddress").Value;

            // Both ',' and '.' are turned into the current culture's decimal separator before
            // parsing. For example, "12.5" becomes "12,5" under a comma culture, and float.Parse
            // then gives 12.5 in either culture.
            var separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            if (xroot.Element("locationLongtitude") != null)
                locationLongtitude = float.Parse(xroot.Element("locationLongtitude").Value.Replace(",", separator).Replace(".", separator));

            if (xroot.Element("locationLatitude") != null)
                locationLatitude = float.Parse(xroot.Element("locationLatitude").Value.Replace(",", separator).Replace(".", separator));

            if (xroot.Element("author") != null)
                author = xroot.Element("author").Value;

            if (xroot.Element("company") != null)
                company = xroot.Element("company").Value;

            // DateTime.Parse uses the current culture and throws on text it cannot read.
            if (xroot.Element("modified") != null)
                modified = DateTime.Parse(xroot.Element("modified").Value);

            if (xroot.Element("created") != null)
                created = DateTime.Parse(xroot.Element("created").Value);

            if (xroot.Element("createdPlatform") != null)
                createdPlatform = xroot.Element("createdPlatform").Value;

            if (xroot.Element("createdVersion") != null)
                createdVersion = xroot.Element("createdVersion").Value;

            if (xroot.Element("modifiedPlatform") != null)
                modifiedPlatform = xroot.Element("modifiedPlatform").Value;

            if (xroot.Element("modifiedVersion") != null)
                modifiedVersion = xroot.Element("modifiedVersion").Value;
        }

        /// <summary>
        /// Building the document has side effects on this instance: modified is reset to now and
        /// modifiedVersion to thisVersion.
        /// </summary>
        public XDocument GetXDocument()
        {
            modified = DateTime.Now;

            modifiedVersion = thisVersion;

            XDocument doc = new XDocument();

            // The wrapper elements are always written, even for a null manager. In that case the
            // wrapper stays empty, loadXML finds no manager element inside it and skips that
            // manager.
            XElement xsys = new XElement(typeof(HardwareModel).Name);
            xsys.Add(new XElement("alm"));
            xsys.Add(new XElement("clm"));
            xsys.Add(new XElement("uim"));
            xsys.Add(new XElement("pm"));
            xsys.Add(new XElement("upm"));
            xsys.Add(new XElement("uom"));
            xsys.Add(new XElement("tsm"));

            if (alm != null)
            {
                int alsavefail;
                // Only the root of each manager's document is nested under its wrapper. The
                // per-item fail counts are discarded.
                xsys.Element("alm").Add(alm.GetXDocument(out alsavefail).Root);
            }
            if (clm != null)
            {
                int clsavefail, clpsavefail;
                xsys.Element("clm").Add(clm.GetXDocument(out clsavefail, out clpsavefail).Root);
            }
            if (uim != null)
            {
                int uisavefail, visavefail;
                xsys.Element("uim").Add(uim.GetXDocument(out uisavefail, out visavefail).Root);
            }
            if (pm != null)
            {
                int pluginsavefail;
                xsys.Element("pm").Add(pm.GetXDocument(out pluginsavefail).Root);
            }
            if (upm != null)
                xsys.Element("upm").Add(upm.GetXDocument().Root);
            if (uom != null)
            {
                int aosavefail, bosavefail, fansavefail;
                xsys.Element("uom").Add(uom.GetXDocument(out aosavefail, out bosavefail, out fansavefail).Root);
            }
            if (tsm != null)
            {
                int tssavefail;
                xsys.Element("tsm").Add(tsm.GetXDocument(out tssavefail).Root);
            }

            Util.WriteObjectSingleOrArray(xsys, controlUse, "controlUse");
            Util.WriteObjectSingleOrArray(xsys, site, "site");
            Util.WriteObjectSingleOrArray(xsys, siteAddress, "siteAddress");
            Util.WriteObjectSingleOrArray(xsys, locationLongtitude, "locationLongtitude");
            Util.WriteObjectSingleOrArray(xsys, locationLatitude, "locationLatitude");
            Util.WriteObjectSingleOrArray(xsys, author, "author");
            Util.WriteObjectSingleOrArray(xsys, company, "company");
            Util.WriteObjectSingleOrArray(xsys, _FIRMWAREMAJOR, "firmwareMajor");
            Util.WriteObjectSingleOrArray(xsys, _FIRMWAREMINOR, "firmwareMinor");
            Util.WriteObjectSingleOrArray(xsys, _FIRMWAREREV, "firmwareRevision");
            // Series is written as its integer value, which loadXML passes back to
            // SetProductSeries.
            Util.WriteObjectSingleOrArray(xsys, (int)Series, "productSeries");
            Util.WriteObjectSingleOrArray(xsys, Type, "productType");
            Util.WriteObjectSingleOrArray(xsys, modified, "modified");
            Util.WriteObjectSingleOrArray(xsys, created, "created");
            Util.WriteObjectSingleOrArray(xsys, createdPlatform, "createdPlatform");
            Util.WriteObjectSingleOrArray(xsys, createdVersion, "createdVersion");
            Util.WriteObjectSingleOrArray(xsys, modifiedPlatform, "modifiedPlatform");
            Util.WriteObjectSingleOrArray(xsys, modifiedVersion, "modifiedVersion");

            // The counts and FU flags are written whatever layout the model was loaded from, so a
            // model read from an older file is saved in the newer layout.
            Util.WriteObjectSingleOrArray(xsys, _AOCOUNT, "AOCOUNT");
            Util.WriteObjectSingleOrArray(xsys, _DOCOUNT, "DOCOUNT");
            Util.WriteObjectSingleOrArray(xsys, _TRIACCOUNT, "TRIACCOUNT");
            Util.WriteObjectSingleOrArray(xsys, _FOCOUNT, "FOCOUNT");
            Util.WriteObjectSingleOrArray(xsys, _FANCOUNT, "FANCOUNT");
            Util.WriteObjectSingleOrArray(xsys, _IICOUNT, "IICOUNT");
            Util.WriteObjectSingleOrArray(xsys, _DICOUNT, "DICOUNT");
            Util.WriteObjectSingleOrArray(xsys, _UICOUNT, "UICOUNT");
            Util.WriteObjectSingleOrArray(xsys, _VICOUNT, "VICOUNT");
            Util.WriteObjectSingleOrArray(xsys, _AICOUNT, "AICOUNT");
            Util.WriteObjectSingleOrArray(xsys, _CLCOUNT, "CLCOUNT");
            Util.WriteObjectSingleOrArray(xsys, _ALCOUNT, "ALCOUNT");
            Util.WriteObjectSingleOrArray(xsys, _TSCOUNT, "TSCOUNT");
            Util.WriteObjectSingleOrArray(xsys, _FU1used, "FU1USED");
            Util.WriteObjectSingleOrArray(xsys, _FU2used, "FU2USED");
            Util.WriteObjectSingleOrArray(xsys, _FU3used, "FU3USED");
            Util.WriteObjectSingleOrArray(xsys, _FU4used, "FU4USED");
            Util.WriteObjectSingleOrArray(xsys, _FU5used, "FU5USED");

            doc.Add(xsys);

            return doc;
        }

        /// <summary>
        /// The copy is made by serialising and reparsing with meta set to true. As a result, this
        /// model's modified timestamp changes, and PointCollection.Hardware ends up pointing at the
        /// clone.
        /// </summary>
        public HardwareModel clone()
        {
            return new HardwareModel(GetXDocument(), true);
        }

        /// <summary>
        /// Each of alm, clm, uim and uom receives the managers it needs among the other three. tsm
        /// receives only clm and uom. pm and upm are not wired. Every manager field must be
        /// non-null before this is called.
        /// </summary>
        private void setupConnections()
        {
            alm.setUIManager(uim);
            alm.setCLManager(clm);
            alm.setUOManager(uom);

            clm.setALManager(alm);
            clm.setTSManager(tsm);
            clm.setUIManager(uim);
            clm.setUOManager(uom);

            uim.setALManager(alm);
            uim.setCLManager(clm);
            uim.setUOManager(uom);

            uom.setALManager(alm);
            uom.setUIManager(uim);
            uom.setCLManager(clm);

            tsm.setCLManager(clm);
            tsm.setUOManager(uom);
        }

        public String GetProductName()
        {
            return base.GetProductName();
        }
    }
}
