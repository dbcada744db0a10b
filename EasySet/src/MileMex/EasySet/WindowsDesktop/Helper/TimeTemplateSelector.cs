/*
 * Selects the long time template for a SetupTextItemModel whose IsExpanded is true and the short
 * one otherwise; other items get null.
 */
using System.Windows;
using System.Windows.Controls;
using MileMex.EasySet.WindowsDesktop.Models;

namespace MileMex.EasySet.WindowsDesktop.Helper
{
    public class TimeTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            SetupTextItemModel data = item as SetupTextItemModel;
            Window mainWindow = Application.Current.MainWindow;
            if (data != null)
            {
                
                try
                {
                    // IsExpanded is a bool, so one branch returns for every SetupTextItemModel,
                    // and the final return null serves only other items.
                    if (data.IsExpanded)
                    {
                        return mainWindow.FindResource("LongTimeTemplate") as DataTemplate;
                    }
                    else if (!data.IsExpanded)
                    {
                        return mainWindow.FindResource("ShortTimeTemplate") as DataTemplate;
                    }
                }
                catch
                {
                    // A missing resource key yields null instead of an exception.
                    return null;
                }
            }
            return null;
        }
    }
}
