/*
 * Defines an abstract device link that connects, disconnects, reads and writes byte data by
 * address string, and exposes its read and write steps as CommsOption arrays, together with a
 * no-op implementation for when no link exists. The error code is read-and-clear: reading
 * ErrorCode returns the stored value and resets it to -1.
 */
using System;

namespace MileMex.EasySet.Core.Communications
{
    public abstract class Connection
    {
        /// <summary>
        /// Protocol type id
        /// </summary>
        public ConnectionType Type;
        public int LangIndex;
        public int HelpIndex;
        /// <summary>
        /// Holds error code of last error occurred (if occurred)
        /// No need to set to 0 on sucess, will be set to -1 after reading
        /// </summary>
        private int errorCode;
        /// <summary>
        /// The getter saves the value, then stores -1 through the setter before returning it, so a
        /// second read yields -1 unless a new error was set in between; e.g. after
        /// NoConnection.SetData, the first read gives 97 and the next gives -1.
        /// </summary>
        public int ErrorCode { get { var error = this.errorCode; this.ErrorCode = -1; return error; } set { this.errorCode = value; } }
        public CommsOption[] ReadOptions;
        public CommsOption[] WriteOptions;
        public abstract bool Connect();
        public abstract bool Disconnect();
        public abstract byte[] GetData(string address);
        public abstract byte[] GetData(string address,int waitTime);
        public abstract bool SetData(string address, byte[] data);
        public abstract bool IsConnected();
        public abstract int GetLastErrorMessage();
        public abstract bool SetAddress(string address);
        public abstract string GetAddress();
    }

    /// <summary>
    /// Reads return null, writes fail and record error 97, and IsConnected reports false.
    /// </summary>
    public class NoConnection : Connection
    {
        /// <summary>
        /// These new fields hide the base ReadOptions and WriteOptions; the constructor hands them
        /// to the base fields, so code holding a Connection reference sees the same steps.
        /// </summary>
        public readonly CommsOption[] ReadOptions = {new CommsOption()
                                                        { Action = IOAction.None,
                                                          LanguageIndex = -1}
                                                    };
        public readonly CommsOption[] WriteOptions = { new CommsOption()
                                                        { Action = IOAction.None,
                                                          LanguageIndex = -1}
                                                    };
        private bool connected;

        public NoConnection() : base()
        {
            Type = ConnectionType.NotConnected;
            base.ReadOptions = this.ReadOptions;
            base.WriteOptions = this.WriteOptions;
            this.LangIndex = 4000; //Not connected.
            this.HelpIndex = 4001;
            // Set through the property, so the first read of ErrorCode after construction returns
            // 97.
            this.ErrorCode = 97;
            this.connected = false;
        }

        public override bool Connect()
        {
            return true;
        }

        public override bool Disconnect()
        {
            // Returns true only when the flag was set, and clears it in the same step.
            if(this.connected)
            {
                this.connected = false;
                return true;
            }

            return false;
        }

        public override byte[] GetData(string address)
        {
            // Null rather than an empty array, so callers must check for null before using the
            // result.
            return null;
        }

        public override byte[] GetData(string address, int waitTime)
        {
            return null;
        }


        /// <summary>
        /// Reading ErrorCode resets it to -1, so the value is written straight back; this lets
        /// callers peek without consuming the code.
        /// </summary>
        public override int GetLastErrorMessage()
        {
            var error = ErrorCode;
            ErrorCode = error;
            return error;
        }

        public override bool IsConnected()
        {
            return false;
        }

        public override bool SetData(string address, byte[] data)
        {
            // Each failed write sets error 97 again, replacing any -1 left by an earlier read.
            ErrorCode = 97;
            return false;
        }

        public override bool SetAddress(string address)
        {
            return false;
        }

        public override string GetAddress()
        {
            return "";
        }
    }
}
