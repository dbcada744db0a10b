/*
 * Extension method that reports whether an object's string form parses as the type argument,
 * without returning the parsed value. Only int, float and bool are handled; any other T, or a null
 * value, yields false.
 */
namespace MileMex.EasySet.WindowsDesktop.Extentions
{
    public static class TryParseHelper
    {
        public static bool TryParse<T>(this object value)
        {
            if (value != null)
            {
                // Compares against typeof(int); for example "42" gives true and "4.2" gives false.
                if (typeof(T) == int.MaxValue.GetType())
                {
                    int toConvert;
                    return int.TryParse(value.ToString(), out toConvert);
                }
                if (typeof(T) == float.MaxValue.GetType())
                {
                    float toConvert;
                    return float.TryParse(value.ToString(), out toConvert);
                }
                if (typeof(T) == true.GetType())
                {
                    bool toConvert;
                    return bool.TryParse(value.ToString(), out toConvert);
                }
            }
            return false;
        }

    }
}
