/*
 * Pairs a float value with a DateTime in one struct.
 */
using System;

namespace MileMex.EasySet.Core.Data
{
    public struct Datum
    {
        public float Value;
        public DateTime Time;
    }
}
