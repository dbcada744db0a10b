using System.Windows;

namespace MileMex.EasySet.WindowsDesktop
{
    /// <summary>
    /// The start of the program: shows MainWindow.
    /// </summary>
    public partial class App : Application
    {
    }
}
