/*
 * Floating view contract: show, set an icon by type, remove, and a boolean click event.
 */
using System;
using Xamarin.Forms;
namespace Voice.Interface
{
    /// <summary>
    /// 浮窗
    /// </summary>
    public interface IFloatActionView
    {
        void Show();
        void SetIcon(int picType, string icon);
        void Remove();

        event Action<bool> ViewClick;

    }
}
