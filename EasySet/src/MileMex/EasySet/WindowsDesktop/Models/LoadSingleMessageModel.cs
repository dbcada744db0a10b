/*
 * Carries two strings, a tree item name and a selected program, and nothing more.
 */
namespace MileMex.EasySet.WindowsDesktop.Models
{
    public class LoadSingleMessageModel
    {
        public string TreeItemName { get; set; }
        public string ProgramSelected { get; set; }
    }
}
