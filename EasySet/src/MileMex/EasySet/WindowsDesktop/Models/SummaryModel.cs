/*
 * Empty class with no members, so its instances carry no data beyond their type.
 */
namespace MileMex.EasySet.WindowsDesktop.Models
{
    public class SummaryModel
    {
    }
}
