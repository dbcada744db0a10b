/*
 * Runs the app's popup dialogs: assigning PopupType builds the state a given popup needs, such as
 * template folder paths, controller type lists and template lists read from disk, and the bound
 * commands then act on that state. Each template load and save command first starts a small task
 * that raises the busy flag through the UI dispatcher, then chains the storage call as that task's
 * continuation, so the busy flag is already set before the file work begins. The busy flag is
 * cleared only when an "IsNotBusy" notification arrives on the MvvmLight default messenger, and
 * several commands close the popup by sending "ClosePopup" on that same messenger. Graph popups
 * use a Type list and an Object list derived from it, whose remembered index AddToGraph reads; the
 * firmware commands rewrite the content controller's version and refresh the main view.
 */
using MileMex.EasySet.Core.Hardware;
using MileMex.EasySet.Core.Hardware.ControlLoops;
using MileMex.EasySet.Core.Properties;
using MileMex.EasySet.WindowsDesktop.Models;
using MileMex.EasySet.WindowsDesktop.Services;
using MileMex.EasySet.WindowsDesktop.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Linq;

namespace MileMex.EasySet.WindowsDesktop.ViewModel
{
    public class PopupViewModel : ViewModelBase
    {
        /// <summary>
        /// Stays null until the user picks a version, and while it is null SelectedFirmwareVersion
        /// falls back to the connected content's major.minor.
        /// </summary>
        private string _selectedFirmwareVersion;
        private PopupType _popupType;
        private bool _isBusy;

        /// <summary>
        /// Starts empty rather than null, so the single-template save can call TrimStart on it
        /// before the user has typed anything.
        /// </summary>
        private string _saveTemplateDescription = string.Empty;
        private ObservableCollection<TemplateItemModel> _templates = new ObservableCollection<TemplateItemModel>();
        private ObservableCollection<TemplateItemModel> _templatesSingle = new ObservableCollection<TemplateItemModel>();

        private ObservableCollection<ControllerTypeModel> _controllerTypes = new ObservableCollection<ControllerTypeModel>();
        /// <summary>
        /// Index -1 marks "nothing chosen", which makes ControllerTypesSelectedItem offer the first
        /// listed type instead of this placeholder.
        /// </summary>
        private ControllerTypeModel _controllerTypesSelectedItem = new ControllerTypeModel { Name = string.Empty, Index = -1 };

        private ObservableCollection<ControllerTypeModel> _controllerLoadTypes = new ObservableCollection<ControllerTypeModel>();
        /// <summary>
        /// Seeded with the persisted load index, so the template folder built from Index on first
        /// open points at the last used load type.
        /// </summary>
        private ControllerTypeModel _controllerLoadTypesSelectedItem = new ControllerTypeModel { Name = string.Empty, Index = Properties.Settings.Default.LoadTemplateModelIndex };

        /// <summary>
        /// Versions are plain "major.minor" strings, and ChangeVersion splits the chosen one at the
        /// dot.
        /// </summary>
        private ObservableCollection<string> _firmwareVersions = new ObservableCollection<string> { "1.7", "1.6", "1.5", "1.4", "1.3" };

        /// <summary>
        /// Guid.Empty marks "nothing picked", and TemplateItemSelected then offers the first
        /// template in the list.
        /// </summary>
        private TemplateItemModel _templateItemSelected = new TemplateItemModel { Id = Guid.Empty };
        /// <summary>
        /// No Id is assigned here. The getter compares this placeholder's Id with Guid.Empty to
        /// choose between it and the first single template.
        /// </summary>
        private TemplateItemModel _templateSingleItemSelected = new TemplateItemModel();

        /// <summary>
        /// Graph categories received from ShowAddGraphPopup's caller. Each entry carries its own
        /// list of program items.
        /// </summary>
        private ObservableCollection<TypeModel> _type = new ObservableCollection<TypeModel>();
        /// <summary>
        /// Display copies of the items of the type chosen in TypeChanged. ObjectIndex indexes into
        /// this list.
        /// </summary>
        private ObservableCollection<ProgramItem> _object = new ObservableCollection<ProgramItem>();

        /// <summary>
        /// The value stays -1 until an object of the chosen type is selected, and AddToGraph
        /// indexes with it.
        /// </summary>
        public int ObjectIndex { get; set; } = -1;

        /// <summary>
        /// Registration is keyed to this instance. IsNotBusy then ignores every notification whose
        /// text is not "IsNotBusy".
        /// </summary>
        public PopupViewModel()
        {
            Messenger.Default.Register<NotificationMessage>(this, IsNotBusy);
        }

