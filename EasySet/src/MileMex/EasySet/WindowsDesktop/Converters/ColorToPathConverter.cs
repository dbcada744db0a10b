/*
 * Picks a status drawing for a binding by matching the bound value's text against two fixed RGB
 * colours and returning the "CrossImagePath" or "SuccessImagePath" drawing from the main window's
 * resources. Anything else gives DependencyProperty.UnsetValue.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace MileMex.EasySet.WindowsDesktop.Converters
{
    public class ColorToPathConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null and unset inputs yield UnsetValue, so the binding uses its fallback value.
            if (value == DependencyProperty.UnsetValue || value == null)
            {
                return DependencyProperty.UnsetValue;
            }
            else
            {
                var window = Application.Current.MainWindow;
                
                var redColorBrush = new SolidColorBrush(Color.FromRgb(253, 99, 71));
                var greenColorBrush = new SolidColorBrush(Color.FromRgb(173, 255, 47));
                // The match is textual: SolidColorBrush.ToString gives an opaque hex string, so
                // the value matches if its text contains that hex string. Colour-valued inputs
                // qualify this way, brushes included. The red check runs first.
                if(value.ToString().Contains(redColorBrush.ToString()))
                {
                    return window.FindResource("CrossImagePath") as DrawingCollection;
                }
                if(value.ToString().Contains(greenColorBrush.ToString()))
                {
                    return window.FindResource("SuccessImagePath") as DrawingCollection;
                }
                // An unmatched colour also yields UnsetValue, not null.
                return DependencyProperty.UnsetValue;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only; a two-way binding would throw here.
            throw new NotImplementedException();
        }
    }
}
