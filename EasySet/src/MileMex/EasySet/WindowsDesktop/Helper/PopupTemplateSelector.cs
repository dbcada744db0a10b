/*
 * Maps a PopupViewModel's PopupType to a named popup template in the main window's resources,
 * covering the read, write, template load and save, graph, cloud and update popups. PopupType
 * values without a case fall back to the read connection popup template.
 */
using System.Windows;
using System.Windows.Controls;
using MileMex.EasySet.WindowsDesktop.ViewModel;

namespace MileMex.EasySet.WindowsDesktop.Helper
{
    public class PopupTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            Window mainWindow = Application.Current.MainWindow;
            // item must be a PopupViewModel, because the as cast yields null for anything else and
            // reading PopupType then throws NullReferenceException.
            var data = item as PopupViewModel;
            // No try surrounds these lookups, so a missing resource key throws out of the selector
            // instead of returning null.
            switch (data.PopupType)
            {
                case PopupType.ControllerOperationReadPopup:
                    return mainWindow.FindResource("ReadConnectionPopup") as DataTemplate;

                case PopupType.ControllerOperationWritePopup:
                    return mainWindow.FindResource("WriteConnectionPopup") as DataTemplate;

                case PopupType.ControllerTemplateLoadPopup:
                    return mainWindow.FindResource("ControllerTemplateLoadPopup") as DataTemplate;

                case PopupType.ControllerTemplateLoadSinglePopup:
                    return mainWindow.FindResource("ControllerTemplateLoadSinglePopup") as DataTemplate;

                case PopupType.ControllerTemplateSavePopup:
                    return mainWindow.FindResource("ControllerTemplateSavePopup") as DataTemplate;

                case PopupType.ControllerTemplateSaveSinglePopup:
                    return mainWindow.FindResource("ControllerTemplateSaveSinglePopup") as DataTemplate;

                case PopupType.AddToGraphPopup:
                    return mainWindow.FindResource("AddToGraphPopup") as DataTemplate;

                case PopupType.NexCloudPopup:
                    return mainWindow.FindResource("NexCloudPopup") as DataTemplate;
                case PopupType.CheckUpdatesPopup:
                    return mainWindow.FindResource("CheckUpdatesPopup") as DataTemplate;


                // Any PopupType outside the nine listed cases shows the read connection popup.
                default:
                    return mainWindow.FindResource("ReadConnectionPopup") as DataTemplate;
            }
        }
    }
}
