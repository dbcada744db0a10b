/*
 * Maps a help key string to the DrawingCollection that holds its help picture, found through the
 * main window's resources. Keys match exactly and case-sensitively, and the result is only read,
 * never written back.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace MileMex.EasySet.WindowsDesktop.Converters
{
    public class HelpPointCoverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // value must not be null, because ToString is called before the check. Unknown keys
            // and empty text return UnsetValue.
            if (!String.IsNullOrEmpty(value.ToString()))
            {
                // FindResource searches the window's tree and then the application resources, and
                // throws if the key is missing, so each named image must exist there.
                Window mainWindow = Application.Current.MainWindow;

                switch (value.ToString())
                {
                    // Both voltage ranges share the same help image, while NTC has its own.
                    case "UI_Jumper_Settings_0-10V":
                        {
                            // The as-cast gives null, not UnsetValue, when the resource exists but
                            // is not a DrawingCollection.
                            return mainWindow.FindResource("HelpPointImage_001") as DrawingCollection; ;
                        }
                    case "UI_Jumper_Settings_2-10V":
                        {
                            return mainWindow.FindResource("HelpPointImage_001") as DrawingCollection; ;
                        }
                    case "UI_Jumper_Settings_NTC":
                        {
                            return mainWindow.FindResource("HelpPointImage_002") as DrawingCollection; ;
                        }
                    case "AO_Jumper_Settings":
                        {
                            return mainWindow.FindResource("HelpPointImage_021") as DrawingCollection; ;
                        }

                    case "CL_Control_Graph":
                        {
                            return mainWindow.FindResource("HelpPointImage_010") as DrawingCollection; ;
                        }
                }
            }
            return DependencyProperty.UnsetValue;
        }


        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This throws, so the converter serves only display bindings that never write back.
            throw new NotImplementedException();
        }
    }
}
