/*
 * Builds configurations from the HardwareDefaults models and checks what ContentController does
 * with them. It checks the element counts, the XML save and load round trip, loading when some
 * elements fail, and change tracking. It also covers name and parameter export, firmware
 * conversion and single-point templates. Each test makes fresh controllers with Create, so the
 * configurations it compares never share state.
 */
using System.Xml.Linq;
using MileMex.EasySet.Core;
using MileMex.EasySet.Core.Hardware;
using MileMex.EasySet.Core.Hardware.ControlLoops;
using Xunit;

namespace MileMex.EasySet.Tests;

public class ContentControllerTests
{
    /// <summary>
    /// Yields one index per HardwareDefaults entry, so each Theory below runs once for every model;
    /// an empty table would give no cases.
    /// </summary>
    public static IEnumerable<object[]> Models()
    {
        for (int i = 0; i < HardwareBuilder.HardwareDefaults.Length; i++)
            yield return new object[] { i };
    }

    /// <summary>
    /// Each call returns a new controller whose Current configuration is built from that model's
    /// builder.
    /// </summary>
    private static ContentController Create(int model)
    {
        var controller = new ContentController();
        controller.CreateHardware(HardwareBuilder.HardwareDefaults[model]);
        return controller;
    }

    [Theory]
    [MemberData(nameof(Models))]
    public void ACreatedConfigurationHasTheModelsCounts(int model)
    {
        var builder = HardwareBuilder.HardwareDefaults[model];
        var controller = Create(model);
        var current = controller.Current;

        // The input count comes from GetTotalPhysicalInputs rather than a single count field.
        Assert.Equal(builder.GetTotalPhysicalInputs(), current.uim.ui.Length);
        Assert.Equal(builder._VICOUNT, current.uim.vi.Length);
        Assert.Equal(builder._AOCOUNT, current.uom.aos.Length);
        // Binary outputs hold the digital outputs and the triacs together, so their count is the
        // sum of both builder counts.
        Assert.Equal(builder._DOCOUNT + builder._TRIACCOUNT, current.uom.bos.Length);
        Assert.Equal(builder._FANCOUNT, current.uom.fans.Length);
        Assert.Equal(builder._CLCOUNT, current.clm.cls.Length);
        Assert.Equal(builder._ALCOUNT, current.alm.als.Length);
        Assert.Equal(builder._TSCOUNT, current.tsm.ts.Length);
        // Models with no inputs, loops or analog outputs skip the link checks, since index 0 would
        // not exist.
        if (current.uim.ui.Length > 0 && current.clm.cls.Length > 0 && current.uom.aos.Length > 0)
        {
            // The first input drives the first loop, which drives the first analog output.
            Assert.Equal(1, current.uim.ui[0].getSignalType().enumIndex);
            Assert.Equal(1, current.uom.aos[0].getSourceType().enumIndex);
            Assert.True(current.clm.activeCL()[0]);
        }
        // A freshly created configuration must not count as changed.
        Assert.False(controller.ChangesMade());
    }

    [Theory]
    [MemberData(nameof(Models))]
    public void ASavedConfigurationLoadsBackEqual(int model)
    {
        var controller = Create(model);
        XDocument doc = controller.SaveXML();
        // Saving marks the state as saved, so ChangesMade is false straight after SaveXML.
        Assert.False(controller.ChangesMade());

        var loaded = new ContentController();
        Assert.True(loaded.LoadXML(doc));
        Assert.False(loaded.ChangesMade());
        // Each manager is compared with its own Equals; _FOCOUNT is a plain count and is compared
        // directly.
        Assert.True(loaded.Current.uim.Equals(controller.Current.uim));
        Assert.True(loaded.Current.uom.Equals(controller.Current.uom));
        Assert.True(loaded.Current.clm.Equals(controller.Current.clm));
        Assert.True(loaded.Current.alm.Equals(controller.Current.alm));
        Assert.True(loaded.Current.tsm.Equals(controller.Current.tsm));
        Assert.True(loaded.Current.upm.Equals(controller.Current.upm));
        Assert.Equal(controller.Current._FOCOUNT, loaded.Current._FOCOUNT);
    }

