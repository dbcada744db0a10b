/*
 * Formats a colon-separated time, taken from value's string form, into zero-padded "hh:mm" or
 * "hh:mm:ss" text for display. It returns UnsetValue when the value is null or has no ':'.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Data;

namespace MileMex.EasySet.WindowsDesktop.Converters
{
    public class IntToTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                // Only IndexOutOfRangeException is caught below, so any other exception leaves the
                // method.
                try
                {
                    // Pads single-digit parts: "8:3:0" becomes "08:03:00". A value without ':' has
                    // only one part, so reading index 1 throws, and the catch returns UnsetValue.
                    var timeParameter = value.ToString().Split(':');

                    for (int i = 0; i < timeParameter.Length; i++)
                    {
                        if (timeParameter[i].Length == 1)
                        {
                            timeParameter[i] = "0" + timeParameter[i];
                        }
                    }
                    // Three parts keep the seconds. Two parts, or four or more, give hh:mm from
                    // the first two, so "1:2:3:4" becomes "01:02".
                    if (timeParameter.Length == 3)
                    {
                        return string.Format("{0}:{1}:{2}", timeParameter[0], timeParameter[1], timeParameter[2]);
                    }
                    else
                    {
                        return string.Format("{0}:{1}", timeParameter[0], timeParameter[1]);
                    }
                }
                catch (IndexOutOfRangeException)
                {
                    // Debug.WriteLine runs only in builds with DEBUG defined, so release builds
                    // return UnsetValue without a message.
                    Debug.WriteLine("Wrong time value parameter");
                    return DependencyProperty.UnsetValue;
                }
            }
            else return DependencyProperty.UnsetValue;

        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This throws, so bindings that use this converter must not write back.
            throw new NotImplementedException();
        }
    }
}
