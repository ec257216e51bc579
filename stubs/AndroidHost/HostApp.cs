// Stand-in for the phone: does what Android (AndroidReactorApplication, SplashScreen) and MvvmCross's
// Android setup (MvxAndroidSetup and the app's Setup) do to start the shared app, and drives its screens.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.Settings;
using Galbenix.Reactor.CrossApp.Services;
using Galbenix.Reactor.ViewModels;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.File;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Plugin.WebBrowser;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using Reactor.AndroidHost.Services;
using Reactor.Common;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Services;
using Reactor.Common.ViewModels;
using Reactor.CrossApp.Helpers;
using Xamarin.Essentials;

namespace Reactor.AndroidHost
{
    /// <summary>
    /// Starts the shared app on a data folder as the phone does, and runs the host's typed lines
    /// (set, run, menu, answer, back, link, offline, online, show, quit) against the screen on top
    /// (menu: against the side menu).
    /// </summary>
    public class HostApp
    {
        /// <summary>
        /// The phone's UI thread: the app starts, and typed lines run, on it.
        /// </summary>
        public UiThread UiThread { get; } = new UiThread();

        /// <summary>
        /// The presenter holding the shown screens; set by Start.
        /// </summary>
        public ConsolePresenter Presenter { get; private set; }

        /// <summary>
        /// Points the app's data at dataFolder, registers the platform services and the app, and
        /// starts it; a deep link given here is stored as the splash screen stores it on a cold start.
        /// Returns when the first screen is shown or a dialog waits for an answer.
        /// </summary>
        public void Start(string dataFolder, string deepLinkUrl = null)
        {
            string home = Path.GetFullPath(dataFolder);
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("HOME", home);

            // A phone starts a new process: clear what a previous start in this process left behind.
            typeof(AppSettings).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(DashboardViewModel).GetField("_currentFilterType", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, DashboardFilterType.All);
            DeepLinkingService.Url = null;
            ReactorAppStart.DeepLinkUsed = false;
            SignInViewModel.SetParameters(SignInViewModel.ScreenState.None, null);
            Connectivity.SetNetworkAccess(NetworkAccess.Internet);

            // MvxAndroidSetup, primary: container, logging, dispatcher, presenter.
            IMvxIoCProvider ioc = MvxIoCProvider.Initialize();
            ioc.RegisterSingleton<IMvxLog>(new MvxConsoleLog());
            var dispatcher = new MvxMainThreadDispatcher();
            ioc.RegisterSingleton<IMvxMainThreadDispatcher>(dispatcher);
            ioc.RegisterSingleton<IMvxMainThreadAsyncDispatcher>(dispatcher);
            Presenter = new ConsolePresenter(UiThread);
            ioc.RegisterSingleton<IMvxViewPresenter>(Presenter);

            // Setup.InitializeFirstChance, same order and lifetimes.
            ioc.RegisterSingleton<IAnalytics>(new ConsoleAnalytics());
            ioc.RegisterType<IDialogService, ConsoleDialogService>();
            ioc.RegisterType<IOpenSettingService, ConsoleOpenSettingService>();
            ioc.RegisterType<ICultureInfoHelper, CultureInfoHelper>();
            ioc.RegisterSingleton<ISpecificDateTimeService>(new SpecificDateTimeService());
            ioc.RegisterType<IHashAlorightm, HashAlorightm>();
            ioc.RegisterType<IDocumentPickerService, ConsoleDocumentPickerService>();
            ioc.RegisterType<IAndroidEmailService, ConsoleEmailService>();
            ioc.RegisterSingleton<ISettings>(CrossSettings.Current);
            ioc.RegisterSingleton<IAppTrackingTransparencyService>(new ConsoleAppTrackingTransparencyService());
            ioc.RegisterSingleton<PushNotificationServiceAbstract>(new Func<PushNotificationServiceAbstract>(() =>
                new ConsolePushNotificationService(Mvx.IoCProvider.Resolve<IOpenSettingService>(), Mvx.IoCProvider.Resolve<IDialogService>())));

            // MvxAndroidSetup, secondary: plugins, the app, navigation, app.Initialize.
            ioc.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
            ioc.RegisterSingleton<IMvxFileStore>(new MvxFileStore());
            ioc.RegisterSingleton<IMvxWebBrowserTask>(new ConsoleWebBrowserTask());
            ioc.RegisterSingleton<IMvxViewModelLoader>(new MvxViewModelLoader());
            var app = new MvxApp();
            ioc.RegisterSingleton<IMvxApplication>(app);
            ioc.RegisterSingleton<IMvxNavigationService>(new MvxNavigationService());
            app.Initialize();

            // Setup.InitializeLastChance: the country of the device locale, upper case (may be empty).
            string culture = CultureInfo.CurrentCulture.Name;
            AppSettings.Instance.CountryCode = culture.Contains('-') ? culture.Substring(culture.LastIndexOf('-') + 1).ToUpper() : string.Empty;

            if (deepLinkUrl != null)
            {
                HandleDeepLink(deepLinkUrl).GetAwaiter().GetResult();
            }

            // The splash screen starts the app (StartAsync, as MvvmCross's splash does) on the UI thread.
            var shown = new TaskCompletionSource<bool>();
            Action<IMvxViewModel> onScreen = viewModel => shown.TrySetResult(true);
            Action<DialogViewModel> onDialog = dialog => shown.TrySetResult(true);
            Presenter.ScreenShown += onScreen;
            ConsoleDialogService.DialogShown += onDialog;
            Task start = null;
            UiThread.Run(() => start = Mvx.IoCProvider.Resolve<IMvxAppStart>().StartAsync()).GetAwaiter().GetResult();
            Task.WaitAny(start, shown.Task);
            Presenter.ScreenShown -= onScreen;
            ConsoleDialogService.DialogShown -= onDialog;
            if (start.IsFaulted)
            {
                start.GetAwaiter().GetResult();
            }

            // MyGmsSuccessListener.OnSuccess: the push service's token goes to the AWS manager.
            string token = ((ConsolePushNotificationService)Mvx.IoCProvider.Resolve<PushNotificationServiceAbstract>()).Token;
            UiThread.Run(() => Mvx.IoCProvider.Resolve<IAwsManager>().RegisterOrUpdateDeviceAttributes(token));
        }

