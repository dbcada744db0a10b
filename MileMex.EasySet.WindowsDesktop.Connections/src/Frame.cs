using System;
using System.IO;
using System.Text;

namespace MileMex.EasySet.WindowsDesktop.Connections
{
    /// <summary>
    /// The one plain frame format of every link to a controller. A request carries an address and
    /// data, a reply a status and data:
    /// request = address length (1 byte), address (ASCII), data length (2 bytes, high first), data;
    /// reply   = status (1 byte), data length (2 bytes, high first), data.
    /// A request without data reads the address, a request with data writes it. Status 0 is
    /// success; any other status is the device's error code and is reported as the link's
    /// ErrorCode.
    /// </summary>
    public static class Frame
    {
        public const byte StatusOk = 0;

        /// <summary>
        /// Builds a request frame. A null data array counts as empty, i.e. a read.
        /// </summary>
        public static byte[] Request(string address, byte[] data)
        {
            byte[] name = Encoding.ASCII.GetBytes(address ?? "");
            if (name.Length > byte.MaxValue)
                throw new ArgumentException("An address holds at most 255 characters.");
            return Join(new[] { (byte)name.Length }, name, data);
        }

        public static byte[] Reply(byte status, byte[] data)
        {
            return Join(new[] { status }, new byte[0], data);
        }

        /// <summary>
        /// Reads one request. Returns false when the stream ends before a whole frame arrived.
        /// </summary>
        public static bool ReadRequest(Stream stream, out string address, out byte[] data)
        {
            address = null;
            data = null;
            byte[] length = ReadExactly(stream, 1);
            if (length == null)
                return false;
            byte[] name = ReadExactly(stream, length[0]);
            if (name == null || (data = ReadData(stream)) == null)
                return false;
            address = Encoding.ASCII.GetString(name);
            return true;
        }

        /// <summary>
        /// Reads one reply. Returns false when the stream ends before a whole frame arrived.
        /// </summary>
        public static bool ReadReply(Stream stream, out byte status, out byte[] data)
        {
            status = 0;
            data = null;
            byte[] head = ReadExactly(stream, 1);
            if (head == null || (data = ReadData(stream)) == null)
                return false;
            status = head[0];
            return true;
        }

        private static byte[] Join(byte[] head, byte[] middle, byte[] data)
        {
            data = data ?? new byte[0];
            if (data.Length > ushort.MaxValue)
                throw new ArgumentException("A frame holds at most 65535 data bytes.");
            byte[] frame = new byte[head.Length + middle.Length + 2 + data.Length];
            head.CopyTo(frame, 0);
            middle.CopyTo(frame, head.Length);
            frame[head.Length + middle.Length] = (byte)(data.Length >> 8);
            frame[head.Length + middle.Length + 1] = (byte)data.Length;
            data.CopyTo(frame, head.Length + middle.Length + 2);
            return frame;
        }

        private static byte[] ReadData(Stream stream)
        {
            byte[] length = ReadExactly(stream, 2);
            return length == null ? null : ReadExactly(stream, (length[0] << 8) | length[1]);
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            for (int read = 0; read < count;)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0)
                    return null;
                read += n;
            }
            return buffer;
        }
    }
}
