/*
 * Exposes the untyped view model cast to TViewModel; the cast fails if the types differ.
 */
using Reactor.Common.ViewModels.Base;

namespace Reactor.Droid.Views
{
    public abstract class BaseActivity<TViewModel> : BaseActivity
        where TViewModel : IBaseViewModel
    {
        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;

            set => base.ViewModel = value;
        }

        /// <summary>
        /// Back presses go only to the view model; base is not called.
        /// </summary>
        public override void OnBackPressed()
        {
            ViewModel.OnBackPressed();
        }
    }
}
