// Stand-in for the outside package Acr.UserDialogs: the loading mask and toasts that Voice calls.
// Off the phone each prints one line to the console and is kept in Shown.
using System;
using System.Collections.Generic;

namespace Acr.UserDialogs
{
    public enum MaskType { None, Clear, Black, Gradient }

    public enum ToastPosition { Top, Bottom }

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
        IDisposable Toast(string message);
        IDisposable Toast(ToastConfig config);
    }

    public class UserDialogs : IUserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new UserDialogs();

        /// <summary>Every dialog line shown, oldest first.</summary>
        public static List<string> Shown { get; } = new List<string>();
        public static bool IsLoading { get; private set; }

        static void Print(string line)
        {
            lock (Shown) Shown.Add(line);
            Console.WriteLine(line);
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

        public IDisposable Toast(string message)
        {
            Print("[toast] " + message);
            return new ShownToast();
        }

        public IDisposable Toast(ToastConfig config) => Toast(config.Message);

        class ShownToast : IDisposable
        {
            public void Dispose() { }
        }
    }
}
