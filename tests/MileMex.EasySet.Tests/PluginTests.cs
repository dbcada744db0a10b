/*
 * Checks the plugin layer. Each plugin type saves through PluginManager and loads back equal, and
 * no plugin saves as an empty manager. Older BACnet and Modbus elements load as BACnetMSTP and
 * ModbusRTU, wrong roots throw, and unknown plugin elements are counted as failures. The tests
 * also walk the BACnetIP wizard, whose device object ID is spread over the four ids at two decimal
 * digits each. They check point limits, options, and that getters hand out copies.
 */
using System.Xml.Linq;
using MileMex.EasySet.Core.Data;
using MileMex.EasySet.Core.Hardware.Plugin;
using Xunit;

namespace MileMex.EasySet.Tests;

public class PluginTests
{
    /// <summary>
    /// Moves the first int parameter of the plugin to another value it accepts.
    /// </summary>
    private static int ChangeFirstInt(Plugin plugin)
    {
        foreach (var step in plugin.Wizard.AdvancedSteps)
        {
            if (step.Get() is IntPoint point)
            {
                // Picks the ceiling unless the point already sits there, in which case it picks
                // the floor; for example, value 0 in 0..255 becomes 255.
                int value = point.value == point.valueCeiling ? point.valueFloor : point.valueCeiling;
                Assert.True(step.Set(value));
                return value;
            }
        }
        // Reached only when no advanced step holds an IntPoint.
        throw new InvalidOperationException("no int parameter");
    }

    [Theory]
    [InlineData(Plugins.BACnetIP)]
    [InlineData(Plugins.BACnetMSTP)]
    [InlineData(Plugins.ModbusRTU)]
    [InlineData(Plugins.ModbusTCP)]
    public void EachPluginIsSavedAndLoadedBackEqual(Plugins type)
    {
        var manager = new PluginManager(type);
        int value = ChangeFirstInt(manager.plugin);
        // The changed manager must differ from a fresh one, or the round trip below would show
        // nothing.
        Assert.False(manager.Equals(new PluginManager(type)));

        // savefail and fails count points that failed to save and to load; both must be 0, and the
        // loaded text must show the changed value.
        XDocument doc = manager.GetXDocument(out int savefail);
        var loaded = new PluginManager(doc, true, out int fails);

        Assert.Equal(0, savefail);
        Assert.Equal(0, fails);
        Assert.Equal(type, loaded.plugin.type);
        Assert.True(loaded.Equals(manager));
        Assert.Contains(value.ToString(), loaded.ToString());

        if (type == Plugins.ModbusTCP)
        {
            // The access point and the storage values count as changes too.
            var tcp = new ModbusTCP();
            Assert.True(tcp.setStorage4(0));
            Assert.False(tcp.Equals(new ModbusTCP()));
            tcp = new ModbusTCP();
            Assert.True(tcp.setAccessPoint(1));
            Assert.False(tcp.Equals(new ModbusTCP()));
        }
    }

    [Fact]
    public void NoPluginIsSavedAsAnEmptyManager()
    {
        var manager = new PluginManager(Plugins.None);
        XDocument doc = manager.GetXDocument(out _);

        // With Plugins.None, the root holds no child element, and loading it back gives a NoPlugin
        // with a count of 0.
        Assert.Empty(doc.Root.Elements());
        var loaded = new PluginManager(doc, true, out int fails);
        Assert.Equal(0, fails);
        Assert.IsType<NoPlugin>(loaded.plugin);
        Assert.True(loaded.Equals(manager));
        Assert.Equal(0, loaded.getCount());
    }

