/*
 * Pairs a program name with a Uri kept as a plain string, not parsed.
 */
namespace MileMex.EasySet.WindowsDesktop.Models
{
    public class RecentProgram
    {
        public string Name { get; set; }

        public string Uri { get; set; }
    }
}
