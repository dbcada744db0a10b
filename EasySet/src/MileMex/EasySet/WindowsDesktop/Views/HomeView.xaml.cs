using System.Windows.Controls;

namespace MileMex.EasySet.WindowsDesktop.Views
{
    /// <summary>
    /// The home page (tree item 0): new program, open, templates, recent programs and the model
    /// picker of HomeViewModel.
    /// </summary>
    public partial class HomeView : UserControl
    {
        public HomeView()
        {
            InitializeComponent();
        }
    }
}
