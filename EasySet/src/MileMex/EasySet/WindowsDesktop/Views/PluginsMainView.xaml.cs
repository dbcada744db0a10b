/*
 * Code-behind that relays view events to the PluginsViewModel held in DataContext. Loading starts
 * its timer and unloading stops it, and focus gained or lost on the button sets or clears its
 * IsNextSelected flag.
 */
using MileMex.EasySet.WindowsDesktop.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace MileMex.EasySet.WindowsDesktop.Views
{
    /// <summary>
    /// Interaction logic for PluginsMainView.xaml
    /// </summary>
    public partial class PluginsMainView : UserControl
    {
        public PluginsMainView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// DataContext must already be a PluginsViewModel; otherwise the as-cast yields null and
        /// the call throws a NullReferenceException.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            (DataContext as PluginsViewModel).StartTimer();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            (DataContext as PluginsViewModel).StopTimer();
        }

        /// <summary>
        /// Every scroll change snaps the viewer back to its end, keeping the bottom of the content
        /// in view.
        /// </summary>
        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            (sender as ScrollViewer).ScrollToEnd();
        }

        private void RadButton_GotFocus(object sender, RoutedEventArgs e)
        {
            (DataContext as PluginsViewModel).IsNextSelected = true;
        }
        private void RadButton_LostFocus(object sender, RoutedEventArgs e)
        {
            (DataContext as PluginsViewModel).IsNextSelected = false;
        }
    }
}
