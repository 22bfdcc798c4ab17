// Stand-in for the outside package Plugin.Toast: the phone's toast. Each toast prints a line
// (its kind, its length and its message) and the last ones are kept for the tests.
using System;
using System.Collections.Generic;

namespace Plugin.Toast.Abstractions
{
    public enum ToastLength
    {
        Short,
        Long
    }
}

namespace Plugin.Toast
{
    public class CrossToastPopUp
    {
        public static CrossToastPopUp Current { get; } = new CrossToastPopUp();

        /// <summary>The toasts shown, the newest last (at most 50).</summary>
        public static readonly List<string> Shown = new List<string>();

        // The length comes as this package's ToastLength or as the own library's
        // Plugins.Toast.Abstractions.ToastLength, which passes it on unchanged: both are taken.
        public void ShowToastMessage(string message, Enum toastLength = null) => Show("message", message, toastLength);
        public void ShowToastSuccess(string message, Enum toastLength = null) => Show("success", message, toastLength);
        public void ShowToastError(string message, Enum toastLength = null) => Show("error", message, toastLength);
        public void ShowToastWarning(string message, Enum toastLength = null) => Show("warning", message, toastLength);

        static void Show(string kind, string message, Enum toastLength)
        {
            var line = $"toast {kind} ({toastLength?.ToString() ?? "Short"}): {message}";
            lock (Shown)
            {
                Shown.Add(line);
                if (Shown.Count > 50)
                    Shown.RemoveAt(0);
            }
            Console.WriteLine(line);
        }
    }
}
