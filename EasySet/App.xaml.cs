using System.IO;
using System.Linq;
using System.Windows;
using MileMex.EasySet.Core.Hardware;
using MileMex.EasySet.WindowsDesktop.Models;
using MileMex.EasySet.WindowsDesktop.Services;

namespace MileMex.EasySet.WindowsDesktop
{
    /// <summary>
    /// The start of the program: the point lists of the default controller and the pages of the
    /// navigation tree, the template folders, then MainWindow. A file given on the command line
    /// is opened.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // The static constructor of CurrentController creates the default TCX2 model but not
            // its lists.
            CurrentController.FillLists();

            // The template popups list and write the shipped (Default) and the user's templates of
            // each controller model and of each kind of single point.
            var templateFolders = HardwareBuilder.HardwareDefaults.Select(b => "TCX2\\" + b.GetProductType())
                .Concat(new[] { "Input", "VirtualInput", "UserParameters", "ControlLoop", "AnalogOutput", "BinaryOutput", "Fan",
                    "Alarm", "TimeSchedule", "Plugin", "FU1", "FU2", "FU3", "FU4", "FU5" }.Select(kind => "Single\\" + kind));
            foreach (string folder in templateFolders)
            {
                Directory.CreateDirectory(Path.Combine(StorageProvider.TemplatesFolder, folder, "Default"));
                Directory.CreateDirectory(Path.Combine(StorageProvider.TemplatesFolder, folder, "User"));
            }

            // One page per Id the code opens or TreeTemplateSelector maps; the program page lists
            // the points of the open program.
            var treeItems = new TreeItemsCollection
            {
                new TreeItemModel { Id = 0, Text = "Home" },
                new TreeItemModel { Id = 15, Text = "Program", Items = CurrentController.GetAllItems() },
                new TreeItemModel { Id = 1, Text = Core.Properties.Resources._340 },
                new TreeItemModel { Id = 10, Text = "Load, save and share" },
                new TreeItemModel { Id = 11, Text = "Connection" },
                new TreeItemModel { Id = 16, Text = "File operations" },
                new TreeItemModel { Id = 13, Text = Core.Properties.Resources._214 },
                new TreeItemModel { Id = 12, Text = "Settings" },
            };
            ProgramLocator.InitTree(treeItems);
            // ProgramLocator.SelectedTreeItem throws while no page is selected.
            treeItems.SelectTreeItem(treeItems.First(c => c.Id == 0));

            new MainWindow().Show();

            if (e.Args.Length > 0)
            {
                StorageProvider.LoadFileStartup(e.Args[0]);
            }
        }
    }
}
