/*
 * Maps each concrete setup item model to its value-column data template, fetched by key from the
 * main window's resources. Items not derived from SetupBaseItemModel, subclasses not listed below,
 * and any lookup failure all produce null, which leaves the container with no selected template.
 */
using System.Windows;
using System.Windows.Controls;
using MileMex.EasySet.WindowsDesktop.Models;

namespace MileMex.EasySet.WindowsDesktop.Helper
{
    public class DataTemplateSelectorValue : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            SetupBaseItemModel data = item as SetupBaseItemModel;
            if (data != null)
            {
                // FindResource searches the main window and then the application resources, so
                // these keys may be defined in either place.
                Window mainWindow = Application.Current.MainWindow;
                try
                {
                    // Type tests run top to bottom and the first match wins, so where one listed
                    // type derives from another, its position decides the template;
                    // SetupBoolArrayItemModel is tested before SetupBoolItemModel.
                    if (item is SetupComboboxItemModel)
                    {
                        return mainWindow.FindResource("ComboBoxTemplateValue") as DataTemplate;
                    }
                    else if (item is SetupTextItemModel)
                    {
                        return mainWindow.FindResource("TextBoxTemplateValue") as DataTemplate;
                    }
                    else if (item is SetupBoolArrayItemModel)
                    {
                        return mainWindow.FindResource("BoolArrayTemplateValue") as DataTemplate;
                    }
                    else if (item is SetupBoolItemModel)
                    {
                        return mainWindow.FindResource("BoolTemplateValue") as DataTemplate;
                    }
                    else if (item is SetupShortTimeItemModel)
                    {
                        return mainWindow.FindResource("ShortTimeTemplateValue") as DataTemplate;

                    }
                    else if (item is SetupLongTimeItemModel)
                    {
                        return mainWindow.FindResource("LongTimeTemplateValue") as DataTemplate;
                    }
                    else if (item is SetupBlockTimeItemModel)
                    {
                        return mainWindow.FindResource("BlockTimeTemplateValue") as DataTemplate;
                    }
                    else if (item is SetupHelpItemModel)
                    {
                        return mainWindow.FindResource("HelpTemplateValue") as DataTemplate;
                    }
                }
                catch
                {
                    // Catching here turns a missing resource key into a null template rather than
                    // an exception.
                    return null;
                }
            }
            return null;
        }
    }
}