        /// <summary>
        /// What SplashScreen.HandleDeepLink does with a link: stores it; once the app has started, a
        /// signed-out user is taken to its target at once, otherwise the root screen's menu
        /// (MenuFragment.OnResume) takes the stored link there.
        /// </summary>
        public Task HandleDeepLink(string url)
        {
            Task handled = null;
            UiThread.Run(() => handled = HandleDeepLinkOnUiThread(url)).GetAwaiter().GetResult();
            return handled;
        }

        /// <summary>
        /// Runs one typed line on the UI thread; false for quit. Errors are printed.
        /// </summary>
        public bool Execute(string line)
        {
            bool goOn = true;
            UiThread.Run(() => goOn = ExecuteOnUiThread(line)).GetAwaiter().GetResult();
            return goOn;
        }

        private async Task HandleDeepLinkOnUiThread(string url)
        {
            bool started = Mvx.IoCProvider.TryResolve(out IMvxAppStart appStart) && appStart.IsStarted;
            DeepLinkingService.Url = url;
            if (!started)
            {
                return;
            }

            if (!UserSettingsService.Instance.IsSignIned && !AppSettings.Instance.SkippedSignIn)
            {
                ReactorAppStart.DeepLinkUsed = await DeepLinkingService.Instance.TryNavigateToTarget();
            }
            else
            {
                ReactorAppStart.DeepLinkUsed = false;
                await DeepLinkingService.Instance.TryNavigateToTarget();
            }
        }

        private bool ExecuteOnUiThread(string line)
        {
            string[] words = (line ?? string.Empty).Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return true;
            }

            try
            {
                string rest = words.Length > 1 ? string.Join(" ", words.Skip(1)) : null;
                switch (words[0].ToLowerInvariant())
                {
                    case "quit":
                        return false;
                    case "show":
                        Console.WriteLine(Presenter.Current == null ? "== no screen ==" : ScreenPrinter.Describe(Presenter.Current));
                        break;
                    case "set":
                        Set(words[1], words.Length > 2 ? words[2] : string.Empty);
                        break;
                    case "run":
                        Run(Presenter.Current, rest);
                        break;
                    case "menu":
                        if (rest == null)
                        {
                            Console.WriteLine(Presenter.Menu == null ? "== no menu ==" : ScreenPrinter.Describe(Presenter.Menu));
                        }
                        else
                        {
                            Run(Presenter.Menu, rest);
                        }

                        break;
                    case "answer":
                        if (!ConsoleDialogService.Answer(rest))
                        {
                            Console.WriteLine("no dialog waits for '" + rest + "'");
                        }

                        break;
                    case "back":
                        Back();
                        break;
                    case "link":
                        Report(HandleDeepLinkOnUiThread(rest));
                        break;
                    case "offline":
                        Connectivity.SetNetworkAccess(NetworkAccess.None);
                        break;
                    case "online":
                        Connectivity.SetNetworkAccess(NetworkAccess.Internet);
                        break;
                    default:
                        Console.WriteLine("commands: set <Property> <value> | run [<index>] <Command> [arg] | run <List>[<i>].<Command> [arg] | run <Method> <arg> | menu [<Command> [arg]] | answer <text|index> | back | link <url> | offline | online | show | quit");
                        break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("error: " + (ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex).Message);
            }

            return true;
        }

        private void Set(string path, string text)
        {
            object owner = Walk(Presenter.Current, path, out PropertyInfo property);
            object current = property.GetValue(owner);
            // A text field object (ValidTextInput) takes the text into its Text property.
            PropertyInfo textProperty = current?.GetType().GetProperty("Text");
            if (!ScreenPrinter.IsScalar(property.PropertyType) && textProperty != null && textProperty.CanWrite)
            {
                owner = current;
                property = textProperty;
            }

            property.SetValue(owner, ConvertTo(text, property.PropertyType));
            Console.WriteLine(path + " = " + property.GetValue(owner));
        }

