using System;
using MileMex.EasySet.Core.Communications;

namespace MileMex.EasySet.WindowsDesktop.Connections
{
    public class WiFiConnection : Connection
    {
        /// <summary>
        /// Read steps, in listed order; every option's LanguageIndex is -1.
        /// </summary>
        public readonly CommsOption[] ReadOptions = new CommsOption[]
        {
            new CommsOption()
            {
                Action = IOAction.WriteAndRead,
                LanguageIndex = -1
            },
            new CommsOption()
            {
                Action = IOAction.CopyReceived,
                LanguageIndex = -1
            },
            new CommsOption()
            {
                Action = IOAction.WaitForReceive,
                LanguageIndex = -1
            },
        };

        public readonly CommsOption[] WriteOptions = new CommsOption[]
        {
            new CommsOption()
            {
                Action = IOAction.Write,
                LanguageIndex = -1
            },
            new CommsOption()
            {
                Action = IOAction.CopyToSend,
                LanguageIndex = -1
            },
        };

        public WiFiConnection()
        {
            // Reports itself as a TCP network link so shared code handles it as one.
            this.Type = ConnectionType.NetworkTcp;
        }

        public bool IsAvailable()
        {
            // Always false, so wireless never shows as usable regardless of hardware.
            return false;
        }

        public string[] GetAddresses()
        {
            // Returns null, not an empty array, so callers must null-check before enumerating
            // addresses.
            return null;
        }
    }
}
