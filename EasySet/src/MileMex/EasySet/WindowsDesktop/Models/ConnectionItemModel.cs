namespace MileMex.EasySet.WindowsDesktop.Models
{
    /// <summary>
    /// One entry of the connection lists. Key is the link type, "0" for USB and "1" for IP; Value
    /// is the caption of a link type, or for a sub item the COM port or the IP address.
    /// </summary>
    public class ConnectionItemModel
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
