using System.Collections.ObjectModel;

namespace MileMex.EasySet.WindowsDesktop.Models
{
    /// <summary>
    /// A connection type with the connections it offers. ComboboxChildTemplateSelector shows the
    /// child list only when Collection is set.
    /// </summary>
    public class ConnectionTypeModel
    {
        public ObservableCollection<ConnectionItemModel> Collection { get; set; }
    }
}
