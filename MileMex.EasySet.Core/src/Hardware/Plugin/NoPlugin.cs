using MileMex.EasySet.Core.Data;

namespace MileMex.EasySet.Core.Hardware.Plugin
{
    /// <summary>
    /// A plugin "type" which signifies that no plugin should be attached to this device.
    /// </summary>
    /// <remarks>
    /// This class is barely more than just a placeholder; it serves to denote a port 
    /// or controller without a plugin attached. This class does, however, contribute
    /// to support for the EasySet multipurpose capabilities in that there are far fewer 
    /// null reference errors as well as default point values for "systems" and "serviceTool" 
    /// plugin types to write their own exceptions (i.e. protocols) later.
    /// </remarks>
    public class NoPlugin : Plugin
    {
        private PluginManager manager;
        /// <summary>
        /// The default constructor; sets this plugin's type to "None".
        /// </summary>
        public NoPlugin()
            : base()
        {
            // Wizard is null for this type, so callers must check it before using steps.
            type = Plugins.None;
            Wizard = null;
        }

        public override void DefaultAllPoints()
        {

        }
        internal override void UpdateOptionAvailability()
        {

        }
        /// <summary>
        /// Returning false tells the caller that nothing was read, because this type has no points.
        /// </summary>
        public override bool ConnectionRead(byte[][] data)
        {
            return false;
        }
        
        /// <summary>
        /// Null, not an empty array, signals that there are no register bytes to send.
        /// </summary>
        public override byte[][] ConnectionWrite(byte[] ui, int[] formats)
        {
            return null;
        }

        internal override void setManager(Manager manager)
        {
            this.manager = (PluginManager)manager;
        }
    }
}
