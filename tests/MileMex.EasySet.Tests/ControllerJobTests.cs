using System.Net;
using System.Net.Sockets;
using ControllerStandIn;
using MileMex.EasySet.Core;
using MileMex.EasySet.Core.Communications;
using MileMex.EasySet.Core.Hardware;
using MileMex.EasySet.Core.Hardware.Plugin;
using MileMex.EasySet.WindowsDesktop.Connections;
using Xunit;

namespace MileMex.EasySet.Tests;

/// <summary>
/// The controller jobs through ContentController.VectorComms, over the IP link to the controller
/// stand-in on 127.0.0.1.
/// </summary>
public class ControllerJobTests : IDisposable
{
    /// <summary>
    /// The last three arguments match the firmware major, minor and revision that the first test
    /// reads back as 1, 7 and 2.
    /// </summary>
    private readonly ControllerServer server = new ControllerServer(0, 1, 7, 2);
    private readonly int port;
    private readonly ContentController controller = new ContentController();

    public ControllerJobTests()
    {
        port = server.Start(0);
    }

    public void Dispose()
    {
        controller.VectorComms.LiveDataManager.stopData();
        controller.VectorComms.ChangeConnection(new NoConnection());
        server.Stop();
    }

    private static WiFiConnection Link(int port)
    {
        var link = new WiFiConnection();
        Assert.True(link.SetAddress("127.0.0.1:" + port));
        return link;
    }

    private VectorComms Connect()
    {
        controller.VectorComms.ChangeConnection(Link(port));
        return controller.VectorComms;
    }

