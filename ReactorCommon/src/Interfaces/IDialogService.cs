/*
 * Shows dialogs and toasts. ShowAsync returns a nullable bool, ShowWithNeutralAsync returns a
 * nullable three-way result, and ShowToast shows a styled message, short by default.
 */
using Reactor.Common.Infrastructure.Attributes;
using Reactor.Common.ViewModels;
using System.Threading.Tasks;

namespace Reactor.Common.Interfaces
{
    public interface IDialogService
    {
        Task<bool?> ShowAsync(DialogViewModel settings);

        Task<DialogResult?> ShowWithNeutralAsync(DialogViewModel settings);

        void ShowToast(string message, ToastMessageType notificationType = ToastMessageType.None, bool longDuration = false);
    }

    public enum ToastMessageType
    {
        /// <summary>
        /// None is the default toast style.
        /// </summary>
        None,
        Error,
        Warning,
        Success
    }
}
