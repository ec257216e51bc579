/*
 * Runs the screen for choosing which reactor type to add, shown in the root view's content frame.
 * The layout is the only thing set here.
 */
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Reactor.Common.ViewModels;
using Reactor.Droid.Attributes;
using Reactor.Droid.Views.Base;

namespace Reactor.Droid.Views
{
	[MvxAnimationFragmentPresentation(typeof(RootViewModel), Resource.Id.content_frame, true)]
	[global::Android.Runtime.Register("SelectAddingReactorTypeFragment")]
	public class SelectAddingReactorTypeFragment : BaseFragment<SelectAddingReactorTypeViewModel>
	{
		protected override int LayoutResource => Resource.Layout.fragment_select_adding_reactor_type;
	}
}
