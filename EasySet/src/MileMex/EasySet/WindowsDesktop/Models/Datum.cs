/*
 * Pairs one double value with a DateTime, both plain settable properties.
 */
using System;

namespace MileMex.EasySet.WindowsDesktop.Models
{
    public class Datum
    {
        public double value { get; set; }
        public DateTime time { get; set; }
    }
}
