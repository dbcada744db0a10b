/*
 * Shows a modal dialog bound to a ResultPopupViewModel; the constructor blocks in ShowDialog until
 * the button click closes the window.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows;
using Telerik.Windows.Controls;
using MileMex.EasySet.WindowsDesktop.Controls;
using MileMex.EasySet.WindowsDesktop.ViewModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;

namespace MileMex.EasySet.WindowsDesktop.Views
{
    public partial class ResultPopupView
    {
        public ResultPopupView(ResultPopupViewModel vmPop)
        {
            InitializeComponent();
            // Set before ShowDialog so bindings see the view model when the window appears.
            DataContext = vmPop;
            ConfirmButton.Focus();
            try
            {
                ShowDialog();
            }
            catch
            {
                // Show failures are swallowed; only a debug trace is written.
                System.Diagnostics.Debug.WriteLine(this, "Show window exception");
            }
        }
        public ResultPopupView()
        {
            InitializeComponent();
            
        }

        void RadButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
