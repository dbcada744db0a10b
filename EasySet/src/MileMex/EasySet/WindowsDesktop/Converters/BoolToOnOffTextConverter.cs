/*
 * Turns bound values into display text. Colon-separated times are zero-padded, boolean text
 * becomes the localized ON or OFF string, "help" yields UnsetValue, and anything else passes
 * through unchanged. The branches are tested in that order, so a value containing ':' is always
 * treated as a time.
 */
using GalaSoft.MvvmLight.Ioc;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using MileMex.EasySet.Core.Properties;

namespace MileMex.EasySet.WindowsDesktop.Converters
{
    class BoolToOnOffTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null also maps to UnsetValue, so the binding shows its FallbackValue or the target's
            // default rather than empty text.
            if (value == DependencyProperty.UnsetValue || value == null)
                return DependencyProperty.UnsetValue;

            // Values containing ':' are handled as times, and single-digit parts get a leading
            // zero: "7:5" becomes "07:05". Four or more parts keep only the first two.
            var timeParameter = value.ToString().Split(':');

            // Count() > 1 means at least one ':' is present. Two parts give "hh:mm", so "12:5"
            // becomes "12:05". An empty part gets no padding, so "7:" gives "07:".
            if (timeParameter.Count() > 1)
            {
                for (int i = 0; i < timeParameter.Length; i++)
                {
                    if (timeParameter[i].Length == 1)
                    {
                        timeParameter[i] = "0" + timeParameter[i];
                    }
                }
                if (timeParameter.Length == 3)
                {
                    return string.Format("{0}:{1}:{2}", timeParameter[0], timeParameter[1], timeParameter[2]);
                }
                else
                {
                    return string.Format("{0}:{1}", timeParameter[0], timeParameter[1]);
                }
            }
            else if (System.Convert.ToString(value) == "True")
            {

                return Resources.UI_ON;
            }
            else if (System.Convert.ToString(value) == "False")
            {
                return Resources.UI_OFF;
            }
            else if (System.Convert.ToString(value) == "help")
            {
                return DependencyProperty.UnsetValue;
            }
            else
            {
                // The original object is returned as it is, not converted to text.
                return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This throws, so the converter only serves source-to-target bindings.
            throw new NotImplementedException();
        }
    }
}
