/*
 * An MvvmCross swipe-to-refresh layout that colours its spinner with the persianRed resource
 * colour and defers changes to its Refreshing state to the view's message queue.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using AndroidX.Core.Content.Resources;
using MvvmCross.DroidX;
using Reactor.Droid.Resources;
using System;

namespace Reactor.Droid.Controls
{
    [Register("reactor.droid.controls.CustomMvxSwipeRefreshLayout")]
    public class CustomMvxSwipeRefreshLayout : MvxSwipeRefreshLayout
    {
        /// <summary>
        /// Wraps an existing Java instance and, unlike the other constructors, does not call Init.
        /// </summary>
        protected CustomMvxSwipeRefreshLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public CustomMvxSwipeRefreshLayout(Context context) : base(context)
        {
            Init();
        }

        public CustomMvxSwipeRefreshLayout(Context context, IAttributeSet attributes) : base(context, attributes)
        {
            Init();
        }

        private void Init()
        {
            SetColorStateList();
        }

        private void SetColorStateList()
        {
            SetColorSchemeColors(ResourcesCompat.GetColor(Resources, Resource.Color.persianRed, null));
        }

        public override bool Refreshing
        {
            get { return base.Refreshing; }
            set
            {
                // Post runs the assignment later on the UI thread, so the setter can be called
                // from a binding off that thread; until then the getter still returns the previous
                // state.
                Post(() => base.Refreshing = value);
            }
        }
    }
}
