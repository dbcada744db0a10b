namespace MileMex.EasySet.WindowsDesktop.Models
{
    /// <summary>
    /// A wizard step that only informs (a title, a help text and, through its Parameter, a
    /// picture) and holds no value. Its StepIndex is -1, as it has no advanced step.
    /// </summary>
    public class SetupHelpItemModel : SetupBaseItemModel
    {
    }
}
