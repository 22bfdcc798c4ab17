// Stand-in for the Android platform's alert and action-sheet dialogs (Page.DisplayAlert,
// DisplayActionSheet): each prints a line and stays open until one of its buttons is tapped
// (Dialog.Answer) or back closes it.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public sealed class Dialog
    {
        readonly Action<string> answer;

        internal Dialog(string title, string message, IEnumerable<string> buttons, Action<string> answer)
        {
            Title = title;
            Message = message;
            Buttons = buttons.Where(b => b != null).ToList();
            this.answer = answer;
        }

        public string Title { get; }
        public string Message { get; }
        public IReadOnlyList<string> Buttons { get; }

        public override string ToString() => $"dialog: {Title} {Message} " + string.Join(" ", Buttons.Select(b => "[" + b + "]"));

        /// <summary>Closes the dialog with the tapped button, or with none (back).</summary>
        public void Answer(string button)
        {
            lock (Dialogs.Open)
                Dialogs.Open.Remove(this);
            answer(button);
        }
    }

    public static class Dialogs
    {
        /// <summary>The dialogs on screen, the newest last.</summary>
        public static readonly List<Dialog> Open = new List<Dialog>();

        internal static void Listen()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(Open, Page.AlertSignalName, (page, a) =>
                Show(new Dialog(a.Title, a.Message, new[] { a.Accept, a.Cancel }, b => a.SetResult(b != null && b == a.Accept))));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(Open, Page.ActionSheetSignalName, (page, a) =>
                Show(new Dialog(a.Title, null, new[] { a.Destruction }.Concat(a.Buttons ?? new string[0]).Concat(new[] { a.Cancel }), a.SetResult)));
        }

        static void Show(Dialog dialog)
        {
            lock (Open)
                Open.Add(dialog);
            Console.WriteLine(dialog);
        }
    }
}
