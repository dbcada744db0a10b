using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace MileMex.EasySet.WindowsDesktop.Models
{
    /// <summary>
    /// A choice among the options of an enum point. SetupItemValue holds the chosen option value.
    /// </summary>
    public class SetupComboboxItemModel : SetupBaseItemModel
    {
        private List<KeyValuePair<int, int>> _languageCollection;
        private ObservableCollection<KeyValuePair<int, string>> _selectCollection;

        /// <summary>
        /// Every option of the point, option value to its text key, including options not valid
        /// now.
        /// </summary>
        public List<KeyValuePair<int, int>> LanguageCollection
        {
            get { return _languageCollection; }
            set
            {
                _languageCollection = value;
                RaisePropertyChanged("LanguageCollection");
            }
        }

        /// <summary>
        /// The options offered: option value and its text, valid options only.
        /// </summary>
        public ObservableCollection<KeyValuePair<int, string>> SelectCollection
        {
            get { return _selectCollection; }
            set
            {
                _selectCollection = value;
                RaisePropertyChanged("SelectCollection");
            }
        }
    }
}
