/*
 * Menu entry that inflates menuitem_view into itself and keeps the text, icon and unread-report
 * counter views it finds there. Each property stores its value and updates those views at once.
 * Selection dims or restores the text and icon, and MenuType picks the icon. The counter's number
 * and its visibility are set by two separate properties.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Google.Android.Material.Badge;
using Reactor.Common.Enums;
using Reactor.Droid.Helpers;
using Xamarin.Essentials;

namespace Reactor.Droid.Controls
{
    [Android.Runtime.Register("Reactor.Droid.Controls.MenuItemView")]
    public class MenuItemView : FrameLayout
    {
        private string _text;
        private MenuType _menuType;
        private bool _selectedItem;
        private int _notViewedReportCount;
        private bool _isDisplayReportCount;

        private TextView _textView;
        private ImageView _imageView;
        private TextView _notViewedReportCountView;

        public MenuItemView(Context context, IAttributeSet attrs) : base(context, attrs) 
        {
            Initialize(context);
        }

        public MenuItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) 
        {
            Initialize(context);
        }

        /// <summary>
        /// Inflating with attachToRoot true makes the layout's views children of this FrameLayout.
        /// FindViewById then works straight away, and since both constructors run this, every
        /// property setter can rely on these fields.
        /// </summary>
        private void Initialize(Context context)
        {
            ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.menuitem_view, this, true);
            this._textView = FindViewById<TextView>(Resource.Id.menuitem_text);
            this._imageView = FindViewById<ImageView>(Resource.Id.menuitem_image);
            this._notViewedReportCountView = FindViewById<TextView>(Resource.Id.notViewedReportCountView);
        }

        public string Text
        {
            get => _text;
            set
            {
                _text = value;
                _textView.Text = _text;
            }
        }

        public MenuType MenuType
        {
            get => _menuType;
            set
            {
                _menuType = value;
                SetImageByType(_menuType);
            }
        }

        public bool SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                // Unselected items are drawn at half opacity and selected ones fully opaque.
                _textView.Alpha = _selectedItem ? 1 : 0.5f; 
                _imageView.Alpha = _selectedItem ? 1 : 0.5f;
            }
        }

        private void SetImageByType(MenuType menuType)
        {
            // A type without a case leaves whatever icon was set before.
            switch (menuType)
            {
                case MenuType.Spm:
                    _imageView.SetImageResource(Resource.Drawable.spm_busbar_sm);
                    break;
                case MenuType.Dashboard:
                    _imageView.SetImageResource(Resource.Drawable.dashboard_busbar_sm);
                    break;
                case MenuType.Tools:
                    _imageView.SetImageResource(Resource.Drawable.tools_busbar_sm);
                    break;
                case MenuType.Report:
                    _imageView.SetImageResource(Resource.Drawable.report_busbar_sm);
                    break;
                case MenuType.More:
                    _imageView.SetImageResource(Resource.Drawable.more_busbar_sm);
                    break;
                default:
                    break;
            }
        }

        public int NotViewedReportCount
        {
            get => _notViewedReportCount;
            set
            {
                _notViewedReportCount = value;
                // Sets the number only; whether it shows depends on IsDisplayReportCount.
                _notViewedReportCountView.Text = _notViewedReportCount.ToString();
            }
        }

        public bool IsDisplayReportCount
        {
            get => _isDisplayReportCount;
            set
            {
                _isDisplayReportCount = value;
                // Gone also removes the counter from the layout, not just from view.
                _notViewedReportCountView.Visibility = _isDisplayReportCount ? ViewStates.Visible : ViewStates.Gone;
            }
        }
    }
}
