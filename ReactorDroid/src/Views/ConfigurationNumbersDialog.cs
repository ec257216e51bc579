/*
 * Shows a number picker dialog that cannot be cancelled and is bound to
 * ConfigurationNumbersViewModel.SelectedNumber. OnCreateView fills the picker from SelectedNumber
 * when it has a value, then sends every change back to it. When there is no value, the picker
 * keeps its own starting value and SelectedNumber stays null until the user changes the number.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using Reactor.Common.ViewModels.ReportConfigurations;

namespace Reactor.Droid.Views
{
    [MvxDialogFragmentPresentation]
    [Android.Runtime.Register(nameof(ConfigurationNumbersDialog))]
    public class ConfigurationNumbersDialog : MvxDialogFragment<ConfigurationNumbersViewModel>
    {
        public override Dialog OnCreateDialog(Bundle savedState)
        {
            Dialog dialog = base.OnCreateDialog(savedState);
            Cancelable = false;
            dialog.Window.SetBackgroundDrawableResource(Resource.Drawable.round_dialog);
            dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            return dialog;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.dialog_configuration_number, null);
            var numberPicker = view.FindViewById<NumberPicker>(Resource.Id.dialog_configuration_number_digits_number_picker);

            if (ViewModel.SelectedNumber.HasValue)
                numberPicker.Value = ViewModel.SelectedNumber.Value;

            // The handler is attached after the picker is filled, so setting the starting value
            // does not write back to the view model.
            numberPicker.ValueChanged += (sender, args) =>
            {
                ViewModel.SelectedNumber = args.NewVal;
            };

            return view;
        }
    }
}
