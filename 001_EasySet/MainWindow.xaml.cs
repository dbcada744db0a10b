using System.Windows;

namespace MileMex.EasySet.WindowsDesktop
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
