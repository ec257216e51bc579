/*
 * Holds the texts and the dismiss behaviour for a dialog: a title, a message, up to three button
 * captions, and whether a touch outside the dialog cancels it.
 */
using Reactor.Common.Resources;
namespace Reactor.Common.ViewModels
{
    public class DialogViewModel
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public string OkButton { get; set; }

        public string NeutralButton { get; set; }

        public string CancelButton { get; set; }

        public bool CanceledOnTouchOutside { get; set; } = true;

        /// <summary>
        /// `new DialogViewModel()` binds to this constructor rather than to the all-optional one,
        /// so it gets the localized OK and Cancel captions and leaves NeutralButton null.
        /// </summary>
        public DialogViewModel()
        {
            Title = "";
            Message = "";
            OkButton = StringRes.OK;
            CancelButton = StringRes.Cancel;
        }

        /// <summary>
        /// Any caption not passed here is an empty string rather than a localized default.
        /// </summary>
        public DialogViewModel(string title = "", string message = "", string okButton = "", string cancelButton = "", string neutralButton = "", bool canceledOnTouchOutside = true)
        {
            Title = title;
            Message = message;
            OkButton = okButton;
            NeutralButton = neutralButton;
            CancelButton = cancelButton;
            CanceledOnTouchOutside = canceledOnTouchOutside;
        }
    }
}
