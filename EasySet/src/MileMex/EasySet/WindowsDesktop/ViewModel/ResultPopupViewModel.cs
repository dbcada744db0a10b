using GalaSoft.MvvmLight;
using MileMex.EasySet.WindowsDesktop.Models;

namespace MileMex.EasySet.WindowsDesktop.ViewModel
{
    /// <summary>
    /// DataContext of ResultPopupView: the header and message of a result, on the colour of its
    /// kind.
    /// </summary>
    public class ResultPopupViewModel : ViewModelBase
    {
        /// <summary>
        /// The colours ColorToPathConverter tells apart: tomato for an error (cross), green-yellow
        /// for a success (tick); a warning is orange and has no icon.
        /// </summary>
        private const string ErrorColor = "#FFFD6347";
        private const string SuccessColor = "#FFADFF2F";
        private const string WarningColor = "#FFFFA500";

        public ResultPopupViewModel(ResultPopup resultPopup)
        {
            Header = resultPopup.Header;
            Message = resultPopup.Message;
            switch (resultPopup.Color)
            {
                case ResultPopup.PopupBackgroundColors.Success:
                    Color = SuccessColor;
                    break;
                case ResultPopup.PopupBackgroundColors.Error:
                    Color = ErrorColor;
                    break;
                default:
                    Color = WarningColor;
                    break;
            }
        }

        public string Header { get; }

        public string Message { get; }

        /// <summary>
        /// The background as "#AARRGGBB" text; a string rather than a brush, as popups are also
        /// built on pool threads.
        /// </summary>
        public string Color { get; }
    }
}
