namespace MileMex.EasySet.WindowsDesktop.ViewModel
{
    /// <summary>
    /// What a PopupView shows: PopupTemplateSelector picks the view of the PopupViewModel by this
    /// value, and the PopupViewModel prepares the lists of the template popups when it is set.
    /// </summary>
    public enum PopupType
    {
        /// <summary>
        /// Read the configuration from the connected controller.
        /// </summary>
        ControllerOperationReadPopup,

        /// <summary>
        /// Write the open configuration to the connected controller.
        /// </summary>
        ControllerOperationWritePopup,

        /// <summary>
        /// Load a whole-program template.
        /// </summary>
        ControllerTemplateLoadPopup,

        /// <summary>
        /// Load a template into the selected point.
        /// </summary>
        ControllerTemplateLoadSinglePopup,

        /// <summary>
        /// Save the open program as a template.
        /// </summary>
        ControllerTemplateSavePopup,

        /// <summary>
        /// Save the selected point as a template.
        /// </summary>
        ControllerTemplateSaveSinglePopup,

        /// <summary>
        /// Pick a point to add to a graph.
        /// </summary>
        AddToGraphPopup,

        NexCloudPopup,

        CheckUpdatesPopup
    }
}
