/*
 * Checks the limits and options of the point collections on a model of the first default hardware.
 * A loop's setpoint range follows its input's display range and reaches a schedule set on that
 * loop, and sources are offered only while active. Alarm delays keep to their range, points
 * compare by kind and flags, and loading refuses another collection's element. Connection rows
 * written by one collection are read back into another, using a format code built per wizard step
 * from each point's kind and a zero byte prefixed to each written row.
 */
using System.Xml.Linq;
using MileMex.EasySet.Core;
using MileMex.EasySet.Core.Hardware;
using MileMex.EasySet.Core.Hardware.Alarm;
using MileMex.EasySet.Core.Hardware.ControlLoops;
using MileMex.EasySet.Core.Hardware.TimeSchedules;
using MileMex.EasySet.Core.Data;
using Xunit;

namespace MileMex.EasySet.Tests;

/// <summary>
/// The limits and options of the point collections the jobs rest on.
/// </summary>
public class PointRuleTests
{
    private static HardwareModel Create()
    {
        var controller = new ContentController();
        controller.CreateHardware(HardwareBuilder.HardwareDefaults[0]);
        return controller.Current;
    }

    [Fact]
    public void ALoopsRangeIsItsInputsAndReachesTheSchedules()
    {
        var model = Create();
        var loop = model.clm.cls[0];
        var schedule = model.tsm.ts[0];
        Assert.True(schedule.setScheduleType(2));
        Assert.True(schedule.setNumberOutputOrMonth(1));

        // The first input shows 0 to 100.
        Assert.True(loop.setCLSetPoint(100));
        // The schedule, set to type 2 and number 1, shares the loop's 0 to 100 limit, so 101 fails
        // for both.
        Assert.False(loop.setCLSetPoint(101));
        Assert.False(schedule.setStartValue(101));

        // Lowering the input's display max to 50 lowers the loop's ceiling and the schedule's
        // start-value ceiling with it.
        Assert.True(model.uim.ui[0].setDisplayMax(50));
        Assert.False(loop.setCLSetPoint(60));
        Assert.Equal(50, schedule.getStartValue().valueCeiling);
    }

    [Fact]
    public void SourcesAreOfferedOnlyWhileTheyAreActive()
    {
        var model = Create();
        var fan = model.uom.fans[0];
        var schedule = model.tsm.ts[0];
        Assert.True(schedule.setScheduleType(2));

        // Loop 2 has no input yet.
        Assert.False(fan.setSource(2));
        Assert.False(schedule.setNumberOutputOrMonth(2));

        // Activating ui[1] and setting loop 2's input to 2 makes loop 2 available to the fan and
        // the schedule.
        Assert.True(model.uim.ui[1].setSignalType(1));
        Assert.True(model.clm.cls[1].setInput(2));
        Assert.True(fan.setSource(2));
        Assert.True(schedule.setNumberOutputOrMonth(2));
        // Refreshing an output's options offers each loop and input once.
        var output = model.uom.aos[0];
        output.UpdateOptionAvailability();

        // Switching the loop off takes it from the fan, the schedule and the output.
        Assert.True(model.clm.cls[1].setInput(0));
        Assert.Equal(0, fan.getSource().enumIndex);
        Assert.Equal(0, schedule.getNumberOutputOrMonth().enumIndex);
        // The output can no longer take source type 2, and once ui[1] is off it can no longer take
        // input number 2 either.
        Assert.False(output.setSourceType(2));
        Assert.True(model.uim.ui[1].setSignalType(0));
        Assert.False(output.setInputNumber(2));
    }

    [Fact]
    public void AnAlarmsDelayAndLimitsKeepToTheirRange()
    {
        var alarm = Create().alm.als[0];
        Assert.True(alarm.setAlarmType(1));
        // 600 is accepted, while -1, one past the delay's ceiling and config 99 are refused.
        Assert.True(alarm.setDelay(600));
        Assert.False(alarm.setDelay(-1));
        Assert.False(alarm.setDelay(alarm.getDelay().valueCeiling + 1));
        Assert.False(alarm.setConfig(99));
    }

    [Fact]
    public void PointsOfAnotherKindOrWithOtherFlagsDifferAndEqualPointsHashAlike()
    {
        // A virtual input's last comparison slot is a list before firmware 1.7 and a number after.
        var options = new[] { new Option { value = 0, langIndex = 4250 } };
        Point[] older = { new EnumPoint(0, 0, options, new List<int> { 0 }, "VI u9", 4250, 4251) };
        Point[] newer = { new IntPoint(0, 0, 0, 99, 111, "VI u9", 4638, 4639) };
        // The two points share a name but are of different kinds, so the lists compare unequal.
        Assert.False(Comparer.AreEqualUnordered(older, newer));

        Point[] flags = { new BoolArrayPoint(new[] { true, false }, new[] { false, false }, new[] { 1, 2 }, new List<int> { 0, 1 }, "UP 01", 1, 2) };
        Point[] changed = { flags[0].Clone() };
        ((BoolArrayPoint)changed[0]).isOn[1] = true;
        // A clone compares equal, and flipping one flag in a clone makes the lists differ.
        Assert.True(Comparer.AreEqualUnordered(flags, new[] { flags[0].Clone() }));
        Assert.False(Comparer.AreEqualUnordered(flags, changed));

        var first = new HelpPoint(0, 4010, 4011);
        var second = new HelpPoint(1, 4025, 4026);
        // Two HelpPoints built with different arguments still compare equal and hash alike.
        Assert.True(first.Equals(second));
        Assert.Equal(first.GetHashCode(), second.GetHashCode());
    }

