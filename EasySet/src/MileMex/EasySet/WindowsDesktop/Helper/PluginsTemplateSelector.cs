/*
 * Selects the plugins area template from the view model's ViewNameSelector string, so that string
 * alone decides between the empty and main plugin views.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MileMex.EasySet.WindowsDesktop.ViewModel;

namespace MileMex.EasySet.WindowsDesktop.Helper
{
    public class PluginsTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Stays empty for items that are not PluginsViewModel, which leads to a null result.
            string viewName = string.Empty;
            if (item is PluginsViewModel)
            {
                PluginsViewModel pluginsView = item as PluginsViewModel;
                viewName = pluginsView.ViewNameSelector;
            }
            Window mainWindow = Application.Current.MainWindow;

            // Null or unrecognised names also return null, and matching is exact and
            // case-sensitive.
            if (!String.IsNullOrEmpty(viewName))
            {
                if (viewName == "PluginsEmptyView")
                {
                    return mainWindow.FindResource("PluginsEmptyViewTemplate") as DataTemplate;
                }
                else if (viewName == "PluginsMainView")
                {
                    return mainWindow.FindResource("PluginsMainViewTemplate") as DataTemplate;
                }
            }
            return null;
        }
    }
}
