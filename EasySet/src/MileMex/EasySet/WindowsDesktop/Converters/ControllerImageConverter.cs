/*
 * Turns an integer controller index into an image resource looked up by key in the main window's
 * own Resources dictionary. Every other input, and every index without a case, returns null, so a
 * bound image shows nothing. Only Convert is implemented, so the converter supports one-way
 * bindings only.
 */
using System;
using System.Windows;
using System.Windows.Data;
using MileMex.EasySet.WindowsDesktop.ViewModel;

namespace MileMex.EasySet.WindowsDesktop.Converters
{
    public class ControllerImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The exact type test means only a boxed int matches. A long, a short, an enum value
            // or a numeric string fails the test and returns null.
            if (value != null && value.GetType().Equals(typeof(int)))
            {
                // The handled indices are 0 to 20, except 14. The resource indexer searches only
                // this window's dictionary, so resources defined only at application level are not
                // found here.
                switch ((int)value)
                {
                    case (0):
                        return Application.Current.MainWindow.Resources["TCX2-40863"];
                    // Index 1 uses the same key as index 10 below, so both show the same image.
                    case (1):
                        return Application.Current.MainWindow.Resources["TCX2-14050"];
                    case (2):
                        return Application.Current.MainWindow.Resources["TCX2-23343"];
                    case (3):
                        return Application.Current.MainWindow.Resources["TCX2-13060"];
                    case (4):
                        return Application.Current.MainWindow.Resources["TCX2-24273"];
                    case (5):
                        return Application.Current.MainWindow.Resources["TCX2-24261"];
                    case (6):
                        return Application.Current.MainWindow.Resources["TCX2-13040"];
                    case (7):
                        return Application.Current.MainWindow.Resources["SXC2-210.022"];
                    case (8):
                        return Application.Current.MainWindow.Resources["SXC2-210.102"];
                    case (9):
                        return Application.Current.MainWindow.Resources["TCI2-204.202"];
                    case (10):
                        return Application.Current.MainWindow.Resources["TCX2-14050"];
                    case (11):
                        return Application.Current.MainWindow.Resources["SXC2-200.101"];
                    case (12):
                        return Application.Current.MainWindow.Resources["TRI2-221.202"];
                    case (13):
                        return Application.Current.MainWindow.Resources["TCI2-204.022"];
                    // Index 14 has no case, so it falls through to the null return.
                    case (15):
                        return Application.Current.MainWindow.Resources["SRD2-220.103"];
                    case (16):
                        return Application.Current.MainWindow.Resources["SRD2-411.103"];
                    case (17):
                        return Application.Current.MainWindow.Resources["SRD2-212.002U"];
                    case (18):
                        return Application.Current.MainWindow.Resources["TCV2-433.343"];
                    case (19):
                        return Application.Current.MainWindow.Resources["SXC2-212.001U"];
                    case (20):
                        return Application.Current.MainWindow.Resources["SRD2-422.101"];
                }
            }
            // A resource key missing from the dictionary also ends up as null, so a bad index and
            // a missing resource look the same.
            return null;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back is unsupported and throws if called.
            throw new NotImplementedException();
        }
    }
}
