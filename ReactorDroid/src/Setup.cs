/*
 * Configures MvvmCross for the Android app around the MvxApp core. First-chance setup fills the
 * IoC container with platform services. View model and view lookup are widened with extra
 * assemblies, and six custom binding names are registered for layouts. A custom presenter is built
 * from the same view assemblies, and last-chance setup stores the device's locale country in
 * AppSettings.
 */
using MvvmCross;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Logging;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.ViewModels;
using Reactor.Common;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.ViewModels;
using Reactor.CrossApp.Helpers;
using Reactor.Droid.Bindings;
using Reactor.Droid.Controls;
using Reactor.Droid.Services;
using Acr.Settings;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Widget;

namespace Reactor.Droid
{
    public class Setup : MvxAndroidSetup<MvxApp>
	{

        protected override void InitializeFirstChance()
        {
            base.InitializeFirstChance();

            // Singletons registered with an instance share that one object, while RegisterType
            // registrations build a new instance on each resolve.
            Mvx.IoCProvider.RegisterSingleton<IAnalytics>(
                 new AndroidAnalytics());
            Mvx.IoCProvider
                .RegisterType<IDialogService, AndroidDialogService>();

            Mvx.IoCProvider
                          .RegisterType<IOpenSettingService, Services.OpenSettingService>();
            Mvx.IoCProvider
                .RegisterType<ICultureInfoHelper, CultureInfoHelper>();
            Mvx.IoCProvider.
                RegisterSingleton<ISpecificDateTimeService>(
                new SpecificDateTimeService());

            Mvx.IoCProvider.
                RegisterType<IHashAlorightm, Galbenix.Reactor.CrossApp.Services.HashAlorightm>();


            Mvx.IoCProvider.RegisterType<IDocumentPickerService, Services.DocumentPickerService>();
            Mvx.IoCProvider.RegisterType<IAndroidEmailService, AndroidEmailService >();
            // The Acr.Settings current instance is registered as is, so every consumer of
            // ISettings receives that same object.
            Mvx.IoCProvider.RegisterSingleton<ISettings>(CrossSettings.Current);

            Mvx.IoCProvider
                .RegisterSingleton<IAppTrackingTransparencyService>(
                new AppTrackingTransparencyService());

            // Registered with a factory, so the push service is built lazily on first resolve. The
            // lambda resolves IOpenSettingService and IDialogService, which must be registered by
            // then, as they are above.
            Mvx.IoCProvider.
                RegisterSingleton<Common.Services.PushNotificationServiceAbstract>
                (new System.Func<Common.Services.
                PushNotificationServiceAbstract>(() =>
            {
                var openSettingService = Mvx.IoCProvider.
                    Resolve<IOpenSettingService>();
                var dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
                return new Services.PushNotificationService(openSettingService, dialogService);
            }));
        }

        /// <summary>
        /// View models are searched in the default assemblies plus the one holding
        /// AuthorizationViewModel, so view models defined there are found.
        /// </summary>
        public override IEnumerable<Assembly> GetViewModelAssemblies()
        {
            var viewModelAssemblies = new List<Assembly>();
            viewModelAssemblies.AddRange(base.GetViewModelAssemblies());
            viewModelAssemblies.Add(typeof(AuthorizationViewModel).Assembly);
            return viewModelAssemblies;
        }

        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            base.FillTargetFactories(registry);

            // Each name becomes a bindable target property on the given view type, and the factory
            // wraps the view in the matching binding object.
            registry.RegisterCustomBindingFactory<TextView>("ResourceText", textView => new TextFromResourceBinding(textView));
            registry.RegisterCustomBindingFactory<TextView>("ResourceTextUpper", textView => new TextToUpperFromResourceBinding(textView));
            registry.RegisterCustomBindingFactory<EditText>("ResourceHint", editText => new HintFromResourceBinding(editText));
            registry.RegisterCustomBindingFactory<TextInputLayoutX>("ResourceErrorText", textInput => new ErrorTextFromResourceBinding(textInput));
            registry.RegisterCustomBindingFactory<ImageView>("BitmapId", imageView => new BitmapResourceIdBinding(imageView));
            registry.RegisterCustomBindingFactory<ImageView>("BitmapName", imageView => new BitmapResourceNameBinding(imageView));
        }

        /// <summary>
        /// Adds the MvxRecyclerView assembly to the assemblies searched for view types, so layouts
        /// can name that control.
        /// </summary>
        protected override IEnumerable<Assembly> AndroidViewAssemblies
        {
            get
            {
                var assemblies = base.AndroidViewAssemblies.ToList();
                assemblies.Add(typeof(MvxRecyclerView).Assembly);
                return assemblies;
            }
        }

        protected override IMvxAndroidViewPresenter CreateViewPresenter()
        {
            // The presenter gets the same widened assembly list.
            return new Services.AndroidReactorPresenter(AndroidViewAssemblies);
        }

        protected override void InitializeLastChance()
        {
            base.InitializeLastChance();

            // The country is read after base setup and upper-cased before it is stored; an empty
            // country stays empty.
            string country = ApplicationContext.Resources.Configuration.Locale.Country;
            AppSettings.Instance.CountryCode = country.ToUpper();

            InitCrashlytics();
        }

        private void InitCrashlytics()
        {
            try
            {
                Android.App.Activity currentActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            }
            catch (System.Exception ex)
            {
                Mvx.IoCProvider.Resolve<IMvxLog>().Error(ex.Message);
            }
        }
    }
}
