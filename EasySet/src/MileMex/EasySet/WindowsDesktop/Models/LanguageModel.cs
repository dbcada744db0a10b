/*
 * Bundles an integer index, a name and a culture string, none of them validated.
 */
namespace MileMex.EasySet.WindowsDesktop.Models
{
    public class LanguageModel
    {
        public int Index { get; set; }

        public string Name { get; set; }

        public string Culture { get; set; }
    }
}
