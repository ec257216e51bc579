/*
 * Edits an email setting for a report configuration on a screen with a close-and-save menu. After
 * the base view is built, it finds the email field and validation line, opens the soft keyboard,
 * and binds the view model's EmailError to this fragment. An error shows the line and turns the
 * text orange, and no error hides the line and greys the text. Tapping Done runs the view model's
 * DoneCommand.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Content.Res;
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
    [Register("ConfigurationEmailFragment")]
    public class ConfigurationEmailFragment : BaseFragment<ConfigurationEmailViewModel>
    {
        /// <summary>
        /// Holds the last error pushed by the binding; null or empty means the input is valid.
        /// </summary>
        private string _emailError;
        /// <summary>
        /// These are looked up in OnCreateView, which must run before the EmailError binding sets
        /// the property.
        /// </summary>
        private EditText _emailEditText;
        private View _validationLineView;

        protected override int LayoutResource => Resource.Layout.fragment_configuration_email;

        protected override int? MenuResource => Resource.Menu.menu_close_and_save_close;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var fragmentView = base.OnCreateView(inflater, container, savedInstanceState);

            _emailEditText = fragmentView.FindViewById<EditText>(Resource.Id.Edit_Text_Email);
            _validationLineView = fragmentView.FindViewById<View>(Resource.Id.Email_Validation_line);

            // Opens the keyboard on the email field so the user can type straight away.
            ActivityHelper.ShowSoftKeyboard(Activity, _emailEditText);

            // This private Bind does not override the base one, so the base OnCreateView has
            // already bound PageTitle and this call adds only the error binding.
            Bind();

            return fragmentView;
        }

        private void Bind()
        {
            this.CreateBinding()
                .To<ConfigurationEmailViewModel>(data => data.EmailError)
                .For(v => v.EmailError)
                .Apply();
        }
        public string EmailError
        {
            get => _emailError;
            // Example: a non-empty error shows the line and sets the text to the orange color, and
            // clearing it to "" hides the line and goes back to grey.
            set
            {
                _emailError = value;

                if (string.IsNullOrEmpty(_emailError))
                {
                    _validationLineView.Visibility = ViewStates.Gone;
                    _emailEditText.SetTextColor(AppCompatResources.GetColorStateList(this.Context, Resource.Color.grey_60));
                }
                else
                {
                    _validationLineView.Visibility = ViewStates.Visible;
                    _emailEditText.SetTextColor(AppCompatResources.GetColorStateList(this.Context, Resource.Color.orange_ff8c00));
                }
            }
        }

        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            base.OnPrepareOptionsMenu(menu);

            // Sets the Done item's title from the shared string resources.
            menu.FindItem(Resource.Id.action_done).SetTitle(StringRes.Done);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_done)
            {
                ViewModel.DoneCommand.Execute();
            }

            // The base handler still runs after Done, so other items such as close fall through to
            // it.
            return base.OnOptionsItemSelected(item);
        }
    }
}
