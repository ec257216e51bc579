using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using Reactor.AndroidHost;
using Reactor.AndroidHost.Services;
using Reactor.Common.Enums;
using Reactor.Common.Services;
using Reactor.Common.ViewModels;
using Galbenix.Reactor.ViewModels;
using ReactorCloud;

namespace Reactor.Tests.Jobs
{
    /// <summary>
    /// The app started through AndroidHost's own wiring against ReactorCloud on a free loopback
    /// port, with a fresh data folder.
    /// </summary>
    public sealed class AppSession : IAsyncDisposable
    {
        public const string Email = "demo@reactor.example";
        public const string Password = "Passw0rd!";
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(20);

        private AppSession(string dataFolder, CloudServer cloud)
        {
            DataFolder = dataFolder;
            Cloud = cloud;
        }

        public string DataFolder { get; }

        public CloudServer Cloud { get; }

        public HostApp Host { get; private set; }

        public IMvxViewModel Current => Host.Presenter.Current;

        /// <summary>
        /// Starts the cloud and the app (on a device of the given culture); the app shows its first
        /// screen (or a dialog) on return.
        /// </summary>
        public static async Task<AppSession> StartAsync(string deepLink = null, string culture = "en-US")
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo(culture);
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo(culture);
            var cloud = await CloudServer.StartAsync("http://127.0.0.1:0");
            var session = new AppSession(Path.Combine(Path.GetTempPath(), "reactor-test-" + Guid.NewGuid().ToString("N")), cloud);
            session.Start(deepLink);
            return session;
        }

        /// <summary>
        /// Starts the app again on the same data folder, as a new process would.
        /// </summary>
        public void Restart(string deepLink = null)
        {
            Start(deepLink);
        }

        private void Start(string deepLink)
        {
            Directory.CreateDirectory(DataFolder);
            Environment.SetEnvironmentVariable("HOME", DataFolder);
            Environment.SetEnvironmentVariable("REACTOR_COGNITO_URL", Cloud.Url + "/cognito/");
            var local = EnvironmentService.Instance.Environments.First();
            local.UserDataUrl = Cloud.Url;
            local.DeviceDataUrl = Cloud.Url + "/device";
            local.WebUrl = Cloud.Url + "/web";
            local.AwsSecureAnonymousSettings.CognitoAuthUrl = Cloud.Url;
            EnvironmentService.Instance.SetCurrentEnvironment(local.Title);
            ConsoleDialogService.ScriptedAnswers.Clear();
            ConsoleDialogService.Toasts.Clear();
            ConsoleEmailService.Composed.Clear();
            ConsoleDocumentPickerService.Opened.Clear();
            Host = new HostApp();
            Host.Start(DataFolder, deepLink);
        }

        /// <summary>
        /// Waits until a screen of type T is on top.
        /// </summary>
        public T Screen<T>() where T : class, IMvxViewModel
        {
            return Host.Presenter.WaitFor<T>(Timeout).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Runs a host line (set, run, answer, back, link, offline, online) on the UI thread.
        /// </summary>
        public void Do(params string[] lines)
        {
            foreach (var line in lines)
            {
                Host.Execute(line);
            }
        }

        /// <summary>
        /// Queues the answers the next dialogs get (a button caption, an index or "back").
        /// </summary>
        public void Answers(params string[] answers)
        {
            foreach (var answer in answers)
            {
                ConsoleDialogService.ScriptedAnswers.Enqueue(answer);
            }
        }

        /// <summary>
        /// Waits until the condition holds (checked on the UI thread).
        /// </summary>
        public void Until(Func<bool> condition, string what)
        {
            var end = DateTime.UtcNow + Timeout;
            while (true)
            {
                bool ok = false;
                Host.UiThread.Run(() => ok = condition()).GetAwaiter().GetResult();
                if (ok)
                {
                    return;
                }

                if (DateTime.UtcNow > end)
                {
                    throw new TimeoutException("Still waiting for: " + what + "; on top: " + Current?.GetType().Name);
                }

                Task.Delay(50).GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// Adds a unit from the dashboard by IMEI and key; the answers go to the dialogs it raises.
        /// </summary>
        public void AddByImei(string imei, string key, params string[] answers)
        {
            Do("run AddReactorCommand");
            Screen<SelectAddingReactorTypeViewModel>();
            Do("run EnterImeiCommand");
            Screen<AuthorizationViewModel>();
            Answers(answers);
            Do("set IMEI " + imei, "set Key " + key, "run ConnectCommand");
        }

        /// <summary>
        /// Taps a row of the side menu (the drawer of the root screens) through the host's menu line.
        /// </summary>
        public MenuViewModel Tap(MenuType type)
        {
            var menu = (MenuViewModel)Host.Presenter.Menu;
            Do("menu MenuCommand " + menu.MenuSource.IndexOf(menu.GetMenuItemViewModelByType(type)));
            return menu;
        }

        /// <summary>
        /// Settings, its language row, then Deutsch; returns the language screen.
        /// </summary>
        public ChangeLanguageViewModel ChooseGerman()
        {
            Tap(MenuType.Settings);
            Screen<SettingsViewModel>();
            Do("run SettingsCommand 0");
            var languages = Screen<ChangeLanguageViewModel>();
            Do("run ChangeLanguageCommand " + languages.Languages.FindIndex(l => l.Language == GalbenixLanguage.German));
            return languages;
        }

        /// <summary>
        /// Accepts the terms and signs in with the seeded user; returns the dashboard.
        /// </summary>
        public DashboardViewModel SignIn()
        {
            return SignIn<DashboardViewModel>();
        }

        /// <summary>
        /// Accepts the terms, signs in with the seeded user and closes the tutorial; returns the
        /// screen of type T that then shows (where a deep link leads).
        /// </summary>
        public T SignIn<T>() where T : class, IMvxViewModel
        {
            Screen<TermsOfUseViewModel>();
            Do("run ConnectCommand");
            Screen<SignInViewModel>();
            Do("set Email " + Email, "set Password " + Password, "run SignInCommand");
            var first = Host.Presenter.WaitFor<TutorialViewModel>(Timeout).GetAwaiter().GetResult();
            Do("run CloseCommand");
            return Screen<T>();
        }

        public async ValueTask DisposeAsync()
        {
            await Host.UiThread.Run(Host.Presenter.CloseAll);
            await Cloud.DisposeAsync();
            try
            {
                Directory.Delete(DataFolder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
