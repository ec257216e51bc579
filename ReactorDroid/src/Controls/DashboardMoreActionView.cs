/*
 * A small tappable dashboard view that shows a "more actions" icon and, when clicked, opens a
 * popup below itself listing the company, reactor name, system family and system type held in its
 * properties. A new popup is built from the item_dashboard_tooltip layout on every click, so
 * property changes appear the next time it opens. When ShowTooltipAssignButton is set, the popup
 * is wider and includes an assign button that closes the popup and runs AssignReactorCommand.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Droid.Helpers;
using Reactor.Droid.Resources;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Views;

namespace Reactor.Droid.Controls
{
    [Register("Reactor.Droid.Controls.DashboardMoreActionView")]
    public class DashboardMoreActionView : FrameLayout
    {
        /// <summary>
        /// Holds the most recently opened popup so the assign button's handler can dismiss it.
        /// </summary>
        private PopupWindow _popup;

        public DashboardMoreActionView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public DashboardMoreActionView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        void Initialize()
        {
            AddImageView();
            this.Click += (sender, args) => ShowToolTip();
        }

        public string CompanyName { get; set; }
        public string ReactorName { get; set; }
        public ReactorSystemFamily SystemFamily { get; set; }
        public string SystemType { get; set; }
        public IMvxCommand AssignReactorCommand { get; set; }
        public bool ShowTooltipAssignButton { get; set; } = false;

        private void AddImageView()
        {
            var imageView = new ImageView(Context);
            // The icon is fixed at 4 by 11 dp, converted to pixels, and centred in the frame.
            var layoutParams = new LayoutParams((int)DimensionHelper.DpToPixels(Context, 4), (int)DimensionHelper.DpToPixels(Context, 11))
            {
                Gravity = GravityFlags.Center
            };
            imageView.LayoutParameters = layoutParams;
            imageView.SetImageResource(Resource.Drawable.more_actions_font);
            this.AddView(imageView);
        }

        private void ShowToolTip()
        {
            var toolTipView = CreatePopupView();
            // The popup wraps its content and is created focusable.
            _popup = new PopupWindow(toolTipView, WindowManagerLayoutParams.WrapContent, WindowManagerLayoutParams.WrapContent, true)
            {
                OutsideTouchable = false
            };

            if (ShowTooltipAssignButton)
            {
                // PopupWindow widths are in raw pixels, so 700 is not scaled by display density.
                _popup.Width = 700;
            }

            if (Build.VERSION.SdkInt >= BuildVersionCodes.L)
            {
                _popup.Elevation = 20;
            }
            // Below Android 6.0 the popup gets a transparent background and is made
            // outside-touchable and focusable, so on those versions a tap outside it closes it.
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
            {
                _popup.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
                _popup.OutsideTouchable = true;
                _popup.Focusable = true;
            }

            // Update applies the changed settings before the popup is anchored directly below this
            // view with no offset.
            _popup.Update();
            _popup.ShowAsDropDown(this, 0, 0);
        }

        private View CreatePopupView()
        {
            var layoutInflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
            var view = layoutInflater.Inflate(Resource.Layout.item_dashboard_tooltip, null);

            var companyText = view.FindViewById<TextView>(Resource.Id.company_name);
            // A null or empty company name hides its row instead of leaving a blank line.
            companyText.Visibility = string.IsNullOrEmpty(CompanyName) ? ViewStates.Gone : ViewStates.Visible;
            companyText.Text = CompanyName;
            view.FindViewById<TextView>(Resource.Id.reactor_name).Text = ReactorName;
            view.FindViewById<TextView>(Resource.Id.systemFamilyType).Text = SystemFamily.ToMultiLocalizedString();
            view.FindViewById<TextView>(Resource.Id.systemType).Text = SystemType;

            if(ShowTooltipAssignButton)
            {
                var assignButton = view.FindViewById<Button>(Resource.Id.assign);
                assignButton.Text = Common.Resources.StringRes.Assign;
                assignButton.Visibility = ViewStates.Visible;
                // The popup is dismissed before the command runs; if AssignReactorCommand is null,
                // the click only closes the popup.
                assignButton.Click += (sender, args) => {
                    _popup.Dismiss();
                    AssignReactorCommand?.Execute();
                };
            }

            return view;
        }
    }
}
