/*
 * Numbers connection kinds from NotConnected at zero through NexCloud at four.
 */
namespace MileMex.EasySet.Core.Communications
{
    public enum ConnectionType : int
    {
        NotConnected = 0,
        Serial,
        TCP,
        Enocean,
        NexCloud
    };
}
