/*
 * A tappable dashboard view that opens a bottom-sheet menu on click. The menu has two entries: a
 * "get control" action that runs GetControlReactorCommand and closes the sheet, and a cancel entry
 * that only closes it. The entry list is built once in Initialize, but a new dialog is created on
 * every click.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Views;
using Reactor.Common.Resources;
using Reactor.Common.ViewModels;
using Reactor.Droid.Resources;
using Reactor.Droid.Views.Dialogs;

namespace Reactor.Droid.Controls
{
    [Register("Reactor.Droid.Controls.DashboardNoControlView")]
    public class DashboardNoControlView : FrameLayout
    {
        private List<BaseItemActionSheetViewModel> _actionSource;
        private MenuBottomSheetDialog<BaseItemActionSheetViewModel> _dialog;

        public DashboardNoControlView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public DashboardNoControlView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        void Initialize()
        {
            // The handlers read _dialog when they run, so they dismiss whichever dialog was opened
            // most recently.
            _actionSource = new List<BaseItemActionSheetViewModel>()
            {
                new ReactorItemActionSheetViewModel(Common.Enums.ReactorMenuType.GetControl, () => {
                        GetControlReactorCommand?.Execute();
                        _dialog?.Dismiss();
                    }, false),
                new BaseItemActionSheetViewModel(() => _dialog?.Dismiss(), StringRes.Cancel)
            };

            Click += (sender, args) =>
            {
                _dialog = new MenuBottomSheetDialog<BaseItemActionSheetViewModel>(_actionSource, Resource.Layout.item_sheet_2);
                // The cast requires the view to be hosted in an MvxActivity; the class name serves
                // as the fragment tag.
                _dialog.Show(((MvxActivity)Context).SupportFragmentManager, nameof(MenuBottomSheetDialog<BaseItemActionSheetViewModel>));
            };
        }

        public IMvxCommand GetControlReactorCommand { get; set; }
    }
}
