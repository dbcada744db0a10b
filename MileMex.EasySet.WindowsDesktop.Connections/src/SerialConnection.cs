using System.IO;
using System.IO.Ports;
using MileMex.EasySet.Core.Communications;

namespace MileMex.EasySet.WindowsDesktop.Connections
{
    /// <summary>
    /// The USB (serial port) link to a controller: the Frame format at 9600 baud, 8 data bits, no
    /// parity, one stop bit. The address is the port name, e.g. "COM3".
    /// </summary>
    public class SerialConnection : FramedConnection
    {
        public const int BaudRate = 9600;

        private string port;
        private SerialPort serialPort;

        public SerialConnection(string port)
        {
            this.port = port;
            Type = ConnectionType.Serial;
        }

        /// <summary>
        /// The names of the serial ports present now.
        /// </summary>
        public static string[] GetAvailableConnections()
        {
            return SerialPort.GetPortNames();
        }

        public override bool SetAddress(string address)
        {
            if (string.IsNullOrWhiteSpace(address))
                return false;
            port = address.Trim();
            return true;
        }

        public override string GetAddress()
        {
            return port;
        }

        protected override Stream Open()
        {
            serialPort = new SerialPort(port, BaudRate, Parity.None, 8, StopBits.One);
            serialPort.Open();
            return serialPort.BaseStream;
        }

        protected override void Close()
        {
            if (serialPort != null)
                serialPort.Dispose();
            serialPort = null;
        }

        protected override void SetWaitTime(int waitTime)
        {
            serialPort.ReadTimeout = waitTime;
        }
    }
}
