/*
 * Picks the graph button template from a boxed int state: 1 selects the highlighted template,
 * while 0, -1, any other number or a null item give the plain one.
 */
using System.Windows;
using System.Windows.Controls;
using MileMex.EasySet.WindowsDesktop.Models;

namespace MileMex.EasySet.WindowsDesktop.Helper
{
    public class GraphButtonTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            Window mainWindow = Application.Current.MainWindow;
            if (item == null) return mainWindow.FindResource("GraphButtonTemplate") as DataTemplate;

            // The unboxing sits outside the try, so item must be a boxed int; a boxed long or a
            // string throws here instead of falling back.
            int number = (int)item;
            if (number != -1)
            {
                try
                {
                    if (number == 0)
                    {
                        return mainWindow.FindResource("GraphButtonTemplate") as DataTemplate;
                    }
                    else if (number == 1)
                    {
                        return mainWindow.FindResource("GraphButtonTemplateSelected") as DataTemplate;
                    }
                }
                catch
                {
                    // If the lookup of the selected template fails, this retries with the plain
                    // template.
                    return mainWindow.FindResource("GraphButtonTemplate") as DataTemplate;
                }
            }
            return mainWindow.FindResource("GraphButtonTemplate") as DataTemplate;
        }
    }
}
