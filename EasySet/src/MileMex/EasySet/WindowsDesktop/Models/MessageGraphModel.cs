/*
 * Bundles a PointCollection from the Core hardware namespace with two strings, a name and a title,
 * all freely settable.
 */
using MileMex.EasySet.Core.Hardware;


namespace MileMex.EasySet.WindowsDesktop.Models
{
    public class MessageGraphModel
    {
        public PointCollection PointCollection {
            get; set;
        }

        public string Name{
            get; set;
        }

        public string Title {
            get;
            set;
        }
    }
}