    [Fact]
    public void OlderPluginElementsLoadAsTheirNewerClasses()
    {
        var bacnet = new BACnet();
        var modbus = new Modbus();

        // Each older plugin's root is wrapped in a PluginManager root, the same shape a saved
        // manager has.
        var fromBACnet = new PluginManager(new XDocument(new XElement("PluginManager", bacnet.GetXDocument().Root)), true, out int bacnetFails);
        var fromModbus = new PluginManager(new XDocument(new XElement("PluginManager", modbus.GetXDocument().Root)), true, out int modbusFails);

        Assert.Equal(0, bacnetFails + modbusFails);
        Assert.IsType<BACnetMSTP>(fromBACnet.plugin);
        Assert.IsType<ModbusRTU>(fromModbus.plugin);

        // Loaded straight from their own elements, the wizard's device object ID is the saved ids
        // and the points can be set back to their defaults.
        Assert.True(bacnet.setId4(2));
        var wifi = new WiFi();
        Assert.True(wifi.setId4(3));
        var bacnetLoaded = new BACnet(bacnet.GetXDocument());
        var wifiLoaded = new WiFi(wifi.GetXDocument());
        // With two decimal digits per id, 2010000 reads as id4 2, id3 1, id2 0 and id1 0; 3010000
        // and 4010000 differ only in id4.
        Assert.Equal(2010000, ((IntPoint)bacnetLoaded.Wizard.WizardSteps[3].Get()).value);
        Assert.Equal(3010000, ((IntPoint)wifiLoaded.Wizard.WizardSteps[3].Get()).value);
        var mstp = (BACnetMSTP)fromBACnet.plugin;
        Assert.True(mstp.setId4(4));
        Assert.Equal(4010000, ((IntPoint)mstp.Wizard.WizardSteps[3].Get()).value);
        // DefaultAllPoints sets the loaded points back to their defaults, so id4 returns to 0.
        bacnetLoaded.DefaultAllPoints();
        wifiLoaded.DefaultAllPoints();
        Assert.Equal(0, bacnetLoaded.getId4().value);
        Assert.Equal(0, wifiLoaded.getId4().value);
    }

    [Fact]
    public void AWrongRootIsRefusedAndABrokenPluginIsCounted()
    {
        // A root other than PluginManager throws, and so does a BACnetMSTP element handed to
        // BACnetIP.
        Assert.ThrowsAny<Exception>(() => new PluginManager(new XDocument(new XElement("UIManager")), true, out _));
        Assert.ThrowsAny<Exception>(() => new BACnetIP(new BACnetMSTP().GetXDocument()));

        var manager = new PluginManager(Plugins.ModbusTCP);
        // The unknown child counts as one failure, and the manager keeps its ModbusTCP plugin.
        manager.loadXML(new XDocument(new XElement("PluginManager", new XElement("Unknown"))), true, out int fails);
        Assert.Equal(1, fails);
        Assert.Equal(Plugins.ModbusTCP, manager.plugin.type);
    }

    [Fact]
    public void TheBACnetIPWizardIsWalkedStepByStep()
    {
        var plugin = new BACnetIP();
        var wizard = plugin.Wizard;

        // DHCP on skips the four address steps.
        Assert.True(wizard.Set(true));
        Assert.Equal(5, wizard.CurrentStep);

        // A device object ID out of range keeps the wizard on its step.
        Assert.False(wizard.Set(5000000));
        Assert.Equal(5, wizard.CurrentStep);

        // The device object ID is split into the four ids, lowest first.
        Assert.True(wizard.Set(123456));
        Assert.Equal(6, wizard.CurrentStep);
        // 123456 splits into 56, 34 and 12 from the lowest digits up, and id4 gets 0.
        Assert.Equal(56, plugin.getId1().value);
        Assert.Equal(34, plugin.getId2().value);
        Assert.Equal(12, plugin.getId3().value);
        Assert.Equal(0, plugin.getId4().value);

        // Ids read from a device show in the device object ID.
        Assert.True(plugin.setId4(1));
        // Setting id4 to 1 adds 1 * 1000000, so step 5 reads 1123456.
        Assert.Equal(1123456, ((IntPoint)wizard.WizardSteps[5].Get()).value);

        // A value of the wrong kind is refused and leaves the wizard on step 6.
        Assert.False(wizard.Set("not an option"));
        Assert.Equal(6, wizard.CurrentStep);
    }

    [Fact]
    public void PointsKeepToTheirLimitsAndOptions()
    {
        var plugin = new BACnetIP();

        // The first address byte accepts only 0 to 255.
        Assert.False(plugin.setIpAddress0(256));
        Assert.False(plugin.setIpAddress0(-1));
        Assert.True(plugin.setIpAddress0(255));
        Assert.Equal(255, plugin.getIpAddress0().value);

        // Reset takes the codes 0, 1 and 7 only.
        Assert.False(plugin.setReset(2));
        Assert.True(plugin.setReset(7));
        Assert.Equal(7, plugin.getReset().enumIndex);

        // A getter hands out a copy.
        plugin.getIpAddress0().value = 3;
        Assert.Equal(255, plugin.getIpAddress0().value);
    }
}
