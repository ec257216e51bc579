/*
 * Lists the environments known to EnvironmentService as selectable rows and lets the user switch
 * the current one; two more commands ask the analytics service for test crashes. Start builds
 * Items once, marking the row whose Title equals the current environment's Title.
 * ChangeEnvironmentCommand then sets the service's environment by that title, moves the Selected
 * flag, and stores the AppSettings singleton through IDbService. Rows are matched by Title alone.
 */
using System.Collections.Generic;
using System.Linq;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Services;
using Reactor.Common.ViewModels.Base;
using Reactor.Common.Resources;

namespace Reactor.Common.ViewModels
{
    /// <summary>
    /// One row in the environment list; the Selected setter raises a change notification on every
    /// assignment, even when the value is unchanged.
    /// </summary>
    public class EnvironmentItemViewModel : MvxNotifyPropertyChanged
    {
        private bool _selected;

        public string Title { get; set; }

        public bool Selected
        {
            get => _selected;
            set
            {
                _selected = value;
                RaisePropertyChanged(nameof(Selected));
            }
        }
    }

    /// <summary>
    /// The view model for choosing development or production environment
    /// </summary>
    public class UrlChangerViewModel : BaseViewModel
    {
        public List<EnvironmentItemViewModel> Items { get; set; }

        public UrlChangerViewModel()
        {
            PageTitle = StringRes.Connect;
        }

        private System.Windows.Input.ICommand _changeEnvironmentCommand;
        /// <summary>
        /// Created on first read and reused afterwards; the bound parameter must be one of the rows
        /// in Items, since its Title drives both the service call and the flag update.
        /// </summary>
        public System.Windows.Input.ICommand ChangeEnvironmentCommand => _changeEnvironmentCommand ?? (_changeEnvironmentCommand = new MvxCommand<EnvironmentItemViewModel>(selectedItem =>
        {
            EnvironmentService.Instance.SetCurrentEnvironment(selectedItem.Title);

            foreach (var item in Items)
            {
                // Only rows whose Title equals the chosen Title end up selected, and every other
                // row is cleared.
                item.Selected = item.Title == selectedItem.Title;
            }

            // The settings are stored only after the environment switch and the flag update.
            var dbService = Mvx.IoCProvider.Resolve<IDbService>();
            dbService.AddOrUpdateSettings(AppSettings.Instance);
        }));

        private System.Windows.Input.ICommand _sendTestCrashCommand;

        public System.Windows.Input.ICommand SendTestCrashCommand =>
            _sendTestCrashCommand ?? (_sendTestCrashCommand = new MvxCommand(() =>
            {
                var analytics = Mvx.IoCProvider.Resolve<IAnalytics>();
                analytics.SendTestCrash();
            }));

        private System.Windows.Input.ICommand _sendTestCrashlyticsCrashCommand;

        public System.Windows.Input.ICommand SendTestCrashlyticsCrashCommand =>
            _sendTestCrashlyticsCrashCommand ?? (_sendTestCrashlyticsCrashCommand = new MvxCommand(() =>
            {
                var analytics = Mvx.IoCProvider.Resolve<IAnalytics>();
                analytics.SendTestCrashlyticsCrash();
            }));


        public override void Start()
        {
            base.Start();

            var environments = EnvironmentService.Instance.Environments;

            // ChangeEnvironmentCommand loops over the Items built here, so Start must run before
            // the command is used.
            Items = environments.Select(x => new EnvironmentItemViewModel
            {
                Title = x.Title,
                Selected = x.Title == EnvironmentService.Instance.CurrentEnvironment.Title
            })
                .ToList();
        }

    }
}
