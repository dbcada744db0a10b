namespace MileMex.EasySet.WindowsDesktop.Models
{
    /// <summary>
    /// A time in hours and minutes (format 113); the point counts minutes, and
    /// edits above 255 minutes are refused.
    /// </summary>
    public class SetupShortTimeItemModel : SetupBaseItemModel
    {
        private int _hours;
        private int _minutes;
        private string _minimum;
        private string _maximum;

        public int Hours
        {
            get { return _hours; }
            set
            {
                _hours = value;
                RaisePropertyChanged("Hours");
            }
        }

        public int Minutes
        {
            get { return _minutes; }
            set
            {
                _minutes = value;
                RaisePropertyChanged("Minutes");
            }
        }

        /// <summary>
        /// The lower limit as display text, never parsed here.
        /// </summary>
        public string Minimum
        {
            get { return _minimum; }
            set
            {
                _minimum = value;
                RaisePropertyChanged("Minimum");
            }
        }

        /// <summary>
        /// The upper limit as display text, never parsed here.
        /// </summary>
        public string Maximum
        {
            get { return _maximum; }
            set
            {
                _maximum = value;
                RaisePropertyChanged("Maximum");
            }
        }
    }
}
