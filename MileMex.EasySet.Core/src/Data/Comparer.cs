using System;
using System.Collections.Generic;
using System.Linq;

namespace MileMex.EasySet.Core.Data
{
    public class Comparer
    {

        public static readonly float DefaultEpsilon = 0.000001f;

        public static bool CompareFloatAlmostEqual(float a, float b, float epsilon)
        {
            float absA = Math.Abs(a);
            float absB = Math.Abs(b);
            float diff = Math.Abs(a - b);

            // Exact equality comes first so equal infinities, whose difference is NaN, still
            // match.
            if (a == b)
            { // shortcut, handles infinities
                return true;
            }
            else if (a == 0f || b == 0f || diff < float.Epsilon)
            {
                // a or b is zero or both are extremely close to it
                // relative error is less meaningful here
                return diff < epsilon;
            }
            else
            { // use relative error
                // Relative error: for 1000 and 1000.5 the ratio is 0.5 / 2000.5, about 0.00025,
                // which fails the default epsilon of 0.000001.
                return diff / (absA + absB) < epsilon;
            }
        }

        /// <summary>
        /// Same test as the overload above with DefaultEpsilon.
        /// </summary>
        public static bool CompareFloatAlmostEqual(float a, float b)
        {
            float absA = Math.Abs(a);
            float absB = Math.Abs(b);
            float diff = Math.Abs(a - b);

            if (a == b)
            { // shortcut, handles infinities
                return true;
            }
            else if (a == 0f || b == 0f || diff < float.Epsilon)
            {
                // a or b is zero or both are extremely close to it
                // relative error is less meaningful here
                return diff < DefaultEpsilon;
            }
            else
            { // use relative error
                return diff / (absA + absB) < DefaultEpsilon;
            }
        }

        /// <summary>
        /// Compare two floats to see if they are almost equal.
        /// Comparing two floats with the equality operator can cause problems when one of the float is loaded from, say an XML.
        /// We do this primarily because two floats are never absolutly the same.
        /// In that case, we return the next best thing : A boolean telling if the floats are almost equal.
        /// </summary>
        /// <param name="float1">The first float to compare</param>
        /// <param name="float2">The second float to compare</param>
        /// <param name="precision">Number of decimals that must match</param>
        /// <returns>true if the floats are almost equal, false otherwise</returns>
        public static bool CompareFloatAlmostEqual(float float1, float float2, int precision = 3)
        {
            // Example: precision 3 gives an error of 0.001, so 1.2345 and 1.2351 match and 1.234
            // and 1.236 do not.
            float error = (float)Math.Pow(10, -precision);
            return (Math.Abs(float1 - float2) <= error);
        }

        /// <summary>
        /// Despite the name, points are compared by position, so the same points in another order
        /// are not equal.
        /// </summary>
        public static bool AreEqualUnordered<T>(T[] arr1, T[] arr2) where T : Point
        {
            return AreEqualUnordered((Point[])arr1, (Point[])arr2);
        }

        public static bool AreEqualUnordered(Point[] arr1, Point[] arr2)
        {
            if (arr1 == null)
            {
                if (arr2 == null)
                    return true;
                else return false;
            }
            if (arr2 == null)
                return false;
            bool areEqual = true;
            // Pairs whose runtime types differ, or are none of the four listed types, are compared
            // by the first point's own Equals, which is false for points of another type.
            if (arr1.Count() == arr2.Count())
            {
                for (int i = 0; i < arr1.Length && areEqual; i++)
                {
                    if (arr1[i].GetType().Equals(typeof(EnumPoint)) && arr2[i].GetType().Equals(typeof(EnumPoint)))
                    {
                        if (!((EnumPoint)arr1[i]).Equals((EnumPoint)arr2[i]))
                        {
                            areEqual = false;
                        }
                    }
                    else if (arr1[i].GetType().Equals(typeof(IntPoint)) && arr2[i].GetType().Equals(typeof(IntPoint)))
                    {
                        if (!((IntPoint)arr1[i]).Equals((IntPoint)arr2[i]))
                        {
                            areEqual = false;
                        }
                    }
                    else if (arr1[i].GetType().Equals(typeof(FloatPoint)) && arr2[i].GetType().Equals(typeof(FloatPoint)))
                    {
                        if (!((FloatPoint)arr1[i]).Equals((FloatPoint)arr2[i]))
                        {
                            areEqual = false;
                        }
                    }
                    else if (arr1[i].GetType().Equals(typeof(BoolPoint)) && arr2[i].GetType().Equals(typeof(BoolPoint)))
                    {
                        if (!((BoolPoint)arr1[i]).Equals((BoolPoint)arr2[i]))
                        {
                            areEqual = false;
                        }
                    }
                    else if (!arr1[i].Equals((object)arr2[i]))
                    {
                        areEqual = false;
                    }
                }
            }
            else
            {
                areEqual = false;
            }
            return areEqual;
        }

    }
}
