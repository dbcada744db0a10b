using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace MileMex.EasySet.WindowsDesktop.Converters
{
    public class ColorToPathConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == DependencyProperty.UnsetValue || value == null)
                return DependencyProperty.UnsetValue;

            Window mainWindow = Application.Current.MainWindow;
            SolidColorBrush redColorBrush = new SolidColorBrush(Color.FromRgb(253, 99, 71));
            SolidColorBrush greenColorBrush = new SolidColorBrush(Color.FromRgb(173, 255, 47));

            // Matches on the brush text (#AARRGGBB), so 253,99,71 is "#FFFD6347" and 173,255,47 is
            // "#FFADFF2F". Any value whose string contains that text picks the image.
            if (value.ToString().Contains(redColorBrush.ToString()))
            {
                return mainWindow.FindResource("CrossImagePath") as DrawingCollection;
            }
            else if(value.ToString().Contains(greenColorBrush.ToString()))
            {
                return mainWindow.FindResource("SuccessImagePath") as DrawingCollection;
            }
            else return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
