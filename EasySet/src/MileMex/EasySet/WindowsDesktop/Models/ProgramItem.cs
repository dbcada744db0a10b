using System;
using GalaSoft.MvvmLight;
using MileMex.EasySet.Core.Hardware;
using MileMex.EasySet.WindowsDesktop.ViewModel;

namespace MileMex.EasySet.WindowsDesktop.Models
{
    /// <summary>
    /// One point collection of the open configuration (an input, an output, a loop, ...) as an
    /// entry of the navigation lists, with its help page.
    /// </summary>
    public class ProgramItem : ObservableObject
    {
        #region Fields

        private readonly string _htmlPath;
        private string _name;
        private string _subName;
        private bool _isSelected;
        private ProgramItemDetailsViewModel _propgramItemDetails;

        #endregion

        #region Construct

        /// <summary>
        /// An entry with no help page, for lists that only show the item.
        /// </summary>
        public ProgramItem()
        {
        }

        /// <param name="htmlPath">The help page of the item, relative to the help folder.</param>
        public ProgramItem(string htmlPath)
        {
            _htmlPath = htmlPath;
        }

        #endregion

        #region Public Properties

        public Guid Id { get; set; }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// The point's own name, or its default text when it has none; renamed in place.
        /// </summary>
        public string SubName
        {
            get { return _subName; }
            set
            {
                _subName = value;
                RaisePropertyChanged("SubName");
            }
        }

        public string Description { get; set; }

        public PointCollection Point { get; set; }

        /// <summary>
        /// True for the items whose values can be followed live and drawn.
        /// </summary>
        public bool LiveDataEnable { get; set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// The wizard and advanced tabs of the item. Built on first use, as its services look the
        /// item up by Id in CurrentController's lists, which hold it only after the initialiser
        /// has run.
        /// </summary>
        public ProgramItemDetailsViewModel PropgramItemDetails
        {
            get
            {
                if (_propgramItemDetails == null)
                {
                    _propgramItemDetails = new ProgramItemDetailsViewModel(Id);
                }
                return _propgramItemDetails;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The help page given to the constructor; null for an item built without one.
        /// </summary>
        public string GetHtmlPath()
        {
            return _htmlPath;
        }

        #endregion
    }
}
