/*
 * Plain data holder with two parallel sets of image, title and explanation (prefixed U and C), a
 * Vip number and Product_ID. It does not derive from BaseViewModel, so changing a property raises
 * no notification to bound views.
 */
using Xamarin.Forms;
using Voice.Models;
using Voice.Views;
using Newtonsoft.Json;
using System.Net.Http;
using Plugin.Media;
using Plugin.FilePicker;
using Voice.Services;
using Acr.UserDialogs;
namespace Voice.ViewModels
{
    public class MyDressUpModel
    {

        public string UImage { get; set; }

        public string Title { get; set; }

        public string Explain { get; set; }

        public int Vip { get; set; }

        public string CImage { get; set; }

        public string CTitle { get; set; }

        public string CExplain { get; set; }

        /// <summary>
        /// 购买Id
        /// </summary>
        public int Product_ID { get; set; }
    }
}
