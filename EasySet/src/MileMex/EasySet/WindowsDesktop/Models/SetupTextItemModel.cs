/*
 * Extends SetupBaseItemModel with one string, MinMaxValueString, which holds its range as text
 * rather than as numbers.
 */
namespace MileMex.EasySet.WindowsDesktop.Models
{
    public class SetupTextItemModel : SetupBaseItemModel
    {
        public string MinMaxValueString { get; set; }
    }
}
