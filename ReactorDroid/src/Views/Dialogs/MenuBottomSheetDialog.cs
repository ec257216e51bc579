/*
 * Shows a cancelable bottom sheet that lists action items through MvvmCross binding. The
 * constructor stores the item list as the data context and keeps the item layout id. OnCreateView
 * inflates the sheet layout and gives that id to the linear container, so each bound item is drawn
 * with the caller's template.
 */
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Reactor.Common.ViewModels;
using Reactor.Droid.Views.Adapters;

namespace Reactor.Droid.Views.Dialogs
{
    [MvxDialogFragmentPresentation]
    [Register("MenuBottomSheetDialog")]
    public class MenuBottomSheetDialog<T> : MvvmCross.DroidX.Material.MvxBottomSheetDialogFragment
        where T : BaseItemActionSheetViewModel
    {
        /// <summary>
        /// Layout used for each item row, supplied by the caller.
        /// </summary>
        private readonly int _itemTemplateId;

        public MenuBottomSheetDialog(List<T> dataContext, int itemTemplateId)
        {
            _itemTemplateId = itemTemplateId;
            // The list becomes the binding source for the sheet layout's items.
            DataContext = dataContext;
        }

        public override Dialog OnCreateDialog(Bundle savedState)
        {
            var dialog = base.OnCreateDialog(savedState);
            // Lets a back press or a tap outside close the sheet.
            dialog.SetCancelable(true);

            return dialog;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.dialog_bottom_sheet_menu, null);

            var menuListView = view.FindViewById<MvvmCross.Platforms.Android.Binding.Views.MvxLinearLayout>(Resource.Id.linear_menu_container);
            // This must be set before the view is returned, so the container knows how to draw its
            // bound items.
            menuListView.ItemTemplateId = _itemTemplateId;           

            return view;
        }
    }
}
