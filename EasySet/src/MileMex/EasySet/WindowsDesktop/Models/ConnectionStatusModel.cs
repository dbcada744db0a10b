/*
 * Holds three settable strings describing a connected product: its name, its type and its
 * controller firmware text.
 */
namespace MileMex.EasySet.WindowsDesktop.Models
{
    public class ConnectionStatusModel
    {
        public string ProductName { get; set; }

        public string ProductType { get; set; }

        public string ControllerFirmware { get; set; }
    }
}
