/*
 * A frame that shows one indicator for a report item's status. Setting ReportItemStatusType
 * removes the previous child and adds a new view built for the new value. Avg shows a progress bar
 * filling the frame, ArrowDown shows the trend-down icon, and ArrowUp and every other value show
 * the arrow icon rotated 180 degrees.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Reactor.Common.Enums;
using Reactor.Droid.Resources;

namespace Reactor.Droid.Controls
{
    [Register("Reactor.Droid.Controls.ReportListImageStatusView")]
    public class ReportListImageStatusView : FrameLayout
    {
        private ReportItemStatusType _reportItemStatusType;

        public ReportListImageStatusView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        public ReportListImageStatusView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(context);
        }

        void Initialize(Context context)
        {
        }

        public ReportItemStatusType ReportItemStatusType
        {
            get => _reportItemStatusType;
            set
            {
                _reportItemStatusType = value;
                // Clearing first keeps exactly one indicator in the frame, even when the same
                // value is set twice.
                RemoveAllViews();
                AddView(GetViewByStatusType(_reportItemStatusType));
            }
        }

        View GetViewByStatusType(ReportItemStatusType reportItemStatusType)
        {
            switch (reportItemStatusType)
            {
                case ReportItemStatusType.Avg: 
                    var progressBar = new ProgressBarX(Context);
                    progressBar.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                    return progressBar;
                // Grouping ArrowUp with default makes any unlisted value fall back to the up
                // arrow; C# allows default before the ArrowDown case because case order does not
                // affect matching.
                case ReportItemStatusType.ArrowUp:
                default:
                    var arrowUp = new ImageView(Context)
                    {
                        Rotation = 180,
                    };
                    arrowUp.SetImageResource(Resource.Drawable.icon_arrow);
                    return arrowUp;
                case ReportItemStatusType.ArrowDown:
                    var arrowDown = new ImageView(Context);
                    arrowDown.SetImageResource(Resource.Drawable.icon_trend_down);
                    return arrowDown;
            }
        }
    }


}
