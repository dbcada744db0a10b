/*
 * Builds the view from its markup; on load, the element named ConfirmParent is looked up by name.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows;
using Telerik.Windows.Controls;
using MileMex.EasySet.WindowsDesktop.Controls;

namespace MileMex.EasySet.WindowsDesktop.Views
{
    public partial class PopupView
    {
        public PopupView()
        {
            InitializeComponent();
        }
        void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Yields null if no such name exists or the element is not a ContentControlEx.
            ContentControlEx ConfirmParentInstance = FindName("ConfirmParent") as ContentControlEx; 
        }
    }
}
