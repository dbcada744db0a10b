using System;
using System.Windows;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Messaging;
using MileMex.EasySet.Core.Communications;
using MileMex.EasySet.Core.Hardware;
using MileMex.EasySet.WindowsDesktop.Connections;
using MileMex.EasySet.WindowsDesktop.Services;
using MileMex.EasySet.WindowsDesktop.ViewModel;
using MileMex.EasySet.WindowsDesktop.Views;

namespace MileMex.EasySet.WindowsDesktop.Models
{
    /// <summary>
    /// The link to the controller as the connection page and the read/write popups use it: it
    /// creates the link the user chose, hands it to the shared VectorComms and reports what answers
    /// on it. The state is read from VectorComms on every get without traffic, so it also follows
    /// changes made there directly (Disconnect, RefreshConnection).
    /// </summary>
    public static class ConnectionModel
    {
        #region Fields

        /// <summary>
        /// The error code kept from the last connection attempt; -1 when none was recorded.
        /// </summary>
        private static int _errorCode = -1;

        #endregion

        #region Events

        /// <summary>
        /// Raised after a connection attempt and after a read or write, when the link may have
        /// changed.
        /// </summary>
        public static event EventHandler ConnectionChanged;

        #endregion

        #region Public Properties

        /// <summary>
        /// True while the link is open and a controller answered on it.
        /// </summary>
        public static bool IsConnected
        {
            get { return Comms.IsConnectedToVector(); }
        }

        /// <summary>
        /// The lock of the controller's parameters can be read and set only while a controller
        /// answers.
        /// </summary>
        public static bool IsLockable
        {
            get { return Comms.IsConnectedToVector(); }
        }

        /// <summary>
        /// Product name, product type and firmware of the controller that answered last. While none
        /// answers, the name is the core's " - " for an unknown product and the other two are
        /// empty; for a product type without a profile, only the firmware is known.
        /// </summary>
        public static ConnectionStatusModel CurrentStatus
        {
            get
            {
                VectorComms comms = Comms;
                HardwareBuilder controller = comms.IsConnectedToVector() ? comms.ControllerBuilder() : null;
                if (controller == null)
                {
                    controller = new HardwareBuilder()
                        .FirmwareMajor(comms.GetFirmwareMajor())
                        .FirmwareMinor(comms.GetFirmwareMinor())
                        .FirmwareRevision(comms.GetFirmwareRevision());
                }

                return new ConnectionStatusModel
                {
                    ProductName = controller.GetProductName(),
                    ProductType = controller.GetProductType() == -1 ? "" : controller.GetProductType().ToString(),
                    ControllerFirmware = controller.GetProductVersioning()
                };
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Closes the present link and opens one of the given type: Serial on the COM port named by
        /// address, TCP to address ("host" or "host:port"). An address the IP link refuses, or a
        /// type without a link, leaves the program without connection (error 97). The error code
        /// of a failed attempt is kept for GetErrorCode. When a controller answers, its live data
        /// starts.
        /// </summary>
        public static void CreateNewConnection(ConnectionType type, string address)
        {
            Connection connection = null;
            switch (type)
            {
                case ConnectionType.Serial:
                    connection = new SerialConnection(address);
                    break;
                case ConnectionType.TCP:
                    connection = new WiFiConnection();
                    if (!connection.SetAddress(address))
                    {
                        connection = null;
                    }
                    break;
            }

            VectorComms comms = Comms;
            comms.ChangeConnection(connection ?? new NoConnection());

            if (comms.IsConnectedToVector())
            {
                _errorCode = -1;
                comms.LiveDataManager.startData(true);
            }
            else
            {
                // A link that failed records its code; one that opened but got no identity from
                // the controller records none (0 on a new link, -1 once read), which is -1 here.
                int code = comms.Connection.GetLastErrorMessage();
                _errorCode = code > 0 ? code : -1;
            }

            MainViewModel.updateVersioningDisplay();
            ConnectionChanged?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// The error code of the last connection attempt: 95 when the link could not be opened, 96
        /// when the controller did not reply in time, 97 when nothing was connected, another
        /// positive number for the controller's own error, and -1 when no controller answered
        /// without a code.
        /// </summary>
        public static int GetErrorCode()
        {
            return _errorCode;
        }

        /// <summary>
        /// Runs on a pool thread after the read popup. Reads the controller's configuration and
        /// opens it as the program, as a template load does: the read model becomes both the
        /// current and the saved state, the lists are rebuilt, the popup closes and the program
        /// page opens. When nothing can be read, an error is shown and the popup stays open.
        /// </summary>
        public static void ProceedRead()
        {
            HardwareModel model;
            try
            {
                model = Comms.CreateFromController(false);
            }
            catch (Exception)
            {
                // Nothing else would report it: the popup runs this as an unobserved task.
                model = null;
            }

            OnUiThread(() =>
            {
                if (model != null && CurrentController.ContentController.LoadXML(model.GetXDocument()))
                {
                    CurrentController.CreateCurrentController(CurrentController.ContentController.Current);
                    FileOperationViewModel.IsProgramLoad = true;
                    Messenger.Default.Send(new NotificationMessage("ClosePopup"));
                    HomeViewModel.ShowTreeMenuByIndex(15);
                }
                else
                {
                    ShowFailure();
                }
                ConnectionChanged?.Invoke(null, EventArgs.Empty);
            });
        }

        /// <summary>
        /// Runs on a pool thread after the write popup. Writes the open configuration to the
        /// controller; on success the popup closes and the success is shown, otherwise an error is
        /// shown and the popup stays open.
        /// </summary>
        public static void ProceedWrite()
        {
            bool written;
            try
            {
                written = CurrentController.WriteToController();
            }
            catch (Exception)
            {
                written = false;
            }

            OnUiThread(() =>
            {
                if (written)
                {
                    Messenger.Default.Send(new NotificationMessage("ClosePopup"));
                    new ResultPopupView(new ResultPopupViewModel(new ResultPopup(Core.Properties.Resources._6014, Core.Properties.Resources._6014,
                        ResultPopup.PopupBackgroundColors.Success)));
                }
                else
                {
                    ShowFailure();
                }
                ConnectionChanged?.Invoke(null, EventArgs.Empty);
            });
        }

        #endregion

        #region Private Methods

        private static VectorComms Comms
        {
            get { return CurrentController.ContentController.VectorComms; }
        }

        /// <summary>
        /// Shows the general failure and ends the busy state of the open popup.
        /// </summary>
        private static void ShowFailure()
        {
            new ResultPopupView(new ResultPopupViewModel(new ResultPopup(Core.Properties.Resources._6015, Core.Properties.Resources._6028,
                ResultPopup.PopupBackgroundColors.Error)));
            Messenger.Default.Send(new NotificationMessage("IsNotBusy"));
        }

        /// <summary>
        /// The program, its lists and the popups belong to the UI thread, while the controller
        /// jobs run on a pool thread.
        /// </summary>
        private static void OnUiThread(Action action)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, action);
        }

        #endregion
    }
}
