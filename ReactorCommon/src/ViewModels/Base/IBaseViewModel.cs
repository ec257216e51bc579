/*
 * Extends the MvvmCross view model with a page title, a left-button command and an asynchronous
 * back-press handler.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System.Threading.Tasks;

namespace Reactor.Common.ViewModels.Base
{
    public interface IBaseViewModel : IMvxViewModel
    {
        string PageTitle { get; set; }
        IMvxCommand LeftButtonCommand { get; }
        Task<bool> OnBackPressed();
    }
}
