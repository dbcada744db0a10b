/*
 * Code-behind for the TCX2ProgramView control; it holds no logic of its own and only builds its
 * XAML-defined tree in the constructor.
 */
using MileMex.EasySet.WindowsDesktop.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace MileMex.EasySet.WindowsDesktop.Views
{
    /// <summary>
    /// Логика взаимодействия для TCX2ProgramView.xaml
    /// </summary>
    public partial class TCX2ProgramView : UserControl
    {
        public TCX2ProgramView()
        {
            InitializeComponent();
        }
    }
}
