/*
 * Hands this view's PluginsContent presenter to other code over the default MVVM Light messenger,
 * replying to a request message sent after construction.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows;
using Telerik.Windows.Controls;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;

namespace MileMex.EasySet.WindowsDesktop.Views
{
    public partial class PluginsView
    {
        public PluginsView()
        {
            InitializeComponent();
            Messenger.Default.Register<NotificationMessage>(this, GetPluginsContent);
        }

        private void GetPluginsContent(NotificationMessage msg)
        {
            // Only an exact, case-sensitive match on the text triggers the reply; other
            // notifications are ignored.
            if (msg.Notification == "GetPluginsContent")
            {
                Messenger.Default.Send<ContentPresenter>(PluginsContent);
            }
        }
    }
}
