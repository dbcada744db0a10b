/*
 * Stores four float figures (min, max, most recent and average) exactly as set; it computes none
 * of them itself.
 */
namespace MileMex.EasySet.WindowsDesktop.Models
{
    public class LiveDataModel
    {
        public float Min { get; set; }

        public float Max { get; set; }

        public float MostRecent{ get; set; }

        public float Average { get; set; }

    }
}
