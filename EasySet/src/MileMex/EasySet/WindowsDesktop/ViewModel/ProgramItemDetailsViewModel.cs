using System;
using System.Linq;
using GalaSoft.MvvmLight;
using MileMex.EasySet.WindowsDesktop.Models;
using MileMex.EasySet.WindowsDesktop.Services;

namespace MileMex.EasySet.WindowsDesktop.ViewModel
{
    /// <summary>
    /// The tabs of one program item: tab 0 is the point's summary, tab 1 the wizard, tab 2 the
    /// advanced parameter list.
    /// </summary>
    public class ProgramItemDetailsViewModel : ViewModelBase
    {
        #region Fields

        private const int WizardTabIndex = 1;
        private const int AdvancedTabIndex = 2;

        private readonly ProgramItem _currentItem;
        private int _currentTabIndex;

        #endregion

        #region Construct

        /// <summary>
        /// Throws InvalidOperationException if no item of CurrentController's lists has this id.
        /// </summary>
        public ProgramItemDetailsViewModel(Guid id)
        {
            _currentItem = CurrentController.GetAllItems().First(c => c.Id == id);
            SummaryService = new SummaryService(id);
            AdvancedService = new AdvancedService(id);
            WizardService = new WizardService(_currentItem, AdvancedService);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The tab shown. Opening the wizard or the advanced tab rebuilds its list from the point,
        /// so the tab shows the current values and the advanced service's shared list is this
        /// item's.
        /// </summary>
        public int CurrentTabIndex
        {
            get { return _currentTabIndex; }
            set
            {
                _currentTabIndex = value;
                if (_currentTabIndex == WizardTabIndex)
                {
                    WizardService.FillWizardList();
                }
                else if (_currentTabIndex == AdvancedTabIndex)
                {
                    AdvancedService.FillAdvancedList();
                }
                RaisePropertyChanged("CurrentTabIndex");
            }
        }

        public SummaryService SummaryService { get; }

        public WizardService WizardService { get; }

        public AdvancedService AdvancedService { get; }

        /// <summary>
        /// True where the summary shows the point's live values.
        /// </summary>
        public bool LiveDataEnable
        {
            get { return _currentItem.LiveDataEnable; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The route of the item: the route of the tree page that lists it, then the item's name,
        /// then subRoute (the part of the route below the item) when that is not empty. An item
        /// no page lists starts the route itself.
        /// </summary>
        public string GetRoute(string subRoute)
        {
            var route = string.IsNullOrEmpty(subRoute)
                ? _currentItem.Name
                : _currentItem.Name + TreeItemModel.RouteSeparator + subRoute;

            var treeItem = ProgramLocator.TreeItems?.FirstOrDefault(c => c.Items != null && c.Items.Contains(_currentItem));
            if (treeItem == null)
            {
                return route;
            }
            return treeItem.GetRoute(route);
        }

        #endregion
    }
}