    [Fact]
    public void AConfigurationWithAnElementThatFailsLoadsTheOthers()
    {
        var controller = Create(0);
        XDocument doc = controller.SaveXML();
        // The last input, virtual input, output, fan, schedule, alarm and loop have an index that does
        // not parse.
        foreach (string kind in new[] { "UI", "VI", "AO", "BO", "FAN", "TS", "AL", "CL" })
            doc.Descendants(kind).Last().Element("index")!.Value = "x";

        var loaded = new ContentController();
        Assert.True(loaded.LoadXML(doc));
        var current = loaded.Current;
        // These are the counts the test expects for model 0 after the elements with the unparsable
        // index.
        Assert.Equal(7, current.alm.als.Length);
        Assert.Equal(11, current.tsm.ts.Length);
        Assert.Equal(5, current.uom.bos.Length);
        // Equals is asserted from both sides, so a difference is caught whichever object's Equals
        // runs.
        Assert.False(current.alm.Equals(controller.Current.alm));
        Assert.False(controller.Current.alm.Equals(current.alm));
        Assert.False(current.uom.Equals(controller.Current.uom));
        Assert.False(controller.Current.uom.Equals(current.uom));

        // The input's range change reaches the loop's schedules; switching it off reaches the
        // alarms and outputs.
        Assert.True(current.uim.ui[0].setDisplayMax(50));
        Assert.True(current.uim.ui[0].setSignalType(0));
        // After the input change each manager updates its versioning; the ToString checks then
        // require each first element's name in its manager's text.
        current.uom.UpdateVersioning();
        current.tsm.UpdateVersioning();
        current.alm.UpdateVersioning();
        current.clm.UpdateVersioning();
        Assert.Contains(current.alm.als[0].GetName(), current.alm.ToString());
        Assert.Contains(current.tsm.ts[0].GetName(), current.tsm.ToString());
        Assert.Contains(current.uom.bos[0].GetName(), current.uom.ToString());
        Assert.Contains(current.uim.vi[0].GetName(), current.uim.ToString());
        // defaultAll on every manager has no assertion; the test only needs these calls to
        // complete.
        current.uim.defaultAll();
        current.uom.defaultAll();
        current.tsm.defaultAll();
        current.alm.defaultAll();
        current.clm.defaultAll();
    }

    [Fact]
    public void ANameAndNotesAreChangesThatLoadBackAndAWrongRootIsRefused()
    {
        var controller = Create(0);
        // Saving between the changes clears ChangesMade, so each following assertion sees only the
        // one change made after that save.
        controller.SaveXML();
        controller.Current.alm.als[0].SetName("Boiler");
        Assert.True(controller.ChangesMade());
        controller.SaveXML();
        controller.Current.alm.als[0].SetNotes("Checked in May");
        Assert.True(controller.ChangesMade());
        controller.SaveXML();
        Assert.True(controller.Current.uim.vi[0].setTimeout(120));
        Assert.True(controller.ChangesMade());
        controller.SaveXML();
        Assert.True(controller.Current.upm.setFanOnly(true));
        Assert.True(controller.ChangesMade());
        controller.SaveXML();
        Assert.True(controller.Current.uom.aos[0].setMaxTransmitValue(50));
        Assert.True(controller.ChangesMade());

        var loaded = new ContentController();
        // Saving again before loading puts all the edits into the document that is loaded back.
        Assert.True(loaded.LoadXML(controller.SaveXML()));
        Assert.Equal("Boiler", loaded.Current.alm.als[0].GetName());
        Assert.Equal("Checked in May", loaded.Current.alm.als[0].GetNotes());

        // A document whose root is UIManager, not a whole configuration, makes LoadXML return
        // false.
        Assert.False(new ContentController().LoadXML(new XDocument(new XElement("UIManager"))));
    }

    [Fact]
    public void TheParameterExportListsEveryCollection()
    {
        var controller = Create(0);
        string text = controller.ExportParametersToText();

        foreach (var point in new PointCollection[] { controller.Current.upm, controller.Current.uim.ui[0], controller.Current.uim.vi[0],
            controller.Current.clm.cls[0], controller.Current.alm.als[0], controller.Current.tsm.ts[0],
            controller.Current.uom.aos[0], controller.Current.uom.bos[0], controller.Current.uom.fans[0] })
        {
            // For one point of each kind, the parameter of its first advanced wizard step,
            // followed by ", ", must appear in the export.
            Assert.Contains(point.Wizard.AdvancedSteps[0].Get().Parameter + ", ", text);
        }
    }

