/*
 * A FrameLayout that fills itself with child views at construction and then acts as a thin wrapper
 * over them. Each property setter stores the new value in its backing field and writes it straight
 * to the inflated widgets, so the getters return the last value assigned, not what the widgets
 * currently show. Both constructors run the same initialization, which must finish before any
 * setter is used.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content.Resources;
using Reactor.Common.ViewModels;
using Reactor.Droid.Resources;
using AXResource = AndroidX.Core.Content.Resources.ResourcesCompat;

namespace Reactor.Droid.Controls
{
    /// <summary>
    /// Value cell that inflates item_dashboard_value into itself. Value and Unit only copy text;
    /// CellType switches the background and text colours.
    /// </summary>
    [Register("Reactor.Droid.Controls.DashboardReactorValueView")]
    public class DashboardReactorValueView : FrameLayout
    {
        private string _value;
        private string _unit;
        private TextView _valueTextView;
        private TextView _unitTextView;
        /// <summary>
        /// Until CellType is first assigned, the background and text colours come from the inflated
        /// layout; the field's default value applies no styling by itself.
        /// </summary>
        private ReactorItemViewModel.HighlightedType _cellType;

        public DashboardReactorValueView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        public DashboardReactorValueView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(context);
        }

        void Initialize(Context context)
        {
            var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            // The layout is attached during construction, so the text views exist before any
            // property setter runs.
            inflater.Inflate(Resource.Layout.item_dashboard_value, this, true);
            // Both lookups search this frame's own subtree, which now holds the inflated children;
            // an id absent from the layout would leave the field null.
            _valueTextView = FindViewById<TextView>(Resource.Id.value_text);
            _unitTextView = FindViewById<TextView>(Resource.Id.unit_text);
        }

        public string Value
        {
            get => _value;
            set
            {
                _value = value;
                // The getter returns this stored value, not the text view's current text.
                _valueTextView.Text = _value;
            }
        }

        public string Unit
        {
            get => _unit;
            set
            {
                _unit = value;
                _unitTextView.Text = _unit;
            }
        }

        public ReactorItemViewModel.HighlightedType CellType
        {
            get => _cellType;
            set
            {
                _cellType = value;
                // Only None uses the plain background and dashboard_value_color. Every other
                // highlight type shares the highlighted background and bunting text.
                if (_cellType == ReactorItemViewModel.HighlightedType.None)
                {
                    SetBackgroundResource(Resource.Drawable.background_dashboard_value);
                    // The colour resource is looked up separately for each text view; the null
                    // theme means it is resolved without theme attributes.
                    _valueTextView.SetTextColor(AXResource.GetColorStateList(Resources, Resource.Color.dashboard_value_color, null));
                    _unitTextView.SetTextColor(AXResource.GetColorStateList(Resources, Resource.Color.dashboard_value_color, null));
                }
                else
                {
                    SetBackgroundResource(Resource.Drawable.background_dashboard_value_highlighted);
                    _valueTextView.SetTextColor(AXResource.GetColorStateList(Resources, Resource.Color.bunting, null));
                    _unitTextView.SetTextColor(AXResource.GetColorStateList(Resources, Resource.Color.bunting, null));
                }
            }
        }
    }
}
