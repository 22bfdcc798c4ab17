/*
 * Implements a page-number bar for a Xamarin.Forms page. Tapping a frame stores a zero-based page
 * index in _PageIndex and raises PageTapToLoadData with it. The owner then calls RenderColor to
 * relabel, highlight and show or hide the frames of a StackLayout. RenderColor expects seven
 * frames, each holding a Label: a previous-page button, five page numbers and a next-page button.
 */
using System;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommPagingControlPage : ContentPage
    {

        /// <summary>
        /// Raised with the zero-based index to load. It must be subscribed before the first tap.
        /// </summary>
        public EventHandler<int> PageTapToLoadData;
        public Action<bool> IsNullBack;

        /// <summary>
        /// Zero-based index of the last requested page, shared by successive taps.
        /// </summary>
        int _PageIndex;
        int _PageCount;

        public CommPagingControlPage()
        {
            InitializeComponent();
        }
        void Page_Tapped(object sender, EventArgs e)
        {
            bool ispagination = false;
            //页码0
           string limit1 = ((Label)((Frame)sender).Children[0]).Text;
            //判断是否是上一页下一页
            if (limit1 != "上一页" && limit1 != "下一页")
            {
                // A numbered label is one-based, so a label of "3" requests index 2.
                _PageIndex = int.Parse(limit1.Trim()) - 1;
                ispagination = true;
            }
            Random  radom = new Random();
            //上一页
            if (!ispagination)
            {
                // Either text label moves back one page. At index 0 the method returns without
                // raising the event.
                if (_PageIndex >= 0)
                {
                    if (_PageIndex != 0)
                    {
                        _PageIndex--;
                    }
                    else
                    {
                        return;
                    }
                    PageTapToLoadData(this,_PageIndex);
                }
            }
            //点击的页码
            else
            {
                PageTapToLoadData(this, _PageIndex);
            }
        }

        void NextPage_Tapped(object sender, EventArgs e)
        {

           }

        public void IsNull(bool IsNull)
        {
        }

        /// <summary>
        /// Renumbers the five page slots only when CurrPageIndex starts a block of five. For
        /// example, CurrPageIndex 5 with TotalCount 7 labels slots 6 and 7 and hides the other
        /// three.
        /// </summary>
        public void RenderColor(int CurrPageIndex, int TotalCount, StackLayout StackLayout)
        {
            var list = StackLayout.Children;

            int i = 0;
            //显示的页数（除最后一页显示的是最后一页）
            int number = 0;
            //当前页数（5页）
            int pagenumber = 0;
            if (CurrPageIndex % 5 == 0)
            {
                pagenumber = CurrPageIndex + 1;
                // Fewer than five pages remain, so number marks the last page and later slots are
                // hidden.
                if ((TotalCount - CurrPageIndex) < 5)
                {
                    number = TotalCount;
                }
            }
            bool Is = false;
            if (pagenumber != 0)
            {
                Is = true;
            }
            // Every frame is checked. A frame is highlighted when its label equals
            // CurrPageIndex+1. Previous is hidden on page 1, and next is hidden at or past the
            // last page. When TotalCount is 0, both stay visible.
            foreach (var item in list)
            {
                //是否是新的页码
                if (Is)
                {
                    //排除上一页下一页
                    if (i != 0 && i != 6)
                    {
                        //当前已经是最后一页
                        if (number != 0 && pagenumber > number)
                        {
                            ((Frame)item).IsVisible = false;
                        }
                        else
                        {
                            ((Frame)item).IsVisible = true;
                            ((Label)((Frame)item).Children[0]).Text = pagenumber.ToString();
                        }
                        // Counts hidden slots as well, so each later slot stays past number.
                        pagenumber++;
                    }
                }
                //选中的页码颜色
                if (((Label)((Frame)item).Children[0]).Text.Equals((CurrPageIndex + 1).ToString()))
                {
                    ((Frame)item).BorderColor = Color.FromHex("#847bf8");
                    ((Frame)item).BackgroundColor = Color.FromHex("#847bf8");
                    ((Label)((Frame)item).Children[0]).TextColor = Color.White;
                }
                else
                {
                    ((Frame)item).BackgroundColor = Color.White;
                    ((Frame)item).BorderColor = Color.FromHex("#d7d7d7");
                    ((Label)((Frame)item).Children[0]).TextColor = Color.FromHex("#87868e");
                }
                //控制下一页的显示（已到最后一页，不显示下一页按钮）
                if (TotalCount != 0 && CurrPageIndex + 1 >= TotalCount)
                {
                        ((Frame)list[6]).IsVisible = false;
                }
                else
                {
                    ((Frame)list[6]).IsVisible = true;
                }
                //控制上一页的显示（已到第一页，不显示上一页按钮）
                if (TotalCount != 0 && CurrPageIndex + 1 == 1)
                {
                    ((Frame)list[0]).IsVisible = false;
                }
                else
                {
                    ((Frame)list[0]).IsVisible = true;
                }

                // Slot position, where 0 and 6 are the previous and next buttons.
                i++;
            }
        }
    }
}
