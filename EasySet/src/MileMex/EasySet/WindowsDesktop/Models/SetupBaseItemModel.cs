using GalaSoft.MvvmLight;

namespace MileMex.EasySet.WindowsDesktop.Models
{
    /// <summary>
    /// One parameter row of a point's wizard or advanced tab. AdvancedService builds one per step
    /// and later overwrites the texts and values in place, so every property raises a change.
    /// </summary>
    public class SetupBaseItemModel : ObservableObject
    {
        #region Fields

        private string _title;
        private string _help;
        private string _parameter;
        private int _stepIndex;
        private int _format;
        private object _defaultValue;
        private string _defaultValueString;
        private object _setupItemValue;
        private string _selectedSetupValueString;
        private bool _isValid = true;
        private bool _isSelected;
        private bool _isExpanded;

        #endregion

        #region Public Properties

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        public string Help
        {
            get { return _help; }
            set
            {
                _help = value;
                RaisePropertyChanged("Help");
            }
        }

        /// <summary>
        /// The device parameter name of the point; the help page anchor is built from it.
        /// </summary>
        public string Parameter
        {
            get { return _parameter; }
            set
            {
                _parameter = value;
                RaisePropertyChanged("Parameter");
            }
        }

        /// <summary>
        /// Position of the point in the wizard's AdvancedSteps, the index the value is written
        /// through.
        /// </summary>
        public int StepIndex
        {
            get { return _stepIndex; }
            set
            {
                _stepIndex = value;
                RaisePropertyChanged("StepIndex");
            }
        }

        /// <summary>
        /// The point's unit; 109, 112 and 113 mark the three time formats.
        /// </summary>
        public int Format
        {
            get { return _format; }
            set
            {
                _format = value;
                RaisePropertyChanged("Format");
            }
        }

        /// <summary>
        /// Its runtime type decides how an edit is validated.
        /// </summary>
        public object DefaultValue
        {
            get { return _defaultValue; }
            set
            {
                _defaultValue = value;
                RaisePropertyChanged("DefaultValue");
            }
        }

        public string DefaultValueString
        {
            get { return _defaultValueString; }
            set
            {
                _defaultValueString = value;
                RaisePropertyChanged("DefaultValueString");
            }
        }

        public object SetupItemValue
        {
            get { return _setupItemValue; }
            set
            {
                _setupItemValue = value;
                RaisePropertyChanged("SetupItemValue");
            }
        }

        /// <summary>
        /// The value as shown to the user, for the kinds whose value is not shown as is (times,
        /// ticked flags).
        /// </summary>
        public string SelectedSetupValueString
        {
            get { return _selectedSetupValueString; }
            set
            {
                _selectedSetupValueString = value;
                RaisePropertyChanged("SelectedSetupValueString");
            }
        }

        /// <summary>
        /// True until an edit is refused.
        /// </summary>
        public bool IsValid
        {
            get { return _isValid; }
            set
            {
                _isValid = value;
                RaisePropertyChanged("IsValid");
            }
        }

        /// <summary>
        /// The row the user has highlighted; its Parameter gives the help anchor.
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

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                RaisePropertyChanged("IsExpanded");
            }
        }

        #endregion
    }
}
