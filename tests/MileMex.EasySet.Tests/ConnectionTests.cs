/*
 * Runs the links against ControllerServer on the loopback address. One test writes and reads back
 * through a WiFiConnection; the other checks the error codes a link gives when nothing answers.
 */
using System.Net;
using System.Net.Sockets;
using ControllerStandIn;
using MileMex.EasySet.Core.Communications;
using MileMex.EasySet.WindowsDesktop.Connections;
using Xunit;

namespace MileMex.EasySet.Tests;

public class ConnectionTests
{
    [Fact]
    public void WiFiConnectionSetsAndReadsBackThroughTheStandIn()
    {
        var server = new ControllerServer();
        // Port 0 lets the system pick a free port, and Start returns the one it took.
        int port = server.Start(0);
        try
        {
            var link = new WiFiConnection();
            Assert.Equal(ConnectionType.TCP, link.Type);
            Assert.Equal(new[] { IOAction.WriteAndRead, IOAction.WaitForReceive, IOAction.CopyReceived },
                ((Connection)link).ReadOptions.Select(o => o.Action));
            Assert.True(link.SetAddress("127.0.0.1:" + port));
            Assert.True(link.Connect());
            Assert.True(link.IsConnected());

            byte[] row = { 1, 3, 0x05, 128, 0 };
            Assert.True(link.SetData("1/AO/1/3", row));
            Assert.Equal(row, link.GetData("1/AO/1/3"));
            Assert.Equal(new byte[] { 0, 1, 7, 0 }, link.GetData("ID"));

            Assert.True(link.Disconnect());
            Assert.False(link.IsConnected());
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void ALinkWhereNothingAnswersGivesErrorCode95()
    {
        // Borrowing a free port and stopping at once leaves a port where, most likely, nothing
        // listens.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int closedPort = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        var link = new WiFiConnection();
        Assert.True(link.SetAddress("127.0.0.1:" + closedPort));
        Assert.False(link.Connect());
        Assert.Equal(95, link.ErrorCode);
        // A read after a failed Connect is expected to give 97, the code for nothing connected.
        Assert.Null(link.GetData("ID"));
        Assert.Equal(97, link.ErrorCode);

        var serial = new SerialConnection("/dev/ttyEasySetNone");
        Assert.False(serial.Connect());
        // GetLastErrorMessage is expected to leave the stored 95 in place.
        Assert.Equal(95, serial.GetLastErrorMessage());
    }
}
