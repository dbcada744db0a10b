using MileMex.EasySet.Core.Communications;

namespace MileMex.EasySet.WindowsDesktop.Models
{
    /// <summary>
    /// One entry of the copy-memory source and destination lists: the place handed to
    /// VectorComms.CopyMemory and its caption.
    /// </summary>
    public class MemoryItemModel
    {
        public CopyLocations Key { get; set; }

        public string Value { get; set; }
    }
}
