// Stand-in for the controller device. It is not the controller and has none of its control
// logic: a small TCP server on 127.0.0.1 that answers the frames of the program's links
// (MileMex.EasySet.WindowsDesktop.Connections.Frame) from its own memory, so that the links and
// VectorComms can be run and tested without a controller.
using System.Net;
using System.Net.Sockets;
using MileMex.EasySet.Core.Communications;
using MileMex.EasySet.WindowsDesktop.Connections;

namespace ControllerStandIn;

/// <summary>
/// The addresses it answers (a request without data reads, with data writes):
/// "ID" (read only): product type, firmware major, minor, revision, as given at the start.
/// "CLOCK": year - 2000, month, day, hour, minute, second of its clock, which runs on from the
/// last time written.
/// "COPY" (write only): source and destination memory location; copies the whole store.
/// "LOCK/1" to "LOCK/3": the lock frames, 5 bytes each; bit 0x20 of byte 3 of frame 1 is the lock.
/// "LIVE/object/index": a live value, 4 bytes (IEEE float, high byte first); 0 until written.
/// "location/...": anything else that starts with a CopyLocations number is kept as written in
/// the store of that location and read back from it.
/// Status: 0 done, 1 nothing kept at the address or no such address, 2 data of the wrong size,
/// 5 the location cannot be written (Default holds the factory settings), 6 the copy source holds
/// nothing.
/// </summary>
public class ControllerServer
{
    public const byte NothingThere = 1, WrongSize = 2, CannotWrite = 5, SourceEmpty = 6;

    private readonly byte[] identity;
    private readonly Dictionary<CopyLocations, Dictionary<string, byte[]>> memory = new();
    private readonly Dictionary<string, byte[]> locks = new();
    private readonly Dictionary<string, byte[]> live = new();
    private TimeSpan clockOffset = TimeSpan.Zero;
    private readonly object sync = new();
    private TcpListener listener;

    public ControllerServer(int productType = 0, int firmwareMajor = 1, int firmwareMinor = 7, int firmwareRevision = 0)
    {
        identity = new[] { (byte)productType, (byte)firmwareMajor, (byte)firmwareMinor, (byte)firmwareRevision };
        foreach (CopyLocations location in Enum.GetValues<CopyLocations>())
            memory[location] = new Dictionary<string, byte[]>();
        // Unlocked, user password 9, controller password 241 (the UP defaults).
        locks["LOCK/1"] = new byte[] { 2, 1, 0x45, 0x00, 0 };
        locks["LOCK/2"] = new byte[] { 2, 2, 0x01, 9, 0 };
        locks["LOCK/3"] = new byte[] { 2, 3, 0x01, 241, 0 };
    }

    /// <summary>
    /// Listens on 127.0.0.1 at the port (0 takes a free one) and returns the port.
    /// </summary>
    public int Start(int port)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        new Thread(accept) { IsBackground = true }.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    public void Stop()
    {
        listener?.Stop();
    }

    private void accept()
    {
        try
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => serve(client)) { IsBackground = true }.Start();
            }
        }
        catch (SocketException)
        {
            // Stop closed the listener.
        }
        catch (ObjectDisposedException)
        {
        }
        catch (InvalidOperationException)
        {
            // Stop came before the first accept.
        }
    }

    private void serve(TcpClient client)
    {
        using (client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                while (Frame.ReadRequest(stream, out string address, out byte[] data))
                {
                    byte status = Answer(address, data, out byte[] reply);
                    byte[] frame = Frame.Reply(status, reply);
                    stream.Write(frame, 0, frame.Length);
                }
            }
            catch (IOException)
            {
                // The program closed its end.
            }
        }
    }

    /// <summary>
    /// Answers one request from memory; returns the status and sets the reply data.
    /// </summary>
    private byte Answer(string address, byte[] data, out byte[] reply)
    {
        reply = new byte[0];
        bool write = data.Length > 0;
        lock (sync)
        {
            if (address == "ID")
            {
                if (write)
                    return CannotWrite;
                reply = identity;
                return 0;
            }
            if (address == "CLOCK")
                return clock(write, data, ref reply);
            if (address == "COPY")
                return write && data.Length == 2 ? copy((CopyLocations)data[0], (CopyLocations)data[1]) : WrongSize;
            if (locks.ContainsKey(address))
            {
                if (!write)
                {
                    reply = locks[address];
                    return 0;
                }
                if (data.Length != 5)
                    return WrongSize;
                locks[address] = data;
                return 0;
            }
            if (address.StartsWith("LIVE/"))
            {
                if (!write)
                {
                    reply = live.TryGetValue(address, out byte[] value) ? value : new byte[4];
                    return 0;
                }
                if (data.Length != 4)
                    return WrongSize;
                live[address] = data;
                return 0;
            }
            string[] parts = address.Split('/', 2);
            if (parts.Length < 2 || !int.TryParse(parts[0], out int number) || !Enum.IsDefined(typeof(CopyLocations), number))
                return NothingThere;
            Dictionary<string, byte[]> store = memory[(CopyLocations)number];
            if (write)
            {
                if ((CopyLocations)number == CopyLocations.Default)
                    return CannotWrite;
                store[parts[1]] = data;
                return 0;
            }
            if (!store.TryGetValue(parts[1], out byte[] kept))
                return NothingThere;
            reply = kept;
            return 0;
        }
    }

    private byte clock(bool write, byte[] data, ref byte[] reply)
    {
        if (write)
        {
            if (data.Length != 6)
                return WrongSize;
            var set = new DateTime(2000 + data[0], data[1], data[2], data[3], data[4], data[5]);
            clockOffset = set - DateTime.Now;
            return 0;
        }
        DateTime now = DateTime.Now + clockOffset;
        reply = new[] { (byte)(now.Year - 2000), (byte)now.Month, (byte)now.Day, (byte)now.Hour, (byte)now.Minute, (byte)now.Second };
        return 0;
    }

    private byte copy(CopyLocations source, CopyLocations destination)
    {
        if (!memory.ContainsKey(source) || memory[source].Count == 0)
            return SourceEmpty;
        if (!memory.ContainsKey(destination) || destination == CopyLocations.Default)
            return CannotWrite;
        memory[destination] = new Dictionary<string, byte[]>(memory[source]);
        return 0;
    }
}
