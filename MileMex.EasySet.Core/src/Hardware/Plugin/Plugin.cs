namespace MileMex.EasySet.Core.Hardware.Plugin
{
    /// <summary>
    /// A protocol plugin on the controller's port, tagged with its kind.
    /// </summary>
    public abstract class Plugin : PointCollection
    {
        public Plugins type;

        /// <summary>
        /// A plugin's options do not depend on other points, so there is nothing to re-add.
        /// </summary>
        internal override void UpdateOptionAvailability()
        {
        }
    }
}
