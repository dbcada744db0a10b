/*
 * Drives the home screen: which controller model tile is highlighted, which panels are visible,
 * and the list of recently opened programs. The constructor highlights the "410" tile, shows the
 * home and recent-programs panels, and reads the recent list from an XML file in the per-user
 * local application data folder. The RecentPrograms setter then writes that list into application
 * settings as JSON. A tile picked through SelectControllerModel stores its model string, which
 * CreateProgram later turns into a product type to build the current controller. Other commands
 * either send Messenger notifications or select a tree item by Id and show the tree menu.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using MileMex.EasySet.Core.Hardware;
using MileMex.EasySet.Core.Properties;
using MileMex.EasySet.WindowsDesktop.Models;
using MileMex.EasySet.WindowsDesktop.Services;
using MileMex.EasySet.WindowsDesktop.Views;

namespace MileMex.EasySet.WindowsDesktop.ViewModel
{
	public class HomeViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Static, so every HomeViewModel shares it. Each constructor replaces it through the
        /// RecentPrograms setter, so the most recently built instance decides its contents.
        /// </summary>
        public static ObservableCollection<RecentProgram> _recentPrograms = new ObservableCollection<RecentProgram>();

        /// <summary>
        /// Backing values for the two-letter integer properties further down. Each starts at 0 and
        /// changes only through its own setter, which raises a notification under the property's
        /// name.
        /// </summary>
        private int _ao = 0;
        private int _bo = 0;
        private int _fan = 0;
        private int _fo = 0;
        private int _ui = 0;
        private int _vi = 0;
        private int _cl = 0;
        private int _al = 0;
        private int _ts = 0;

        /// <summary>
        /// Colour strings handed to the view through the BackColor properties. Exactly one tile
        /// carries SelectedColor while all the others carry UnSelectedColor.
        /// </summary>
        private string SelectedColor = "#b9e2f8";
        private string UnSelectedColor = "White";

        /// <summary>
        /// One backing colour per controller model tile, named by the model string. The constructor
        /// overwrites these empty defaults before anything reads them.
        /// </summary>
        private string _backColor410 = "";
        private string _backColor411 = "";
        private string _backColor412 = "";
        private string _backColor414 = "";
        private string _backColor415 = "";
        private string _backColor416 = "";
        private string _backColor417 = "";
        private string _backColor418 = "";
        private string _backColor419 = "";
        private string _backColor421 = "";
        private string _backColor422 = "";
        private string _backColor423 = "";
        private string _backColor425 = "";
        private string _backColor426 = "";
        private string _backColor427 = "";
        private string _backColor428 = "";
        private string _backColor429 = "";
        private string _backColor430 = "";
        private string _backColor431 = "";
        /// <summary>
        /// Model string of the highlighted tile, for example "415". CreateProgram parses it with
        /// Convert.ToInt32, so it must hold a numeric string by the time a program is created.
        /// </summary>
        private string SelectedButton;

        private bool _isRecentProgramVisible;
        private bool _isHomeButttonsPanelVisible;
        private bool _isCreateProgramVisible;
        private bool _isMenuPlaceholder;
        /// <summary>
        /// Column span handed to the view: 0 or 2 depending on StorageProvider.MenuClicked at
        /// construction. OpenRecentProgramm, OpenTemplate and CreateShowProgram set it to 2.
        /// </summary>
        private int _colSpanCount;
        #endregion

        #region Construct
        public HomeViewModel()
		{
            // Start with the "410" tile highlighted and every other tile plain. This matches
            // SelectedButton below, so CreateProgram builds the model that is shown as selected.
            _backColor410 = SelectedColor;

            _backColor411 = UnSelectedColor;
            _backColor412 = UnSelectedColor;
            _backColor414 = UnSelectedColor;
            _backColor415 = UnSelectedColor;
            _backColor416 = UnSelectedColor;
            _backColor417 = UnSelectedColor;
            _backColor418 = UnSelectedColor;
            _backColor419 = UnSelectedColor;
            _backColor421 = UnSelectedColor;
            _backColor422 = UnSelectedColor;
            _backColor423 = UnSelectedColor;
            _backColor425 = UnSelectedColor;
            _backColor426 = UnSelectedColor;
            _backColor427 = UnSelectedColor;
            _backColor428 = UnSelectedColor;
            _backColor429 = UnSelectedColor;
            _backColor430 = UnSelectedColor;
            _backColor431 = UnSelectedColor;
            SelectedButton = "410";
            IsHomePanelVisible = true;
            IsRecentProgramVisible = true;
            IsCreateProgramVisible = false;
            IsMenuPlaceholder = true;
            // OpenRecentProgramm sets StorageProvider.MenuClicked to true. Home screens built
            // after a recent program was opened therefore start with a span of 2 instead of 0.
            ColSpanCount = StorageProvider.MenuClicked == true ? 2 : 0;

            // Assigning the property rather than the field also serialises the freshly read list
            // into settings and saves them, on every construction.
            RecentPrograms = FillRecentPrograms();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Each BackColor setter raises a change notification on every assignment, even when the
        /// value is the same. The reset in SelectControllerModel therefore notifies the view for
        /// all nineteen tiles.
        /// </summary>
        public string BackColor410
        {
            get { return _backColor410; }
            set
            {
                _backColor410 = value;
                RaisePropertyChanged("BackColor410");
            }
        }
        public string BackColor411
        {
            get { return _backColor411; }
            set
            {
                _backColor411 = value;
                RaisePropertyChanged("BackColor411");
            }
        }
        public string BackColor412
        {
            get { return _backColor412; }
            set
            {
                _backColor412 = value;
                RaisePropertyChanged("BackColor412");
            }
        }
        public string BackColor414
        {
            get { return _backColor414; }
            set
            {
                _backColor414 = value;
                RaisePropertyChanged("BackColor414");
            }
        }
        public string BackColor415
        {
            get { return _backColor415; }
            set
            {
                _backColor415 = value;
                RaisePropertyChanged("BackColor415");
            }
        }
        public string BackColor416
        {
            get { return _backColor416; }
            set
            {
                _backColor416 = value;
                RaisePropertyChanged("BackColor416");
            }
        }
        public string BackColor417
        {
            get { return _backColor417; }
            set
            {
                _backColor417 = value;
                RaisePropertyChanged("BackColor417");
            }
        }
        public string BackColor418
        {
            get { return _backColor418; }
            set
            {
                _backColor418 = value;
                RaisePropertyChanged("BackColor418");
            }
        }
        public string BackColor419
        {
            get { return _backColor419; }
            set
            {
                _backColor419 = value;
                RaisePropertyChanged("BackColor419");
            }
        }
        public string BackColor421
        {
            get { return _backColor421; }
            set
            {
                _backColor421 = value;
                RaisePropertyChanged("BackColor421");
            }
        }
        public string BackColor422
        {
            get { return _backColor422; }
            set
            {
                _backColor422 = value;
                RaisePropertyChanged("BackColor422");
            }
        }
        public string BackColor423
        {
            get { return _backColor423; }
            set
            {
                _backColor423 = value;
                RaisePropertyChanged("BackColor423");
            }
        }
        public string BackColor425
        {
            get { return _backColor425; }
            set
            {
                _backColor425 = value;
                RaisePropertyChanged("BackColor425");
            }
        }
        public string BackColor426
        {
            get { return _backColor426; }
            set
            {
                _backColor426 = value;
                RaisePropertyChanged("BackColor426");
            }
        }
        public string BackColor427
        {
            get { return _backColor427; }
            set
            {
                _backColor427 = value;
                RaisePropertyChanged("BackColor427");
            }
        }
        public string BackColor428
        {
            get { return _backColor428; }
            set
            {
                _backColor428 = value;
                RaisePropertyChanged("BackColor428");
            }
        }
        public string BackColor429
        {
            get { return _backColor429; }
            set
            {
                _backColor429 = value;
                RaisePropertyChanged("BackColor429");
            }
        }
        public string BackColor430
        {
            get { return _backColor430; }
            set
            {
                _backColor430 = value;
                RaisePropertyChanged("BackColor430");
            }
        }
        public string BackColor431
        {
            get { return _backColor431; }
            set
            {
                _backColor431 = value;
                RaisePropertyChanged("BackColor431");
            }
        }
        public int AO
        {
            get { return _ao; }
            set
            {
                _ao = value;
                RaisePropertyChanged("AO");
            }
        }
        public int BO
        {
            get { return _bo; }
            set
            {
                _bo = value;
                RaisePropertyChanged("BO");
            }
        }
        public int FAN
        {
            get { return _fan; }
            set
            {
                _fan = value;
                RaisePropertyChanged("FAN");
            }
        }
        public int FO
        {
            get { return _fo; }
            set
            {
                _fo = value;
                RaisePropertyChanged("FO");
            }
        }
        public int UI
        {
            get { return _ui; }
            set
            {
                _ui = value;
                RaisePropertyChanged("UI");
            }
        }
        public int VI
        {
            get { return _vi; }
            set
            {
                _vi = value;
                RaisePropertyChanged("VI");
            }
        }
        public int CL
        {
            get { return _cl; }
            set
            {
                _cl = value;
                RaisePropertyChanged("CL");
            }
        }
        public int AL
        {
            get { return _al; }
            set
            {
                _al = value;
                RaisePropertyChanged("AL");
            }
        }
        public int TS
        {
            get { return _ts; }
            set
            {
                _ts = value;
                RaisePropertyChanged("TS");
            }
        }


        /// <summary>
        /// The three visibility flags switch between two layouts. One is the home panel plus recent
        /// programs (constructor, CreateProgram, CancelCreateProgramm); the other is the
        /// create-program panel alone (CreateShowProgram).
        /// </summary>
        public bool IsRecentProgramVisible
        {
            get { return _isRecentProgramVisible; }
            set
            {
                _isRecentProgramVisible = value;
                RaisePropertyChanged("IsRecentProgramVisible");
            }
        }
        public bool IsHomePanelVisible
        {
            get { return _isHomeButttonsPanelVisible; }
            set
            {
                _isHomeButttonsPanelVisible = value;
                RaisePropertyChanged("IsHomePanelVisible");
            }
        }
        public bool IsCreateProgramVisible
        {
            get { return _isCreateProgramVisible; }
            set
            {
                _isCreateProgramVisible = value;
                RaisePropertyChanged("IsCreateProgramVisible");
            }
        }
        public bool IsMenuPlaceholder
        {
            get { return _isMenuPlaceholder = true; }
            set
            {
                _isMenuPlaceholder = value;
                RaisePropertyChanged("IsMenuPlaceholder");
            }
        }
        public int ColSpanCount
        {
            get { return _colSpanCount; }
            set
            {
                _colSpanCount = value;
                RaisePropertyChanged("ColSpanCount");
            }
        }

        /// <summary>
        /// Reads RecentPrograms.xml from the per-user local application data folder. It expects a
        /// RecentPrograms root whose child elements each carry a FileName attribute and hold the
        /// file location as inner text. A missing file gives an empty list. Any exception is
        /// caught, and the method returns whatever entries were added before it.
        /// </summary>
        private ObservableCollection<RecentProgram> FillRecentPrograms()
        {
            ObservableCollection<RecentProgram> recentList = new ObservableCollection<RecentProgram>();
            try
            {
                
                string paths = System.Convert.ToString(
             System.Windows.Forms.Application.LocalUserAppDataPath + "\\RecentPrograms.xml");
                
             System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
                // With no resolver, loading does not fetch external resources, such as DTDs or
                // entities, that the file references.
                xDoc.XmlResolver = null;
                if (System.IO.File.Exists(paths))
                {
                    xDoc.Load(paths);

                 
                    // If the RecentPrograms root is absent, SelectSingleNode returns null. The
                    // exception this raises lands in the empty catch, and the list stays empty.
                    foreach (System.Xml.XmlNode xnode in xDoc.SelectSingleNode("RecentPrograms").ChildNodes)
                    {


                        // An element whose FileName attribute is A and whose text is B becomes a
                        // RecentProgram with Name A and Uri B. A child without a FileName
                        // attribute throws here, which ends the loop with the entries read so far.
                        recentList.Add(new RecentProgram { Name = System.Convert.ToString(xnode.Attributes["FileName"].Value), Uri = System.Convert.ToString(xnode.InnerText) });

            

                    }
                }
            }
            catch
            {
              
            }
            return recentList;
        }

        /// <summary>
        /// The static backing field starts as an empty collection. The getter's JSON fallback from
        /// settings therefore runs only after the property has been set to null.
        /// </summary>
        public ObservableCollection<RecentProgram> RecentPrograms
        {

            get
            { if (_recentPrograms == null)
                {
             _recentPrograms= JsonConvert.DeserializeObject<ObservableCollection<RecentProgram>>(Properties.Settings.Default.RecentPrograms);
                }

                return _recentPrograms;
            }

            // Every assignment serialises the whole collection into settings and saves before
            // notifying, so the stored JSON mirrors the last assigned list. Items added to or
            // removed from the collection later are not written by this setter.
            set
            {
                _recentPrograms = value;
                Properties.Settings.Default.RecentPrograms = JsonConvert.SerializeObject(_recentPrograms);
                Properties.Settings.Default.Save();
                RaisePropertyChanged("RecentPrograms");
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Each command getter builds a new RelayCommand on every read. None supplies a CanExecute
        /// delegate, so every command can always execute.
        /// </summary>
        public RelayCommand ShowGeneralWindowCommand
        {
            get
            {
                return new RelayCommand(ShowGeneralWindow);
            }
        }

        public RelayCommand CreateProgramCommand
        {
            get
            {
                return new RelayCommand(CreateProgram);
            }
        }

        public RelayCommand CreateShowProgramCommand
        {
            get
            {
                return new RelayCommand(CreateShowProgram);
            }
        }

        public RelayCommand CreateShowSettingsCommand
        {
            get
            {
                return new RelayCommand(CreateShowSettings);
            }
        }

        public RelayCommand CreateConnectionCommand
        {
            get
            {
                return new RelayCommand(CreateConnection);
            }
        }

        public RelayCommand OpenTemplateCommand
        {
            get
            {
                return new RelayCommand(OpenTemplate);
            }
        }

        /// <summary>
        /// The int parameter is the position of the clicked entry within RecentPrograms, and
        /// OpenRecentProgramm walks to that position.
        /// </summary>
        public RelayCommand<int> OpenRecentProgrammCommand
        {
            get
            {
                return new RelayCommand<int>(OpenRecentProgramm);
            }
        }

        public RelayCommand CancelCreateProgrammCommand
        {
            get
            {
                return new RelayCommand(CancelCreateProgramm);
            }
        }

        /// <summary>
        /// Both model commands take the model string, such as "412". It must match one of the
        /// switch cases in SelectControllerModel for a tile to be highlighted.
        /// </summary>
        public RelayCommand<string> SelectControllerModelCommand
        {
            get
            {
                return new RelayCommand<string>(SelectControllerModel);
            }
        }

        public RelayCommand<string> DoubleClickControllerModelCommand
        {
            get
            {
                return new RelayCommand<string>(DoubleClickControllerModel);
            }
        }

        public RelayCommand NEXCloudConnectionPopupProgrammCommand
        {
            get
            {
                return new RelayCommand(NEXCloudConnectionPopupProgramm);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Clears all nineteen tiles first and then highlights only the matching one, keeping
        /// single selection. A model string outside the switch still becomes SelectedButton but
        /// leaves every tile unselected.
        /// </summary>
        private void SelectControllerModel(string model)
        {

            SelectedButton = model;
            BackColor410 = UnSelectedColor;
            BackColor411 = UnSelectedColor;
            BackColor412 = UnSelectedColor;
            BackColor414 = UnSelectedColor;
            BackColor415 = UnSelectedColor;
            BackColor416 = UnSelectedColor;
            BackColor417 = UnSelectedColor;
            BackColor418 = UnSelectedColor;
            BackColor419 = UnSelectedColor;
            BackColor421 = UnSelectedColor;
            BackColor422 = UnSelectedColor;
            BackColor423 = UnSelectedColor;
            BackColor425 = UnSelectedColor;
            BackColor426 = UnSelectedColor;
            BackColor427 = UnSelectedColor;
            BackColor428 = UnSelectedColor;
            BackColor429 = UnSelectedColor;
            BackColor430 = UnSelectedColor;
            BackColor431 = UnSelectedColor;

            switch (model)
            {
                case "410": BackColor410 = SelectedColor;
                    break;
                case "411": BackColor411 = SelectedColor;
                    break;
                case "412": BackColor412 = SelectedColor;
                    break;
                case "414": BackColor414 = SelectedColor;
                    break;
                case "415": BackColor415 = SelectedColor;
                    break;
                case "416": BackColor416 = SelectedColor;
                    break;
                case "417": BackColor417 = SelectedColor;
                    break;
                case "418": BackColor418 = SelectedColor;
                    break;
                case "419": BackColor419 = SelectedColor;
                    break;
                case "421": BackColor421 = SelectedColor;
                    break;
                case "422": BackColor422 = SelectedColor;
                    break;
                case "423": BackColor423 = SelectedColor;
                    break;
                case "425": BackColor425 = SelectedColor;
                    break;
                case "426": BackColor426 = SelectedColor;
                    break;
                case "427": BackColor427 = SelectedColor;
                    break;
                case "428": BackColor428 = SelectedColor;
                    break;
                case "429": BackColor429 = SelectedColor;
                    break;
                case "430": BackColor430 = SelectedColor;
                    break;
                case "431": BackColor431 = SelectedColor;
                    break;
            }
        }

        /// <summary>
        /// Sends the "OpenLoadPopup" notification to whichever recipient is registered for it. If
        /// sending throws, it constructs an error ResultPopupView from resource strings _6015 and
        /// _6021 instead.
        /// </summary>
        private void ShowGeneralWindow()
        {
            try
            {
                Messenger.Default.Send(new NotificationMessage("OpenLoadPopup"));
            }
            catch (Exception)
            {

                new ResultPopupView(new ResultPopupViewModel(
                 new ResultPopup(Resources._6015,
                 Resources._6021,
                 ResultPopup.PopupBackgroundColors.Error)));
            }
        }

        /// <summary>
        /// Returns to the home layout without building a controller or touching SelectedButton.
        /// </summary>
        private void CancelCreateProgramm()
        {
            IsCreateProgramVisible = false;
            IsHomePanelVisible = true;
            IsRecentProgramVisible = true;
        }

        /// <summary>
        /// Turns the selected tile into the current controller. The model string minus 410 gives
        /// the product type: for example "415" gives 5, which is matched against GetProductType
        /// across HardwareBuilder.HardwareDefaults.
        /// </summary>
        private void CreateProgram()
        {
            IsCreateProgramVisible = false;
            IsHomePanelVisible = true;
            IsRecentProgramVisible = true;
            // The shared details index is reset to 0 before the new controller is built and the
            // tree menu is shown.
            StorageProvider.ItemDetailsSelectedIndex = 0;
            
            // A non-numeric SelectedButton makes Convert.ToInt32 throw FormatException here,
            // before any controller is created.
            int productType = Convert.ToInt32(SelectedButton) - 410;
            // "431" gives 21. That product type is taken by position as HardwareDefaults[20]
            // rather than by matching GetProductType.
            if (productType == 21)
            {
                CurrentController.CreateCurrentController(HardwareBuilder.HardwareDefaults[20]);
            }
            else
            {
                // FirstOrDefault passes null on to CreateCurrentController when no default reports
                // this product type.
                CurrentController.CreateCurrentController(HardwareBuilder.HardwareDefaults.Where(p => p.GetProductType() == productType).FirstOrDefault());
            }

            // A product type of -1 skips the firmware check. Otherwise, when VectorComms reports a
            // connection and its major or minor firmware differs from the new program's, a
            // "MatchControllerVersionPopup" notification is sent.
            if (CurrentController.ContentController.Current.GetProductType() != -1)
            {
                if (CurrentController.ContentController.VectorComms.IsConnectedToVector() &&
                  (CurrentController.ContentController.VectorComms.GetFirmwareMajor() != CurrentController.ContentController.Current.GetFirmwareMajor() ||
                  CurrentController.ContentController.VectorComms.GetFirmwareMinor() != CurrentController.ContentController.Current.GetFirmwareMinor()))
                {
                    Messenger.Default.Send(new NotificationMessage("MatchControllerVersionPopup"));
                }
            }
            // Tree item 15 is selected and the tree menu shown whether or not the version
            // notification was sent.
            ShowTreeMenuByIndex(15);
        }

        /// <summary>
        /// Public entry point that runs the same creation path for whichever model is currently
        /// selected.
        /// </summary>
        public void DoubleClickCreateProgram()
        {
            CreateProgram();
        }

        /// <summary>
        /// The double-clicked tile is highlighted first, so CreateProgram reads the new
        /// SelectedButton rather than the previous one.
        /// </summary>
        private void DoubleClickControllerModel(string model)
        {
            SelectControllerModel(model);
            CreateProgram();
        }

        /// <summary>
        /// When the current controller reports changes, a warning ConfirmPopupView is constructed.
        /// The static ConfirmPopupViewModel.IsConfirmed is then read, and false abandons the load
        /// before any state changes.
        /// </summary>
        private void OpenRecentProgramm(int index)
        {
            if (CurrentController.ContentController.ChangesMade())
            {
                new ConfirmPopupView(new ConfirmPopupViewModel(new ResultPopup(Resources._6017, Resources._291,
                 ResultPopup.PopupBackgroundColors.Warning), true));

                if (!ConfirmPopupViewModel.IsConfirmed)
                {
                    return;
                }
            }

            // These run before the lookup. An index past the end or below zero still widens the
            // layout and sets MenuClicked, but loads nothing.
            ColSpanCount = 2;
            StorageProvider.MenuClicked = true;
            int count = 0;
            // Walks the list counting positions. Index 2, for example, loads the third entry's Uri
            // into the current controller and stops.
            foreach (RecentProgram item in RecentPrograms)
            {
                if (count == index)
                {
                    StorageProvider.LoadRecentFile(item.Uri, CurrentController.ContentController);
                    break;
                }
                count++;
            }

        }

        /// <summary>
        /// Only raises the "OpenNexCloudPopup" notification; what opens depends on the registered
        /// recipient.
        /// </summary>
        private void NEXCloudConnectionPopupProgramm()
        {
            Messenger.Default.Send(new NotificationMessage("OpenNexCloudPopup"));
        }

        /// <summary>
        /// Selects tree item 16 and shows the tree menu; CreateShowSettings does the same with 12.
        /// An Id with no match passes null to SelectTreeItem.
        /// </summary>
        private void CreateConnection()
        {
            TreeItemModel treeItem = ProgramLocator.TreeItems.Where(c => c.Id == 16).FirstOrDefault();
            ProgramLocator.TreeItems.SelectTreeItem(treeItem);
            CurrentController.ShowTreeMenu();
        }
        private void CreateShowSettings()
        {
            TreeItemModel treeItem = ProgramLocator.TreeItems.Where(c => c.Id == 12).FirstOrDefault();
            ProgramLocator.TreeItems.SelectTreeItem(treeItem);
            CurrentController.ShowTreeMenu();
        }

        /// <summary>
        /// ColSpanCount changes only when sending the notification does not throw. A failure
        /// constructs the same error popup as ShowGeneralWindow and leaves the span as it was.
        /// </summary>
        private void OpenTemplate()
        {
            try
            {
                Messenger.Default.Send(new NotificationMessage("ControllerTemplateLoadPopup"));
                ColSpanCount = 2;
            }
            catch (Exception)
            {

                new ResultPopupView(new ResultPopupViewModel(
                 new ResultPopup(Resources._6015,
                 Resources._6021,
                 ResultPopup.PopupBackgroundColors.Error)));
            }
        }

        /// <summary>
        /// Switches to the create-program panel, hiding the home and recent-programs panels, and
        /// widens the layout before showing the tree menu.
        /// </summary>
        private void CreateShowProgram()
        {
            IsCreateProgramVisible = true;
            IsHomePanelVisible = false;
            IsRecentProgramVisible = false;
            ColSpanCount = 2;
            CurrentController.ShowTreeMenu();
        }

        /// <summary>
        /// Static, so callers can jump to a tree item by Id without a HomeViewModel instance;
        /// CreateProgram calls it with 15.
        /// </summary>
        public static void ShowTreeMenuByIndex(int index)
        {
            TreeItemModel treeItem = ProgramLocator.TreeItems.Where(c => c.Id == index).FirstOrDefault();
            ProgramLocator.TreeItems.SelectTreeItem(treeItem);
            CurrentController.ShowTreeMenu();
        }
        #endregion
    }
}
