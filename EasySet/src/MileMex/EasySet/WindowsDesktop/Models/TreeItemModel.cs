using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;

namespace MileMex.EasySet.WindowsDesktop.Models
{
    /// <summary>
    /// A page of the navigation tree. Id picks the page's view (0 home, 1 controller, 10 load,
    /// save and share, 11 connection, 12 settings, 13 plugins, 15 controller program, 16 file
    /// operations); Items are the program items listed under it, if any.
    /// </summary>
    public class TreeItemModel : ObservableObject
    {
        #region Fields

        /// <summary>
        /// The separator between the parts of a route.
        /// </summary>
        internal const string RouteSeparator = " > ";

        private const string HomeHtmlPath = "home.html";

        private string _text;
        private ObservableCollection<ProgramItem> _items;
        private bool _isSelected;

        #endregion

        #region Public Properties

        public int Id { get; set; }

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                RaisePropertyChanged("Text");
            }
        }

        public ObservableCollection<ProgramItem> Items
        {
            get { return _items; }
            set
            {
                _items = value;
                RaisePropertyChanged("Items");
            }
        }

        /// <summary>
        /// Set through TreeItemsCollection.SelectTreeItem, which keeps one page selected.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The route of this page: its Text, followed by subRoute (the part of the route below
        /// this page) when that is not empty.
        /// </summary>
        public string GetRoute(string subRoute)
        {
            if (string.IsNullOrEmpty(subRoute))
            {
                return Text;
            }
            return Text + RouteSeparator + subRoute;
        }

        /// <summary>
        /// A page's help is the home page; the points under it have their own.
        /// </summary>
        public string GetHtmlPath()
        {
            return HomeHtmlPath;
        }

        #endregion
    }
}
