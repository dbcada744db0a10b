using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using MileMex.EasySet.Core.Hardware;
using MileMex.EasySet.WindowsDesktop.Models;
using MileMex.EasySet.WindowsDesktop.Services;
using MileMex.EasySet.WindowsDesktop.Views;

namespace MileMex.EasySet.WindowsDesktop.ViewModel
{
    /// <summary>
    /// View model of the main window: its title, the version texts of the program and the
    /// controller, and the popups the other view models ask for by message. Create one instance,
    /// as each instance answers every message.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        #region Static

        private static string _mainTitle = "EasySet";

        /// <summary>
        /// Set around a controller job that runs on the UI thread.
        /// </summary>
        public static bool _isBusy;

        /// <summary>
        /// Product and firmware of the open program, e.g. "TCX2 40863 1.7 R0".
        /// </summary>
        public static string _Current;

        /// <summary>
        /// Product and firmware of the connected controller, as ConnectionModel.CurrentStatus
        /// reports them.
        /// </summary>
        public static string _VectorComms;

        /// <summary>
        /// Raised when a static property changes, so the window can bind to it.
        /// </summary>
        public static event EventHandler<PropertyChangedEventArgs> StaticPropertyChanged;

        /// <summary>
        /// The window title: "EasySet", or "EasySet  -  " and the open file.
        /// </summary>
        public static string MainTitle
        {
            get { return _mainTitle; }
            set
            {
                _mainTitle = value;
                NotifyStaticPropertyChanged("MainTitle");
            }
        }

        /// <summary>
        /// Refreshes the version texts after the program or the connection changed.
        /// </summary>
        public static void updateVersioningDisplay()
        {
            _Current = Describe(CurrentController.ContentController.Current);

            ConnectionStatusModel controller = ConnectionModel.CurrentStatus;
            _VectorComms = Describe(controller.ProductName, controller.ControllerFirmware);
        }

        private static string Describe(HardwareModel program)
        {
            return program == null ? "" : Describe(program.GetProductName(), program.GetProductVersioning());
        }

        /// <summary>
        /// The name alone while the firmware is unknown.
        /// </summary>
        private static string Describe(string productName, string firmware)
        {
            return string.IsNullOrEmpty(firmware) ? productName : productName + " " + firmware;
        }

        private static void NotifyStaticPropertyChanged(string propertyName)
        {
            StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Fields

        /// <summary>
        /// The popup that is open; one at a time.
        /// </summary>
        private PopupView _popup;

        #endregion

        #region Constructor

        /// <summary>
        /// Registers the receivers of the popup messages.
        /// </summary>
        public MainViewModel()
        {
            Messenger.Default.Register<NotificationMessage>(this, NotificationReceived);
            Messenger.Default.Register<ObservableCollection<TypeModel>>(this, AddToGraphReceived);
        }

        #endregion

        #region Message Receivers

        /// <summary>
        /// Messages may come from pool threads (template loads, controller jobs), so each is
        /// handled on the UI thread.
        /// </summary>
        private void NotificationReceived(NotificationMessage msg)
        {
            switch (msg.Notification)
            {
                case "OpenLoadPopup":
                    OnUiThread(() => StorageProvider.LoadFile(CurrentController.ContentController));
                    break;
                case "OpenReadPopup":
                    OnUiThread(() => ShowPopup(new PopupViewModel { PopupType = PopupType.ControllerOperationReadPopup }));
                    break;
                case "OpenWritePopup":
                    OnUiThread(() => ShowPopup(new PopupViewModel { PopupType = PopupType.ControllerOperationWritePopup }));
                    break;
                case "ControllerTemplateLoadPopup":
                    OnUiThread(() => ShowPopup(new PopupViewModel { PopupType = PopupType.ControllerTemplateLoadPopup }));
                    break;
                case "ControllerTemplateSavePopup":
                    OnUiThread(() => ShowPopup(new PopupViewModel { PopupType = PopupType.ControllerTemplateSavePopup }));
                    break;
                case "ControllerTemplateLoadSinglePopup":
                    OnUiThread(() => ShowPopup(new PopupViewModel { PopupType = PopupType.ControllerTemplateLoadSinglePopup }));
                    break;
                case "ControllerTemplateSaveSinglePopup":
                    OnUiThread(() => ShowPopup(new PopupViewModel { PopupType = PopupType.ControllerTemplateSaveSinglePopup }));
                    break;
                // The version popups have no PopupType: they show the template of their own name.
                case "OpenVersionChangePopup":
                case "MatchControllerVersionPopup":
                    OnUiThread(() => ShowPopup(new PopupViewModel(), msg.Notification));
                    break;
                case "OpenNexCloudPopup":
                    OnUiThread(() => ShowPopup(new PopupViewModel { PopupType = PopupType.NexCloudPopup }));
                    break;
                case "ClosePopup":
                case "ClosePopupView":
                    OnUiThread(ClosePopup);
                    break;
            }
        }

        /// <summary>
        /// A graph sends the points it can show; the popup lets the user pick one.
        /// </summary>
        private void AddToGraphReceived(ObservableCollection<TypeModel> typeCollection)
        {
            OnUiThread(() => ShowPopup(new PopupViewModel { PopupType = PopupType.AddToGraphPopup, Type = typeCollection }));
        }

        #endregion

        #region Popup

        /// <summary>
        /// Shows the popup modally; returns when it is closed. A popup already open is closed first.
        /// A template key shows that template of MainWindow instead of the one of the PopupType.
        /// </summary>
        private void ShowPopup(PopupViewModel popupViewModel, string templateKey = null)
        {
            ClosePopup();

            var popup = new PopupView { DataContext = popupViewModel };
            if (templateKey != null)
            {
                popup.ConfirmParent.ContentTemplateSelector = null;
                popup.ConfirmParent.ContentTemplate = (DataTemplate)Application.Current.MainWindow.FindResource(templateKey);
            }
            _popup = popup;
            popup.ShowDialog();
            if (_popup == popup)
            {
                _popup = null;
            }
        }

        private void ClosePopup()
        {
            PopupView popup = _popup;
            _popup = null;
            popup?.Close();
        }

        private static void OnUiThread(Action action)
        {
            Application.Current.Dispatcher.Invoke(action);
        }

        #endregion
    }
}
