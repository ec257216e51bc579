/*
 * A ViewPager adapter that inflates one tutorial page for each entry in Pages. Each page gets a
 * highlight drawable, and its description is placed at a fraction of the screen height chosen by
 * the page's TutorialEnum value and by whether the device is a tablet. Every page view uses this
 * adapter as its touch listener. A mostly vertical drag moves the page with the finger; dragging
 * it past 300 px above the top slides it off screen, and the end of that animation executes the
 * view model's CloseCommand. Lifting the finger or calling ResetY snaps the page back to Y 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Animation;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.FloatingActionButton;
using MvvmCross;
using MvvmCross.Logging;
using Reactor.Common.Extensions;
using Reactor.Common.Infrastructure;
using Reactor.Common.Resources;
using Reactor.Common.ViewModels;
using Reactor.Droid.Helpers;

namespace Reactor.Droid.Adapters
{
	public class TutorialPagerAdapter : PagerAdapter, View.IOnTouchListener, Animator.IAnimatorListener
	{
		/// <summary>
		/// Used to inflate pages and to read display metrics for the layout fractions and the
		/// fling-off distance.
		/// </summary>
		private readonly Context _context;

		/// <summary>
		/// ImageViews of the pages that are currently alive. DestroyItem removes one entry and
		/// Dispose clears all of them.
		/// </summary>
		private readonly List<ImageView> _imageViewes = new List<ImageView>();

		/// <summary>
		/// The view model is held weakly, so the adapter does not keep it alive; Model reads it on
		/// every access.
		/// </summary>
		private readonly WeakReference _model;

		/// <summary>
		/// Offset between the view's Y and the finger's raw Y at Down, so later moves keep the same
		/// grab point. With the view at 0 and the finger at 500 it is -500; a finger at 420 then
		/// puts the view at -80.
		/// </summary>
		private float _yDelta;

		public List<TutorialPageModel> Pages { get; set; } = new List<TutorialPageModel>();

		/// <summary>
		/// The view whose fling-off animation is running, read and cleared in OnAnimationEnd.
		/// </summary>
		private View _animatedView;

		/// <summary>
		/// The last raw touch coordinates, refreshed on every Move so each event is compared with
		/// the one before it.
		/// </summary>
		private float _previousRawX;

		private float _previousRawY;

		/// <summary>
		/// The view touched last, which ResetY moves back.
		/// </summary>
		private View _currentPageView;

		/// <summary>
		/// The image of the page instantiated most recently; each InstantiateItem call overwrites
		/// it.
		/// </summary>
		private ImageView _image;

		/// <summary>
		/// Returns null when the target has been collected or is not a TutorialViewModel.
		/// </summary>
		private TutorialViewModel Model => _model.IsAlive ? (_model.Target as TutorialViewModel) : null;

		/// <summary>
		/// JNI constructor used when the runtime wraps an existing Java instance.
		/// </summary>
		protected TutorialPagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public TutorialPagerAdapter(Context context, List<TutorialPageModel> pages, WeakReference model)
		{
			_context = context;
			_model = model;
			Pages = pages;
		}

		/// <summary>
		/// Releases each tracked image's drawable before the base disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			for (var i = 0; i < _imageViewes.Count; i++)
				_imageViewes[i]?.SetImageDrawable(null);
			_imageViewes.Clear();

			base.Dispose(disposing);
		}

		/// <summary>
		/// The page kind comes from Pages[position], but the texts come from the first entry with
		/// the same Page value.
		/// </summary>
		public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
		{
			var layoutInflater = LayoutInflater.From(_context);
			var currentPage = Pages[position].Page;
			var pageView = (ViewGroup) layoutInflater.Inflate(Resource.Layout.tutorial_page, container, false);
			_image = pageView.FindViewById<ImageView>(Resource.Id.Image);
			// Every instantiated image is kept until its page is destroyed or the adapter is
			// disposed.
			_imageViewes.Add(_image);
			var description = pageView.FindViewById<TextView>(Resource.Id.tvTutorialDescription);
			// On tablets the description gets a fixed width of 450 dp.
			if (AppSettings.Instance.IsTablet)
			{
				var textViewLayoutParams = description.LayoutParameters;
				textViewLayoutParams.Width = (int)DimensionHelper.DpToPixels(450f);
				description.LayoutParameters = textViewLayoutParams;
			}

			var button = pageView.FindViewById<Button>(Resource.Id.tutorialButton);
			button.Text = StringRes.NewReport;
			button.Visibility = currentPage == TutorialEnum.Icon6 ? ViewStates.Visible : ViewStates.Gone;

			var fab = pageView.FindViewById<FloatingActionButton>(Resource.Id.tutorialFab);
			fab.Visibility = currentPage == TutorialEnum.Icon2 ? ViewStates.Visible : ViewStates.Gone;
			var descriptionTarget = pageView.FindViewById<TextView>(Resource.Id.tvDescriptionTarget);
			descriptionTarget.Text = Pages.First(x => x.Page == currentPage).TargetDescription;
			descriptionTarget.Visibility = Pages.First(x => x.Page == currentPage).TargetDescriptionVisible ? ViewStates.Visible : ViewStates.Gone;
			var pageHeight = _context.Resources.DisplayMetrics.HeightPixels;
			var pageWidth = _context.Resources.DisplayMetrics.WidthPixels;
			description.Text = Pages.First(x => x.Page == currentPage).Description;
			// Available width is the screen width minus the horizontal margins; for example 1080
			// px minus 48 + 48 gives 984. Tablets use the fixed width instead.
			var descriptionWidth = _context.Resources.DisplayMetrics.WidthPixels -
			                       (((ViewGroup.MarginLayoutParams)description.LayoutParameters).LeftMargin +
			                        ((ViewGroup.MarginLayoutParams)description.LayoutParameters).RightMargin);
			if (AppSettings.Instance.IsTablet)
			{
				descriptionWidth = description.LayoutParameters.Width;
			}
			// Measuring with an exact width and an unspecified height gives the wrapped text
			// height before layout, which the switch below needs.
			description.Measure(View.MeasureSpec.MakeMeasureSpec(descriptionWidth, MeasureSpecMode.Exactly),
				View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
			var descriptionHeight = description.MeasuredHeight;

			// settings depends of current page
			switch (currentPage)
			{
				case TutorialEnum.Icon2:
					_image.SetImageResource(Resource.Drawable.Shape_Highliter_Fab_Icon2);
					((ViewGroup.MarginLayoutParams) description.LayoutParameters).TopMargin =
						(int) (pageHeight * (AppSettings.Instance.IsTablet ? 0.52 : 0.34));
					break;
				case TutorialEnum.Icon1:
					_image.SetImageResource(Resource.Drawable.Shape_Highliter_Item_Footer);
					((ViewGroup.MarginLayoutParams) description.LayoutParameters).TopMargin =
						(int) (pageHeight * (AppSettings.Instance.IsTablet ? 0.35 : 0.4) - descriptionHeight);
					break;
				// Icon0 also places the target description near the right edge, with its width
				// taken from the screen width.
				case TutorialEnum.Icon0:
					_image.SetImageResource(Resource.Drawable.Shape_Highliter_Item_Header);
					((ViewGroup.MarginLayoutParams) description.LayoutParameters).TopMargin =
						(int) (pageHeight * (AppSettings.Instance.IsTablet ? 0.38 : 0.64) - descriptionHeight);
					((ViewGroup.MarginLayoutParams) descriptionTarget.LayoutParameters).TopMargin =
						(int) (pageHeight * (AppSettings.Instance.IsTablet ? 0.12 : 0.22));
					((ViewGroup.MarginLayoutParams) descriptionTarget.LayoutParameters).RightMargin =
						(int) (pageWidth * (AppSettings.Instance.IsTablet ? 0.01 : 0.02));
					descriptionTarget.LayoutParameters.Width =
						(int) (pageWidth * (AppSettings.Instance.IsTablet ? 0.33 : 0.32));
					break;
				case TutorialEnum.Icon3:
					_image.SetImageResource(Resource.Drawable.Shape_Highliter_Icon3);
					((ViewGroup.MarginLayoutParams) description.LayoutParameters).TopMargin =
						(int) (pageHeight * (AppSettings.Instance.IsTablet ? 0.31 : 0.37) - descriptionHeight);
					break;
				case TutorialEnum.Icon4:
					_image.SetImageResource(Resource.Drawable.Shape_Highliter_Icon_4);
					((ViewGroup.MarginLayoutParams) description.LayoutParameters).TopMargin =
						(int) (pageHeight * (AppSettings.Instance.IsTablet ? 0.5 : 0.7) - descriptionHeight);
					break;
				case TutorialEnum.TabIcon6:
					_image.SetImageResource(Resource.Drawable.Shape_Highliter_TabIcon_6);
					((ViewGroup.MarginLayoutParams) description.LayoutParameters).TopMargin =
						(int) (pageHeight * (AppSettings.Instance.IsTablet ? 0.18 : 0.22) - descriptionHeight);
					break;
				case TutorialEnum.Icon5:
					_image.SetImageResource(Resource.Drawable.Shape_Highliter_Icon_5);
					((ViewGroup.MarginLayoutParams) description.LayoutParameters).TopMargin =
						(int) (pageHeight * (AppSettings.Instance.IsTablet ? 0.23 : 0.28) - descriptionHeight);
					break;
				case TutorialEnum.Icon6:
					_image.SetImageResource(Resource.Drawable.Shape_Highliter_Icon6);
					((ViewGroup.MarginLayoutParams) description.LayoutParameters).TopMargin =
						(int) (pageHeight * (AppSettings.Instance.IsTablet ? 0.52 : 0.46) - descriptionHeight);
					break;
				case TutorialEnum.Header0:
					_image.SetImageResource(Resource.Drawable.Shape_Highliter_Header0);
					((ViewGroup.MarginLayoutParams) description.LayoutParameters).TopMargin =
						(int) (pageHeight * (AppSettings.Instance.IsTablet ? 0.43 : 0.48) - descriptionHeight);
					break;
				case TutorialEnum.Header1:
					_image.SetImageResource(Resource.Drawable.Shape_Highliter_Header1);
					((ViewGroup.MarginLayoutParams) description.LayoutParameters).TopMargin =
						(int) (pageHeight * (AppSettings.Instance.IsTablet ? 0.25 : 0.36) - descriptionHeight);
					break;
				case TutorialEnum.Header2:
					_image.SetImageResource(Resource.Drawable.Shape_Highliter_Header2);
					((ViewGroup.MarginLayoutParams) description.LayoutParameters).TopMargin =
						(int) (pageHeight * (AppSettings.Instance.IsTablet ? 0.35 : 0.54) - descriptionHeight);
					// On tablets the Header2 text spans the parent, and a right padding of 30% of
					// the width keeps it off the right side.
					if (AppSettings.Instance.IsTablet)
					{
						description.SetPadding(description.PaddingLeft, description.PaddingTop, (int) (pageWidth * 0.3), description.PaddingBottom);
						description.LayoutParameters.Width = ViewGroup.MarginLayoutParams.MatchParent;
					}
					break;
				case TutorialEnum.Header3:
					_image.SetImageResource(Resource.Drawable.Shape_Highliter_Header3);
					((ViewGroup.MarginLayoutParams) description.LayoutParameters).TopMargin =
						(int) (pageHeight * (AppSettings.Instance.IsTablet ? 0.59 : 0.59) - descriptionHeight);
					break;
			}

			// Every page reports its touches to OnTouch below.
			pageView.SetOnTouchListener(this);
			container.AddView(pageView);
			return pageView;
		}

		/// <summary>
		/// Reverses InstantiateItem: detaches the listener, stops tracking the image and removes
		/// the view.
		/// </summary>
		public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object view)
		{
			((View)view).SetOnTouchListener(null);
			_imageViewes.Remove(((View)view).FindViewById<ImageView>(Resource.Id.Image));
			container.RemoveView((View)view);
		}

		/// <summary>
		/// InstantiateItem returns the page view itself as its key, so identity is enough here.
		/// </summary>
		public override bool IsViewFromObject(View view, Java.Lang.Object item)
		{
			return view == item;
		}

		/// <summary>
		/// An empty list gives a count of zero.
		/// </summary>
		public override int Count => Pages.IsEmpty() ? 0 : Pages.Count;

		public bool OnTouch(View view, MotionEvent e)
		{
			_currentPageView = view;
			switch (e.Action)
			{
				case MotionEventActions.Down:
					// Records the grab offset and the starting raw coordinates for the Move
					// deltas.
					_yDelta = view.GetY() - e.RawY;
					_previousRawX = e.RawX;
					_previousRawY = e.RawY;
					break;
				case MotionEventActions.Move:
					Mvx.IoCProvider.Resolve<IMvxLog>().Error($"TutorialPagerAdapter. OnTouch. Velocity X {Math.Abs(e.RawX - _previousRawX)}. Velocity Y {Math.Abs(e.RawY - _previousRawY)}");
					// The page moves only when the vertical step exceeds both the horizontal step
					// and 3 px, so mostly horizontal swipes leave it in place.
					if (Math.Abs(e.RawX - _previousRawX) < Math.Abs(e.RawY - _previousRawY) && Math.Abs(e.RawY - _previousRawY) > 3)
					{
						// A duration of zero makes the view follow the finger at once.
						view.Animate().Y(e.RawY + _yDelta).SetDuration(0).Start();
						// Past 300 px above the top, the listener is detached so that no further
						// touch, including Up, can pull the page back. The page then animates off
						// screen over 200 ms, with this adapter receiving the end callback.
						if (e.RawY + _yDelta < -300)
						{
							view.SetOnTouchListener(null);
							_animatedView = view;
							view.Animate().Y(-_context.Resources.DisplayMetrics.HeightPixels).SetDuration(200).SetListener(this).Start();
						}
					}
					// Updated on every Move, including ignored ones, so each comparison uses only
					// the latest step.
					_previousRawX = e.RawX;
					_previousRawY = e.RawY;
					break;
				case MotionEventActions.Up:
					// Releasing the finger before the threshold returns the page to Y 0.
					view.Animate().Y(0).SetDuration(100).Start();
					break;
				// Other actions, such as Cancel, are not consumed.
				default:
					return false;
			}

			return true;
		}

		// very bad workaround used for closing x scrolled tutorial page to initial position because if the user is swipping to other side - it will stay out of position
		public void ResetY()
		{
			// Does nothing if no page has been touched yet.
			_currentPageView?.Animate().Y(0).SetDuration(100).Start();
		}

		public void OnAnimationCancel(Animator animation)
		{
		}

		public void OnAnimationEnd(Animator animation)
		{
			// Only the fling-off animation registers this listener. Removing it here keeps later
			// animations on the same view from closing the tutorial again.
			animation.RemoveAllListeners();
			_animatedView.Animate().SetListener(null);
			_animatedView = null;
			Model?.CloseCommand.Execute(null);
		}

		public void OnAnimationRepeat(Animator animation)
		{
		}

		public void OnAnimationStart(Animator animation)
		{
		}
	}
}
