/*
 * Saves and loads controller programs as XML documents that go to disk gzip-compressed and
 * Base64-encoded behind a four-byte length prefix. It also keeps a recent-programs list and static
 * state shared with the UI. Save paths first add the two graph states under the HardwareModel
 * root, then write the compressed text. Load paths try to parse the text as plain XML and
 * otherwise decompress it, pass the document to a ContentController, rebuild the current
 * controller, set the title and lastFileLoaded, and restore the graph stashes. lastFileLoaded
 * decides whether FileSave writes in place or asks for a path through FileSaveAs. The rest covers
 * single-item templates, CSV export of live data, and recursive folder copy and delete.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using MileMex.EasySet.Core;
using MileMex.EasySet.WindowsDesktop.ViewModel;
using System.Xml;
using GalaSoft.MvvmLight.Messaging;
using MileMex.EasySet.WindowsDesktop.Models;
using System.Linq;
using System.IO.Compression;
using MileMex.EasySet.WindowsDesktop.Views;

namespace MileMex.EasySet.WindowsDesktop.Services
{
    public static class StorageProvider
    {
        /// <summary>
        /// Source of the states written as Graph1 on save; when it is null, or its
        /// GetCurrentlyCharted is null, no Graph1 element is written.
        /// </summary>
        public static GraphViewModel firstGraphCopy { get; set; }
        /// <summary>
        /// States read back from Graph1 of a loaded file; set only by loadGraphFromSaveFile, and a
        /// file without Graph1 leaves the previous stash in place.
        /// </summary>
        public static String[] firstGraphStash { get; set; }

        /// <summary>
        /// Source of the states written as Graph2 on save, with the same null handling as
        /// firstGraphCopy.
        /// </summary>
        public static GraphSecondViewModel secondGraphCopy { get; set; }
        /// <summary>
        /// States read back from Graph2 of a loaded file; a file without Graph2 leaves the previous
        /// value untouched.
        /// </summary>
        public static String[] secondGraphStash {get;set;}

        public static FileOperationViewModel fileOperCopy { get; set; }
        /// <summary>
        /// Folder of the last file chosen in a save or open dialog, used as InitialDirectory by the
        /// project and text dialogs.
        /// </summary>
        public static string userDirectory = "";
        /// <summary>
        /// Suggested name in the Save As dialog; the load methods set it to the bare file name of
        /// the loaded program.
        /// </summary>
        public static string userFileName = "";
        /// <summary>
        /// Full path that FileSave writes to; null or empty makes FileSave fall back to FileSaveAs.
        /// Set by loads and Save As, emptied by LoadTemplate.
        /// </summary>
        public static string lastFileLoaded = "";
        public static int ItemDetailsSelectedIndex { get; set; }

        /// <summary>
        /// Built from the parent directory of LocalUserAppDataPath, so the Templates folder sits
        /// beside the app-data folder rather than inside it.
        /// </summary>
        public static string TemplatesFolder { get; set; } = string.Format("{0}\\Templates", System.IO.Directory.GetParent(Application.LocalUserAppDataPath));
        /// <summary>
        /// Set to true by LoadFileStartup and LoadTemplate before they start loading.
        /// </summary>
        public static bool MenuClicked { get; set; } = false;

        #region Write & Remove Recent Programs
        /// <summary>
        /// Keeps at most ten entries in RecentPrograms.xml, which sits in the per-user app data
        /// folder. Each element is named "File" plus the hash code of the path, so the same path is
        /// stored only once. When the list is already full and the path is not listed yet, the
        /// oldest entry (the first child) is removed to make room. All errors are swallowed, so a
        /// broken list never blocks a save or a load.
        /// </summary>
        private static void WriteRecentProgram(string filename, string path)
        {
            try
            {
                string filepath = Convert.ToString(Application.LocalUserAppDataPath + "\\RecentPrograms.xml");

                XmlDocument doc = new XmlDocument();
                if (File.Exists(filepath))
                {
                    doc.Load(filepath);
                    // SelectSingleNode expects a root named RecentPrograms; without it this
                    // throws, the catch swallows it, and the file stays unchanged.
                    XmlNodeList RecentPrograms = doc.SelectSingleNode("RecentPrograms").ChildNodes;
                    // Trims only when the list is full and the path is new. With 10 entries and a
                    // new path, the first child is removed and the new one appended, leaving 10.
                    // ChildNodes is live, so the loop below already sees the removal.
                    if (RecentPrograms.Count >= 10 && doc.DocumentElement["File" + path.GetHashCode()] == null)
                    {
                        RecentPrograms[0].ParentNode.RemoveChild(RecentPrograms[0]);
                    }
                    // Stays true while no child has this path's element name; true means the entry
                    // is appended, so a path already listed keeps its place.
                    Boolean ExistingFile = true;
                    foreach (XmlNode node in RecentPrograms)
                    {
                        if (("File" + path.GetHashCode()) == node.Name)
                        {
                            ExistingFile = false;
                        }
                    }
                    if (ExistingFile)
                    {
                        // The full path goes in the inner text and the bare file name in the
                        // FileName attribute; the element name only identifies the entry.
                        XmlNode newFile = doc.CreateElement("File" + path.GetHashCode());
                        XmlAttribute newFileName = doc.CreateAttribute("FileName");
                        newFileName.Value = filename;
                        newFile.Attributes.Append(newFileName);
                        newFile.InnerText = path;
                        doc.DocumentElement.AppendChild(newFile);
                    }
                }
                else
                {
                    // First use: the file does not exist yet, so the root is created and holds the
                    // single new entry.
                    XmlNode RecentPrograms = doc.CreateElement("RecentPrograms");
                    doc.AppendChild(RecentPrograms);

                    XmlNode newFile = doc.CreateElement("File" + path.GetHashCode());
                    XmlAttribute newFileName = doc.CreateAttribute("FileName");
                    newFileName.Value = filename;
                    newFile.Attributes.Append(newFileName);
                    newFile.InnerText = path;
                    RecentPrograms.AppendChild(newFile);
                }

                // Both branches rewrite the whole file; a failure here is swallowed like the
                // others.
                doc.Save(filepath);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Deletes the entry whose element name is "File" plus the path's hash code. It does
        /// nothing when the file or the entry is missing. It has no try/catch, so errors from
        /// loading or saving the list reach the caller, which is often already inside its own catch
        /// block.
        /// </summary>
        private static void RemoveRecentProgram(string path)
        {
            string filepath = Convert.ToString(Application.LocalUserAppDataPath + "\\RecentPrograms.xml");

            if (File.Exists(filepath))
            {
                XDocument doc = XDocument.Load(filepath);
                if (doc.Element("RecentPrograms").Element("File" + path.GetHashCode()) != null)
                {
                    doc.Element("RecentPrograms").Element("File" + path.GetHashCode()).Remove();
                }
                doc.Save(filepath);
            }
        }
        #endregion


        #region File Save/Load
        /// <summary>
        /// Writes in place when a path is known. addGraphToSaveFile runs outside the try and
        /// changes the caller's XDocument, so the root must be HardwareModel whenever a graph copy
        /// has states. A failed write shows the error popup; lastFileLoaded and the title stay as
        /// they were.
        /// </summary>
        public static void FileSave(XDocument file)
        {
            if (lastFileLoaded != null && lastFileLoaded.Length > 0)
            {
                addGraphToSaveFile(file);
                try
                {
                    File.WriteAllText(lastFileLoaded, CompressString(file.ToString()));
                    WriteRecentProgram(Path.GetFileName(lastFileLoaded), lastFileLoaded);
                    // The title is "EasySet  -  " plus the file name without folder.
                    MainViewModel.MainTitle = "EasySet  -  " + Path.GetFileName(Path.GetFileName(lastFileLoaded));
                    new ResultPopupView(new ResultPopupViewModel(new ResultPopup(Core.Properties.Resources._6014, Core.Properties.Resources._6022, ResultPopup.PopupBackgroundColors.Success)));
                }
                catch (Exception)
                {
                    new ResultPopupView(new ResultPopupViewModel(new ResultPopup(Core.Properties.Resources._601, Core.Properties.Resources._6023, ResultPopup.PopupBackgroundColors.Error)));
                }
            }
            else
                FileSaveAs(file);
        }

        /// <summary>
        /// The graph elements are added before the dialog opens, so a cancelled dialog still leaves
        /// them in the caller's document.
        /// </summary>
        public static void FileSaveAs(XDocument file)
        {
            addGraphToSaveFile(file);
            SaveFileDialog saveFileDialog = new SaveFileDialog { DefaultExt = "epdx", Filter = "EPDX |*.epdx", InitialDirectory = userDirectory, FileName = userFileName };
            if (saveFileDialog.ShowDialog() != DialogResult.OK)
                return;
            try
            {
                // userDirectory is updated before the write, so the chosen folder is remembered
                // even if the write fails.
                userDirectory = System.IO.Path.GetDirectoryName(saveFileDialog.FileName);
                File.WriteAllText(saveFileDialog.FileName, CompressString(file.ToString()));
                WriteRecentProgram(Path.GetFileName(saveFileDialog.FileName), saveFileDialog.FileName);
                MainViewModel.MainTitle = "EasySet  -  " + Path.GetFileName(Path.GetFileName(saveFileDialog.FileName));
                // Set only after the write and recent-list update succeed, so later plain Saves go
                // to this path.
                lastFileLoaded = saveFileDialog.FileName;
                new ResultPopupView(new ResultPopupViewModel(new ResultPopup(Core.Properties.Resources._6014, Core.Properties.Resources._6022, ResultPopup.PopupBackgroundColors.Success)));
            }
            catch (Exception)
            {
                new ResultPopupView(new ResultPopupViewModel(new ResultPopup(Core.Properties.Resources._601, Core.Properties.Resources._6023, ResultPopup.PopupBackgroundColors.Error)));
            }
        }

        /// <summary>
        /// Writes the text as given, uncompressed, without touching lastFileLoaded, the title or
        /// the recent list.
        /// </summary>
        public static void SaveTextFile(string text, string fileName = "")
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog { FileName = fileName, DefaultExt = "txt", Filter = "TXT |*.txt", InitialDirectory = userDirectory };
            if (saveFileDialog.ShowDialog() != DialogResult.OK)
                return;
            try
            {
                userDirectory = System.IO.Path.GetDirectoryName(saveFileDialog.FileName);
                File.WriteAllText(saveFileDialog.FileName, text);
                new ResultPopupView(new ResultPopupViewModel(new ResultPopup(Core.Properties.Resources._6014, Core.Properties.Resources._6022, ResultPopup.PopupBackgroundColors.Success)));
            }
            catch (Exception)
            {
                new ResultPopupView(new ResultPopupViewModel(new ResultPopup(Core.Properties.Resources._601, Core.Properties.Resources._6023, ResultPopup.PopupBackgroundColors.Error)));
            }
        }

        /// <summary>
        /// Reads a JSON file and hands its text to ImportNamesFromText. A false result is turned
        /// into an exception, so read errors and rejected content both end in the same error popup.
        /// </summary>
        public static void LoadNameFile(ContentController contentController)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog { DefaultExt = "json", Filter = "json |*.json" };
            if (openFileDialog.ShowDialog() != DialogResult.OK)
                return;
            try
            {
                userDirectory = System.IO.Path.GetDirectoryName(openFileDialog.FileName);
                string loadFile = File.ReadAllText(openFileDialog.FileName);
                if (!contentController.ImportNamesFromText(loadFile))
                {
                    throw new Exception("Couldn't load from file.");
                }

            }
            catch (Exception)
            {
                // Removes an entry named after this path's hash code; that does nothing unless
                // such an entry was written before.
                RemoveRecentProgram(openFileDialog.FileName);
                new ResultPopupView(new ResultPopupViewModel(new ResultPopup(Core.Properties.Resources._6015, Core.Properties.Resources._6021, ResultPopup.PopupBackgroundColors.Error)));
            }
        }

        /// <summary>
        /// Writes each graph as Graph1 or Graph2 with children Node0 to NodeN-1 under
        /// HardwareModel. A null state is written as the text null. Example: states {"A", null}
        /// give
        /// &lt;Graph1&gt;&lt;Node0&gt;A&lt;/Node0&gt;&lt;Node1&gt;null&lt;/Node1&gt;&lt;/Graph1&gt;.
        /// An empty array gives an empty Graph1 element.
        /// </summary>
        private static void addGraphToSaveFile(XDocument file)
        {
            string[] firstGraphStates = firstGraphCopy?.GetCurrentlyCharted;
            string[] secondGraphStates = secondGraphCopy?.GetCurrentlyCharted;

            if (firstGraphStates != null)
            {
                XElement GraphElem = new XElement("Graph1");
                for(int i = 0; i < firstGraphStates.Length; i++)
                {
                    if(firstGraphStates[i] != null)
                        GraphElem.Add(new XElement("Node" + i, firstGraphStates[i]));
                    else
                        GraphElem.Add(new XElement("Node" + i, "null"));
                }
                file.Element("HardwareModel").Add(GraphElem);
            }
            

            if (secondGraphStates != null)
            {
                XElement GraphElem = new XElement("Graph2");
                for (int i = 0; i < secondGraphStates.Length; i++)
                {
                    if (secondGraphStates[i] != null)
                        GraphElem.Add(new XElement("Node" + i, secondGraphStates[i]));
                    else
                        GraphElem.Add(new XElement("Node" + i, "null"));
                }
                file.Element("HardwareModel").Add(GraphElem);
            }
        }

        internal static void LoadFile(ContentController contentController)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog { DefaultExt = "epdx", Filter = "EPDX |*.epdx", InitialDirectory = userDirectory };
            if (openFileDialog.ShowDialog() != DialogResult.OK)
                return;
            try
            {
                userDirectory = System.IO.Path.GetDirectoryName(openFileDialog.FileName);
                // Plain XML is tried first and the compressed form second, so both open. Text that
                // is neither makes DecompressString or Parse throw into the outer catch.
                string loadFile = File.ReadAllText(openFileDialog.FileName);
                XDocument file;
                try
                {
                    file = XDocument.Parse(loadFile);
                }
                catch { file = XDocument.Parse(DecompressString(loadFile)); }

                // A false result from LoadXML is turned into an exception so that it shares the
                // catch below with parse and read errors.
                if (!contentController.LoadXML(file))
                {
                    throw new Exception("Couldn't load from file.");
                }
                CurrentController.CreateCurrentController(contentController.Current);
                // The recent list gets the bare file name as its label and the full path as its
                // content.
                WriteRecentProgram(openFileDialog.SafeFileName, openFileDialog.FileName);
                MainViewModel.MainTitle = "EasySet  -  " + Path.GetFileName(openFileDialog.SafeFileName);
                userFileName = Path.GetFileName(openFileDialog.SafeFileName);
                lastFileLoaded = openFileDialog.FileName;

                MainViewModel.updateVersioningDisplay();
                // The version check runs only when the product type is not -1 and the comms report
                // a connection. Example: device firmware 2.3 and file 2.4 differ in minor, so
                // MatchControllerVersionPopup is sent; equal major and minor send nothing.
                if (CurrentController.ContentController.Current.GetProductType() != -1 && CurrentController.ContentController.VectorComms.IsConnectedToVector()) {
                    if (CurrentController.ContentController.VectorComms.GetFirmwareMajor() != CurrentController.ContentController.Current.GetFirmwareMajor() ||
                        CurrentController.ContentController.VectorComms.GetFirmwareMinor() != CurrentController.ContentController.Current.GetFirmwareMinor()) {
                        Messenger.Default.Send(new NotificationMessage("MatchControllerVersionPopup"));
                    }
                }
                FileOperationViewModel.IsProgramLoad = true;
                HomeViewModel.ShowTreeMenuByIndex(15);
                // Graph stashes are restored last. An error here still lands in the catch, after
                // the content, title and lastFileLoaded have already changed.
                loadGraphFromSaveFile(file);
            }
            catch (Exception)
            {
                // Any failure drops the path from the recent list and shows the error popup. State
                // assigned before the failing step is not rolled back.
                RemoveRecentProgram(openFileDialog.FileName);
                new ResultPopupView(new ResultPopupViewModel(new ResultPopup(Core.Properties.Resources._6015, Core.Properties.Resources._6021, ResultPopup.PopupBackgroundColors.Error)));
            }
        }

        /// <summary>
        /// Loads a path given directly, with no dialog, into CurrentController.ContentController.
        /// Unlike LoadFile it leaves userDirectory and the recent list alone and skips the firmware
        /// check. It sends ClosePopup on success and IsNotBusy on failure. The error popup shows
        /// the path as its message.
        /// </summary>
        internal static void LoadFileStartup(string path)
        {
            MenuClicked = true;
            try
            {
                string loadFile = File.ReadAllText(path);
                XDocument file;
                try
                {
                    file = XDocument.Parse(loadFile);
                }
                catch { file = XDocument.Parse(DecompressString(loadFile)); }
                if (!CurrentController.ContentController.LoadXML(file))
                {
                    throw new FileLoadException();
                }
                CurrentController.CreateCurrentController(CurrentController.ContentController.Current);
                MainViewModel.MainTitle = "EasySet  -  " + Path.GetFileName(path);
                userFileName = Path.GetFileName(path);
                lastFileLoaded = path;
                FileOperationViewModel.IsProgramLoad = true;
                MainViewModel.updateVersioningDisplay();
                Messenger.Default.Send(new NotificationMessage("ClosePopup"));
                HomeViewModel.ShowTreeMenuByIndex(15);
                loadGraphFromSaveFile(file);
            }
            catch (Exception)
            {
                ShowPopupMsg(Core.Properties.Resources._6015, path, ResultPopup.PopupBackgroundColors.Error);
                Messenger.Default.Send(new NotificationMessage("IsNotBusy"));
            }
        }

        /// <summary>
        /// Loads a recent-list path without a dialog. A missing file removes its entry and throws.
        /// Any failure removes the entry again, shows the error popup and then opens the LoadFile
        /// dialog, so a dead entry leads straight to a file picker.
        /// </summary>
        internal static void LoadRecentFile(string filename, ContentController contentController)
        {
            try
            {
                if (!File.Exists(filename))
                {
                    RemoveRecentProgram(filename);
                    throw new Exception("File does not exists");
                }
                userDirectory = System.IO.Path.GetDirectoryName(filename);
                string loadFile = File.ReadAllText(filename);
                XDocument file;
                try
                {
                    file = XDocument.Parse(loadFile);
                }
                catch { file = XDocument.Parse(DecompressString(loadFile)); }
                if (!contentController.LoadXML(file))
                {
                    throw new Exception("Couldn't load from file.");
                }
                CurrentController.CreateCurrentController(contentController.Current);
                MainViewModel.MainTitle = "EasySet  -  " + Path.GetFileName(filename);
                userFileName = Path.GetFileName(filename);
                lastFileLoaded = filename;
                
                MainViewModel.updateVersioningDisplay();
                if (CurrentController.ContentController.Current.GetProductType() != -1 && CurrentController.ContentController.VectorComms.IsConnectedToVector())
                {
                    if (CurrentController.ContentController.VectorComms.GetFirmwareMajor() != CurrentController.ContentController.Current.GetFirmwareMajor() ||
                                CurrentController.ContentController.VectorComms.GetFirmwareMinor() != CurrentController.ContentController.Current.GetFirmwareMinor())
                    {
                        Messenger.Default.Send(new NotificationMessage("MatchControllerVersionPopup"));
                    }
                }
                FileOperationViewModel.IsProgramLoad = true;
                HomeViewModel.ShowTreeMenuByIndex(15);
                loadGraphFromSaveFile(file);
            }
            catch (Exception)
            {
                RemoveRecentProgram(filename);
                new ResultPopupView(new ResultPopupViewModel(new ResultPopup(Core.Properties.Resources._6015, Core.Properties.Resources._6021, ResultPopup.PopupBackgroundColors.Error)));
                // Runs inside the catch, so exceptions thrown by the dialog-driven load are
                // handled by LoadFile's own catch.
                LoadFile(contentController);
            }
        }

        /// <summary>
        /// With the null-conditional operator, a null file yields null for both elements, and both
        /// stashes keep their previous values.
        /// </summary>
        private static void loadGraphFromSaveFile(XDocument file)
        {
            XElement Graph1 = file?.Root.Element("Graph1");
            XElement Graph2 = file?.Root.Element("Graph2");

            if(Graph1 != null)
            {
                // Descendants walks every nested element in document order. The Node elements
                // written on save have only text, so the count equals the number of nodes and
                // position i matches Node i. The text null comes back as the string "null".
                string[] states = new string[Graph1.Descendants().Count()];
                int i = 0;
                foreach (XElement node in Graph1.Descendants())
                {
                    if(node.Value != null)
                        states[i] = node.Value;
                    i++;
                }
                firstGraphStash = states;
            }
            

            if(Graph2 != null)
            {
                string[] states = new string[Graph2.Descendants().Count()];
                int i = 0;
                foreach (XElement node in Graph2.Descendants())
                {
                    if(node.Value != null)
                        states[i] = node.Value;
                    i++;
                }
                secondGraphStash = states;
            }
        }

        /// <summary>
        /// Loads a whole-project template. Unlike LoadFile, it clears lastFileLoaded, so a later
        /// plain Save asks for a file instead of writing to the template or an earlier project.
        /// </summary>
        internal static void LoadTemplate(string path)
        {
            // Flagged the same way as LoadFileStartup. Unlike the other loads, this one does not
            // restore the graph stashes from the file.
            MenuClicked = true;
            try
            {
                string loadFile = File.ReadAllText(path);
                XDocument file;
                try
                {
                    file = XDocument.Parse(loadFile);
                }
                catch { file = XDocument.Parse(DecompressString(loadFile)); }
                if (!CurrentController.ContentController.LoadXML(file))
                {
                    throw new FileLoadException();
                }
                CurrentController.CreateCurrentController(CurrentController.ContentController.Current);
                MainViewModel.MainTitle = "EasySet  -  " + Path.GetFileName(path);
                lastFileLoaded = "";
                FileOperationViewModel.IsProgramLoad = true;
                MainViewModel.updateVersioningDisplay();
                if (CurrentController.ContentController.Current.GetProductType() != -1 && CurrentController.ContentController.VectorComms.IsConnectedToVector())
                {
                    if (CurrentController.ContentController.VectorComms.GetFirmwareMajor() != CurrentController.ContentController.Current.GetFirmwareMajor() ||
                                CurrentController.ContentController.VectorComms.GetFirmwareMinor() != CurrentController.ContentController.Current.GetFirmwareMinor())
                    {
                        Messenger.Default.Send(new NotificationMessage("MatchControllerVersionPopup"));
                    }
                }
                // ClosePopup on success and IsNotBusy on failure mirror LoadFileStartup, so the
                // caller's busy popup is dismissed either way.
                Messenger.Default.Send(new NotificationMessage("ClosePopup"));
                HomeViewModel.ShowTreeMenuByIndex(15);
            }
            catch (Exception)
            {
                ShowPopupMsg(Core.Properties.Resources._6015, path, ResultPopup.PopupBackgroundColors.Error);
                Messenger.Default.Send(new NotificationMessage("IsNotBusy"));
            }
        }

        internal static void LoadTemplateSingle(string path, string treeItemName, string programItemName)
        {
            // A missing or corrupt template shows the error popup like any other failure.
            try
            {
                string loadFile = File.ReadAllText(path);
                XDocument file;
                try
                {
                    file = XDocument.Parse(loadFile);
                }
                catch { file = XDocument.Parse(DecompressString(loadFile)); }
                // The switch key is the runtime class name of the selected point. An unmatched
                // name loads nothing, but FillLists and the messages below still run.
                string pointType = ProgramLocator.SelectedProgramItem.Point.GetType().Name;
                // Point.Index is one-based; subtracting 1 gives the array position used by most
                // cases.
                int index = ProgramLocator.SelectedProgramItem.Point.Index - 1;
                bool filePortsNotImported = true;
                switch (pointType)
                {
                    case "UI":
                        CurrentController.ContentController.Current.uim.ui[index].loadSingle(file, filePortsNotImported);
                        break;
                    case "VI":
                        // VI indexes continue after the UI ones, so the UI count is subtracted.
                        // Example: 8 UI entries and Point.Index 10 give index 9 and vi[1].
                        CurrentController.ContentController.Current.uim.vi[index - CurrentController.ContentController.Current.uim.ui.Count()].loadSingle(file, filePortsNotImported);
                        break;
                    case "UP":
                        CurrentController.ContentController.Current.upm.loadSingle(file, filePortsNotImported);
                        break;
                    case "CL":
                        CurrentController.ContentController.Current.clm.cls[index].loadSingle(file, filePortsNotImported);
                        break;
                    case "AO":
                        CurrentController.ContentController.Current.uom.aos[index].loadSingle(file, filePortsNotImported);
                        break;
                    case "BO":
                        CurrentController.ContentController.Current.uom.bos[index].loadSingle(file, filePortsNotImported);
                        break;
                    case "FAN":
                        CurrentController.ContentController.Current.uom.fans[index].loadSingle(file, filePortsNotImported);
                        break;
                    case "AL":
                        CurrentController.ContentController.Current.alm.als[index].loadSingle(file, filePortsNotImported);
                        break;
                    case "TS":
                        CurrentController.ContentController.Current.tsm.ts[index].loadSingle(file, filePortsNotImported);
                        break;
                    case "BACnetIP":
                    case "BACnetMSTP":
                    case "ModbusRTU":
                    case "ModbusTCP":
                        // All four port types are loaded through the port manager's loadXML; the
                        // port number it returns is discarded.
                        CurrentController.ContentController.Current.pm.loadXML(file, filePortsNotImported, out int port);
                        break;
                    case "FU1":
                        ((Core.Hardware.ControlLoops.FU1)CurrentController.ContentController.Current.clm.fu[0]).loadSingle(file, filePortsNotImported);
                        break;
                    case "FU2":
                        ((Core.Hardware.ControlLoops.FU2)CurrentController.ContentController.Current.clm.fu[1]).loadSingle(file, filePortsNotImported);
                        break;
                    case "FU3":
                        ((Core.Hardware.ControlLoops.FU3)CurrentController.ContentController.Current.clm.fu[2]).loadSingle(file, filePortsNotImported);
                        break;
                    case "FU4":
                        ((Core.Hardware.ControlLoops.FU4)CurrentController.ContentController.Current.clm.fu[3]).loadSingle(file, filePortsNotImported);
                        break;
                    case "FU5":
                        ((Core.Hardware.ControlLoops.FU5)CurrentController.ContentController.Current.clm.fu[4]).loadSingle(file, filePortsNotImported);
                        break;
                }
                // Lists are rebuilt before LoadSingleMessageModel is sent, so listeners of that
                // message see the newly loaded item.
                CurrentController.FillLists(true);
                Messenger.Default.Send(new LoadSingleMessageModel() { TreeItemName = treeItemName, ProgramSelected = programItemName });
                Messenger.Default.Send(new NotificationMessage("ClosePopup"));
            }
            catch (Exception)
            {
                ShowPopupMsg(Core.Properties.Resources._6015, Core.Properties.Resources._6021, ResultPopup.PopupBackgroundColors.Error);
                Messenger.Default.Send(new NotificationMessage("IsNotBusy"));
            }
        }

        /// <summary>
        /// Writes a single-item template as a compressed file in path\User. The User folder must
        /// already exist, because File.WriteAllText does not create directories; otherwise the
        /// error popup appears.
        /// </summary>
        internal static void SaveTemplate(XDocument file, string path, string typeName, string description)
        {
            try
            {
                string translatedType = string.Empty;
                switch (typeName)
                {
                    case "UI":
                        // nameof gives the identifier of the resource member, not its text.
                        // Example: "UI" with description "Boiler" writes "_821  -  Boiler.epdx" in
                        // path\User.
                        translatedType = nameof(Core.Properties.Resources._821);
                        break;
                    case "VI":
                        translatedType = nameof(Core.Properties.Resources._822);
                        break;
                    case "UP":
                        translatedType = nameof(Core.Properties.Resources._820);
                        break;
                    case "CL":
                        translatedType = nameof(Core.Properties.Resources._823);
                        break;
                    case "AO":
                        translatedType = nameof(Core.Properties.Resources._824);
                        break;
                    case "BO":
                        translatedType = nameof(Core.Properties.Resources._825);
                        break;
                    case "FAN":
                        translatedType = nameof(Core.Properties.Resources._826);
                        break;
                    case "AL":
                        translatedType = nameof(Core.Properties.Resources._832);
                        break;
                    case "TS":
                        translatedType = nameof(Core.Properties.Resources._833);
                        break;
                    case "BACnetIP":
                    case "BACnetMSTP":
                        // Both BACnet types share one name, and both Modbus types share another
                        // below.
                        translatedType = nameof(Core.Properties.Resources._834);
                        break;
                    case "ModbusRTU":
                    case "ModbusTCP":
                        translatedType = nameof(Core.Properties.Resources._835);
                        break;
                    case "FU1":
                        translatedType = nameof(Core.Properties.Resources._827);
                        break;
                    case "FU2":
                        translatedType = nameof(Core.Properties.Resources._828);
                        break;
                    case "FU3":
                        translatedType = nameof(Core.Properties.Resources._829);
                        break;
                    case "FU4":
                        translatedType = nameof(Core.Properties.Resources._830);
                        break;
                    case "FU5":
                        translatedType = nameof(Core.Properties.Resources._831);
                        break;
                    default:
                        // An unknown type keeps its own name in the file name.
                        translatedType = typeName;
                        break;
                }

                File.WriteAllText(string.Format("{0}\\User\\{1}  -  {2}.epdx", path, translatedType, description), CompressString(file.ToString()));
                ShowPopupMsg(Core.Properties.Resources._6014, Core.Properties.Resources._6022, ResultPopup.PopupBackgroundColors.Success);
                Messenger.Default.Send(new NotificationMessage("ClosePopup"));
            }
            catch (Exception)
            {
                ShowPopupMsg(Core.Properties.Resources._6015, Core.Properties.Resources._6023, ResultPopup.PopupBackgroundColors.Error);
                Messenger.Default.Send(new NotificationMessage("IsNotBusy"));
            }
        }

        #endregion

        #region File Comp/Decomp

        /// <summary>
        /// Output layout: Base64 of a four-byte prefix holding the uncompressed UTF-8 byte count in
        /// BitConverter's byte order, followed by the gzip data. Example: "abc" is 3 UTF-8 bytes,
        /// so the prefix encodes 3.
        /// </summary>
        public static string CompressString(string text)
        {
            byte[] buffer = Encoding.UTF8.GetBytes(text);
            var ms = new MemoryStream();
            // leaveOpen keeps ms usable after the gzip stream is disposed. Disposal flushes the
            // gzip trailer, so ms is read only after this block.
            using (var zip = new GZipStream(ms, CompressionLevel.Optimal, true))
            {
                zip.Write(buffer, 0, buffer.Length);
            }

            ms.Position = 0;
            var compressed = new byte[ms.Length];
            // One Read is enough here because a MemoryStream returns all remaining bytes up to the
            // requested count.
            ms.Read(compressed, 0, compressed.Length);

            var gzipBuffer = new byte[compressed.Length + 4];
            Buffer.BlockCopy(compressed, 0, gzipBuffer, 4, compressed.Length);
            Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length), 0, gzipBuffer, 0, 4);
            return Convert.ToBase64String(gzipBuffer);
        }

        /// <summary>
        /// Reverses CompressString. Text that is not Base64 throws FormatException, and fewer than
        /// four decoded bytes make ToInt32 throw; the loaders catch both and show their error
        /// popup.
        /// </summary>
        public static string DecompressString(string compressedText)
        {
            byte[] gzBuffer = Convert.FromBase64String(compressedText);
            using (var ms = new MemoryStream())
            {
                int msgLength = BitConverter.ToInt32(gzBuffer, 0);
                ms.Write(gzBuffer, 4, gzBuffer.Length - 4);

                // The buffer size comes from the stored prefix. If the gzip data ends early, the
                // unfilled bytes stay zero and decode as NUL characters.
                var buffer = new byte[msgLength];

                ms.Position = 0;
                using (var zip = new GZipStream(ms, CompressionMode.Decompress))
                {
                    // Read returns as soon as some bytes are ready, so it is called until the
                    // buffer is full or the stream ends; any later output is dropped.
                    int read = 0;
                    int count;
                    while (read < buffer.Length && (count = zip.Read(buffer, read, buffer.Length - read)) > 0)
                    {
                        read += count;
                    }
                }

                return Encoding.UTF8.GetString(buffer);
            }
        }

        /// <summary>
        /// Creates the popup through the WPF application dispatcher with a synchronous Invoke, so
        /// the caller waits until the popup has been constructed.
        /// </summary>
        private static void ShowPopupMsg(string header, string message, ResultPopup.PopupBackgroundColors color)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                new ResultPopupView(new ResultPopupViewModel(new ResultPopup(header, message, color)));
            }));
        }
        #endregion

        #region DOWNLOAD .CSV

        /// <summary>
        /// Writes whatever text getAllCSV returns, as is; this dialog neither uses nor updates
        /// userDirectory.
        /// </summary>
        internal static void DownloadCsv()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog { DefaultExt = "csv", Filter = "CSV |*.csv" };
            if (saveFileDialog.ShowDialog() != DialogResult.OK)
                return;
            try
            {
                string csv = CurrentController.ContentController.VectorComms.LiveDataManager.getAllCSV();
                File.WriteAllText(saveFileDialog.FileName, csv);
                new ResultPopupView(new ResultPopupViewModel(new ResultPopup(Core.Properties.Resources._6014, Core.Properties.Resources._6022, ResultPopup.PopupBackgroundColors.Success)));
            }
            catch (Exception)
            {
                new ResultPopupView(new ResultPopupViewModel(new ResultPopup(Core.Properties.Resources._6015, Core.Properties.Resources._6023, ResultPopup.PopupBackgroundColors.Error)));
            }
        }

        internal static void ResetAll()
        {
            CurrentController.ContentController.VectorComms.LiveDataManager.resetAll();
        }
        #endregion Download .CSV

        #region Copy Defaults
        /// <summary>
        /// Recursive. A folder whose name contains "Default" (case-sensitive) is deleted with
        /// everything under it and not looked into further; destFolder itself is checked first.
        /// Example: under X, X\Defaults is removed while X\User and the files in X stay. A missing
        /// destFolder does nothing.
        /// </summary>
        public static void DeleteDefaults(string destFolder)
        {
            if (Directory.Exists(destFolder))
            {
                DirectoryInfo dir = new DirectoryInfo(destFolder);
                if (dir.Name.Contains("Default"))
                {
                    Directory.Delete(destFolder, true);
                    return;
                }
                foreach (var dirPath in Directory.GetDirectories(destFolder))
                    DeleteDefaults(dirPath);
            }
        }

        /// <summary>
        /// Recursive copy that creates missing folders and overwrites files with the same name.
        /// Files in the destination that are not in the source are kept. The source must exist, or
        /// GetFiles throws.
        /// </summary>
        public static void CopyFolder(string sourceFolder, string destFolder)
        {
            if (!Directory.Exists(destFolder))
                Directory.CreateDirectory(destFolder);
            string[] files = Directory.GetFiles(sourceFolder);
            foreach (string file in files)
            {
                string name = Path.GetFileName(file);
                string dest = Path.Combine(destFolder, name);
                File.Copy(file, dest, true);
            }

            string[] folders = Directory.GetDirectories(sourceFolder);
            foreach (string folder in folders)
            {
                string name = Path.GetFileName(folder);
                string dest = Path.Combine(destFolder, name);
                CopyFolder(folder, dest);
            }
        }
        #endregion Copy Defaults
    }

}