    /// <summary>
    /// Gets a loopback port that was free a moment ago: binding port 0 lets the system pick one,
    /// its number is read, and stopping the listener leaves nothing answering there.
    /// </summary>
    private static int ClosedPort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int closed = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return closed;
    }

    [Fact]
    public void TheScanSkipsAPortWhereNothingAnswersAndTheFirmwareIsRead()
    {
        var comms = controller.VectorComms;
        var silent = Link(ClosedPort());
        var standIn = Link(port);

        Assert.Same(standIn, comms.ScanForConnection(new Connection[] { silent, standIn }));
        Assert.Null(comms.ScanForConnection(new Connection[] { silent }));

        comms.ChangeConnection(standIn);
        Assert.True(comms.GetControllerConnected());
        Assert.True(comms.IsConnectedToVector());
        Assert.Equal(new[] { 1, 7, 2 }, new[] { comms.GetFirmwareMajor(), comms.GetFirmwareMinor(), comms.GetFirmwareRevision() });
    }

    [Fact]
    public void AConfigurationWrittenIsReadBackEqual()
    {
        var comms = Connect();
        controller.CreateHardware(HardwareBuilder.HardwareDefaults[0]);
        var model = controller.Current;
        model.pm = new PluginManager(Plugins.BACnetIP);
        Assert.True(model.uom.aos[0].setMaximumHeatOutput(80));
        Assert.True(model.alm.als[2].setAlarmType(1));
        Assert.True(model.tsm.ts[0].setScheduleType(2));
        // Flipping economy mode makes at least one setting differ from the defaults, whatever its
        // default is.
        Assert.True(model.upm.setEconomyMode(!model.upm.getEconomyMode().isOn));

        Assert.True(comms.WriteCheck(model));
        Assert.True(comms.WriteToController(model));
        // The model read back is compared with the written one manager by manager.
        HardwareModel read = comms.CreateFromController(false);

        Assert.NotNull(read);
        Assert.True(read.uim.Equals(model.uim));
        Assert.True(read.clm.Equals(model.clm));
        Assert.True(read.alm.Equals(model.alm));
        Assert.True(read.tsm.Equals(model.tsm));
        Assert.True(read.upm.Equals(model.upm));
        Assert.True(read.pm.Equals(model.pm));
        Assert.Equal(80, read.uom.aos[0].getMaximumHeatOutput().value);
        // Loading the read-back XML must leave the controller reporting no changes.
        Assert.True(controller.LoadXML(read.GetXDocument()));
        Assert.False(controller.ChangesMade());
    }

    [Fact]
    public void AConfigurationForAnotherModelFailsTheWriteCheck()
    {
        var comms = Connect();
        controller.CreateHardware(HardwareBuilder.HardwareDefaults[1]);
        Assert.False(comms.WriteCheck(controller.Current));

        comms.ChangeConnection(new NoConnection());
        Assert.False(comms.WriteToController(controller.Current));
        Assert.Null(comms.CreateFromController(false));
    }

    [Fact]
    public void MemoryIsCopiedAndEachFailureHasItsCode()
    {
        var comms = Connect();
        controller.CreateHardware(HardwareBuilder.HardwareDefaults[0]);

        // Nothing was written yet, so there is nothing to copy.
        Assert.Equal(6, comms.CopyMemory(CopyLocations.EEPROM1, CopyLocations.RunTime));
        Assert.True(comms.WriteToController(controller.Current));
        Assert.Equal(0, comms.CopyMemory(CopyLocations.RunTime, CopyLocations.EEPROM2));
        // The factory settings cannot be overwritten.
        Assert.Equal(5, comms.CopyMemory(CopyLocations.EEPROM2, CopyLocations.Default));

        // Copying the saved EEPROM2 back into RunTime succeeds, and the controller can still be
        // read afterwards.
        Assert.Equal(0, comms.CopyMemory(CopyLocations.EEPROM2, CopyLocations.RunTime));
        Assert.NotNull(comms.CreateFromController(false));
    }

    [Fact]
    public void TheClockIsSetAndTheControllerLockedAndUnlocked()
    {
        var comms = Connect();
        var other = Link(port);
        Assert.True(other.Connect());
        // A second link first sets the clock to a fixed old value, so the check below can only
        // pass if UpdateControllerDatetime wrote the clock.
        Assert.True(other.SetData("CLOCK", new byte[] { 1, 1, 1, 0, 0, 0 }));

        Assert.True(comms.UpdateControllerDatetime());
        byte[] clock = other.GetData("CLOCK");
        DateTime now = DateTime.Now;
        // The clock's first byte holds the year minus 2000, for example 26 for 2026, followed by
        // the month and the day.
        Assert.Equal(now.Year - 2000, clock[0]);
        Assert.Equal(now.Month, clock[1]);
        Assert.Equal(now.Day, clock[2]);

        // The controller starts unlocked, and each lock write is read back through GetLockedState.
        Assert.False(comms.GetLockedState());
        Assert.True(comms.WriteControllerLockState(true));
        Assert.True(comms.GetLockedState());
        Assert.True(comms.WriteControllerLockState(false));
        Assert.False(comms.GetLockedState());
    }

    [Fact]
    public void LiveDataArrivesAndIsSummedUp()
    {
        var comms = Connect();
        var live = comms.LiveDataManager;
        var writer = Link(port);
        Assert.True(writer.Connect());
        // Value 20 is written before live data starts, so the first sample collected is 20.
        Assert.True(writer.SetData("LIVE/AO/1", Value(20)));

        // With ALLOW_START false, startData refuses to start; once it is set back to true,
        // startData starts.
        live.ALLOW_START = false;
        Assert.False(live.startData(false));
        live.ALLOW_START = true;
        Assert.True(live.startData(false));

        // Waits up to 3 seconds for a first AO 1 sample, then writes 30 and waits up to 8 seconds
        // for a second one.
        Assert.True(SpinWait.SpinUntil(() => live.getData(Objects.AO, 1).Length >= 1, 3000));
        Assert.True(writer.SetData("LIVE/AO/1", Value(30)));
        Assert.True(SpinWait.SpinUntil(() => live.getData(Objects.AO, 1).Length >= 2, 8000));
        live.stopData();

        Assert.Equal(30, live.getMostRecent(Objects.AO, 1).Value);
        Assert.Equal(30, live.getMax(Objects.AO, 1).Value);
        Assert.Equal(20, live.getMin(Objects.AO, 1).Value);
        // The average of the two samples, 20 and 30, is 25; the minimum and maximum keep both
        // ends.
        Assert.Equal(25, live.getAverage(Objects.AO, 1));
        Assert.Contains("AO,1,", live.getAllCSV());

        // reset clears only AO 1, and UI 1 keeps its samples until resetAll clears everything.
        live.reset(Objects.AO, 1);
        Assert.Empty(live.getData(Objects.AO, 1));
        Assert.NotEmpty(live.getData(Objects.UI, 1));
        live.resetAll();
        Assert.Empty(live.getData(Objects.UI, 1));
    }

    /// <summary>
    /// Encodes a float as four bytes in big-endian order, reversing BitConverter's output on
    /// little-endian hosts; for example, 20f gives 0x41 0xA0 0x00 0x00.
    /// </summary>
    private static byte[] Value(float value)
    {
        byte[] bytes = BitConverter.GetBytes(value);
        if (BitConverter.IsLittleEndian)
            Array.Reverse(bytes);
        return bytes;
    }
}
