/*
 * Supplies the DataTemplate for each setup item in a templated list and looks the template keys up
 * in the main window's resources. It shares the LongTimeTemplate and ShortTimeTemplate keys with
 * TimeTemplateSelector, which picks between them by IsExpanded instead of by type.
 */
using System.Windows;
using System.Windows.Controls;
using MileMex.EasySet.WindowsDesktop.Models;

namespace MileMex.EasySet.WindowsDesktop.Helper
{
    /// <summary>
    /// Picks the template for a setup item by its runtime type. Non-setup items and unlisted
    /// subtypes get null.
    /// </summary>
    public class NumberDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The as-cast filters out null and non-setup items before the main window is touched.
            SetupBaseItemModel data = item as SetupBaseItemModel;
            if (data != null)
            {
                Window mainWindow = Application.Current.MainWindow;
                // A missing resource key makes FindResource throw, and the catch turns that into
                // null. The as-cast also gives null if the resource is not a DataTemplate.
                try
                {
                    // Checks run in order and the first match wins, so a derived type must stay
                    // above its base type.
                    if (item is SetupComboboxItemModel)
                    {
                        // SetupComboboxItemModel is tested first, so an item that also matches a
                        // later type still gets the combo box template.
                        return mainWindow.FindResource("ComboBoxTemplate") as DataTemplate;
                    }
                    else if (item is SetupTextItemModel)
                    {
                        return mainWindow.FindResource("TextBoxTemplate") as DataTemplate;
                    }
                    else if (item is SetupBoolArrayItemModel)
                    {
                        return mainWindow.FindResource("BoolArrayTemplate") as DataTemplate;
                    }
                    else if (item is SetupBoolItemModel)
                    {
                        return mainWindow.FindResource("BoolTemplate") as DataTemplate;
                    }
                    else if (item is SetupShortTimeItemModel)
                    {
                        return mainWindow.FindResource("ShortTimeTemplate") as DataTemplate;

                    }
                    else if (item is SetupLongTimeItemModel)
                    {
                        return mainWindow.FindResource("LongTimeTemplate") as DataTemplate;
                    }
                    else if (item is SetupBlockTimeItemModel)
                    {
                        return mainWindow.FindResource("BlockTimeTemplate") as DataTemplate;
                    }
                    else if (item is SetupHelpItemModel)
                    {
                        return mainWindow.FindResource("HelpTemplate") as DataTemplate;
                    }
                }
                catch
                {
                    return null;
                }
            }
            // Null means this selector supplies no template and leaves the choice to WPF's default
            // content display.
            return null;
        }
    }
}
