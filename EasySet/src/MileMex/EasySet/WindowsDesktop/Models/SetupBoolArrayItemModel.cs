using System.Collections.ObjectModel;

namespace MileMex.EasySet.WindowsDesktop.Models
{
    /// <summary>
    /// A row of flags; SetupItemValue holds the bool[] and BoolArray one checkbox per flag.
    /// </summary>
    public class SetupBoolArrayItemModel : SetupBaseItemModel
    {
        private ObservableCollection<BoolItemModel> _boolArray;

        public ObservableCollection<BoolItemModel> BoolArray
        {
            get { return _boolArray; }
            set
            {
                _boolArray = value;
                RaisePropertyChanged("BoolArray");
            }
        }
    }
}
