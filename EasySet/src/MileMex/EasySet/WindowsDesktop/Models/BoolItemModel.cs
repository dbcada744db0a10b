/*
 * One labelled flag of a flag row; each setter raises a change on every assignment, even when the
 * value is equal, so bound checkboxes and captions refresh.
 */
using GalaSoft.MvvmLight;

namespace MileMex.EasySet.WindowsDesktop.Models
{
    /// <summary>
    /// One labelled flag of a SetupBoolArrayItemModel.
    /// </summary>
    public class BoolItemModel : ObservableObject
    {
        private string _text;
        private bool _value;

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                RaisePropertyChanged("Text");
            }
        }

        public bool Value
        {
            get { return _value; }
            // Sets only this flag; the row's bool[] in SetupItemValue is not updated here.
            set
            {
                _value = value;
                RaisePropertyChanged("Value");
            }
        }
    }
}
