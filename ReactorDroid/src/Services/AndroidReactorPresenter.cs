/*
 * Extends the MvvmCross Android view presenter with a pop-to navigation hint, a custom fragment
 * attribute that reuses the standard fragment actions, tolerant fragment closing and extra intent
 * flags. PopTo handles a PopToPresentationHint. If the target is a fragment hosted by the current
 * activity, PopToFragment unwinds the back stack to it, or clears the stack and navigates afresh
 * when it is not found. Otherwise the app either returns to RootActivity or navigates with a POPTO
 * presentation value, which CreateIntentForRequest turns into a cleared new task.
 */
using Android.Content;
using Android.Util;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using MvvmCross;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using Reactor.Common.Attributes;
using Reactor.Common.PresentationHints;
using Reactor.Common.ViewModels;
using Reactor.Droid.Attributes;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace Reactor.Droid.Services
{
    public class AndroidReactorPresenter : MvxAndroidViewPresenter
    {
        /// <summary>
        /// This presentation value key is written by PopTo and read by CreateIntentForRequest, so
        /// both must use the same string.
        /// </summary>
        private const string MvxPopTo = "POPTO";

        public AndroidReactorPresenter(IEnumerable<Assembly> androidViewAssemblies)
            : base(androidViewAssemblies)
        {
        }

        public override void RegisterAttributeTypes()
        {
            base.RegisterAttributeTypes();
            // This must run after the base call, which fills the dictionary.
            // MvxAnimationFragmentPresentation then opens and closes with exactly the same actions
            // as the standard fragment attribute.
            var fragmentPresenter = AttributeTypesToActionsDictionary[typeof(MvxFragmentPresentationAttribute)];
            AttributeTypesToActionsDictionary.Add(typeof(MvxAnimationFragmentPresentation), fragmentPresenter);
        }

        protected override Task<bool> CloseFragment(IMvxViewModel viewModel, MvxFragmentPresentationAttribute attribute)
        {
            try
            {
                // Only exceptions thrown synchronously by the base call are caught. They are
                // logged and reported as a successful close, while a fault inside the returned
                // task still reaches the caller.
                return base.CloseFragment(viewModel, attribute);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IMvxLog>().Error("CloseFragment. " + ex.Message);
                return Task.FromResult(true);
            }
        }

        public override Task<bool> ChangePresentation(MvxPresentationHint hint)
        {
            // PopTo runs synchronously, and the hint always reports success.
            if (hint is PopToPresentationHint popToHint)
            {
                PopTo(popToHint);
                return Task.FromResult(true);
            }

            return base.ChangePresentation(hint);
        }

        private void PopTo(PopToPresentationHint hint)
        {
            // A fragment attribute with no declared host is treated as belonging to the current
            // activity, and that activity's view model type is assigned to the attribute.
            if (GetPresentationAttribute(new MvxViewModelRequest(hint.ViewModelType)) is MvxFragmentPresentationAttribute attrib)
            {
                if (attrib.ActivityHostViewModelType == null)
                {
                    attrib.ActivityHostViewModelType = GetCurrentActivityViewModelType();
                }

                var currentActivityViewModelType = GetCurrentActivityViewModelType();

                if (attrib.ActivityHostViewModelType == currentActivityViewModelType)
                {
                    PopToFragment(hint);
                    return;
                }
            }

            // When the fragment is not in the current activity, a
            // PopToFragmentInActivityPresentationHint returns to RootActivity and finishes the
            // current activity. Any other hint navigates to the target with POPTO set to true.
            if (hint is PopToFragmentInActivityPresentationHint && CurrentActivity != null)
            {
                var intent = new Intent(CurrentActivity, typeof(Views.RootActivity));
                // ReorderToFront brings an existing RootActivity instance forward instead of
                // creating another one.
                intent.AddFlags(ActivityFlags.ReorderToFront);
                CurrentActivity.StartActivity(intent);
                CurrentActivity.Finish();
            }
            else
            {
                var nav = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
                nav.Navigate(hint.ViewModelType, new MvxBundle(new Dictionary<string, string> { { MvxPopTo, true.ToString() } }));
            }
        }

        protected override Task<bool> CloseFragmentDialog(IMvxViewModel viewModel, MvxDialogFragmentPresentationAttribute attribute)
        {
            if (CurrentFragmentManager == null)
            {
                // With no current fragment manager, this reports failure without calling the base.
                return Task.FromResult(false);
            }

            return base.CloseFragmentDialog(viewModel, attribute);
        }

        private void PopToFragment(PopToPresentationHint hint)
        {
            if (CurrentActivity is Views.RootActivity activity)
            {
                bool viewModelFound = false;
                string backNameFound = null;
                // Back stack entry names are compared to the view type's full name, ignoring case.
                // The match only works if fragments are added under their full type name.
                var viewType = ViewsContainer.GetViewType(hint.ViewModelType);

                //Procura o viewModel desejado na BackStack
                for (int i = 0; i < activity.SupportFragmentManager.BackStackEntryCount; i++)
                {
                    var backStackEntry = activity.SupportFragmentManager.GetBackStackEntryAt(i);
                    // The search runs from index 0, the bottom of the stack, so the oldest
                    // matching entry wins.
                    if (viewType.FullName.ToLower() == backStackEntry.Name.ToLower())
                    {
                        viewModelFound = true;
                        backNameFound = backStackEntry.Name;
                        break;
                    }
                }

                try
                {
                    if (viewModelFound)
                    {
                        //Remove todas as telas inseridas após o view model requisitado
                        activity.SupportFragmentManager.PopBackStackImmediate(backNameFound, 0);
                    }
                    else
                    {
                        //Se não existir na BackStack, fecha todos e re-inicia o view model requisitado
                        activity.SupportFragmentManager.PopBackStackImmediate(null, FragmentManager.PopBackStackInclusive);
                        Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate(hint.ViewModelType, null);
                    }
                }
                catch(Exception ex)
                {
                    // Pop failures, such as popping after the activity state has been saved, are
                    // logged and swallowed.
                    Mvx.IoCProvider.Resolve<IMvxLog>().Error("PopToFragment. " + ex.Message);
                }
            }
        }

        protected override Intent CreateIntentForRequest(MvxViewModelRequest request)
        {
            var intent = base.CreateIntentForRequest(request);

            // RootViewModel, or any request carrying a true POPTO value, starts in a fresh task
            // with all other activities cleared; ClearTask only takes effect together with
            // NewTask. Convert.ToBoolean accepts the "True" text that PopTo writes, but other
            // non-boolean text throws.
            if (request.ViewModelType == typeof(RootViewModel) || (request.PresentationValues != null && request.PresentationValues.ContainsKey(MvxPopTo) && Convert.ToBoolean(request.PresentationValues[MvxPopTo])))
            {
                intent.AddFlags(ActivityFlags.ClearTask);
                intent.AddFlags(ActivityFlags.NewTask);
            }

            // Only a true BackButtonVisible presentation value adds the extra; false or absent
            // adds nothing.
            if (request.PresentationValues != null && request.PresentationValues.ContainsKey("BackButtonVisible") && Convert.ToBoolean(request.PresentationValues["BackButtonVisible"]))
            {
                intent.PutExtra("BackButtonVisible", true);
            }

            return intent;
        }
    }
}
