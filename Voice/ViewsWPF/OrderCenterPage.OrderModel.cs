/*
 * Gives the order center page a list of untyped lists, reachable from every part of the partial
 * class.
 */
using System.Collections; // 导入IList<>泛型类
using System.Collections.Generic;
using Acr.UserDialogs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    public partial class OrderCenterPage : ContentPage
    {
        /// <summary>
        /// Starts as an empty list; inner lists are non-generic, so their items come back as
        /// object.
        /// </summary>
        IList<IList> orderModel = new List<IList>();
    }
}
