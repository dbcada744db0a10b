using System.Windows;
using MileMex.EasySet.WindowsDesktop.ViewModel;

namespace MileMex.EasySet.WindowsDesktop.Views
{
    /// <summary>
    /// A modal question. The constructor shows the window and returns only after it is closed, so
    /// ConfirmPopupViewModel.IsConfirmed holds the answer right after construction.
    /// </summary>
    public partial class ConfirmPopupView
    {
        public ConfirmPopupView(ConfirmPopupViewModel vmConfirm)
        {
            InitializeComponent();
            DataContext = vmConfirm;
            YesButton.Focus();
            try
            {
                ShowDialog();
            }
            catch
            {
                // As in ResultPopupView; the question then counts as declined.
                System.Diagnostics.Debug.WriteLine(this, "Show window exception");
            }
        }

        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ConfirmPopupViewModel).Answer(true);
            Close();
        }

        private void NoButton_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ConfirmPopupViewModel).Answer(false);
            Close();
        }
    }
}
