/*
 * An internal class, since no modifier is given, holding one settable ViewName string.
 */
namespace MileMex.EasySet.WindowsDesktop.Models
{
    class PluginsModel
    {
        public string ViewName
        {
            get; set;
        }
    }
}
