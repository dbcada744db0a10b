/*
 * Pairs an integer index with a name, both freely settable and unchecked.
 */
namespace MileMex.EasySet.WindowsDesktop.Models
{
    public class ControllerTypeModel
    {
        public int Index { get; set; }

        public string Name { get; set; }
    }
}