    [Fact]
    public void NamesAreExportedAndImportedIntoAnotherConfiguration()
    {
        var source = Create(0);
        source.Current.site = "Plant room";
        source.Current.uim.ui[1].SetName("Outside air");
        source.Current.clm.cls[0].SetName("Heating");
        source.Current.uom.fans[1].SetName("Supply fan");
        source.Current.alm.als[2].SetName("Frost");
        source.Current.tsm.ts[3].SetName("Weekend");

        var target = Create(0);
        // The target starts from the same model, so the indexes named in the source exist there
        // too. The site and each set name must come across through the text export.
        Assert.True(target.ImportNamesFromText(source.ExportNamesToText()));

        Assert.Equal("Plant room", target.Current.site);
        Assert.Equal("Outside air", target.Current.uim.ui[1].GetName());
        Assert.Equal("Heating", target.Current.clm.cls[0].GetName());
        Assert.Equal("Supply fan", target.Current.uom.fans[1].GetName());
        Assert.Equal("Frost", target.Current.alm.als[2].GetName());
        Assert.Equal("Weekend", target.Current.tsm.ts[3].GetName());
    }

    [Fact]
    public void TheFirmwareIsConvertedToAnOlderVersionAndBack()
    {
        var controller = Create(0);
        var saved = controller.SaveXML();

        // Asking for 1.2.0 is expected to leave minor 3, not 2.
        controller.ConvertFirmwareVersion(new[] { 1, 2, 0 });
        Assert.Equal(3, controller.Current.GetFirmwareMinor());
        controller.ConvertFirmwareVersion(new[] { 1, 7, 0 });

        Assert.Equal(7, controller.Current.GetFirmwareMinor());
        // HardwareModel rebuilt from the document saved before conversion is the reference; after
        // going down and back up, the inputs must equal it.
        Assert.True(controller.Current.uim.Equals(new HardwareModel(saved, true).uim));

        // The program's first model and one without outputs convert, and no conversion reaches a later new program.
        var start = new ContentController();
        // This builder sets only the TCX2 product series before the configuration is created.
        start.CreateHardware(new HardwareBuilder().ProductSeries(Hardware.ProductSeries.TCX2));
        start.ConvertFirmwareVersion(new[] { 1, 4, 0 });
        Create(1).ConvertFirmwareVersion(new[] { 1, 4, 0 });
        Create(0).ConvertFirmwareVersion(new[] { 1, 4, 0 });
        // A controller made after the conversions still reports minor 7.
        Assert.Equal(7, Create(0).Current.GetFirmwareMinor());
    }

    [Fact]
    public void ASinglePointTemplateLoadsIntoAnotherConfiguration()
    {
        var source = Create(0).Current;
        var target = Create(0).Current;
        source.uim.ui[0].SetName("Room");
        source.uom.aos[0].SetName("Valve");
        source.uom.bos[0].SetName("Pump");
        source.uom.fans[0].SetName("Fan");
        source.clm.cls[0].SetName("Loop");
        source.alm.als[0].SetName("Alarm");
        source.tsm.ts[0].SetName("Schedule");
        source.upm.SetName("Display");

        // Passing true loads each source point's own XDocument into the matching target point.
        target.uim.ui[0].loadSingle(source.uim.ui[0].GetXDocument(), true);
        target.uom.aos[0].loadSingle(source.uom.aos[0].GetXDocument(), true);
        target.uom.bos[0].loadSingle(source.uom.bos[0].GetXDocument(), true);
        target.uom.fans[0].loadSingle(source.uom.fans[0].GetXDocument(), true);
        target.clm.cls[0].loadSingle(source.clm.cls[0].GetXDocument(), true);
        target.alm.als[0].loadSingle(source.alm.als[0].GetXDocument(), true);
        target.tsm.ts[0].loadSingle(source.tsm.ts[0].GetXDocument(), true);
        target.upm.loadSingle(source.upm.GetXDocument(), true);
        ((FU1)target.clm.fu[0]).loadSingle(((FU1)source.clm.fu[0]).GetXDocument(), true);

        Assert.Equal("Room", target.uim.ui[0].GetName());
        Assert.Equal("Valve", target.uom.aos[0].GetName());
        Assert.Equal("Pump", target.uom.bos[0].GetName());
        Assert.Equal("Fan", target.uom.fans[0].GetName());
        Assert.Equal("Loop", target.clm.cls[0].GetName());
        Assert.Equal("Alarm", target.alm.als[0].GetName());
        Assert.Equal("Schedule", target.tsm.ts[0].GetName());
        Assert.Equal("Display", target.upm.GetName());
        // Analog outputs and loops are also compared whole with Equals; the other points are
        // checked by name only.
        Assert.True(target.uom.aos[0].Equals(source.uom.aos[0]));
        Assert.True(target.clm.cls[0].Equals(source.clm.cls[0]));
    }
}
