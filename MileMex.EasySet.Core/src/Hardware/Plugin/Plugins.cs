/*
 * Lists plugin kinds with explicit odd codes; None is zero, BACnetIP seven.
 */
namespace MileMex.EasySet.Core.Hardware.Plugin
{
    public enum Plugins : int
    {
        None = 0,
        ModbusRTU = 1,
        BACnetMSTP = 3,
        ModbusTCP = 5,
        BACnetIP = 7
    }
}
