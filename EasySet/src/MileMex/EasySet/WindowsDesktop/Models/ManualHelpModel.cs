/*
 * Holds one settable string named NewUri, which is neither parsed nor checked here.
 */
namespace MileMex.EasySet.WindowsDesktop.Models
{
    public class ManualHelpModel
    {
        public string NewUri {
            get;
            set;
        }
    }
}