        private void Run(IMvxViewModel screen, string text)
        {
            string[] words = text.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string path = words[0];
            string argument = words.Length > 1 ? words[1] : null;
            if (int.TryParse(words[0], out int index))
            {
                // run <index> <Command> [arg]: the first list on screen whose items have that command.
                words = words[1].Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                argument = words.Length > 1 ? words[1] : null;
                var list = ScreenPrinter.ShownProperties(screen.GetType())
                    .Where(p => !ScreenPrinter.IsScalar(p.PropertyType) && typeof(IEnumerable).IsAssignableFrom(p.PropertyType))
                    .First(p => p.GetValue(screen) is IEnumerable items && items.Cast<object>().Any(item => item?.GetType().GetProperty(words[0]) != null));
                path = list.Name + "[" + index + "]." + words[0];
            }

            // run <Method> <arg>: a public one-argument method of the screen that the views call
            // (such as a tab bar's or a pager's change), when no command has that name.
            MethodInfo method = screen.GetType().GetProperty(path, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase) != null ? null
                : screen.GetType().GetMethods().FirstOrDefault(m => m.Name.Equals(path, StringComparison.OrdinalIgnoreCase) && m.GetParameters().Length == 1);
            if (method != null)
            {
                Console.WriteLine("> " + path + " " + argument);
                Report(method.Invoke(screen, new[] { ToParameter(argument, method.GetParameters()[0].ParameterType, screen) }) as Task ?? Task.CompletedTask);
                return;
            }

            object owner = Walk(screen, path, out PropertyInfo property);
            var command = (ICommand)property.GetValue(owner);
            Type parameterType = command.GetType().GetInterfaces()
                .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IMvxCommand<>))?.GetGenericArguments()[0];
            object parameter = argument == null || parameterType == null ? argument : ToParameter(argument, parameterType, owner, screen);
            Console.WriteLine("> " + path + (argument == null ? string.Empty : " " + argument));
            if (command is IMvxAsyncCommand asyncCommand)
            {
                Report(asyncCommand.ExecuteAsync(parameter));
            }
            else
            {
                command.Execute(parameter);
            }
        }

        private void Back()
        {
            var current = Presenter.Current;
            if (current?.GetType().GetProperty("LeftButtonCommand")?.GetValue(current) is ICommand leftButton)
            {
                leftButton.Execute(null);
            }
            else if (current != null)
            {
                Report(Mvx.IoCProvider.Resolve<IMvxNavigationService>().Close(current));
            }
        }

        /// <summary>
        /// A command parameter: a typed value, or the index of an item of a list of the owners (the
        /// command's own list item first, then the screen).
        /// </summary>
        private object ToParameter(string text, Type type, params object[] owners)
        {
            if (ScreenPrinter.IsScalar(type))
            {
                return ConvertTo(text, type);
            }

            int index = int.Parse(text);
            return owners.SelectMany(owner => ScreenPrinter.ShownProperties(owner.GetType())
                    .Where(p => !ScreenPrinter.IsScalar(p.PropertyType))
                    .Select(p => p.GetValue(owner) as IEnumerable))
                .Where(items => items != null)
                .Select(items => items.Cast<object>().Where(type.IsInstanceOfType).ToList())
                .First(items => items.Count > index)[index];
        }

        /// <summary>
        /// Follows a path such as Name, List[2].Name or Email.Text from target; returns the object
        /// holding the last property.
        /// </summary>
        private static object Walk(object target, string path, out PropertyInfo property)
        {
            string[] segments = path.Split('.');
            property = null;
            for (int i = 0; i < segments.Length; i++)
            {
                string segment = segments[i];
                int bracket = segment.IndexOf('[');
                string name = bracket < 0 ? segment : segment.Substring(0, bracket);
                property = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)
                    ?? throw new ArgumentException("no property " + name + " on " + target.GetType().Name);
                if (i == segments.Length - 1 && bracket < 0)
                {
                    return target;
                }

                target = property.GetValue(target);
                if (bracket >= 0)
                {
                    int index = int.Parse(segment.Substring(bracket + 1, segment.IndexOf(']') - bracket - 1));
                    target = ((IEnumerable)target).Cast<object>().ElementAt(index);
                }
            }

            throw new ArgumentException(path + " names a list item, not a property");
        }

        private static object ConvertTo(string text, Type type)
        {
            Type underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                return string.IsNullOrEmpty(text) || text == "null" ? null : ConvertTo(text, underlying);
            }

            if (type.IsEnum)
            {
                return Enum.Parse(type, text, true);
            }

            if (type == typeof(bool) && (text == "1" || text == "0"))
            {
                return text == "1";
            }

            if (type == typeof(DateTimeOffset))
            {
                return DateTimeOffset.Parse(text, CultureInfo.InvariantCulture);
            }

            if (type == typeof(TimeSpan))
            {
                return TimeSpan.Parse(text, CultureInfo.InvariantCulture);
            }

            return type == typeof(object) ? text : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        private static void Report(Task task)
        {
            task.ContinueWith(t => Console.WriteLine("error: " + t.Exception.GetBaseException()), TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
