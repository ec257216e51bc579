/*
 * Configures the MvvmCross application: the constructor registers the shared services in the IoC
 * container, and Initialize adds the localized text provider and the custom start object. A
 * service registered with RegisterSingleton and an instance is built at once and shared, while a
 * RegisterType entry produces a new object on each Resolve. Several singletons are built with
 * Resolve calls for earlier registrations, so the order of these lines is a dependency order.
 * Moving a registration below its first consumer makes that Resolve fail at startup.
 */
using System;
using MvvmCross;
using MvvmCross.ViewModels;
using MvvmCross.Localization;
using MvvmCross.Plugin.ResxLocalization;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Services;
using Reactor.Common.Services.Api;
using Reactor.Common.Services.Db;

namespace Reactor.Common
{
    public class MvxApp : MvxApplication
    {
        public MvxApp()
        {
            Mvx.IoCProvider.RegisterSingleton(typeof(IDbService), new DbService());
            Mvx.IoCProvider.RegisterSingleton(typeof(IRealTimeService), new RealTimeService());
            // This is transient, so each resolve of IApiWorker gets its own worker, including the
            // one inside each new ApiService.
            Mvx.IoCProvider.RegisterType<IApiWorker>(() => new ApiWorker());
            Mvx.IoCProvider.RegisterType(typeof(IApiService), () => new ApiService(Mvx.IoCProvider.Resolve<IApiWorker>()));
            Mvx.IoCProvider.RegisterSingleton(typeof(IDeviceDataManager), new DeviceDataManager());
            Mvx.IoCProvider.RegisterSingleton(typeof(IReportApiService), new ReportApiService());
            Mvx.IoCProvider.RegisterSingleton(typeof(IReactorApiService), new ReactorApiService());
            Mvx.IoCProvider.RegisterType<ICognitoApiService>(() => new CognitoApiService());
            Mvx.IoCProvider.RegisterType<IEventService, EventService>();
            Mvx.IoCProvider.RegisterType<IYieldCalculatorService, YieldCalculatorService>();
            Mvx.IoCProvider.RegisterSingleton(typeof(IAuthorizationService), new AuthorizationService(Mvx.IoCProvider.Resolve<IDeviceDataManager>()));
            Mvx.IoCProvider.RegisterSingleton(typeof(IPinpointNotificationService), new PinpointService());
            Mvx.IoCProvider.RegisterSingleton(typeof(IAwsManager), new Services.AwsManager(Mvx.IoCProvider.Resolve<IPinpointNotificationService>(), Mvx.IoCProvider.Resolve<IDeviceDataManager>()));
            Mvx.IoCProvider.RegisterSingleton(typeof(IAwsAuthorizationService), new AwsAuthorizationService());
            Mvx.IoCProvider.RegisterSingleton(typeof(IUserApiService), new UserApiService());
            // This is registered under its concrete type, as are the other services without an
            // interface here. Consumers resolve the class directly, as the ReactorService
            // constructor arguments below do.
            Mvx.IoCProvider.RegisterSingleton(new Services.CompanyService(Mvx.IoCProvider.Resolve<IUserApiService>()));
            // Besides the services registered above, this needs IMvxMessenger to be resolvable
            // already, because the instance is created right here.
            Mvx.IoCProvider.RegisterSingleton(new Services.UserSettingsService(
                Mvx.IoCProvider.Resolve<IAwsAuthorizationService>(), 
                Mvx.IoCProvider.Resolve<IUserApiService>(), 
                Mvx.IoCProvider.Resolve<IDeviceDataManager>(), 
                Mvx.IoCProvider.Resolve<IDbService>(), 
                Mvx.IoCProvider.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>()));
            Mvx.IoCProvider.RegisterSingleton(new CountryCodeService(Mvx.IoCProvider.Resolve<IDbService>(), Mvx.IoCProvider.Resolve<IUserApiService>(), Mvx.IoCProvider.Resolve<ICognitoApiService>()));
            Mvx.IoCProvider.RegisterSingleton(typeof(IFilterApiService), new FilterApiService());
            Mvx.IoCProvider.RegisterSingleton(new FilterService(Mvx.IoCProvider.Resolve<IFilterApiService>()));
            Mvx.IoCProvider.RegisterSingleton(new ReactorService(Mvx.IoCProvider.Resolve<IReactorApiService>(), Mvx.IoCProvider.Resolve<IDeviceDataManager>(), Mvx.IoCProvider.Resolve<UserSettingsService>(), Mvx.IoCProvider.Resolve<FilterService>()));
            Mvx.IoCProvider.RegisterSingleton(typeof(IDeepLinkingService), new DeepLinkingService());
            // IDialogService, IMvxFileStore and IDocumentPickerService are not registered in this
            // constructor, so they must be resolvable before it runs.
            Mvx.IoCProvider.RegisterSingleton(new ReportService(Mvx.IoCProvider.Resolve<IReportApiService>(), 
                Mvx.IoCProvider.Resolve<IDialogService>(), 
                Mvx.IoCProvider.Resolve<MvvmCross.Plugin.File.IMvxFileStore>(), 
                Mvx.IoCProvider.Resolve<IDocumentPickerService>(), 
                Mvx.IoCProvider.Resolve<IDbService>()));
            Mvx.IoCProvider.RegisterSingleton(new DownloadReportService(
                Mvx.IoCProvider.Resolve<ReportService>(), Mvx.IoCProvider.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>()));

            Mvx.IoCProvider.RegisterSingleton(new Func<ContactService>(() => new ContactService()));
        }

        public override void Initialize()
        {
            // Base initialization runs first; the text provider then serves localized strings from
            // the resx-backed StringRes resources.
            base.Initialize();

            Mvx.IoCProvider.RegisterSingleton<IMvxTextProvider>(new MvxResxTextProvider(Resources.StringRes.ResourceManager));

            try
            {
                // A failure here is written to the console and rethrown with its original stack
                // trace.
                RegisterCustomAppStart<ReactorAppStart>();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }
    }
}
