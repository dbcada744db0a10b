using MileMex.EasySet.WindowsDesktop.Models;

namespace MileMex.EasySet.WindowsDesktop.ViewModel
{
    /// <summary>
    /// DataContext of ConfirmPopupView: a result popup that asks a question. The view shows it
    /// modally, so the caller reads the answer from IsConfirmed as soon as the view's constructor
    /// returns.
    /// </summary>
    public class ConfirmPopupViewModel : ResultPopupViewModel
    {
        /// <param name="resultPopup">The header, question and colour.</param>
        /// <param name="canDecline">Whether the No button is offered; without it the question can
        /// only be accepted (or the window closed, which counts as No).</param>
        public ConfirmPopupViewModel(ResultPopup resultPopup, bool canDecline) : base(resultPopup)
        {
            CanDecline = canDecline;
            // Until the user answers, the question counts as declined.
            IsConfirmed = false;
        }

        /// <summary>
        /// The answer to the last question asked.
        /// </summary>
        public static bool IsConfirmed { get; private set; }

        public bool CanDecline { get; }

        /// <summary>
        /// Called by the view's Yes and No buttons.
        /// </summary>
        public void Answer(bool confirmed)
        {
            IsConfirmed = confirmed;
        }
    }
}
