namespace MileMex.EasySet.WindowsDesktop.Models
{
    /// <summary>
    /// A time in hours, minutes and seconds (format 112); the point counts seconds, and Hours may
    /// pass 23.
    /// </summary>
    public class SetupLongTimeItemModel : SetupBaseItemModel
    {
        private int _hours;
        private int _minutes;
        private int _seconds;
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

        public int Seconds
        {
            get { return _seconds; }
            set
            {
                _seconds = value;
                RaisePropertyChanged("Seconds");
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