    [Fact]
    public void AnElementOfAnotherKindIsRefused()
    {
        var model = Create();
        // A loop's XML given to an alarm, a schedule, an input or a fan throws, as do FU1 XML
        // given to FU2 and alarm XML given to a loop.
        XDocument loopDoc = model.clm.cls[0].GetXDocument();

        Assert.ThrowsAny<Exception>(() => model.alm.als[0].loadSingle(loopDoc, true));
        Assert.ThrowsAny<Exception>(() => model.tsm.ts[0].loadSingle(loopDoc, true));
        Assert.ThrowsAny<Exception>(() => model.uim.ui[0].loadSingle(loopDoc, true));
        Assert.ThrowsAny<Exception>(() => model.uom.fans[0].loadSingle(loopDoc, true));
        Assert.ThrowsAny<Exception>(() => ((FU2)model.clm.fu[1]).loadSingle(((FU1)model.clm.fu[0]).GetXDocument(), true));
        Assert.ThrowsAny<Exception>(() => model.clm.cls[0].loadSingle(model.alm.als[0].GetXDocument(), true));
    }

    [Fact]
    public void ConnectionRowsOfEachCollectionAreReadBack()
    {
        var source = Create();
        var target = Create();
        // Non-default values are set on alarm 1 and schedule 1 of the source, so the read-back
        // into a fresh model shows they were carried over.
        Assert.True(source.alm.als[1].setAlarmType(1));
        Assert.True(source.alm.als[1].setDelay(900));
        Assert.True(source.tsm.ts[1].setScheduleType(6));
        Assert.True(source.tsm.ts[1].setNumberOutputOrMonth(3));

        foreach (var (from, to) in new (PointCollection, PointCollection)[] { (source.alm.als[1], target.alm.als[1]), (source.tsm.ts[1], target.tsm.ts[1]) })
        {
            // Each advanced step gets a format code from its point's kind, and a BoolArrayPoint's
            // code depends on whether it has 7 flags.
            int[] formats = from.Wizard.AdvancedSteps.Select(s => s.Get() switch
            {
                MileMex.EasySet.Core.Data.BoolArrayPoint b => b.isOn.Length == 7 ? 0x09 : 0x0D,
                MileMex.EasySet.Core.Data.FloatPoint => 0x05,
                MileMex.EasySet.Core.Data.BoolPoint => 0x00,
                _ => 0x01
            }).ToArray();
            // The ui array goes first as the settings row, followed by each non-null written row
            // with a 0 byte prefixed to make six bytes.
            byte[] ui = new byte[7];
            var rows = from.ConnectionWrite(ui, formats).Where(r => r != null)
                .Select(r => new byte[] { 0, r[0], r[1], r[2], r[3], r[4] });
            Assert.True(to.ConnectionRead(new[] { ui }.Concat(rows).ToArray()));
        }

        Assert.Equal(source.alm.als[1].getDelay().value, target.alm.als[1].getDelay().value);
        Assert.Equal(6, target.tsm.ts[1].getScheduleType().enumIndex);
        Assert.Equal(3, target.tsm.ts[1].getNumberOutputOrMonth().enumIndex);

        // A virtual input's display max goes with its own format, and a calibration with the
        // device's max factor 1.
        var input = source.uim.vi[0];
        Assert.True(input.setCalibration(2));
        byte[] settings = { 0, 0, 0, 0, 0x40, 0, 0 };
        byte[][] written = input.ConnectionWrite(settings, new[] { 0x80, 0x01, 0x04, 0x90, 0x01, 0x01, 0x0E, 0x01, 0x01, 0x01 });
        object Decoded(byte[] r) => PointCollection.parameterRead(new byte[] { 0, r[0], r[1], r[2], r[3], r[4] }, settings);
        // Decoded prefixes a 0 byte as the read rows do and parses against the same settings; row
        // 2 gives the display max and row 6 the calibration of 2.
        Assert.Equal(input.getDisplayMax().value, Convert.ToSingle(Decoded(written[2])));
        Assert.Equal(2f, Decoded(written[6]));
    }

    [Fact]
    public void AnOutputsFractionalRuntimeAlarmIsTakenByTheWizard()
    {
        var output = Create().uom.bos[0];
        // With a PWM cycle of 10 set, wizard step 10 accepts the fractional 37.5, and the runtime
        // alarm holds it as a FloatPoint.
        Assert.True(output.setPWMCycle(10));
        Assert.True(output.Wizard.WizardSteps[10].Set(37.5f));
        Assert.Equal(37.5f, ((MileMex.EasySet.Core.Data.FloatPoint)output.getRuntimeAlarm()).value);
    }
}
