using System.Collections.ObjectModel;
using System.Linq;

namespace MileMex.EasySet.WindowsDesktop.Models
{
    /// <summary>
    /// The pages of the navigation tree, of which at most one is selected.
    /// </summary>
    public class TreeItemsCollection : ObservableCollection<TreeItemModel>
    {
        /// <summary>
        /// The selected page of treeItems, or null when none is selected.
        /// </summary>
        public TreeItemModel FindSelected(TreeItemsCollection treeItems)
        {
            return treeItems.FirstOrDefault(c => c.IsSelected);
        }

        /// <summary>
        /// Selects treeItem and clears the selection of every other page. A null treeItem (no page
        /// with the wanted Id) leaves the selection as it is.
        /// </summary>
        public void SelectTreeItem(TreeItemModel treeItem)
        {
            if (treeItem == null)
            {
                return;
            }
            foreach (var item in this.Where(c => c != treeItem))
            {
                item.IsSelected = false;
            }
            treeItem.IsSelected = true;
        }
    }
}
