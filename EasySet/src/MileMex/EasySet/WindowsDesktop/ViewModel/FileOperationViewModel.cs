/*
 * Backs the file and connection panel. It saves, exports and imports project data through
 * StorageProvider, and copies memory between controller locations. It connects, disconnects,
 * syncs, locks and reads from or writes to the controller through
 * CurrentController.ContentController.VectorComms and the static ConnectionModel. A confirm popup
 * gates the risky steps, and the result is read back from the static
 * ConfirmPopupViewModel.IsConfirmed. Two keyed lists drive connection selection: a type list ("0"
 * wired, "1" IP) and a sub list of port names or the single IP address. Choosing a type rebuilds
 * the sub list, and ConnectionModel.ConnectionChanged pushes the live status back into the
 * bindable properties.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using MileMex.EasySet.Core.Communications;
using MileMex.EasySet.WindowsDesktop.Connections;
using MileMex.EasySet.WindowsDesktop.Models;
using MileMex.EasySet.WindowsDesktop.Services;
using MileMex.EasySet.WindowsDesktop.Views;
using Clipboard = System.Windows.Clipboard;
#endregion

namespace MileMex.EasySet.WindowsDesktop.ViewModel
{
    /// <summary>
    /// View Model for the FileOperationView.
    /// </summary>
    public class FileOperationViewModel : ViewModelBase
    {
        #region Generic
        /// <summary>
        /// Colour and text pairs for the lock button; lockedButtonColour and lockedButtonText
        /// choose one of each from the controller's live lock state.
        /// </summary>
        private static string lockedColour = "#7EB7E1";
        private static string unlockedColour = "#FFFFFF";
        /// <summary>
        /// Button labels come from Core resources and are read once, when the type is first used.
        /// </summary>
        private static string lockedString = Core.Properties.Resources._261;
        private static string unlockedString = Core.Properties.Resources._262;
        /// <summary>
        /// Gets the colour to use on the Lock/Unlock button if the controller is currently locked.
        /// </summary>
        public string lockedButtonColour
        {
            // Asks the controller on every read and caches nothing, so the button only changes
            // when PropertyChanged is raised for this name, as LockUnlock and CreateConnection do.
            get
            {
                if (!CurrentController.ContentController.VectorComms.GetLockedState())
                {
                    return unlockedColour;
                }
                return lockedColour;
            }
        }

        /// <summary>
        /// Gets the text to use on the Lock/Unlock button if the controller is currently locked.
        /// </summary>
        public string lockedButtonText
        {
            get
            {
                if (!CurrentController.ContentController.VectorComms.GetLockedState())
                {
                    return unlockedString;
                }
                return lockedString;
            }
        }

        /// <summary>
        /// Gets and sets the PopupType to use if a popup is triggered.
        /// </summary>
        public PopupType CurrentPopupType
        {
            get
            {
                return _currentPopupType;
            }
            set
            {
                _currentPopupType = value;
                RaisePropertyChanged("CurrentPopupType");
            }
        }

        #region Commands

        /// <summary>
        /// Gets the command for saving the file under a new name.
        /// </summary>
        public RelayCommand OpenSaveFilePopupCommand
        {
            // Each command getter builds a fresh RelayCommand on every read, bound to the matching
            // private method; none supplies a CanExecute check.
            get { return new RelayCommand(OpenSaveFilePopup); }
        }

        /// <summary>
        /// Gets the command for quick saving the file.
        /// </summary>
        public RelayCommand OpenQuickSaveCommand
        {
            get { return new RelayCommand(QuickSave); }
        }

        /// <summary>
        /// Gets the command to export the parameters.
        /// </summary>
        public RelayCommand ExportParameterCommand
        {
            get { return new RelayCommand(ExportParameters); }
        }

        /// <summary>
        /// Gets the command to export the names.
        /// </summary>
        public RelayCommand ExportNameCommand
        {
            get { return new RelayCommand(ExportNames); }
        }

        /// <summary>
        /// Gets the command to import the names.
        /// </summary>
        public RelayCommand ImportNameCommand
        {
            get { return new RelayCommand(ImportNames); }
        }

        /// <summary>
        /// Gets the command for opening the load file popup.
        /// </summary>
        public RelayCommand OpenLoadFilePopupCommand
        {
            get { return new RelayCommand(OpenLoadFilePopup); }
        }

        /// <summary>
        /// Gets the command for opening the version change popup.
        /// </summary>
        public RelayCommand OpenVersionChangePopupCommand
        {
            get { return new RelayCommand(OpenVersionChangePopup); }
        }

        /// <summary>
        /// Gets the command to open the controller template load popup.
        /// </summary>
        public RelayCommand ControllerTemplateLoadPopupCommand
        {
            get { return new RelayCommand(ControllerTemplateLoadPopup); }
        }

        /// <summary>
        /// Gets the command to open the controller template save popup.
        /// </summary>
        public RelayCommand ControllerTemplateSavePopupCommand
        {
            get { return new RelayCommand(ControllerTemplateSavePopup); }
        }

        /// <summary>
        /// Gets the command to save to controller.
        /// </summary>
        public RelayCommand OpenWriteControllerCommand
        {
            get { return new RelayCommand(OpenWriteController); }
        }

        /// <summary>
        /// Gets the command to read from the controller.
        /// </summary>
        public RelayCommand OpenReadControllerCommand
        {
            get { return new RelayCommand(OpenReadController); }
        }

        /// <summary>
        /// Gets the command to close the active popup.
        /// </summary>
        public RelayCommand ClosePopupCommand
        {
            get { return new RelayCommand(ClosePopup); }
        }

        /// <summary>
        /// Gets the command to copy to and from a source and destination.
        /// </summary>
        public RelayCommand CopyMemoryCommand
        {
            get { return new RelayCommand(CopyMemory); }
        }

        /// <summary>
        /// Closes the active popup by sending a message.
        /// </summary>
        private void ClosePopup()
        {
            // Closes the popup only through the messenger; whichever view is registered for the
            // "ClosePopupView" notification does the closing.
            Messenger.Default.Send(new NotificationMessage("ClosePopupView"));
        }

        /// <summary>
        /// Saves the file under a new name.
        /// </summary>
        private void OpenSaveFilePopup()
        {
            // Serializes the current controller content to XML and passes it to
            // StorageProvider.FileSaveAs; no popup message is sent from here.
            var genertedXML = CurrentController.ContentController.SaveXML();
            StorageProvider.FileSaveAs(genertedXML);
        }

        private void QuickSave()
        {
            // Same XML as OpenSaveFilePopup, but handed to StorageProvider.FileSave instead of
            // FileSaveAs.
            var genertedXML = CurrentController.ContentController.SaveXML();
            StorageProvider.FileSave(genertedXML);
        }

        private void ExportParameters()
        {

            // Passes the controller's parameter text export straight to
            // StorageProvider.SaveTextFile.
            StorageProvider.SaveTextFile(CurrentController.ContentController.ExportParametersToText(), "");

        }

        private void ExportNames()
        {
            // Exports names as text, with "wsNames.json" as the second argument to SaveTextFile.
            StorageProvider.SaveTextFile(
                CurrentController.ContentController.ExportNamesToText(), "wsNames.json");
        }

        private void ImportNames()
        {
            // Loads names into the content controller first; UpdateNames then runs so the
            // controller reflects what was just loaded.
            StorageProvider.LoadNameFile(CurrentController.ContentController);
            CurrentController.UpdateNames();
        }

        private void OpenLoadFilePopup()
        {
            // With unsaved changes, a warning confirm popup is shown before anything is loaded.
            // Without changes, the load message goes out at once.
            if (CurrentController.ContentController.ChangesMade())
            {
                new ConfirmPopupView(new ConfirmPopupViewModel(new ResultPopup(Core.Properties.Resources._6017, Core.Properties.Resources._291,
                    ResultPopup.PopupBackgroundColors.Warning), true));
                // The choice is read from the static ConfirmPopupViewModel.IsConfirmed right after
                // the view is built. Only a confirmed choice lets the OpenLoadPopup message
                // through.
                if (!ConfirmPopupViewModel.IsConfirmed)
                {
                    return;
                }
            }
            Messenger.Default.Send(new NotificationMessage("OpenLoadPopup"));
        }

        private void OpenVersionChangePopup()
        {

            // Sends the message with no check for unsaved changes, unlike the load and template
            // load paths.
            Messenger.Default.Send(new NotificationMessage("OpenVersionChangePopup"));
        }

        private void ControllerTemplateLoadPopup()
        {
            // Same unsaved-changes gate as OpenLoadFilePopup, here in front of the template load
            // message.
            if (CurrentController.ContentController.ChangesMade())
            {
                new ConfirmPopupView(new ConfirmPopupViewModel(new ResultPopup(Core.Properties.Resources._6017, Core.Properties.Resources._291,
                    ResultPopup.PopupBackgroundColors.Warning), true));
                if (!ConfirmPopupViewModel.IsConfirmed)
                {
                    return;
                }
            }
            Messenger.Default.Send(new NotificationMessage("ControllerTemplateLoadPopup"));
        }

        private void ControllerTemplateSavePopup()
        {
            Messenger.Default.Send(new NotificationMessage("ControllerTemplateSavePopup"));
        }

        private void OpenWriteController()
        {


            // WriteCheck compares the controller with the Current content. A failed check warns
            // the user but still lets the write go ahead once they confirm.
            if (!CurrentController.ContentController.VectorComms.WriteCheck(CurrentController.ContentController.Current))
            {
                // Builds the warning body: a resource message, a blank line, then two tab-aligned
                // rows showing MainViewModel._Current and MainViewModel._VectorComms, so the user
                // sees both values side by side.
                var popupString = Core.Properties.Resources._99 + "\n\n" + Core.Properties.Resources._176 +
                                  "\t\t" + MainViewModel._Current +
                                  "\n" + Core.Properties.Resources._177 + "\t\t" + MainViewModel._VectorComms;
                // Declining returns before OpenWritePopup is sent; confirming falls through to the
                // same send as a passing check.
                new ConfirmPopupView(new ConfirmPopupViewModel(new ResultPopup(Core.Properties.Resources._6017, popupString,
                    ResultPopup.PopupBackgroundColors.Warning), true));
                if (!ConfirmPopupViewModel.IsConfirmed)
                {
                    return;
                }



            }
            // A passing WriteCheck skips the popup and reaches this send directly.
            Messenger.Default.Send(new NotificationMessage("OpenWritePopup"));
        }

        private void OpenReadController()
        {

            Messenger.Default.Send(new NotificationMessage("OpenReadPopup"));
        }

        private void CopyMemory()
        {
            // Keys come from the SelectedSource and SelectedDestination getters, which fall back
            // to their defaults, so both are set even if the user never chose.
            var source = SelectedSource.Key;
            var destination = SelectedDestination.Key;
            // The busy flag is raised around the VectorComms.CopyMemory call, which this method
            // awaits nothing on. The flag is cleared before any popup is shown.
            MainViewModel._isBusy = true;
            var resultOfCopy = CurrentController.ContentController.VectorComms.CopyMemory(source, destination);
            MainViewModel._isBusy = false;
            // A result of 0 shows the success popup, which uses the same resource for title and
            // body.
            if (resultOfCopy == 0)
            {
                new ResultPopupView(new ResultPopupViewModel(new ResultPopup(Core.Properties.Resources._6014, Core.Properties.Resources._6014,
                    ResultPopup.PopupBackgroundColors.Success)));
                return;
            }

            // Results 5 and 6 each get their own error body, _335 and _336.
            if (resultOfCopy == 5)
            {
                new ResultPopupView(new ResultPopupViewModel(new ResultPopup(Core.Properties.Resources._6015, Core.Properties.Resources._335,
                    ResultPopup.PopupBackgroundColors.Error)));
                return;
            }

            if (resultOfCopy == 6)
            {
                new ResultPopupView(new ResultPopupViewModel(new ResultPopup(Core.Properties.Resources._6015, Core.Properties.Resources._336,
                    ResultPopup.PopupBackgroundColors.Error)));
                return;
            }

            // Any other non-zero result, for example 3, falls through to the generic error body
            // _6028.
            new ResultPopupView(new ResultPopupViewModel(new ResultPopup(Core.Properties.Resources._6015, Core.Properties.Resources._6028,
                ResultPopup.PopupBackgroundColors.Error)));
        }
        #endregion
        #endregion Generic

        /// <summary>
        /// Static event handler for static property changed event
        /// </summary>
        public static event System.EventHandler<System.ComponentModel.PropertyChangedEventArgs> StaticPropertyChanged;

        /// <summary>
        /// Invoke static property changed event
        /// </summary>
        /// <param name="propertyName">Name of changed property</param>
        private static void NotifyStaticPropertyChanged(string propertyName)
        {
            // The null check skips raising when no handler is attached. WPF binds to static
            // properties through a static event named StaticPropertyChanged, which is why the
            // event carries this name.
            if (StaticPropertyChanged != null)
            {
                StaticPropertyChanged(null, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Gets and sets if programLoadPopup has been or attempted to be loaded
        /// </summary>
        public static bool IsProgramLoad
        {
            get
            {
                return _IsProgramLoad;
            }
            set
            {
                // The static setter notifies through StaticPropertyChanged, not
                // RaisePropertyChanged, because there is no instance to raise from.
                _IsProgramLoad = value;
                NotifyStaticPropertyChanged("IsProgramLoad");
            }
        }

        /// <summary>
        /// Gets and sets the Error Message String.
        /// </summary>
        public string ErrorMessageString
        {
            get
            {
                return _errorMessageString;
            }
            set
            {
                _errorMessageString = value;
                RaisePropertyChanged("ErrorMessageString");
            }
        }

        /// <summary>
        /// Gets and sets if the Error Message is displayed.
        /// </summary>
        public bool IsErrorMessageVisible
        {
            get
            {
                return _isErrorMessageVisible;
            }
            set
            {
                _isErrorMessageVisible = value;
                RaisePropertyChanged("IsErrorMessageVisible");
            }
        }

        /// <summary>
        /// The backing field is static, so every instance shares the text. The change notice only
        /// goes out from the instance whose setter ran.
        /// </summary>
        public string ConnectedString
        {
            get
            {
                return _connectedString;
            }
            set
            {
                _connectedString = value;
                RaisePropertyChanged("ConnectedString");
            }
        }

        /// <summary>
        /// Starts with the _5036 resource, the same value ConnectionChanged picks when IsConnected
        /// is false.
        /// </summary>
        private static string _connectedString = Core.Properties.Resources._5036;

        /// <summary>
        /// Handler for ConnectionModel.ConnectionChanged; Disconnect also calls it directly. It
        /// copies the lockable flag, product name, firmware revision and product type from
        /// ConnectionModel.CurrentStatus through the property setters, so each raises its own
        /// change notice.
        /// </summary>
        private void ConnectionChanged(object sender, EventArgs e)
        {
            IsLockable = ConnectionModel.IsLockable;
            ProductName = ConnectionModel.CurrentStatus.ProductName;
            Revision = ConnectionModel.CurrentStatus.ControllerFirmware;
            ProductType = ConnectionModel.CurrentStatus.ProductType;
            // IsConnected reads ConnectionModel live, so the label follows the state at the moment
            // the event fires.
            ConnectedString = IsConnected ? Core.Properties.Resources._5035 : Core.Properties.Resources._5036;
        }

        public string ConnectionName1
        {
            get
            {
                return _connectionName1;
            }
            set
            {
                _connectionName1 = value;
                RaisePropertyChanged("ConnectionName1");
            }
        }
        /// <summary>
        /// Static like _connectedString and shared across instances. CreateConnection overwrites it
        /// with the chosen connection type's display text.
        /// </summary>
        private static string _connectionName1 = Core.Properties.Resources._5000;

        public string ConnectionName2
        {
            get
            {
                return _connectionName2;
            }
            set
            {
                _connectionName2 = value;
                RaisePropertyChanged("ConnectionName2");
            }
        }
        /// <summary>
        /// Starts null, so it shows nothing until CreateConnection sets it to the chosen port or
        /// address.
        /// </summary>
        private static string _connectionName2;

        /// <summary>
        /// The controller firmware revision.
        /// </summary>
        private string _revision = ConnectionModel.CurrentStatus == null ? "" : ConnectionModel.CurrentStatus.ControllerFirmware;

        /// <summary>
        /// Gets product type.
        /// </summary>
        private string _productType = ConnectionModel.CurrentStatus == null ? "" : ConnectionModel.CurrentStatus.ProductType;

        /// <summary>
        /// The product name.
        /// </summary>
        private string _productName;

        /// <summary>
        /// Gets is lockable.
        /// </summary>
        private bool _isLockable = ConnectionModel.IsLockable;

        /// <summary>
        /// Gets is connected.
        /// </summary>
        private bool _isConnected = ConnectionModel.IsConnected;

        /// <summary>
        /// Starts from ConnectionModel.CurrentStatus's firmware when a status exists, otherwise
        /// empty. It is then refreshed by ConnectionChanged.
        /// </summary>
        public string Revision
        {
            get
            {
                return _revision;
            }
            set
            {
                _revision = value;
                RaisePropertyChanged("Revision");
            }
        }

        public string ProductType
        {
            get
            {
                return _productType;
            }
            set
            {
                _productType = value;
                RaisePropertyChanged("ProductType");
            }
        }

        public string ProductName
        {
            get
            {
                return _productName;
            }
            set
            {
                _productName = value;
                RaisePropertyChanged("ProductName");
            }
        }

        public bool IsLockable
        {
            get
            {
                return _isLockable;
            }
            set
            {
                _isLockable = value;
                RaisePropertyChanged("IsLockable");
            }
        }

        /// <summary>
        /// Keys "0" and "1" match the entries built by GetConnectionList: wired serial and IP.
        /// </summary>
        public bool IsWired
        {
            get { return SelectedConnectionItem.Key == "0"; }
        }

        public bool IsIP
        {
            get { return SelectedConnectionItem.Key == "1"; }
        }

        /// <summary>
        /// Reads ConnectionModel.IsConnected on every access rather than a stored field. Callers
        /// must raise "IsConnected" themselves after the state changes.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return ConnectionModel.IsConnected;
            }
        }

        public bool IsDisconnected
        {
            get { return !IsConnected; }
        }

        /// <summary>
        /// Public overload with no arguments, separate from the event handler above.
        /// </summary>
        public void ConnectionChanged()
        {
            // RefreshConnection is not awaited here. Once it reaches its first await, control
            // comes back and the IsDisconnected check runs against the state at that moment.
            RefreshConnection(false);
            if (IsDisconnected)
            {
                // While disconnected, the comms object is given a NoConnection, matching what
                // Disconnect does.
                CurrentController.ContentController.VectorComms.ChangeConnection(new NoConnection());
            }
        }

        /// <summary>
        /// Gets and sets the selected connection item.
        /// </summary>
        public ConnectionItemModel SelectedConnectionItem
        {
            get
            {
                return _SelectedConnectionItem;
            }
            set
            {
                // The chosen item must not be null, since its Key is read to rebuild the sub list.
                _SelectedConnectionItem = value;
                // Setting null first makes the binding see two changes. Passing through null
                // forces the bound list control to rebind even when the new list has equal
                // contents.
                SubConnectionList = null;
                // Key "0" fills the sub list with available serial port names; key "1" fills it
                // with a single entry holding the current IPAddress.
                SubConnectionList = GetSubConnectionList(value.Key);
                RaisePropertyChanged("IsWired");
                RaisePropertyChanged("IsIP");
            }
        }

        /// <summary>
        /// Gets the connection item list.
        /// </summary>
        public ObservableCollection<ConnectionItemModel> ConnectionList
        {
            // Every read rebuilds the two-entry list and then reselects from the live connection.
            // Reading this property therefore also runs the SelectedConnectionItem setter and
            // rebuilds the sub list.
            get
            {
                if (_ConnectionList == null)
                {
                    _ConnectionList = new ObservableCollection<ConnectionItemModel>();
                }
                // Replaces whatever list was held before, so any selection tied to the old
                // instance is dropped.
                _ConnectionList = GetConnectionList();
                SetCurrentConnection();
                return _ConnectionList;
            }
            set
            {
                _ConnectionList = value;
                RaisePropertyChanged("ConnectionList");
            }
        }

        private void SetCurrentConnection()
        {
            // Reads the comms object's active connection and maps its type onto the index of the
            // fixed list from GetConnectionList: 0 serial, 1 TCP.
            var currentConn = CurrentController.ContentController.VectorComms.Connection;
            switch (currentConn.Type)
            {
                // With no connection, nothing is selected and the previous selection is left as it
                // was.
                case ConnectionType.NotConnected:
                    break;
                case ConnectionType.Serial:
                    // Index 0 is the "0" wired entry; selecting it rebuilds the sub list from
                    // serial ports.
                    SelectedConnectionItem = _ConnectionList[0];
                    break;
                case ConnectionType.TCP:
                    // Before the type, whose sub list is built from the address.
                    _IPAddress = currentConn.GetAddress();
                    SelectedConnectionItem = _ConnectionList[1];
                    break;
            }
            // The present link's address is shown as chosen.
            if (currentConn.Type == ConnectionType.Serial || currentConn.Type == ConnectionType.TCP)
            {
                // FirstOrDefault leaves the sub selection null when the live address is not among
                // the entries. An example is a port that vanished between the scan and this
                // lookup.
                SelectedSubConnectionItem = SubConnectionList.FirstOrDefault(c => c.Value == currentConn.GetAddress());
            }
        }

        /// <summary>
        /// Gets and sets the selected connection item.
        /// </summary>
        public ConnectionItemModel SelectedSubConnectionItem
        {
            get
            {
                return _SelectedSubConnectionItem;
            }
            set
            {
                _SelectedSubConnectionItem = value;
                RaisePropertyChanged("SelectedSubConnectionItem");

            }
        }




        /// <summary>
        /// Gets and sets the IP Address.
        /// </summary>
        public string IPAddress
        {
            get
            {
                return _IPAddress;
            }
            set
            {
                _IPAddress = value;
                RaisePropertyChanged("IPAddress");
            }
        }


        /// <summary>
        /// Gets the sub connection item list.
        /// </summary>
        public ObservableCollection<ConnectionItemModel> SubConnectionList
        {
            get
            {
                if (_SubConnectionList == null)
                {
                    _SubConnectionList = new ObservableCollection<ConnectionItemModel>();
                }
                // Reselection only runs when an item is already chosen. With nothing chosen, the
                // getter just returns the list.
                if (SelectedSubConnectionItem != null)
                {
                    if (CurrentController.ContentController.VectorComms.Connection.Type == ConnectionType.Serial)
                    {
                        //Find USB Port
                        var currentPort = CurrentController.ContentController.VectorComms.Connection.GetAddress();

                        // The current item is replaced by the entry whose value equals the live
                        // connection's address. If none matches it becomes null, and its setter
                        // raises a change notice from inside this getter.
                        SelectedSubConnectionItem = _SubConnectionList.FirstOrDefault(c => c.Value == currentPort);
                    }
                    else if (CurrentController.ContentController.VectorComms.Connection.Type == ConnectionType.TCP)
                    {
                        var currentPort = CurrentController.ContentController.VectorComms.Connection.GetAddress();
                        SelectedSubConnectionItem = _SubConnectionList.FirstOrDefault(c => c.Value == currentPort);
                    }
                }



                return _SubConnectionList;
            }
            set
            {
                _SubConnectionList = value;
                RaisePropertyChanged("SubConnectionList");
            }
        }

        /// <summary>
        /// Gets and sets the selected Connection.
        /// </summary>
        public ConnectionTypeModel SelectedConnection
        {
            get
            {
                return _selectedConnection;
            }
            set
            {
                _selectedConnection = value;
                RaisePropertyChanged("SelectedConnection");
            }
        }

        /// <summary>
        /// Gets the memory item source list.
        /// </summary>
        public ObservableCollection<MemoryItemModel> SourceList
        {
            // Built on first read and kept afterwards. It offers six locations and leaves out
            // ToLocalSaveFile, which only the destination list has.
            get
            {
                if (_SourceList == null)
                {
                    _SourceList = new ObservableCollection<MemoryItemModel>
                    {
                        new MemoryItemModel {
                            Key = CopyLocations.ToController,
                            Value = Core.Properties.Resources._340
                        },
                        new MemoryItemModel {
                            Key = CopyLocations.ToControllerShadow,
                            Value = Core.Properties.Resources._341
                        },
                        new MemoryItemModel {
                            Key = CopyLocations.ToDisplay,
                            Value = Core.Properties.Resources._342
                        },
                        new MemoryItemModel {
                            Key = CopyLocations.ToHardware,
                            Value = Core.Properties.Resources._343
                        },
                        new MemoryItemModel {
                            Key = CopyLocations.ToSoftware,
                            Value = Core.Properties.Resources._344
                        }, new MemoryItemModel {
                            Key = CopyLocations.ToCloudSaveFile,
                            Value = Core.Properties.Resources._345
                        },

                    };
                }
                return _SourceList;
            }
            set
            {
                _SourceList = value;
                RaisePropertyChanged("SourceList");
            }
        }
        private ObservableCollection<MemoryItemModel> _SourceList;

        /// <summary>
        /// Gets and sets the selected memory item.
        /// </summary>
        public MemoryItemModel SelectedSource
        {
            get

            {
                // A null selection falls back to the first source, the ToController entry.
                if (_SelectedSource == null)
                {
                    _SelectedSource = SourceList.FirstOrDefault();
                }
                return _SelectedSource;
            }
            set
            {
                _SelectedSource = value;
                RaisePropertyChanged("SelectedSource");
            }
        }


        /// <summary>
        /// Gets the memory item destination list.
        /// </summary>
        public ObservableCollection<MemoryItemModel> DestinationList
        {
            get
            {
                if (_DestinationList == null)
                {
                    _DestinationList = new ObservableCollection<MemoryItemModel>
                    {
                        new MemoryItemModel {
                            Key = CopyLocations.ToController,
                            Value = Core.Properties.Resources._340
                        },
                        new MemoryItemModel {
                            Key = CopyLocations.ToControllerShadow,
                            Value = Core.Properties.Resources._341
                        },
                        new MemoryItemModel {
                            Key = CopyLocations.ToLocalSaveFile,
                            Value = Core.Properties.Resources._346
                        },
                        new MemoryItemModel {
                            Key = CopyLocations.ToDisplay,
                            Value = Core.Properties.Resources._342
                        },
                        new MemoryItemModel {
                            Key = CopyLocations.ToHardware,
                            Value = Core.Properties.Resources._343
                        },
                        new MemoryItemModel {
                            Key = CopyLocations.ToSoftware,
                            Value = Core.Properties.Resources._344
                        }, new MemoryItemModel {
                            Key = CopyLocations.ToCloudSaveFile,
                            Value = Core.Properties.Resources._345
                        },
                    };
                }

                return _DestinationList;
            }
            set
            {
                _DestinationList = value;
                RaisePropertyChanged("DestinationList");
            }
        }
        private ObservableCollection<MemoryItemModel> _DestinationList;

        /// <summary>
        /// Gets and sets the selected memory item.
        /// </summary>
        public MemoryItemModel SelectedDestination
        {
            get
            {
                if (_SelectedDestination == null)
                {
                    // The default destination is the ToLocalSaveFile entry, which exists only in
                    // DestinationList. First() is used because that entry is always in the list
                    // built just above.
                    _SelectedDestination = DestinationList.Where(x => x.Key == CopyLocations.ToLocalSaveFile).First();
                }


                return _SelectedDestination;
            }
            set
            {
                _SelectedDestination = value;
                RaisePropertyChanged("SelectedDestination");
            }
        }

        #region Commands

        /// <summary>
        /// Gets the command to perform the create connect action.
        /// </summary>
        public RelayCommand CreateConnectionCommand
        {
            // Like the file commands, each read creates a new RelayCommand with no CanExecute
            // check.
            get { return new RelayCommand(CreateConnection); }
        }

        /// <summary>
        /// Gets the command to perform the disconnect action.
        /// </summary>
        public RelayCommand DisconnectCommand
        {
            get { return new RelayCommand(Disconnect); }
        }

        /// <summary>
        /// Gets the command to perform the sync action.
        /// </summary>
        public RelayCommand SyncCommand
        {
            get { return new RelayCommand(Sync); }
        }

        /// <summary>
        /// Gets the command to perform the lock/unlock action.
        /// </summary>
        public RelayCommand LockCommand
        {
            get { return new RelayCommand(LockUnlock); }
        }

        /// <summary>
        /// Gets the command to perform the read action.
        /// </summary>
        public RelayCommand ReadCommand
        {
            get { return new RelayCommand(Read); }
        }

        /// <summary>
        /// Gets the command to perform the write action.
        /// </summary>
        public RelayCommand WriteCommand
        {
            get { return new RelayCommand(Write); }
        }

        #endregion





        /// <summary>
        /// Gets the Usb sub connection list.
        /// </summary>
        /// <param name="key"></param>
        /// <returns>List of Com ports</returns>
        private ObservableCollection<ConnectionItemModel> GetSubConnectionList(string key)
        {
            // Returns a fresh collection on each call. Any key other than "0" or "1" gives an
            // empty list.
            var results = new ObservableCollection<ConnectionItemModel>();
            // Key "0" asks SerialConnection for the port names available right now, one entry per
            // port, each tagged with the same key.
            if (key == "0")
            {
                var portNames = SerialConnection.GetAvailableConnections();
                foreach (var name in portNames)
                {
                    results.Add(new ConnectionItemModel { Key = key, Value = name });
                }
            }
            else if (key == "1")
            {
                // Key "1" captures IPAddress as it is at call time. Later edits to IPAddress do
                // not update this entry until the list is rebuilt.
                results.Add(new ConnectionItemModel { Key = key, Value = IPAddress });
            }

            return results;
        }

        /// <summary>
        /// Gets the connection list.
        /// </summary>
        /// <returns>List of connection types</returns>
        private ObservableCollection<ConnectionItemModel> GetConnectionList()
        {
            // The order matters: SetCurrentConnection selects by index, 0 for serial and 1 for
            // TCP.
            return new ObservableCollection<ConnectionItemModel>
            {
                new ConnectionItemModel {
                    Key = "0",
                    Value = Core.Properties.Resources._5003
                },
                new ConnectionItemModel {
                    Key = "1",
                    Value = Core.Properties.Resources._5006
                }
            };
        }

        /// <summary>
        /// Returns the connection state read at the start. A port found by the scan below updates
        /// the selection, not this return value.
        /// </summary>
        public async Task<bool> RefreshConnection(bool isViewLoad = false)
        {
            // Queries the controller once; the same snapshot decides both the scan and the live
            // data start.
            var isConnected = CurrentController.ContentController.VectorComms.GetControllerConnected();

            if (SelectedConnectionItem.Key == "0")
            {
                // On view load the sub list is kept as built; otherwise the serial ports are
                // re-enumerated first.
                if (!isViewLoad)
                {
                    SubConnectionList = GetSubConnectionList("0");
                }


                // The scan only runs for the wired type while disconnected, so an existing
                // connection is never probed again.
                if (!isConnected)
                {
                    // The scan runs on a pool thread and is awaited, so the window stays
                    // responsive until the USB port is selected.
                    var scanTask = new Task<Connection>(() => ScanForConnection());
                    scanTask.Start();
                    // Yield returns control to the caller before the scan result is awaited.
                    await Task.Yield();
                    var workingConnection = await scanTask;
                    // If no port answers, the null-conditional gives null and the lookup compares
                    // each entry's value with null.
                    SelectedSubConnectionItem =
                        _SubConnectionList.FirstOrDefault(c => c.Value == workingConnection?.GetAddress());
                }
            }

            // Live data only starts when the controller answered at the beginning of this method.
            if (isConnected)
            {
                CurrentController.ContentController.VectorComms.LiveDataManager.startData(true);
            }
            // The versioning display, lockable flag and both connection flags are refreshed
            // whatever branch ran above.
            MainViewModel.updateVersioningDisplay();
            IsLockable = ConnectionModel.IsLockable;
            RaisePropertyChanged("IsConnected");
            RaisePropertyChanged("IsDisconnected");
            return isConnected;
        }
        public Connection ScanForConnection()
        {
            // Reads SubConnectionList on whatever thread runs the scan. From RefreshConnection
            // that is a pool thread, and the getter may reselect SelectedSubConnectionItem.
            var portNames = SubConnectionList.Select(n => n.Value).ToList();
            var connections = new List<Connection>();
            foreach (var port in portNames)
            {
                connections.Add(new SerialConnection(port));
            }




            Connection[] convertedConnections = connections.ToArray();

            // Builds one SerialConnection per listed port and lets VectorComms pick the one that
            // works. What it returns goes to RefreshConnection, which matches it against the sub
            // list by address.
            return CurrentController.ContentController.VectorComms.ScanForConnection(convertedConnections);

        }

        /// <summary>
        /// Performs the read action.
        /// </summary>
        private void Read()
        {
            // Reads the controller's data through VectorComms.CreateFromController, passing false.
            CurrentController.ContentController.VectorComms.CreateFromController(false);
        }

        /// <summary>
        /// Performs the write action.
        /// </summary>
        private void Write()
        {
            // Sends CurrentController.HardwareModel to the controller; no confirmation is asked
            // here, unlike OpenWriteController.
            CurrentController.ContentController.VectorComms.WriteToController(CurrentController.HardwareModel);
        }

        /// <summary>
        /// Performs the date and time sync action.
        /// </summary>
        private void Sync()
        {
            // UpdateControllerDatetime returns a bool: true shows the success popup, false the
            // generic error popup also used by CopyMemory.
            var synced = CurrentController.ContentController.VectorComms.UpdateControllerDatetime();
            if (synced)
            {
                new ResultPopupView(new ResultPopupViewModel(new ResultPopup(Core.Properties.Resources._6014, Core.Properties.Resources._6014,
                    ResultPopup.PopupBackgroundColors.Success)));
            }
            else
            {
                new ResultPopupView(new ResultPopupViewModel(new ResultPopup(Core.Properties.Resources._6015, Core.Properties.Resources._6028,
                    ResultPopup.PopupBackgroundColors.Error)));
            }
        }

        private void LockUnlock()
        {
            // The target state is the inverse of the state read now: a locked controller is asked
            // to unlock and an unlocked one to lock.
            var lockState = !CurrentController.ContentController.VectorComms.GetLockedState();

            // The write returns a bool. On failure the button is left alone and an error popup
            // with _5046 is shown.
            var didWriteSucceed = CurrentController.ContentController.VectorComms.WriteControllerLockState(lockState);

            if (!didWriteSucceed)
            {
                new ResultPopupView(new ResultPopupViewModel(new ResultPopup(Core.Properties.Resources._6015, Core.Properties.Resources._5046,
                    ResultPopup.PopupBackgroundColors.Error)));
            }
            else
            {
                // Raising these makes the bindings re-read both getters, which query the
                // controller's lock state again.
                RaisePropertyChanged("lockedButtonColour");
                RaisePropertyChanged("lockedButtonText");
            }
        }

        /// <summary>
        /// Displays the error message.
        /// </summary>
        /// <param name="message">The error message to show.</param>
        private void ShowError(string message)
        {
            // The message is set before visibility, so the view never shows the panel with stale
            // text.
            ErrorMessageString = message;
            IsErrorMessageVisible = true;
        }

        /// <summary>
        /// Hides the error message.
        /// </summary>
        private void HideError()
        {
            // Clearing both fields resets the error panel; CreateConnection does this before
            // checking the new connection.
            ErrorMessageString = "";
            IsErrorMessageVisible = false;
        }

        /// <summary>
        /// Performs the create connection action.
        /// </summary>
        public void CreateConnection()
        {
            // An already live link needs confirmation before being replaced, with the same
            // resource message Disconnect uses.
            if (CurrentController.ContentController.VectorComms.IsConnectedToVector())
            {
                new ConfirmPopupView(new ConfirmPopupViewModel(new ResultPopup(Core.Properties.Resources._6017, Core.Properties.Resources._290,
                   ResultPopup.PopupBackgroundColors.Warning), true));
                // The busy flag is cleared before the confirmation result is checked, so it is
                // already false when a declined choice returns.
                MainViewModel._isBusy = false;
                if (!ConfirmPopupViewModel.IsConfirmed)
                {
                    return;
                }
            }


            // With nothing chosen in the sub list: wired or no type gives an error popup and
            // returns, while IP falls back to the first sub list entry.
            if (SelectedSubConnectionItem == null)
            {
                if (SelectedConnectionItem == null || SelectedConnectionItem.Key == "0")
                {
                    new ResultPopupView(new ResultPopupViewModel(new ResultPopup(Core.Properties.Resources._6015, Core.Properties.Resources._91,
                        ResultPopup.PopupBackgroundColors.Error)));

                    return;
                }


                // For the IP type the sub list holds a single entry with the captured address, so
                // this picks it; an empty list would leave the item null.
                SelectedSubConnectionItem = SubConnectionList.FirstOrDefault();


            }

            // The type comes from the sub item's key: "1" means TCP, anything else, including "0",
            // means serial.
            var connectionType = SelectedSubConnectionItem.Key == "1" ? ConnectionType.TCP : ConnectionType.Serial;
            var address = "";
            if (connectionType == ConnectionType.TCP)
            {
                // TCP uses the live IPAddress property rather than the sub item's value, so an
                // address typed after the list was built is still the one used.
                address = IPAddress;
            }
            else
            {
                address = SelectedSubConnectionItem.Value;
            }

            // ConnectionModel opens the link; success or failure is judged afterwards through
            // IsConnected and ConnectionModel.GetErrorCode.
            ConnectionModel.CreateNewConnection(connectionType, address);
            if (SelectedConnectionItem != null)
            {
                ConnectionName1 = SelectedConnectionItem.Value;
            }
            if (SelectedSubConnectionItem != null)
            {
                ConnectionName2 = SelectedSubConnectionItem.Value;
            }
            // The template-load flag is set after every attempt, whether or not it connected.
            _IsTemplateLoad = true;

            HideError();

            // On failure the error code picks a resource key, which ResourceManager then resolves
            // to the popup body.
            if (!IsConnected)
            {
                var resultNumber = ConnectionModel.GetErrorCode();

                string getTranslateDataKey;

                // Code -1 maps to a per-transport key: _90 for serial, _92 for TCP.
                if (resultNumber == -1)
                {
                    if (connectionType == ConnectionType.Serial)
                    {
                        getTranslateDataKey = "_90";
                    }
                    else if (connectionType == ConnectionType.TCP)
                    {
                        getTranslateDataKey = "_92";
                    }
                    else
                    {
                        getTranslateDataKey = "_90";
                    }
                }
                else if (resultNumber == 95 || resultNumber == 96)
                {
                    // Codes 95 and 96 share a message per transport: _710 for serial, _711 for
                    // TCP.
                    if (connectionType == ConnectionType.Serial)
                    {
                        getTranslateDataKey = "_710";
                    }
                    else if (connectionType == ConnectionType.TCP)
                    {
                        getTranslateDataKey = "_711";
                    }
                    else
                    {
                        getTranslateDataKey = "_710";
                    }
                }
                else
                {
                    // Any other code becomes its own key by prefix, for example 42 becomes "_42".
                    getTranslateDataKey = "_" + resultNumber;
                }

                new ResultPopupView(new ResultPopupViewModel(new ResultPopup(Core.Properties.Resources._6015,
                    Core.Properties.Resources.ResourceManager.GetString(getTranslateDataKey),
                    ResultPopup.PopupBackgroundColors.Error)));
            }

            // Raised in every outcome, since IsConnected reads ConnectionModel live and the lock
            // state may belong to a different controller now.
            RaisePropertyChanged("IsConnected");
            RaisePropertyChanged("IsDisconnected");

            RaisePropertyChanged("lockedButtonColour");
            RaisePropertyChanged("lockedButtonText");
        }

        /// <summary>
        /// Performs the disconnect action.
        /// </summary>
        private void Disconnect()
        {
            // Disconnect always asks first, even when no link is live.
            new ConfirmPopupView(new ConfirmPopupViewModel(new ResultPopup(Core.Properties.Resources._6017, Core.Properties.Resources._290,
                ResultPopup.PopupBackgroundColors.Warning), true));

            if (ConfirmPopupViewModel.IsConfirmed)
            {
                // Both graph view models are flagged to reset, so their plots do not carry data
                // over from the dropped controller.
                GraphViewModel.resetRequested = true;
                GraphSecondViewModel.resetRequested = true;

                // Replacing the link with NoConnection is what marks the controller as
                // disconnected.
                CurrentController.ContentController.VectorComms.ChangeConnection(new NoConnection());
                // Calls the event handler directly to refresh the product, revision, lockable and
                // label properties from the new status.
                ConnectionChanged(null, EventArgs.Empty);
                MainViewModel.updateVersioningDisplay();

                RaisePropertyChanged("IsConnected");
                RaisePropertyChanged("IsDisconnected");
            }
        }

        #region Variables

        /// <summary>
        /// Collection of Connections
        /// <value>All connection types and USBPorts</value>
        /// </summary>
        private ObservableCollection<ConnectionItemModel> _ConnectionList;

        /// <summary>
        /// Built by GetSubConnectionList when SelectedConnectionItem is set. It holds serial port
        /// names for the wired type, or one IP entry.
        /// </summary>
        private ObservableCollection<ConnectionItemModel> _SubConnectionList;

        /// <summary>
        /// Set through SelectedConnectionItem, whose setter rebuilds the sub list.
        /// </summary>
        private ConnectionItemModel _SelectedConnectionItem;

        /// <summary>
        /// Port or IP entry used by CreateConnection. It is reselected from the live address by
        /// SetCurrentConnection, the SubConnectionList getter and RefreshConnection.
        /// </summary>
        private ConnectionItemModel _SelectedSubConnectionItem;

        private string _errorMessageString;

        private bool _isErrorMessageVisible;

        private PopupType _currentPopupType;

        private ConnectionTypeModel _selectedConnection;

        /// <summary>
        /// Null until the SelectedSource getter or a binding sets it.
        /// </summary>
        private MemoryItemModel _SelectedSource;

        private MemoryItemModel _SelectedDestination;

        /// <summary>
        /// Public static backing field; writing it directly skips the StaticPropertyChanged notice
        /// that IsProgramLoad raises.
        /// </summary>
        public static bool _IsProgramLoad = false;

        /// <summary>
        /// Set to true by CreateConnection after each connection attempt.
        /// </summary>
        public static bool _IsTemplateLoad = false;

        /// <summary>
        /// Default address for the IP entry until the constructor or SetCurrentConnection copies
        /// one from a live TCP link.
        /// </summary>
        private string _IPAddress = "192.168.4.1";

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the FileOperationViewModel class.
        /// </summary>
        public FileOperationViewModel()
        {
            // The subscription is never removed, so the static ConnectionModel
            // event holds a reference to every instance created and each one keeps updating on
            // connection changes.
            ConnectionModel.ConnectionChanged += new EventHandler(ConnectionChanged);

            // Only a connected TCP link overwrites the default address, so serial or disconnected
            // startups keep the field's initial value.
            if (CurrentController.ContentController.VectorComms.GetControllerConnected() && CurrentController.ContentController.VectorComms.Connection.Type == ConnectionType.TCP)
            {
                IPAddress = CurrentController.ContentController.VectorComms.Connection.GetAddress();
            }
        }
        #endregion
    }
}
