using System;
using System.IO;
using MileMex.EasySet.Core.Communications;

namespace MileMex.EasySet.WindowsDesktop.Connections
{
    /// <summary>
    /// What the serial and the IP link share: one request and its reply at a time over a byte
    /// stream, in the Frame format. Error codes: 95 when the link cannot be opened, 96 when a
    /// reply does not come in time or the link breaks (the link is then closed), 97 when nothing
    /// is connected, otherwise the status the device answered.
    /// </summary>
    public abstract class FramedConnection : Connection
    {
        /// <summary>
        /// Milliseconds to wait for a reply when the caller names no time.
        /// </summary>
        public const int DefaultWaitTime = 2000;

        private readonly object transaction = new object();
        private Stream stream;

        /// <summary>
        /// Opens the link and returns its stream; throws when the other end cannot be reached.
        /// </summary>
        protected abstract Stream Open();

        /// <summary>
        /// Closes what Open opened.
        /// </summary>
        protected abstract void Close();

        /// <summary>
        /// Sets how long a read of the open stream may wait, in milliseconds.
        /// </summary>
        protected abstract void SetWaitTime(int waitTime);

        public override bool Connect()
        {
            lock (transaction)
            {
                if (stream != null)
                    return true;
                try
                {
                    stream = Open();
                    return true;
                }
                catch (Exception)
                {
                    Close();
                    ErrorCode = 95;
                    return false;
                }
            }
        }

        public override bool Disconnect()
        {
            lock (transaction)
            {
                if (stream == null)
                    return false;
                stream = null;
                Close();
                return true;
            }
        }

        public override bool IsConnected()
        {
            return stream != null;
        }

        public override byte[] GetData(string address)
        {
            return GetData(address, DefaultWaitTime);
        }

        /// <summary>
        /// Reads an address; null when the device refuses it or the link fails.
        /// </summary>
        public override byte[] GetData(string address, int waitTime)
        {
            return Exchange(address, null, waitTime);
        }

        public override bool SetData(string address, byte[] data)
        {
            return Exchange(address, data ?? new byte[0], DefaultWaitTime) != null;
        }

        /// <summary>
        /// Leaves the code in place, unlike reading ErrorCode.
        /// </summary>
        public override int GetLastErrorMessage()
        {
            var error = ErrorCode;
            ErrorCode = error;
            return error;
        }

        /// <summary>
        /// Sends one request and returns the reply's data, or null (ErrorCode then tells why).
        /// </summary>
        private byte[] Exchange(string address, byte[] data, int waitTime)
        {
            lock (transaction)
            {
                if (stream == null)
                {
                    ErrorCode = 97;
                    return null;
                }
                byte status;
                byte[] reply;
                try
                {
                    SetWaitTime(waitTime);
                    byte[] request = Frame.Request(address, data);
                    stream.Write(request, 0, request.Length);
                    stream.Flush();
                    if (!Frame.ReadReply(stream, out status, out reply))
                        throw new IOException("The link closed.");
                }
                catch (Exception e) when (e is IOException || e is TimeoutException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    // A late reply would answer the next request, so the link is not used again.
                    stream = null;
                    Close();
                    ErrorCode = 96;
                    return null;
                }
                if (status != Frame.StatusOk)
                {
                    ErrorCode = status;
                    return null;
                }
                return reply;
            }
        }
    }
}
