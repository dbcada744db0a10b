/*
 * Carries framed controller traffic over a TCP socket. SetAddress validates a "host" or
 * "host:port" string with split and stores it trimmed. Open later splits the stored string again,
 * connects within ConnectTime and returns the socket's stream. Close disposes that socket. The
 * constructor hands this class's read and write option lists to FramedConnection.
 */
using System;
using System.IO;
using System.Net.Sockets;
using MileMex.EasySet.Core.Communications;

namespace MileMex.EasySet.WindowsDesktop.Connections
{
    /// <summary>
    /// The IP link to a controller: the Frame format over TCP. The address is "host" or
    /// "host:port"; without a port DefaultPort is used.
    /// </summary>
    public class WiFiConnection : FramedConnection
    {
        /// <summary>
        /// The controller's own network address, used until SetAddress names another.
        /// </summary>
        public const string DefaultAddress = "192.168.4.1";
        public const int DefaultPort = 10001;
        /// <summary>
        /// Milliseconds to wait for the other end to accept the connection.
        /// </summary>
        public const int ConnectTime = 3000;

        /// <summary>
        /// Open can ignore split's result because SetAddress stores only strings that split
        /// accepts.
        /// </summary>
        private string address = DefaultAddress;
        private TcpClient client;

        public readonly CommsOption[] ReadOptions = new CommsOption[]
        {
            new CommsOption()
            {
                Action = IOAction.WriteAndRead,
                LanguageIndex = -1
            },
            new CommsOption()
            {
                Action = IOAction.WaitForReceive,
                LanguageIndex = -1
            },
            new CommsOption()
            {
                Action = IOAction.CopyReceived,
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
            this.Type = ConnectionType.TCP;
            // These public fields hide the base members of the same name, so the arrays must be
            // copied into the base explicitly.
            base.ReadOptions = this.ReadOptions;
            base.WriteOptions = this.WriteOptions;
        }

        /// <summary>
        /// Takes "host" or "host:port" (port 1 to 65535); used by the next Connect.
        /// </summary>
        public override bool SetAddress(string address)
        {
            string host;
            int port;
            // Only validity matters here; the host and port that split produces are discarded.
            if (!split(address, out host, out port))
                return false;
            this.address = address.Trim();
            return true;
        }

        public override string GetAddress()
        {
            return address;
        }

        protected override Stream Open()
        {
            string host;
            int port;
            split(address, out host, out port);
            client = new TcpClient();
            // Wait returns false if ConnectTime passes before the connect completes. A refused
            // connection surfaces instead as an AggregateException thrown by Wait.
            if (!client.ConnectAsync(host, port).Wait(ConnectTime))
                throw new IOException("No answer from " + address);
            return client.GetStream();
        }

        protected override void Close()
        {
            if (client != null)
                client.Dispose();
            // Setting client to null makes a second Close do nothing.
            client = null;
        }

        protected override void SetWaitTime(int waitTime)
        {
            // Open must have run first, because client is null before Open and after Close.
            client.ReceiveTimeout = waitTime;
        }

        private static bool split(string address, out string host, out int port)
        {
            host = null;
            port = DefaultPort;
            if (string.IsNullOrWhiteSpace(address))
                return false;
            // For " pc:80 ", trimming and splitting gives ["pc","80"], so the port is 80. "pc"
            // gives one part and keeps DefaultPort. "a:b:c" and ":80" fail.
            string[] parts = address.Trim().Split(':');
            host = parts[0];
            if (parts.Length > 2 || host.Length == 0)
                return false;
            // A failed TryParse sets port to 0, which the range check then rejects.
            return parts.Length == 1 || (int.TryParse(parts[1], out port) && port > 0 && port < 65536);
        }

        public bool IsAvailable()
        {
            return false;
        }

        public string[] GetAddresses()
        {
            return null;
        }
    }
}
