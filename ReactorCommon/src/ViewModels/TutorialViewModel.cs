using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using MvvmCross;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Resources;
using Reactor.Common.ViewModels.Base;

namespace Reactor.Common.ViewModels
{
    /// <summary>
    ///     View model for <see cref="TutorialPageModel"/>.
    /// </summary>
    public class TutorialPageModel
    {
        /// <summary>
        ///     Gets or sets type of the current tutorial page.
        /// </summary>
        public TutorialEnum Page { get; set; }

        /// <summary>
        ///     Gets whether target description for the current tutorial page should be shown.
        /// </summary>
        public bool TargetDescriptionVisible => Page == TutorialEnum.SortingInHeader;

        /// <summary>
        ///     Gets target description for the current tutorial page.
        /// </summary>
        public string TargetDescription => StringRes.DailyMaterialUsage;

        /// <summary>
        ///     Gets description for the current tutorial page.
        /// </summary>
        public string Description
        {
            // Each tutorial page maps to one fixed description string; a page type with no case
            // here throws when the view binds to the description.
            get
            {
                switch (Page)
                {
                    case TutorialEnum.AddReactor:
                        {
                            return StringRes.TutorialDescription1;
                        }
                    case TutorialEnum.Sorting:
                        {
                            return StringRes.TutorialDescription2;
                        }
                    case TutorialEnum.SortingInHeader:
                        {
                            return StringRes.TutorialDescription3;
                        }
                    case TutorialEnum.ActionMenu:
                        {
                            // The action menu page text depends on the current settings, so it is
                            // read on every access and can differ between two reads if the setting
                            // changes.
                            return AppSettings.Instance.YieldCalculatorAllowed ? StringRes.TutorialDescription4 : StringRes.TutorialDescription4WithoutYield;
                        }
                    case TutorialEnum.Inlets:
                        {
                            return StringRes.TutorialDescription5;
                        }
                    case TutorialEnum.Hot:
                        {
                            return StringRes.TutorialDescription6;
                        }
                    case TutorialEnum.Temperature:
                        {
                            return StringRes.TutorialDescription7;
                        }
                    case TutorialEnum.NewReport:
                        {
                            return StringRes.TutorialDescription8;
                        }
                    case TutorialEnum.UserProfile:
                        {
                            return StringRes.TutorialDescription9;
                        }
                    case TutorialEnum.CompanyItem:
                        {
                            return StringRes.TutorialDescription10;
                        }
                    case TutorialEnum.SingleDashboardNoControl:
                        {
                            return StringRes.TutorialDescription11;
                        }
                    case TutorialEnum.MultiDashboardAssign:
                        {
                            return StringRes.TutorialDescription12;
                        }
                    default:
                        {
                            // Any page type without a case above lands here, so a new tutorial
                            // page needs its own case before it can be shown.
                            throw new NotSupportedException("Page out of bounds");
                        }
                }
            }
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="TutorialPageModel"/> class.
        /// </summary>
        /// <param name="pageType">Type of the current tutorial page.</param>
        /// <param name="command">Command for handling screen closing action.</param>
        public TutorialPageModel(TutorialEnum pageType, IMvxCommand command)
        {
            // The page type is kept as passed; it is not checked here, so an unsupported value
            // only fails later when the description is read.
            Page = pageType;
            // All pages share the owning view model's close command, so closing from any page runs
            // the same analytics and navigation.
            CloseCommand = command;
        }


        /// <summary>
        ///     Command for handling screen closing action.
        /// </summary>
        public IMvxCommand CloseCommand { get; set; }
    }

    /// <summary>
    ///     Tutorial view model.
    /// </summary>
    public class TutorialViewModel : BaseViewModel
    {
        /// <summary>
        /// Created lazily by the close command property so every page model gets the same command
        /// instance.
        /// </summary>
        private IMvxCommand _closeCommand;

        /// <summary>
        ///     Gets or sets a value indicating last screen shown.
        /// </summary>
        public bool LastScreenShown { get; set; }

        /// <summary>
        ///     Gets or sets list of tutorial pages.
        /// </summary>
        public List<TutorialPageModel> Pages { get; set; }

        /// <summary>
        ///     Gets or sets <see cref="TutorialParameters"/>.
        /// </summary>
        public TutorialParameters TutorialParameters { get; set; }

        /// <summary>
        ///     Gets a value indicating whether multiple screens are shown.
        /// </summary>
        public bool MultipleScreens => Pages.Any() && Pages.Count > 1;

