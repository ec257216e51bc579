/*
 * Edits a free-text setting for a report configuration. After the base view is built, it finds the
 * text field and validation line, opens the soft keyboard, and binds the view model's TextError to
 * this fragment. Unlike the email screen, an error only shows or hides the validation line and
 * leaves the text color alone. Done runs the view model's DoneCommand.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using Reactor.Common.Resources;
using Reactor.Common.ViewModels;
using Reactor.Common.ViewModels.ReportConfigurations;
using Reactor.Droid.Attributes;
using Reactor.Droid.Helpers;
using Reactor.Droid.Views.Base;

namespace Reactor.Droid.Views.Fragments
{
    [MvxAnimationFragmentPresentation(
        typeof(RootViewModel),
        Resource.Id.RootFrameLayout)]
    [Register("ConfigurationTextFragment")]
    public class ConfigurationTextFragment : BaseFragment<ConfigurationTextViewModel>
	{
        /// <summary>
        /// Last error from the binding; null or empty means valid.
        /// </summary>
        private string _textError;
        private EditText _textEditText;
        private View _validationLineView;

        protected override int LayoutResource => Resource.Layout.fragment_configuration_text;
        protected override int? MenuResource => Resource.Menu.menu_close_and_save_close;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var fragmentView = base.OnCreateView(inflater, container, savedInstanceState);

            _textEditText = fragmentView.FindViewById<EditText>(Resource.Id.Edit_Text_Text);
            _validationLineView = fragmentView.FindViewById<View>(Resource.Id.Text_Validation_line);

            // Opens the keyboard on the text field when the screen appears.
            ActivityHelper.ShowSoftKeyboard(Activity, _textEditText);

            // This private Bind hides the base one; PageTitle was already bound during
            // base.OnCreateView, so this adds only TextError.
            Bind();

            return fragmentView;
        }

        private void Bind()
        {
            this.CreateBinding()
                .To<ConfigurationTextViewModel>(data => data.TextError)
                .For(v => v.TextError)
                .Apply();
        }

        public string TextError
        {
            get => _textError;
            set
            {
                _textError = value;

                // An empty or null error hides the line and returns early, so the line is shown
                // only for a real message.
                if (string.IsNullOrEmpty(_textError))
                {
                    _validationLineView.Visibility = ViewStates.Gone;
                    return;
                }

                _validationLineView.Visibility = ViewStates.Visible;
            }
        }

        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            base.OnPrepareOptionsMenu(menu);

            // Relabels Done from the string resources.
            menu.FindItem(Resource.Id.action_done).SetTitle(StringRes.Done);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_done)
            {
                ViewModel.DoneCommand.Execute();
            }

            // Done still falls through to the base handler.
            return base.OnOptionsItemSelected(item);
        }
    }
}
