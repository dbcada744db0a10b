/*
 * Adds no members, so only its type sets it apart from other SetupBaseItemModel subclasses.
 */
namespace MileMex.EasySet.WindowsDesktop.Models
{
    public class SetupBoolItemModel : SetupBaseItemModel
    {
    }
}
