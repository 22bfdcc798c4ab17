// Stand-in for the outside package Acr.UserDialogs: the dialogs, loading mask and toasts that Voice
// calls. Off the phone a dialog prints one line to the console and is kept in Shown; a confirm
// waits in Pending until Answer(bool) gives the user's answer to its callback.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public enum MaskType { None, Clear, Black, Gradient }

    public enum ToastPosition { Top, Bottom }

    public interface IProgressDialog : IDisposable
    {
    }

    public class ConfirmConfig
    {
        public string Message { get; set; }
        public string OkText { get; set; }
        public Action<bool> OnAction { get; set; }

        public ConfirmConfig SetMessage(string message) { Message = message; return this; }
        public ConfirmConfig SetOkText(string text) { OkText = text; return this; }
        public ConfirmConfig SetOnAction(Action<bool> action) { OnAction = action; return this; }
    }

    public class ToastConfig
    {
        public ToastConfig(string message) { Message = message; }
        public string Message { get; set; }
        public ToastPosition Position { get; set; }
        public TimeSpan Duration { get; set; }
    }

    public interface IUserDialogs
    {
        void ShowLoading(string title = null, MaskType? maskType = null);
        void HideLoading();
        IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
        Task LoadingAsync(string title);
        IDisposable Alert(string message);
        void ShowError(string message);
        IDisposable Toast(string message);
        IDisposable Toast(ToastConfig config);
        IDisposable Confirm(Action<ConfirmConfig> configure);
    }

    public class UserDialogs : IUserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new UserDialogs();

        /// <summary>Every dialog line shown, oldest first.</summary>
        public static List<string> Shown { get; } = new List<string>();
        /// <summary>Confirms waiting for the user's answer.</summary>
        public static List<ConfirmConfig> Pending { get; } = new List<ConfirmConfig>();
        public static bool IsLoading { get; private set; }

        static void Print(string line)
        {
            lock (Shown) Shown.Add(line);
            Console.WriteLine(line);
        }

        /// <summary>Gives the oldest waiting confirm the user's answer.</summary>
        public static bool Answer(bool ok)
        {
            ConfirmConfig config;
            lock (Pending)
            {
                if (Pending.Count == 0) return false;
                config = Pending[0];
                Pending.RemoveAt(0);
            }
            Print("[confirm] " + config.Message + " -> " + (ok ? "ok" : "cancel"));
            config.OnAction?.Invoke(ok);
            return true;
        }

        public void ShowLoading(string title = null, MaskType? maskType = null)
        {
            IsLoading = true;
            Print("[loading] " + (title ?? ""));
        }

        public void HideLoading()
        {
            if (IsLoading) Print("[loading done]");
            IsLoading = false;
        }

        public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            if (show) ShowLoading(title, maskType);
            return new Progress(this);
        }

        public Task LoadingAsync(string title)
        {
            ShowLoading(title);
            return Task.CompletedTask;
        }

        public IDisposable Alert(string message)
        {
            Print("[alert] " + message);
            return new Progress(null);
        }

        public void ShowError(string message) => Print("[error] " + message);

        public IDisposable Toast(string message)
        {
            Print("[toast] " + message);
            return new Progress(null);
        }

        public IDisposable Toast(ToastConfig config) => Toast(config.Message);

        public IDisposable Confirm(Action<ConfirmConfig> configure)
        {
            var config = new ConfirmConfig();
            configure?.Invoke(config);
            lock (Pending) Pending.Add(config);
            Print("[confirm] " + config.Message + " [" + (config.OkText ?? "OK") + "]");
            return new Progress(null);
        }

        class Progress : IProgressDialog
        {
            readonly UserDialogs owner;
            public Progress(UserDialogs owner) { this.owner = owner; }
            public void Dispose() => owner?.HideLoading();
        }
    }
}
