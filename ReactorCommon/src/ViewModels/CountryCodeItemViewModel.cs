/*
 * Wraps one country code model as a selectable list row; the base class receives the model's label
 * as the display text, and CountryCode exposes the code used to match rows.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Models;
using Reactor.Common.Services;
using Reactor.Common.ViewModels.ReportConfigurations;
using Reactor.Common.ViewModels.Base;
using Xamarin.Essentials;
using static Reactor.Common.Resources.StringRes;

namespace Reactor.Common.ViewModels
{
    public class CountryCodeItemViewModel : BaseSelectItem
    {
        public CountryCodeModel CodeModel { get; }
        public string CountryCode => CodeModel.CountryCode;


        public CountryCodeItemViewModel(CountryCodeModel codeModel) : base(codeModel.Label)
        {
            CodeModel = codeModel;
        }
    }
}