        /// <summary>
        ///     <see cref="IMvxCommand"/> for closing tutorial.
        /// </summary>
        public IMvxCommand CloseCommand => _closeCommand ?? (_closeCommand = new MvxCommand(() =>
        {
            // Analytics is resolved at close time rather than held, so the service must already be
            // registered by then.
            var analytics = Mvx.IoCProvider.Resolve<IAnalytics>();

            // The completion event is logged even when the tutorial is closed early; the passed
            // flag records whether the last page was reached.
            analytics.LogEvent(AnalyticsEvents.TUTORIAL_COMPLETE, new Dictionary<object, object>
            {
                { "tutorial_passed", LastScreenShown.ToString() }
            });

            // Passing true as the close result tells the caller the tutorial was dismissed through
            // this command.
            NavigationService.Close(this, true);
        }));

        /// <summary>
        ///     Method called when screen changed.
        /// </summary>
        /// <param name="page">Screen index.</param>
        public void ScreenChanged(int page)
        {
            // Only reaching the final index marks the tutorial as passed; with twelve pages that
            // is index 11. An out-of-range index just leaves the flag unchanged.
            if (Pages.Count - 1 == page)
            {
                LastScreenShown = true;
            }
        }

        /// <inheritdoc />
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            // Parameters are stored as JSON because bundle data holds strings; without them a
            // restored screen would fall back to the full page list.
            base.SaveStateToBundle(bundle);

            if (TutorialParameters != null)
            {
                bundle.Data[nameof(TutorialParameters)] = JsonConvert.SerializeObject(TutorialParameters);
            }
        }

        /// <inheritdoc />
        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            // The key is present only when parameters existed at save time, so a missing key means
            // the full tutorial was shown.
            if (state.Data.ContainsKey(nameof(TutorialParameters)))
            {
                TutorialParameters = JsonConvert.DeserializeObject<TutorialParameters>(state.Data[nameof(TutorialParameters)]);
            }
        }

        /// <inheritdoc />
        public override void Prepare(object parameter)
        {
            // Any parameter that is not tutorial parameters, including null, leaves this null and
            // selects the full tutorial.
            TutorialParameters = parameter as TutorialParameters;
        }

        /// <summary>
        ///     Initialiazes view model.
        /// </summary>
        public override async System.Threading.Tasks.Task Initialize()
        {
            // If no specific tutorial page is passed.
            if (TutorialParameters == null)
            {
                // The full tutorial always shows these twelve pages in this order; the last index
                // decides when it counts as passed.
                Pages = new List<TutorialPageModel>()
                {
                    new TutorialPageModel(TutorialEnum.UserProfile, CloseCommand),
                    new TutorialPageModel(TutorialEnum.CompanyItem, CloseCommand),
                    new TutorialPageModel(TutorialEnum.SingleDashboardNoControl, CloseCommand),
                    new TutorialPageModel(TutorialEnum.MultiDashboardAssign, CloseCommand),
                    new TutorialPageModel(TutorialEnum.SortingInHeader, CloseCommand),
                    new TutorialPageModel(TutorialEnum.Sorting, CloseCommand),
                    new TutorialPageModel(TutorialEnum.AddReactor, CloseCommand),
                    new TutorialPageModel(TutorialEnum.ActionMenu, CloseCommand),
                    new TutorialPageModel(TutorialEnum.Inlets, CloseCommand),
                    new TutorialPageModel(TutorialEnum.NewReport, CloseCommand),
                    new TutorialPageModel(TutorialEnum.Hot, CloseCommand),
                    new TutorialPageModel(TutorialEnum.Temperature, CloseCommand)
                };
            }
            // If specific tutorial page is passed.
            else
            {
                // A single requested page is both the first and the last one, so it counts as
                // passed at once.
                Pages = new List<TutorialPageModel>()
                {
                    new TutorialPageModel(TutorialParameters.SinglePage, CloseCommand)
                };

                // Set here because screen-change callbacks may never report index 0 for a one-page
                // tutorial.
                LastScreenShown = true;
            }

            // The begin event is logged after the pages are built, on every initialization,
            // including one after state restore.
            var analytics = Mvx.IoCProvider.Resolve<IAnalytics>();
            analytics.LogEvent(AnalyticsEvents.TUTORIAL_BEGIN, null);
        }
    }
}
