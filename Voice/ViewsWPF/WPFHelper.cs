/*
 * Keeps one static MainPage and reuses it across calls, building it only on the first call. Each
 * call clears pageType and swaps in a new detail page, even right after construction.
 */
using Xamarin.Forms;

namespace Voice.ViewsWPF
{
    public class WPFHelper
    {
        private static MainPage MainPage;
        private static AboutMePage AboutMePages;

        public static bool IsSavaData = false;

        /// <summary>
        /// 重新生成主界面
        /// </summary>
        public static MainPage InitMain(System.Type ContentPagesType)
        {
            if (MainPage == null)
            {
                MainPage = new MainPage(ContentPagesType);
            }
            MainPage.pageType = null;
            // ContentPagesType needs a public parameterless constructor and must derive from Page,
            // otherwise creation or the cast throws.
            MainPage.detailPage = (Page)System.Activator.CreateInstance(ContentPagesType);
            return MainPage;
        }

        /// <summary>
        /// 重新设置内容页面并添加到MainPage
        /// </summary>
        public static MainPage InitMainWithParam(Page detailPage)
        {
            if (MainPage == null)
            {
                MainPage = new MainPage(detailPage);
            }
            MainPage.pageType = null;
            MainPage.detailPage = detailPage;
            return MainPage;
        }
    }
}