        public bool IsFileController
        {
            get => Properties.Settings.Default.IsFileController;
            set
            {
                // Settings are saved on every assignment, so the choice persists across
                // application restarts.
                Properties.Settings.Default.IsFileController = value;
                Properties.Settings.Default.Save();
                RaisePropertyChanged("IsFileController");
            }
        }

        /// <summary>
        /// Folder of the full templates, ending in a backslash, for example
        /// "&lt;templates&gt;\TCX2\4\". FillTemplateCollection appends "Default\" and "User\" to
        /// it.
        /// </summary>
        public string TemplatePath { get; set; }

        /// <summary>
        /// Ends in "Single\". GetSingleTemplatePath appends a category folder name without a
        /// trailing backslash.
        /// </summary>
        public string TemplateSinglePath { get; set; }

        public string SaveTemplateDescription
        {
            get => _saveTemplateDescription;
            set
            {
                _saveTemplateDescription = value;
                RaisePropertyChanged("SaveTemplateDescription");
            }
        }

        /// <summary>
        /// Set by FillTemplateSingleCollection to the XML of the program item that was selected
        /// when the single-load popup opened.
        /// </summary>
        public XDocument CurrentDocument { get; set; }

        public object Point { get; set; }

        /// <summary>
        /// Current templates
        /// </summary>
        public ObservableCollection<TemplateItemModel> Templates
        {
            get => _templates;
            set
            {
                _templates = value;
                RaisePropertyChanged("Templates");
            }
        }

        public ObservableCollection<TemplateItemModel> TemplatesSingle
        {
            get => _templatesSingle;
            set
            {
                _templatesSingle = value;
                RaisePropertyChanged("TemplatesSingle");
            }
        }

        /// <summary>
        /// Selected controller type
        /// </summary>
        public ControllerTypeModel ControllerTypesSelectedItem
        {
            get
            {
                // While the field holds the Index -1 placeholder, the getter returns the first
                // entry. FillControllerTypes fills that list when the save popup opens.
                return _controllerTypesSelectedItem.Index == -1 ? ControllerTypes?.First() : _controllerTypesSelectedItem;
            }
            set
            {
                _controllerTypesSelectedItem = value;
                RaisePropertyChanged("ControllerTypesSelectedItem");
            }
        }

        /// <summary>
        /// Controller Type
        /// </summary>
        public ObservableCollection<ControllerTypeModel> ControllerTypes => _controllerTypes;

        /// <summary>
        /// Selected controller type
        /// </summary>
        public ControllerTypeModel ControllerLoadTypesSelectedItem
        {
            get
            {
                // Each read rebuilds the folder from the field's Index and reloads the template
                // list from disk. Because of this, a change of load type raised by the setter
                // refreshes the templates as soon as the binding reads the property again.
                TemplatePath = string.Format("{0}\\TCX2\\{1}\\", StorageProvider.TemplatesFolder, _controllerLoadTypesSelectedItem.Index);
                FillTemplateCollection();

                //called on load
                return ControllerLoadTypes?.First(x => x.Index == Properties.Settings.Default.LoadTemplateModelIndex);
            }

            set
            {
                //check if value is different is it does not call all actions twice
                if (value.Index != Properties.Settings.Default.LoadTemplateModelIndex)
                {
                    Properties.Settings.Default.LoadTemplateModelIndex = value.Index;
                    Properties.Settings.Default.Save();
                }

                _controllerLoadTypesSelectedItem = value;
                RaisePropertyChanged("ControllerLoadTypesSelectedItem");
            }
        }

        /// <summary>
        /// Controller Type
        /// </summary>
        public ObservableCollection<ControllerTypeModel> ControllerLoadTypes => _controllerLoadTypes;

        /// <summary>
        /// Firmware versioning
        /// </summary>
        public string SelectedFirmwareVersion
        {
            // For example, firmware major 1 and minor 6 on the current content give "1.6".
            get => _selectedFirmwareVersion ?? CurrentController
                .ContentController.Current.GetFirmwareMajor() + "." + CurrentController.ContentController.Current
                .GetFirmwareMinor();
            // Assigning null brings the controller-derived fallback back.
            set { _selectedFirmwareVersion = value; }
        }

        /// <summary>
        /// Firmware versioning
        /// </summary>
        public ObservableCollection<string> FirmwareVersions => _firmwareVersions;

        #region Template Load

        /// <summary>
        /// Name of selected serialized program item.
        /// </summary>
        public TemplateItemModel TemplateItemSelected
        {
            get
            {
                try
                {
                    // When nothing has been picked and templates exist, the first template is
                    // offered. The catch covers a null Templates collection, in which case the
                    // stored item is returned.
                    return _templateItemSelected?.Id == Guid.Empty && Templates.Count > 0 ? Templates?.First() : _templateItemSelected;
                }
                catch (NullReferenceException)
                {
                }

                return _templateItemSelected;
            }
            set
            {
                _templateItemSelected = value;
                RaisePropertyChanged("TemplateItemSelected");
            }
        }

