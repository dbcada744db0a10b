/*
 * Pairs a language index with a value and tests two option arrays for equality, ignoring their
 * order.
 */
using System;
using System.Linq;
using MileMex.EasySet.Core.Data;
namespace MileMex.EasySet.Core.Data
{
    public struct Option
    {


        public int langIndex;
        public int value;

        public static bool CompareArrays(Option[] arr1, Option[] arr2)
        {
            // Both arrays are sorted on langIndex and compared field by field, so options sharing
            // a langIndex must appear in the same order in both.
            return ((Option[])arr1.Clone()).OrderBy(x => x.langIndex).SequenceEqual(((Option[])arr2.Clone()).OrderBy(x => x.langIndex));
        }

    }
}
