/*
 * Keeps the hardware configuration being edited next to a baseline copy, and moves it between XML
 * documents, fresh hardware builds and plain-text exports. Loading, creating or saving sets both
 * models, so ChangesMade can compare Current with Original module by module to detect later edits.
 * ConvertFirmwareVersion writes a version into both models and into static fields on
 * Hardware.PointCollection.Hardware, then has Current's modules update themselves. Point names
 * round-trip through a JSON-like text that ExportNamesToText builds and ImportNamesFromText splits
 * back apart.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MileMex.EasySet.Core.Communications;
using MileMex.EasySet.Core.Hardware;
using System.Xml.Linq;

namespace MileMex.EasySet.Core
{
    public class ContentController
    {

        /// <summary>
        /// Current is the model being edited; Original is the baseline it is compared against, and
        /// is replaced on load, save and create.
        /// </summary>
        public HardwareModel Current, Original;
        public VectorComms VectorComms;

        public ContentController()
        {
            VectorComms = new VectorComms();
        }

        /// <summary>
        /// Returns false instead of throwing when a model cannot be built from doc; if only the
        /// second build fails, Current has already been replaced while Original still refers to the
        /// earlier model.
        /// </summary>
        public bool LoadXML(XDocument doc)
        {
            try
            {
                Current = new HardwareModel(doc, true);
                // A second instance is constructed from the same document rather than sharing
                // Current, so the baseline has its own model.
                Original = new HardwareModel(doc, true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public XDocument SaveXML()
        {
            XDocument doc = Current.GetXDocument();
            // Rebuilding the baseline from the document just produced makes the saved state the
            // new reference point for ChangesMade.
            Original = new HardwareModel(doc, true);
            return doc;
        }

        public void CreateHardware(HardwareBuilder builder)
        {
            Current = new Hardware.HardwareModel(builder);
            Original = new Hardware.HardwareModel(builder);

            // The same defaults are applied to the baseline as well as to the edited model.
            initialiseBasics(Current);
            initialiseBasics(Original);
        }

        private void initialiseBasics(HardwareModel hm)
        {
            // Defaults are set only when uim.ui, clm.cls and uom.aos each have at least one entry;
            // otherwise nothing is set, including the upm display settings.
            if (hm.uim.ui.Length > 0 && hm.clm.cls.Length > 0 && hm.uom.aos.Length > 0)
            {
                hm.uim.ui[0].setSignalType(1);
                hm.uim.ui[0].setDisplayMax(100f);
                hm.uim.ui[0].setDisplayMin(0f);
                hm.uim.ui[0].setUnit(1);

                hm.clm.cls[0].setInput(1);

                hm.uom.aos[0].setSourceType(1);

                hm.upm.setLargeDigitType(1);
                hm.upm.setLargeDigitSource(1);
                hm.upm.setSmallDigitType(2);
                hm.upm.setSmallDigitSource(1);
                hm.upm.setAnalogueDisplayType(3);
                hm.upm.setAnalogueDisplaySource(1);
            }
        }

        public void ConvertFirmwareVersion(int[] newVersion)
        {
            // Arrays with fewer than three elements are ignored, and elements past index 2 are not
            // used.
            if (newVersion.Length < 3)
                return;

			// Raises any 1.x minor below 3 to 3 and changes the caller's array itself; for example
			// {1, 2, 5} becomes {1, 3, 5}, while {2, 0, 1} passes through unchanged.
			if(newVersion[0] == 1 && newVersion[1] < 3)
				newVersion[1] = 3;
			
            Current._FIRMWAREMAJOR = newVersion[0];
            Original._FIRMWAREMAJOR = newVersion[0];

            Current._FIRMWAREMINOR = newVersion[1];
            Original._FIRMWAREMINOR = newVersion[1];

            Current._FIRMWAREREV = newVersion[2];
            Original._FIRMWAREREV = newVersion[2];

            // These fields are static, so the version set here reaches every user of
            // Hardware.PointCollection.Hardware, not only this controller's two models.
            Hardware.PointCollection.Hardware._FIRMWAREMAJOR = newVersion[0];
            Hardware.PointCollection.Hardware._FIRMWAREMINOR = newVersion[1];
            Hardware.PointCollection.Hardware._FIRMWAREREV = newVersion[2];
            
			// Only Current's modules are told to update after the version change; Original's
			// modules are not.
			Current.alm.UpdateVersioning();
            Current.uim.UpdateVersioning();
            Current.clm.UpdateVersioning();
            Current.uom.UpdateVersioning();
            Current.tsm.UpdateVersioning();
            Current.upm.UpdateFirmwareVersioning();
            Current.pm.UpdateVersioning();
        }

        public bool ChangesMade()
        {
            // With no model loaded or created there is nothing to compare, so no changes are
            // reported.
            if (Current == null || Original == null)
                return false;

            // string.Equals compares ordinally and treats two nulls as equal; the coordinates are
            // compared with ==.
            bool configurationChanges = !(string.Equals(Current.site, Original.site) &&
                            string.Equals(Current.controlUse, Original.controlUse) &&
                            string.Equals(Current.siteAddress, Original.siteAddress) &&
                            string.Equals(Current.author, Original.author) &&
                            string.Equals(Current.company, Original.company) &&
                            Current.locationLongtitude == Original.locationLongtitude &&
                            Current.locationLatitude == Original.locationLatitude);

            // Each comparison relies on that module's own Equals, and all seven are evaluated
            // before they are combined.
            bool alm = !Current.alm.Equals(Original.alm);
            bool clm = !Current.clm.Equals(Original.clm);
            bool uim = !Current.uim.Equals(Original.uim);
            bool uom = !Current.uom.Equals(Original.uom);
            bool tsm = !Current.tsm.Equals(Original.tsm);
            bool upm = !Current.upm.Equals(Original.upm);
            bool pm = !Current.pm.Equals(Original.pm);

            try
            {
                return alm || clm || uim || uom || tsm || upm || pm || configurationChanges;
            }
            catch(Exception)
            {
                return true;
            }
        }

        public string ExportParametersToText()
        {
            // The layout is site, a blank line, controlUse, a blank line, then one block per
            // module in this fixed order, each taken from that module's ToString.
            StringBuilder output = new StringBuilder(Current.site);
            output.AppendLine();
            output.AppendLine(Current.controlUse);
            output.AppendLine();
            output.AppendLine(Current.upm.ToString());
            output.AppendLine(Current.uim.ToString());
            output.AppendLine(Current.clm.ToString());
            output.AppendLine(Current.alm.ToString());
            output.AppendLine(Current.tsm.ToString());
            output.AppendLine(Current.uom.ToString());
            output.AppendLine(Current.pm.ToString());

            return output.ToString();
        }
        public string ExportNamesToText()
        {
            // vi points follow ui points in one array, and ImportNamesFromText rebuilds the list
            // in the same order so the names line up by position.
            List<PointCollection> allUi = new List<PointCollection>(Current.uim.ui);
            allUi.AddRange(Current.uim.vi);

            string uiJson = buildJsonArrayOfNames(allUi);
            string aoJson = buildJsonArrayOfNames(new List<PointCollection>(Current.uom.aos));
            string lpJson = buildJsonArrayOfNames(new List<PointCollection>(Current.clm.cls));
            string doBinJson = buildJsonArrayOfNames(new List<PointCollection>(Current.uom.bos));
            // doPwm lists the same binary outputs as doBin.
            string doPwmJson = doBinJson;

            List<PointCollection> list = new List<PointCollection>();
            // Floating outputs use pairs of binary outputs; only the even index of each complete
            // parts is listed, so 5 outputs give indices 0 and 2.
            for (int o = 0; o < Current.uom.bos.Length; o++)
            {
                if (o % 2 == 0 && o + 1 < Current.uom.bos.Length)
                    list.Add(Current.uom.bos[o]);
            }

            string doFloatJson = buildJsonArrayOfNames(list);

            string doFanJson = buildJsonArrayOfNames(new List<PointCollection>(Current.uom.fans));
            string alJson = buildJsonArrayOfNames(new List<PointCollection>(Current.alm.als));
            string tsJson = buildJsonArrayOfNames(new List<PointCollection>(Current.tsm.ts));

            // The err array is fixed text and is not read from the model.
            string errJson = "[\"Err1: Communication Error\",\"Err2: Internal data error\",\"Err3: Initial power-up error\",\"Err4: Parameter configuration error\", \"Err5: Internal I2C communication error\",\"Err6: Parameter copy error - External data corrupt\",\"Err7: Lead-Lag function error\", \"Err8: Undefined Error\"]";

            // Falls back to a resource string when site is null or empty, because ?.Length yields
            // null for a null site and null > 0 is false.
            string cName = Current.site?.Length > 0 ? Current.site : Properties.Resources._200;

            StringBuilder stringBuilder = new StringBuilder();
            // Each array from buildJsonArrayOfNames ends in "], " plus a line break, which
            // separates it from the next key; err comes last and has no trailing separator.
            stringBuilder.AppendLine("{");
            stringBuilder.AppendFormat("\"cName\": [\"{0}\"],\n", cName);
            stringBuilder.AppendFormat("\"ui\": {0}", uiJson);
            stringBuilder.AppendFormat("\"ao\": {0}", aoJson);
            stringBuilder.AppendFormat("\"lp\": {0}", lpJson);
            stringBuilder.AppendFormat("\"doBin\": {0}", doBinJson);
            stringBuilder.AppendFormat("\"doPwm\": {0}", doPwmJson);
            stringBuilder.AppendFormat("\"doFloat\": {0}", doFloatJson);
            stringBuilder.AppendFormat("\"doFan\": {0}", doFanJson);
            stringBuilder.AppendFormat("\"al\": {0}", alJson);
            stringBuilder.AppendFormat("\"ts\": {0}", tsJson);
            stringBuilder.AppendFormat("\"err\": {0}", errJson);
            stringBuilder.AppendLine("\n}");

            return stringBuilder.ToString();
        }

        public bool ImportNamesFromText(string jsonFile)
        {
            // Parsing is done by string splitting: braces, quotes and opening brackets are removed
            // and the text is cut at every closing bracket, so each chunk holds one key, a colon
            // and its comma-separated names. For example "ao": ["A", "B"] becomes ao: A, B. Names
            // must not contain ':', ',' or brackets for this split to keep them whole.
            string[] chunks = jsonFile.Replace("{", "").Replace("}", "").Replace("\"", "").Replace("[", "").Split(']');
            for (int i = 0; i < chunks.Length; i++)
            {
                string[] parts = chunks[i].Split(':');
                // Keys are matched by substring in this order, and the first match wins; doPwm,
                // doFloat and err match none of the tests and are skipped, as is the tail after
                // the last bracket.
                if (parts[0].Contains("cName"))
                {
                    // Commas are removed from the site name, and the surrounding whitespace is
                    // trimmed.
                    Current.site = parts[1].Replace(",", "").Trim();
                }
                else if (parts[0].Contains("ui"))
                {
                    List<PointCollection> l = new List<Hardware.PointCollection>();
                    l.AddRange(Current.uim.ui);
                    l.AddRange(Current.uim.vi);
                    setNames(l, parts[1]);
                }
                else if (parts[0].Contains("ao"))
                    setNames(new List<Hardware.PointCollection>(Current.uom.aos), parts[1]);
                else if (parts[0].Contains("lp"))
                    setNames(new List<Hardware.PointCollection>(Current.clm.cls), parts[1]);
                else if (parts[0].Contains("doBin"))
                    setNames(new List<Hardware.PointCollection>(Current.uom.bos), parts[1]);
                else if (parts[0].Contains("doFan"))
                    setNames(new List<Hardware.PointCollection>(Current.uom.fans), parts[1]);
                else if (parts[0].Contains("al"))
                    setNames(new List<Hardware.PointCollection>(Current.alm.als), parts[1]);
                else if (parts[0].Contains("ts"))
                    setNames(new List<Hardware.PointCollection>(Current.tsm.ts), parts[1]);
            }
            // Returns true whenever it completes; unknown keys and surplus names are skipped
            // rather than reported.
            return true;
        }

        /// <summary>
        /// Produces, for example, ["A", "B"], followed by a line break; an empty list gives [] with
        /// the same ending. Each name is written exactly as GetName returns it.
        /// </summary>
        private string buildJsonArrayOfNames(List<PointCollection> l)
        {
            StringBuilder sb = new StringBuilder("[");
            for (int i = 0; i < l.Count; i++)
            {
                sb.Append("\"");
                sb.Append(l[i].GetName());
                sb.Append("\"");
                if (i + 1 != l.Count)
                    sb.Append(", ");
            }
            sb.AppendLine("], ");
            return sb.ToString();
        }

        private void setNames(List<PointCollection> points, string entries)
        {
            string[] names = entries.Split(',');
            // Names are assigned by position to the first min(names, points) points. For example,
            // 3 names for 5 points rename points 0 to 2 and leave 3 and 4 as they were, while
            // extra names are dropped.
            int length = (names.Length > points.Count) ? points.Count : names.Length;
            for (int i = 0; i < length; i++)
                points[i].SetName(names[i].Trim());
        }
    }
}