        /// <summary>
        /// Name of selected serialized program item.
        /// </summary>
        public TemplateItemModel TemplateSingleItemSelected
        {
            get
            {
                try
                {
                    // Same rule as for full templates: a placeholder with an empty Id gives way to
                    // the first single template when the list has any.
                    return _templateSingleItemSelected.Id == Guid.Empty && TemplatesSingle.Count > 0
                        ? TemplatesSingle?.First()
                        : _templateSingleItemSelected;
                }
                catch (NullReferenceException)
                {
                }

                return _templateSingleItemSelected;
            }
            set
            {
                _templateSingleItemSelected = value;
                RaisePropertyChanged("TemplateSingleItemSelected");
            }
        }
        #endregion

        #region Graphing

        public ObservableCollection<TypeModel> Type
        {
            get => _type;
            set
            {
                _type = value; 
                RaisePropertyChanged("Type");
            }
        }

        public ObservableCollection<ProgramItem> Object
        {
            get => _object;
            set
            {
                _object = value;
                RaisePropertyChanged("Object");
            }
        }
        #endregion

        /// <summary>
        /// Type of the popup in running
        /// </summary>
        public PopupType PopupType
        {
            get => _popupType;
            set
            {
                _popupType = value;
                // The load popup builds the folder from the stored load-type index, fills the
                // load-type list, and reads the templates found there.
                if (PopupType == PopupType.ControllerTemplateLoadPopup)
                {
                    TemplatePath = string.Format("{0}\\TCX2\\{1}\\", StorageProvider.TemplatesFolder, _controllerLoadTypesSelectedItem.Index);
                    FillControllerLoadTypes();
                    FillTemplateCollection();
                }

                if (PopupType == PopupType.ControllerTemplateSavePopup)
                {
                    // The save popup files templates under the current content's product type, so
                    // a saved template lands in the folder for that type.
                    TemplatePath = string.Format("{0}\\TCX2\\{1}\\", StorageProvider.TemplatesFolder,
                        CurrentController.ContentController.Current.GetProductType());
                    FillControllerTypes();
                }

                if (PopupType == PopupType.ControllerTemplateLoadSinglePopup)
                {
                    // The single-load popup resolves the selected program item's category folder
                    // and document before listing its templates.
                    TemplateSinglePath = string.Format("{0}\\Single\\", StorageProvider.TemplatesFolder);
                    FillTemplateSingleCollection();
                }

                if (PopupType == PopupType.ControllerTemplateSaveSinglePopup)
                {
                    // Only the base folder is set here. The category folder is appended when the
                    // save runs.
                    TemplateSinglePath = string.Format("{0}\\Single\\", StorageProvider.TemplatesFolder);
                }

                // Raised after the preparation, so the view sees the lists already filled.
                RaisePropertyChanged("PopupType");
            }
        }

