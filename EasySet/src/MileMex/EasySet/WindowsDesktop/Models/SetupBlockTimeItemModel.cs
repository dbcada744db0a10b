namespace MileMex.EasySet.WindowsDesktop.Models
{
    /// <summary>
    /// A time in hours and quarter hours (format 109); the point counts minutes.
    /// </summary>
    public class SetupBlockTimeItemModel : SetupBaseItemModel
    {
        private int _hours;
        private int _minutes;
        private int _blockCount;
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
        /// The quarter hours within the hour (0 to 3), Minutes divided by 15.
        /// </summary>
        public int BlockCount
        {
            get { return _blockCount; }
            set
            {
                _blockCount = value;
                RaisePropertyChanged("BlockCount");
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
