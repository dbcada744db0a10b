/*
 * Builds a model from the first default hardware and checks that changing one point collection
 * updates the options other collections offer. Each test sets a point, then reads validOptions or
 * enumIndex elsewhere. The pairs covered are alarms against analog output sources, outputs against
 * the first alarm, and loops against their input. The last test checks the math function of the
 * input after an active one, including after a save and load.
 */
using MileMex.EasySet.Core;
using MileMex.EasySet.Core.Hardware;
using Xunit;

namespace MileMex.EasySet.Tests;

/// <summary>
/// The options one point collection offers follow the activation of the others.
/// </summary>
public class ManagerHookTests
{
    private static HardwareModel Create()
    {
        var controller = new ContentController();
        controller.CreateHardware(HardwareBuilder.HardwareDefaults[0]);
        return controller.Current;
    }

    [Fact]
    public void AnAlarmOffersAnAnalogOutputOnlyWhileItIsUsed()
    {
        var model = Create();
        var alarm = model.alm.als[0];
        Assert.True(alarm.setAlarmType(4));
        // With alarm type 4, option 1 of the alarm's config is offered while aos[0] is in use.
        Assert.Contains(1, alarm.getConfig().validOptions);

        // Setting aos[0]'s source type to 0 withdraws option 1 and moves the alarm's config back
        // to index 0; source type 1 offers it again.
        Assert.True(model.uom.aos[0].setSourceType(0));
        Assert.DoesNotContain(1, alarm.getConfig().validOptions);
        Assert.Equal(0, alarm.getConfig().enumIndex);

        Assert.True(model.uom.aos[0].setSourceType(1));
        Assert.Contains(1, alarm.getConfig().validOptions);
    }

    [Fact]
    public void OutputsOfferTheFirstAlarmOnlyWhileItIsUsed()
    {
        var model = Create();
        var alarm = model.alm.als[0];
        Assert.True(alarm.setAlarmType(1));

        // Setting the first alarm's type to 0 removes option 0 from aos[0]'s alarm-for-0 choices
        // and from bos[0]'s alarm-on choices; type 1 brings it back.
        Assert.True(alarm.setAlarmType(0));
        Assert.DoesNotContain(0, model.uom.aos[0].getAlarmFor0().validOptions);
        Assert.DoesNotContain(0, model.uom.bos[0].getAlarmOn().validOptions);

        Assert.True(alarm.setAlarmType(1));
        Assert.Contains(0, model.uom.aos[0].getAlarmFor0().validOptions);
        Assert.Contains(0, model.uom.bos[0].getAlarmOn().validOptions);
    }

    [Fact]
    public void ALoopFollowsItsInputAndReachesTheOutputs()
    {
        var model = Create();
        Assert.True(model.clm.activeCL()[0]);

        // Loop 0 is active in the defaults; setting ui[0]'s signal type to 0 deactivates it and
        // resets aos[0]'s source type to 0.
        Assert.True(model.uim.ui[0].setSignalType(0));
        Assert.False(model.clm.activeCL()[0]);
        Assert.Equal(0, model.uom.aos[0].getSourceType().enumIndex);
    }

    [Fact]
    public void AnActiveInputOffersTheDifferentialToTheNextInputAlsoAfterALoad()
    {
        var controller = new ContentController();
        controller.CreateHardware(HardwareBuilder.HardwareDefaults[0]);
        var model = controller.Current;
        // Activating ui[3] and vi[2] makes option 4 appear in the math function of ui[4] and
        // vi[3], the next input of each kind.
        Assert.True(model.uim.ui[3].setSignalType(1));
        Assert.True(model.uim.vi[2].setSignalType(1));
        Assert.Contains(4, model.uim.ui[4].getMathfunction().validOptions);
        Assert.Contains(4, model.uim.vi[3].getMathfunction().validOptions);

        var loaded = new ContentController();
        // After SaveXML and LoadXML, the next inputs still offer option 4, while ui[3] and ui[2]
        // do not.
        Assert.True(loaded.LoadXML(controller.SaveXML()));
        var uim = loaded.Current.uim;
        Assert.Contains(4, uim.ui[4].getMathfunction().validOptions);
        Assert.Contains(4, uim.vi[3].getMathfunction().validOptions);
        Assert.DoesNotContain(4, uim.ui[3].getMathfunction().validOptions);
        Assert.DoesNotContain(4, uim.ui[2].getMathfunction().validOptions);
    }
}