        /// <summary>
        /// Busy indicator.
        /// </summary>
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                _isBusy = value;
                // Set through IsBusyIndicator and IsNotBusy, both of which marshal the assignment
                // to the UI thread.
                base.RaisePropertyChanged("IsBusy");
            }
        }

        #region Commands

        /// <summary>
        /// Command to close the popup. 
        /// </summary>
        public RelayCommand CancelPopupCommand => new RelayCommand(CancelPopup);

        /// <summary>
        /// Command to status of combobox
        /// </summary>
        public RelayCommand<int> TypeChangedCommand => new RelayCommand<int>(TypeChanged);

        /// <summary>
        /// Command to status of combobox
        /// </summary>
        public RelayCommand<int> ObjectChangedCommand => new RelayCommand<int>(ObjectChanged);

        /// <summary>
        /// Each read of a command property creates a new RelayCommand wrapping one of the private
        /// methods below.
        /// </summary>
        public RelayCommand ProcedReadPopupCommand => new RelayCommand(ProcedReadPopup);

        public RelayCommand ProcedWritePopupCommand => new RelayCommand(ProcedWritePopup);

        public RelayCommand ControllerTemplateLoadPopupCommand => new RelayCommand(ControllerTemplateLoadPopup);
        public RelayCommand ControllerTemplateLoadSinglePopupCommand => new RelayCommand(ControllerTemplateLoadSinglePopup);

        public RelayCommand ControllerTemplateSavePopupCommand => new RelayCommand(ControllerTemplateSavePopup);

        public RelayCommand ControllerTemplateSaveSinglePopupCommand => new RelayCommand(ControllerTemplateSaveSinglePopup);

        /// <summary>
        /// The command parameter becomes the graph title sent with the selected object's points.
        /// </summary>
        public RelayCommand<string> AddToGraphCommand => new RelayCommand<string>(AddToGraph);

        public RelayCommand OpenNexLinkProgrammCommand => new RelayCommand(OpenNexLinkProgramm);

        public RelayCommand SelectedItemChangedCommand => new RelayCommand(SelectedItemChanged);

        public RelayCommand DownloadUpdatesCommand => new RelayCommand(DownloadUpdates);

        public RelayCommand ChangeVersionCommand => new RelayCommand(ChangeVersion);
        public RelayCommand MatchControllerVersionCommand => new RelayCommand(MatchControllerVersion);
        #endregion

        #region Methods

        /// <summary>
        /// Splits the chosen version at the dot and parses each part into a four-slot array. For
        /// example, "1.6" becomes {1, 6, 0, 0}. The array is passed to ConvertFirmwareVersion, the
        /// main view's version display is refreshed, and the popup closes.
        /// </summary>
        private void ChangeVersion()
        {
            const string seperator = ".";
            string[] version = SelectedFirmwareVersion.Split(seperator.ToCharArray());
            int[] versionInt = new int[4];
            for (int i = 0; i < version.Length; i++)
            {
                versionInt[i] = int.Parse(version[i]);
            }

            CurrentController.ContentController.ConvertFirmwareVersion(versionInt);
            MainViewModel.updateVersioningDisplay();
            CancelPopup();
        }
        private void MatchControllerVersion()
        {
            // Unlike ChangeVersion, this takes major, minor and revision from the live
            // communication object into a three-slot array, so the content matches the connected
            // device's firmware.
            int[] versionInt = new int[3];
            versionInt[0] = CurrentController.ContentController.VectorComms.GetFirmwareMajor();
            versionInt[1] = CurrentController.ContentController.VectorComms.GetFirmwareMinor();
            versionInt[2] = CurrentController.ContentController.VectorComms.GetFirmwareRevision();
            CurrentController.ContentController.ConvertFirmwareVersion(versionInt);
            MainViewModel.updateVersioningDisplay();
            CancelPopup();
        }
        private void DownloadUpdates()
        {
            // The popup closes first. Process.Start then hands the address to the system's default
            // handler.
            CancelPopup();
            Process.Start("http://www.vendor.example/EN/easyset.html");
        }

        private void SelectedItemChanged()
        {
           
        }

        /// <summary>
        /// An index of -1 comes from a cleared combobox and is ignored. Otherwise the chosen type's
        /// items are copied with a combined label, so an item with Name "A" and SubName "B" is
        /// shown as "A: B" while the Type entries keep their own names.
        /// </summary>
        private void TypeChanged(int index)
        {
            if (index != -1)
            {
                ObservableCollection<ProgramItem> programItems = Type[index].Object;
                ObservableCollection<ProgramItem> itmes = new ObservableCollection<ProgramItem>();
                foreach (ProgramItem progItem in programItems)
                {
                    itmes.Add(
                        new ProgramItem
                        {
                            Id = progItem.Id,
                            Description = progItem.Description,
                            Name = string.Format("{0}: {1}", progItem.Name, progItem.SubName),
                            Point = progItem.Point
                        });
                }
                Object = itmes;
                // The old selection belonged to the previous type's list.
                ObjectIndex = -1;
            }
        }

        private void ObjectChanged(int index)
        {
            // A -1 from a cleared combobox keeps the previous index.
            if (index != -1) ObjectIndex = index;
        }

        /// <summary>
        /// Add item to existing graph
        /// </summary>
        private void AddToGraph(string title)
        {
            try
            {
                // With ObjectIndex still -1, the indexer throws before anything is sent, and the
                // empty catch swallows the exception. In that case no message goes out and the
                // popup stays open. On success the busy flag stays set until an "IsNotBusy"
                // notification arrives.
                Messenger.Default.Send(
                    new MessageGraphModel
                    {
                        PointCollection = Object[ObjectIndex].Point,
                        Name = Object[ObjectIndex].Name,
                        Title = title
                    });
                IsBusyIndicator(true);
                CancelPopup();
            }
            catch
            {
                // ignored
            }
        }

        private void IsNotBusy(NotificationMessage msg)
        {
            // Dispatcher.Invoke runs the assignment on the UI thread, whichever thread sent the
            // message.
            if (msg.Notification == "IsNotBusy")
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => IsBusy = false));
        }

        private void ProcedReadPopup()
        {
            // The first task only raises the busy flag, and the read runs as its continuation on
            // the thread pool. Start and ContinueWith do not wait, so this method returns while
            // the read is still running.
            CancellationTokenSource cancelProcedReadTokenSource = new CancellationTokenSource();
            CancellationToken procedReadToken = cancelProcedReadTokenSource.Token;

            Task procedreadTask = new Task(() => { IsBusyIndicator(true); }, procedReadToken);

            try
            {
                procedreadTask.Start();
                procedreadTask.ContinueWith(cnt => { ConnectionModel.ProceedRead(); });
            }
            catch (AggregateException ae)
            {
                foreach (Exception e in ae.InnerExceptions)
                {
                    if (e is TaskCanceledException)
                        Console.WriteLine("Unable to compute mean: {0}", ((TaskCanceledException)e).Message);
                    else
                        Console.WriteLine("Exception: " + e.GetType().Name);
                }
            }
            finally
            {
                cancelProcedReadTokenSource.Dispose();
            }
        }

        private void ProcedWritePopup()
        {
            // Same sequence as the read: the busy flag is set first, then the write runs as a
            // continuation, and the method returns at once.
            CancellationTokenSource cancelProcedWriteTokenSource = new CancellationTokenSource();
            CancellationToken procedWriteToken = cancelProcedWriteTokenSource.Token;

            Task procedwriteTask = new Task(() => { IsBusyIndicator(true); }, procedWriteToken);

            try
            {
                procedwriteTask.Start();
                procedwriteTask.ContinueWith(cnt => { ConnectionModel.ProceedWrite(); });
            }
            catch (AggregateException ae)
            {
                foreach (Exception e in ae.InnerExceptions)
                {
                    if (e is TaskCanceledException)
                        Console.WriteLine("Unable to compute mean: {0}", ((TaskCanceledException)e).Message);
                    else
                        Console.WriteLine("Exception: " + e.GetType().Name);
                }
            }
            finally
            {
                cancelProcedWriteTokenSource.Dispose();
            }
        }

        private void ControllerTemplateLoadPopup()
        {
            // Loading is skipped when no template can be resolved, including when the list is
            // empty and the getter offers the unpicked placeholder, which has no path.
            if (TemplateItemSelected?.FullPath == null)
                return;

            CancellationTokenSource cancelExportTokenSource = new CancellationTokenSource();
            CancellationToken exportToken = cancelExportTokenSource.Token;

            Task exportTask = new Task(() => { IsBusyIndicator(true); }, exportToken);

            try
            {
                exportTask.Start();
                // TemplateItemSelected is read when the continuation runs, not when the command
                // was invoked.
                exportTask.ContinueWith(cnt => { StorageProvider.LoadTemplate(TemplateItemSelected.FullPath); });
            }
            catch (AggregateException ae)
            {
                foreach (Exception e in ae.InnerExceptions)
                {
                    if (e is TaskCanceledException)
                        Console.WriteLine("Unable to compute mean: {0}", ((TaskCanceledException)e).Message);
                    else
                        Console.WriteLine("Exception: " + e.GetType().Name);
                }
            }
            finally
            {
                cancelExportTokenSource.Dispose();
            }
        }

        private void ControllerTemplateLoadSinglePopup()
        {
            // As for the full templates, an empty list offers only the placeholder without a path.
            if (TemplateSingleItemSelected?.FullPath == null)
                return;

            CancellationTokenSource cancelExportTokenSource = new CancellationTokenSource();
            CancellationToken exportToken = cancelExportTokenSource.Token;

            Task exportTask = new Task(() => { IsBusyIndicator(true); }, exportToken);

            try
            {
                exportTask.Start();
                // The target tree item text and program item name come from the program locator's
                // selection at the time the continuation runs.
                exportTask.ContinueWith(cnt => { StorageProvider.LoadTemplateSingle(TemplateSingleItemSelected.FullPath, ProgramLocator.SelectedTreeItem.Text, ProgramLocator.SelectedProgramItem.Name); });
            }
            catch (AggregateException ae)
            {
                foreach (Exception e in ae.InnerExceptions)
                {
                    if (e is TaskCanceledException)
                        Console.WriteLine("Unable to compute mean: {0}", ((TaskCanceledException)e).Message);
                    else
                        Console.WriteLine("Exception: " + e.GetType().Name);
                }
            }
            finally
            {
                cancelExportTokenSource.Dispose();
            }
        }

        private void ControllerTemplateSavePopup()
        {
            CancellationTokenSource cancelExportTokenSource = new CancellationTokenSource();
            CancellationToken exportToken = cancelExportTokenSource.Token;

            Task exportTask = new Task(() => { IsBusyIndicator(true); }, exportToken);

            try
            {
                exportTask.Start();
                exportTask.ContinueWith(cnt =>
                {
                    // Saves the whole content's XML into TemplatePath with "_" plus the chosen
                    // type's index as the name part. For example, type 853 gives "_853".
                    StorageProvider.SaveTemplate(
                        CurrentController.ContentController.SaveXML(),
                        TemplatePath,
                        $"_{ControllerTypesSelectedItem.Index}",
                        SaveTemplateDescription);
                });
            }
            catch (AggregateException ae)
            {
                foreach (Exception e in ae.InnerExceptions)
                {
                    if (e is TaskCanceledException)
                        Console.WriteLine("Unable to compute mean: {0}", ((TaskCanceledException)e).Message);
                    else
                        Console.WriteLine("Exception: " + e.GetType().Name);
                }
            }
            finally
            {
                cancelExportTokenSource.Dispose();
            }
        }

        private void ControllerTemplateSaveSinglePopup()
        {
            CancellationTokenSource cancelExportTokenSource = new CancellationTokenSource();
            CancellationToken exportToken = cancelExportTokenSource.Token;

            // The document and folder are resolved on the calling thread before the task starts,
            // so the saved item is the one that was selected when the command was invoked.
            var documentAndPath = GetSingleTemplatePath();

            Task exportTask = new Task(() => { IsBusyIndicator(true); }, exportToken);

            try
            {
                exportTask.Start();
                exportTask.ContinueWith(cnt =>
                {
                    // The selected point's runtime type name, such as "AO", is passed as the name
                    // part, and leading spaces are removed from the description.
                    StorageProvider.SaveTemplate(documentAndPath.Item1, documentAndPath.Item2, ProgramLocator.SelectedProgramItem.Point.GetType().Name, SaveTemplateDescription.TrimStart());
                });
            }
            catch (AggregateException ae)
            {
                foreach (Exception e in ae.InnerExceptions)
                {
                    if (e is TaskCanceledException)
                        Console.WriteLine("Unable to compute mean: {0}", ((TaskCanceledException)e).Message);
                    else
                        Console.WriteLine("Exception: " + e.GetType().Name);
                }
            }
            finally
            {
                cancelExportTokenSource.Dispose();
            }
        }

        /// <summary>
        /// Maps the runtime type name of the selected program item's point to a category folder and
        /// to that item's own XML document. An unmatched name leaves the base path and an empty
        /// XDocument.
        /// </summary>
        private Tuple<XDocument, string> GetSingleTemplatePath()
        {
            var path = TemplateSinglePath;
            var type = ProgramLocator.SelectedProgramItem.Point.GetType().Name;
            // Point indices are 1-based, so one is subtracted for the zero-based lists below.
            var index = ProgramLocator.SelectedProgramItem.Point.Index - 1;
            XDocument returnDoc = new XDocument();

            switch (type)
            {
                case "UI":
                    path = $"{path}Input";
                    returnDoc = CurrentController.HardwareModel.uim.ui[index].GetXDocument();
                    break;
                case "VI":
                    path = $"{path}VirtualInput";
                    // Virtual inputs are numbered after the universal inputs. For example, with 8
                    // inputs a point Index of 10 gives index 9, and 9 − 8 selects vi[1].
                    returnDoc = CurrentController.HardwareModel.uim.vi[index - CurrentController.ContentController.Current.uim.ui.Count()].GetXDocument();
                    break;
                case "UP":
                    path = $"{path}UserParameters";
                    // User parameters and plugins are saved as one document each, so the index is
                    // not used for them.
                    returnDoc = CurrentController.HardwareModel.upm.GetXDocument();
                    break;
                case "CL":
                    path = $"{path}ControlLoop";
                    returnDoc = CurrentController.HardwareModel.clm.cls[index].GetXDocument();
                    break;
                case "AO":
                    path = $"{path}AnalogOutput";
                    returnDoc = CurrentController.HardwareModel.uom.aos[index].GetXDocument();
                    break;
                case "BO":
                    path = $"{path}BinaryOutput";
                    returnDoc = CurrentController.HardwareModel.uom.bos[index].GetXDocument();
                    break;
                case "FAN":
                    path = $"{path}Fan";
                    returnDoc = CurrentController.HardwareModel.uom.fans[index].GetXDocument();
                    break;
                case "AL":
                    path = $"{path}Alarm";
                    returnDoc = CurrentController.HardwareModel.alm.als[index].GetXDocument();
                    break;
                case "TS":
                    path = $"{path}TimeSchedule";
                    returnDoc = CurrentController.HardwareModel.tsm.ts[index].GetXDocument();
                    break;
                case "BACnetIP":
                case "BACnetMSTP":
                    path = $"{path}Plugin";
                    // Both BACnet variants share the "Plugin" folder and the plugin manager's
                    // document, and the out value is discarded.
                    returnDoc = CurrentController.HardwareModel.pm.GetXDocument(out _);
                    break;
                case "ModbusTCP":
                case "ModbusRTU":
                    path = $"{path}Plugin";
                    returnDoc = CurrentController.HardwareModel.pm.GetXDocument(out _);
                    break;
                case "FU1":
                    path = $"{path}FU1";
                    // The FU cases use fixed slots: FU1 is fu[0] through FU5 at fu[4], each cast
                    // to its own type before its document is taken.
                    returnDoc = ((FU1)CurrentController.HardwareModel.clm.fu[0]).GetXDocument();
                    break;
                case "FU2":
                    path = $"{path}FU2";
                    returnDoc = ((FU2)CurrentController.HardwareModel.clm.fu[1]).GetXDocument();
                    break;
                case "FU3":
                    path = $"{path}FU3";
                    returnDoc = ((FU3)CurrentController.HardwareModel.clm.fu[2]).GetXDocument();
                    break;
                case "FU4":
                    path = $"{path}FU4";
                    returnDoc = ((FU4)CurrentController.HardwareModel.clm.fu[3]).GetXDocument();
                    break;
                case "FU5":
                    path = $"{path}FU5";
                    returnDoc = ((FU5)CurrentController.HardwareModel.clm.fu[4]).GetXDocument();
                    break;
            }

            return Tuple.Create(returnDoc, path);
        }

        private void IsBusyIndicator(bool state)
        {
            // Invoke blocks the calling task until the UI thread has applied the flag, so the
            // continuations start only after the busy flag is set.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => IsBusy = state));
        }

        /// <summary>
        /// Sends the category collection as a message to whoever registered for that type. Any
        /// exception raised during the send is swallowed.
        /// </summary>
        public void ShowAddGraphPopup(ObservableCollection<TypeModel> typeCollection)
        {
            try
            {
                Messenger.Default.Send(typeCollection);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void OpenNexLinkProgramm()
        {
            CancelPopup();
            // Closes the popup and starts whatever the resource string names through the system
            // shell.
            Process.Start(Resources._170);
        }

        /// <summary>
        /// Lists the .epdx files of the default folder first, then the user folder, giving each
        /// entry a fresh Guid so none equals the Guid.Empty placeholder. A name like "Key - Text"
        /// gets Type from a resource lookup of "Key" and Contents "Text". A name without " - " gets
        /// Type "Other" and the whole name as Contents.
        /// </summary>
        private ObservableCollection<TemplateItemModel> GetPathesCollection(string defaultPath, string userPath)
        {
            ObservableCollection<TemplateItemModel> templates = new ObservableCollection<TemplateItemModel>();
            string[] split = { " - " };

            //Try to catch any empty files or files that got deleted
            try
            {
                foreach (string file in Directory.GetFiles(defaultPath, "*.epdx"))
                {
                    // Removing the folder prefix and the extension leaves the bare file name that
                    // is parsed below.
                    string fileString = file.Replace(string.Format("{0}", defaultPath), "").Replace(".epdx", "");
                    if (!fileString.Contains(" - "))
                        templates.Add(new TemplateItemModel { Id = Guid.NewGuid(), FullPath = file, Type = "Other", Contents = fileString.Split(split, StringSplitOptions.RemoveEmptyEntries)[0], IsDefault = true, IsSelected = false });
                    else
                        templates.Add(new TemplateItemModel { Id = Guid.NewGuid(), FullPath = file, Type = Resources.ResourceManager.GetString(fileString.Split(split, StringSplitOptions.RemoveEmptyEntries)[0].Trim()), Contents = fileString.Split(split, StringSplitOptions.RemoveEmptyEntries)[1].TrimStart(), IsDefault = true, IsSelected = false });
                }

                foreach (string file in Directory.GetFiles(userPath, "*.epdx"))
                {
                    string fileString = file.Replace(string.Format("{0}", userPath), "").Replace(".epdx", "");
                    if (!fileString.Contains(" - "))
                        templates.Add(new TemplateItemModel { Id = Guid.NewGuid(), FullPath = file, Type = "Other", Contents = fileString.Split(split, StringSplitOptions.RemoveEmptyEntries)[0], IsDefault = false, IsSelected = false });
                    else
                        templates.Add(new TemplateItemModel { Id = Guid.NewGuid(), FullPath = file, Type = Resources.ResourceManager.GetString(fileString.Split(split, StringSplitOptions.RemoveEmptyEntries)[0].Trim()), Contents = fileString.Split(split, StringSplitOptions.RemoveEmptyEntries)[1].TrimStart(), IsDefault = false, IsSelected = false });
                }
            }
            catch (Exception)
            {
                // A missing folder or unreadable file ends the scan. The error popup is built, and
                // the templates gathered up to that point are still returned.
                new ResultPopupView(new ResultPopupViewModel(new ResultPopup(Resources._6015, "Could not load templates correctly!", ResultPopup.PopupBackgroundColors.Error)));
            }

            return templates;
        }

        private void FillTemplateCollection()
        {
            // For example, "<templates>\TCX2\4\" gives "<templates>\TCX2\4\Default\" and
            // "<templates>\TCX2\4\User\".
            var defaultPath = $"{TemplatePath}Default\\";
            var userPath = $"{TemplatePath}User\\";

            Templates = GetPathesCollection(defaultPath, userPath);
        }

        private void FillTemplateSingleCollection()
        {
            // The selected item's document is kept in CurrentDocument. Its category path has no
            // trailing backslash, so one is added before "Default" and "User".
            var documentAndPath = GetSingleTemplatePath();
            CurrentDocument = documentAndPath.Item1;

            var defaultPath = $"{documentAndPath.Item2}\\Default\\";
            var userPath = $"{documentAndPath.Item2}\\User\\";

            TemplatesSingle = GetPathesCollection(defaultPath, userPath);
        }

        /// <summary>
        /// Eleven save types with indices 850 to 860. The chosen Index becomes the saved template's
        /// name suffix.
        /// </summary>
        private void FillControllerTypes()
        {
            ControllerTypes.Add(new ControllerTypeModel { Index = 850, Name = Resources._850 });
            ControllerTypes.Add(new ControllerTypeModel { Index = 851, Name = Resources._851 });
            ControllerTypes.Add(new ControllerTypeModel { Index = 852, Name = Resources._852 });
            ControllerTypes.Add(new ControllerTypeModel { Index = 853, Name = Resources._853 });
            ControllerTypes.Add(new ControllerTypeModel { Index = 854, Name = Resources._854 });
            ControllerTypes.Add(new ControllerTypeModel { Index = 855, Name = Resources._855 });
            ControllerTypes.Add(new ControllerTypeModel { Index = 856, Name = Resources._856 });
            ControllerTypes.Add(new ControllerTypeModel { Index = 857, Name = Resources._857 });
            ControllerTypes.Add(new ControllerTypeModel { Index = 858, Name = Resources._858 });
            ControllerTypes.Add(new ControllerTypeModel { Index = 859, Name = Resources._859 });
            ControllerTypes.Add(new ControllerTypeModel { Index = 860, Name = Resources._860 });
        }

        private void FillControllerLoadTypes()
        {
            // These indices double as folder names under TCX2 and are not contiguous. The
            // persisted load index has to match one of them, because the load-type getter looks it
            // up with First.
            ControllerLoadTypes.Add(new ControllerTypeModel { Index = 0, Name = "TCX2 40863" });
            ControllerLoadTypes.Add(new ControllerTypeModel { Index = 1, Name = "TCX2 14050" });
            ControllerLoadTypes.Add(new ControllerTypeModel { Index = 2, Name = "TCX2 23343" });
            ControllerLoadTypes.Add(new ControllerTypeModel { Index = 4, Name = "TCX2 24273" });
            ControllerLoadTypes.Add(new ControllerTypeModel { Index = 5, Name = "TCX2 24261" });
            ControllerLoadTypes.Add(new ControllerTypeModel { Index = 6, Name = "TCX2 13040" });

            ControllerLoadTypes.Add(new ControllerTypeModel { Index = 7, Name = "SXC2 210.022" });
            ControllerLoadTypes.Add(new ControllerTypeModel { Index = 8, Name = "SXC2 210.102" });
            ControllerLoadTypes.Add(new ControllerTypeModel { Index = 11, Name = "SXC2 200.101" });

            ControllerLoadTypes.Add(new ControllerTypeModel { Index = 9, Name = "TCI2 204.202" });
            ControllerLoadTypes.Add(new ControllerTypeModel { Index = 12, Name = "TRI2 221.202" });
            ControllerLoadTypes.Add(new ControllerTypeModel { Index = 13, Name = "TCI2 204.022" });

            ControllerLoadTypes.Add(new ControllerTypeModel { Index = 15, Name = "SRD2 220.103" });
        }

        private void CancelPopup()
        {
            // Sends the "ClosePopup" notification on the default messenger. This class does not
            // react to it, since IsNotBusy handles only "IsNotBusy".
            Messenger.Default.Send(new NotificationMessage("ClosePopup"));
        }

        #endregion
    }
}
