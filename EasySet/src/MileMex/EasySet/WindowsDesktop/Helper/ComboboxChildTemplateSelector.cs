/*
 * Chooses a data template for ConnectionTypeModel items by looking up named resources on the main
 * window. Items with a non-null Collection get the child combo box template, and everything else,
 * including non-ConnectionTypeModel items, gets the empty template.
 */
using System.Windows;
using System.Windows.Controls;
using MileMex.EasySet.WindowsDesktop.Models;

namespace MileMex.EasySet.WindowsDesktop.Helper
{
    public class ComboboxChildTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            ConnectionTypeModel data = item as ConnectionTypeModel;
            Window mainWindow = Application.Current.MainWindow;
            if (data != null)
            {
                // If the child template lookup throws, this falls back to the empty template, but
                // a failure of that second lookup is not caught here.
                try
                {
                    if (data.Collection != null)
                    {
                        return mainWindow.FindResource("ComboBoxChildTemplate") as DataTemplate;
                    }
                    else if (data.Collection == null)
                    {
                        return mainWindow.FindResource("EmptyTemplate") as DataTemplate;
                    }
                }
                catch
                {
                    return mainWindow.FindResource("EmptyTemplate") as DataTemplate;
                }
            }
            return mainWindow.FindResource("EmptyTemplate") as DataTemplate;
        }
    }
}
