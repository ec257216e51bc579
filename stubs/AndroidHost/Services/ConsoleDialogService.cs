// Stand-in for the Android AndroidDialogService (alert dialogs and toasts): prints them and takes the
// answer from a scripted queue or from the host's `answer` line.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using Reactor.Common.Interfaces;
using Reactor.Common.ViewModels;

namespace Reactor.AndroidHost.Services
{
    /// <summary>
    /// Shows dialogs as console lines. An answer is a button caption, its index, or "back"
    /// (dismissed, as the back key does: false / Cancel).
    /// </summary>
    public class ConsoleDialogService : IDialogService
    {
        private const int OkChoice = 0;
        private const int CancelChoice = 1;
        private const int NeutralChoice = 2;

        private static readonly object _lock = new object();
        private static DialogViewModel _pending;
        private static List<KeyValuePair<string, int>> _pendingButtons;
        private static TaskCompletionSource<int> _pendingChoice;

        /// <summary>
        /// Answers used, in order, for the next dialogs instead of waiting for one.
        /// </summary>
        public static ConcurrentQueue<string> ScriptedAnswers { get; } = new ConcurrentQueue<string>();

        /// <summary>
        /// Toasts shown so far, as "Type: message".
        /// </summary>
        public static ConcurrentQueue<string> Toasts { get; } = new ConcurrentQueue<string>();

        /// <summary>
        /// Raised when a dialog waits for an answer.
        /// </summary>
        public static event Action<DialogViewModel> DialogShown;

        /// <summary>
        /// The dialog waiting for an answer, or null.
        /// </summary>
        public static DialogViewModel Pending
        {
            get
            {
                lock (_lock)
                {
                    return _pending;
                }
            }
        }

        /// <summary>
        /// Answers the pending dialog; false when none waits or the answer names no button.
        /// </summary>
        public static bool Answer(string answer)
        {
            TaskCompletionSource<int> choice;
            int result;
            lock (_lock)
            {
                if (_pending == null || !TryGetChoice(_pendingButtons, answer, out result))
                {
                    return false;
                }

                choice = _pendingChoice;
                _pending = null;
                _pendingButtons = null;
                _pendingChoice = null;
            }

            Console.WriteLine("[dialog] answered: " + answer);
            choice.TrySetResult(result);
            return true;
        }

        public async Task<bool?> ShowAsync(DialogViewModel settings)
        {
            int choice = await Ask(settings, false);
            return choice == OkChoice;
        }

        public async Task<DialogResult?> ShowWithNeutralAsync(DialogViewModel settings)
        {
            int choice = await Ask(settings, true);
            return choice == OkChoice ? DialogResult.OK : choice == NeutralChoice ? DialogResult.Neutral : DialogResult.Cancel;
        }

        public void ShowToast(string message, ToastMessageType notificationType, bool longDuration = false)
        {
            Toasts.Enqueue(notificationType + ": " + message);
            Console.WriteLine("[toast " + notificationType + "] " + message);
        }

        private static Task<int> Ask(DialogViewModel settings, bool withNeutral)
        {
            var buttons = new List<KeyValuePair<string, int>> { new KeyValuePair<string, int>(settings.OkButton, OkChoice) };
            if (!string.IsNullOrWhiteSpace(settings.CancelButton))
            {
                buttons.Add(new KeyValuePair<string, int>(settings.CancelButton, CancelChoice));
            }

            if (withNeutral && !string.IsNullOrWhiteSpace(settings.NeutralButton))
            {
                buttons.Add(new KeyValuePair<string, int>(settings.NeutralButton, NeutralChoice));
            }

            var text = "[dialog] " + settings.Title + (string.IsNullOrWhiteSpace(settings.Message) ? string.Empty : "\n  " + settings.Message) + "\n  answers:";
            for (int i = 0; i < buttons.Count; i++)
            {
                text += " [" + i + "] " + buttons[i].Key;
            }

            Console.WriteLine(text + " | back");

            var choice = new TaskCompletionSource<int>(TaskCreationOptions.RunContinuationsAsynchronously);
            lock (_lock)
            {
                // As on the phone, a new dialog replaces a still pending one, whose task never completes.
                _pending = settings;
                _pendingButtons = buttons;
                _pendingChoice = choice;
            }

            if (ScriptedAnswers.TryDequeue(out string scripted))
            {
                if (!Answer(scripted))
                {
                    Console.WriteLine("[dialog] scripted answer '" + scripted + "' names no button");
                }
            }
            else
            {
                DialogShown?.Invoke(settings);
            }

            return choice.Task;
        }

        private static bool TryGetChoice(List<KeyValuePair<string, int>> buttons, string answer, out int result)
        {
            answer = (answer ?? string.Empty).Trim();
            result = CancelChoice;
            if (string.Equals(answer, "back", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            for (int i = 0; i < buttons.Count; i++)
            {
                if (answer == i.ToString() || string.Equals(answer, buttons[i].Key, StringComparison.OrdinalIgnoreCase))
                {
                    result = buttons[i].Value;
                    return true;
                }
            }

            return false;
        }
    }
}
