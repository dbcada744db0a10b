/*
 * Chooses the page view for the selected navigation tree item from its numeric Id and looks each
 * view template up in the main window's resources. Items that aren't a TreeItemModel, and Ids
 * without a page of their own, end on the home view. Only a failed resource lookup yields null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MileMex.EasySet.WindowsDesktop.Models;

namespace MileMex.EasySet.WindowsDesktop.Helper
{
    public class TreeTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item,DependencyObject container)
        {
            TreeItemModel data = item as TreeItemModel;
            // The main window is read before the type check because the home-view fallback for
            // non-tree items needs it too.
            Window mainWindow = Application.Current.MainWindow;
            if (data != null)
            {
                try
                {
                    // Maps page Ids to views: 13 plugins, 10 load/save/share, 11 connection, 12
                    // settings, 15 controller program, 16 file operation.
                    if (data.Id == 13)
                    {
                        return mainWindow.FindResource("PluginsViewTemplate") as DataTemplate;
                    }
                    else if (data.Id == 10)
                    {
                        return mainWindow.FindResource("LoadSaveShareViewTemplate") as DataTemplate;
                    }
                    else if (data.Id == 11)
                    {
                        return mainWindow.FindResource("ConnectionViewTemplate") as DataTemplate;
                    }
                    else if (data.Id == 12)
                    {
                        return mainWindow.FindResource("SettingsViewTemplate") as DataTemplate;
                    }
                    else if(data.Id == 15)
                    {
                        return mainWindow.FindResource("ControllerProgramViewTemplate") as DataTemplate;
                    }
                    else if(data.Id == 16)
                    {
                        return mainWindow.FindResource("FileOperationProgramViewTemplate") as DataTemplate;
                    }
                    else if (data.Id == 0 || data.Id != 1)
                    {
                        return mainWindow.FindResource("HomeViewTemplate") as DataTemplate;
                    }
                    else if (data.Id == 1)
                    {
                        // This branch is reached only for Id 1, after every other Id has returned
                        // above.
                        return mainWindow.FindResource("ControllerViewTemplate") as DataTemplate;
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }
            // Items that aren't a TreeItemModel show the home view. A failed lookup above returns
            // null instead.
            if (data == null)
            {
                // This FindResource is outside the try, so a missing HomeViewTemplate throws to
                // the caller instead of returning null.
                return mainWindow.FindResource("HomeViewTemplate") as DataTemplate;
            }
            return mainWindow.FindResource("HomeViewTemplate") as DataTemplate;
        }
    }
}
