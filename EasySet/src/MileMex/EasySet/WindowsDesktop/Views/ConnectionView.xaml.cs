using System.Windows.Controls;

namespace MileMex.EasySet.WindowsDesktop.Views
{
    /// <summary>
    /// The controller part of FileOperationViewModel (tree item 11, and the bottom of tree item
    /// 16): connect and disconnect, read and write, copy memory, clock sync and lock.
    /// </summary>
    public partial class ConnectionView : UserControl
    {
        public ConnectionView()
        {
            InitializeComponent();
        }
    }
}
