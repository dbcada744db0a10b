using System.Windows.Controls;

namespace MileMex.EasySet.WindowsDesktop.Views
{
    /// <summary>
    /// The file part of FileOperationViewModel (tree item 10, and the top of tree item 16): save,
    /// open, export and import, templates and the firmware version of the file.
    /// </summary>
    public partial class LoadSaveShareView : UserControl
    {
        public LoadSaveShareView()
        {
            InitializeComponent();
        }
    }
}
