namespace MileMex.EasySet.WindowsDesktop.Models
{
    /// <summary>
    /// What a result or confirm popup shows: a header, a message and the background that tells
    /// success, error or warning. Fixed once built.
    /// </summary>
    public class ResultPopup
    {
        public enum PopupBackgroundColors
        {
            Success,
            Error,
            Warning
        }

        public ResultPopup(string header, string message, PopupBackgroundColors color)
        {
            Header = header;
            Message = message;
            Color = color;
        }

        public string Header { get; }

        public string Message { get; }

        public PopupBackgroundColors Color { get; }
    }
}
