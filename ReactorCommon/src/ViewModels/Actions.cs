/*
 * Declares enums that name account actions, personal-info fields, settings sections, report
 * actions and tutorial steps.
 */
using System;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.WebBrowser;
using Reactor.Common.Infrastructure.Attributes;
using Reactor.Common.Resources;
using Reactor.Common.Services.Api;
using Reactor.Common.ViewModels.Base;

namespace Reactor.Common.ViewModels
{
    /// <summary>
    /// None of these members have explicit values, so they number from zero in declaration order.
    /// Inserting or reordering members changes their numeric values.
    /// </summary>
    public enum AccountActionType
    {
        PersonalInfo,
        ChangePassword,
        SignOut,
        SignIn,
        Company
    }

    public enum PersonalInfoType
    {
        Email,
        FirstName,
        LastName,
        Phone,
        ReceiveEmail
    }

    public enum SettingSectionType
    {
        /// <summary>
        /// Each member names its LocalizedString key. The iOS and Android notification members
        /// share the NotificationSettings key, so they differ only by the platform suffix in the
        /// member name.
        /// </summary>
        [LocalizedString("Language", true)]
        Language,
        [LocalizedString("Tutorial", true)]
        Tutorial,
        [LocalizedString("NotificationSettings", true)]
        SettingsNotificationIOS,
        [LocalizedString("NotificationSettings", true)]
        SettingsNotificationDroid,
        [LocalizedString("TermsOfUse", true)]
        TermsOfUse,
        [LocalizedString("Version", true)]
        Version
    }

    public enum ReportActionType
    {
        /// <summary>
        /// Delete and Info carry localized keys in the same way as the settings sections.
        /// </summary>
        [LocalizedString("Delete", true)]
        Delete,
        [LocalizedString("Info", true)]
        Info
    }

    /// <summary>
    /// The trailing comma after Temperature is legal C# and adds no member.
    /// </summary>
    public enum TutorialEnum
    {
        UserProfile,
        CompanyItem,
        SingleDashboardNoControl,
        MultiDashboardAssign,
        SortingInHeader,
        Sorting,
        AddReactor,
        ActionMenu,
        Inlets,
        NewReport,
        Hot,
        Temperature,
    }
}
