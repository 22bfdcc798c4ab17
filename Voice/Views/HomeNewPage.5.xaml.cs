/*
 * Sets up the home page and builds, in code, the row layout used for each entry in its list. The
 * constructor loads the XAML-defined page and then subscribes a tap handler to the list. The
 * nested template class builds one cell per call. Each cell has a square avatar on the left and
 * four stacked rows on the right: name with badge, tags with price, rating with order count and
 * old price, and a one-line intro. Only the avatar, name, price, rating, order count and old price
 * are bound to the row's item; every other text and icon is fixed and looks the same on every row.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using FFImageLoading.Transformations;
using Plugin.Settings;
using Newtonsoft.Json;
using System.Net.Http;
using FFImageLoading.Forms;
using Voice.DI;
using Voice.DI.Other;
using Voice.Utils;
using Refractored.XamForms.PullToRefresh;
using Voice.Utils.VisitUtils.RefreshVisit_V1.Model;
using Voice.Utils.VisitUtils.RefreshVisit_V1;

namespace Voice.Views
{
	/// <summary>
	/// 主页_new
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HomeNewPage : ContentPage
	{
        public HomeNewPage ()
		{
			// InitializeComponent assigns the named XAML elements, including list, so the event
			// subscription below must come after it or list would still be null.
			InitializeComponent ();

            #region 数据绑定

            this.list.ItemTapped += OnTech_ItemTapped;

            #endregion
        }

        /// <summary>
        /// 列表项模板
        /// </summary>
        private sealed class TechItemTemplate
        {
            /// <summary>
            /// Each call builds a fresh view tree, because one view can belong to only one parent,
            /// so cells cannot share these views. The method takes no arguments and returns object,
            /// which fits the Func&lt;object&gt; that a DataTemplate accepts. Binding paths below
            /// are resolved against the BindingContext of the cell, which is the list item for that
            /// row; if a path does not match a property, the target simply keeps its default value
            /// and no exception is thrown.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Shared secondary colour for the low-emphasis texts and the divider in the score
                // row.
                var grey = Color.FromHex("#97979F");

                var cell = new ViewCell();

                // Horizontal root: the avatar takes its fixed 80-unit width, and the info column
                // fills the rest.
                var root = new StackLayout
                {
                    Spacing = 0d,
                    Padding = new Thickness(0d, 10d, 0d, 10d),
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                // 头像
                var image = new CachedImage
                {
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 80d,
                    WidthRequest = 80d
                };
                image.SetBinding(CachedImage.SourceProperty, "PWImage");
                // The transformation rounds the decoded bitmap itself, so the 8-unit corners are
                // part of the image that FFImageLoading caches and displays, not a clip on the
                // view.
                image.Transformations.Add(new CornersTransformation
                {
                    CornersTransformType = CornerTransformType.AllRounded,
                    BottomLeftCornerSize = 8d,
                    BottomRightCornerSize = 8d,
                    TopLeftCornerSize = 8d,
                    TopRightCornerSize = 8d
                });
                root.Children.Add(image);

                // Four stacked rows of height 20 each (name, tags, score, intro) add up to 80, the
                // same as the avatar height, so the text column lines up with the image.
                var info = new StackLayout
                {
                    Spacing = 0d,
                    Margin = new Thickness(6d, 0d, 0d, 0d),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                #region 名称行

                var nameRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HeightRequest = 20d,
                    Spacing = 0d
                };

                var nameLabel = new Label
                {
                    MaxLines = 1,
                    FontSize = 14d,
                    TextColor = Color.FromHex("#141418"),
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                    FontAttributes = FontAttributes.Bold
                };
                nameLabel.SetBinding(Label.TextProperty, "PWNam");
                nameRow.Children.Add(nameLabel);

                // RelativeLayout lets the badge icon overlap the pill frame instead of sitting
                // beside it, as it would in a StackLayout.
                var badgeLayout = new RelativeLayout
                {
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 20d,
                    Margin = new Thickness(4d, 0d, 0d, 0d)
                };

                // CornerRadius 7 is half of HeightRequest 14, so the rounded ends meet and the
                // frame takes a capsule shape; the same pairing is used for the tag pills below.
                var titleFrame = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(6d, 0d),
                    Margin = new Thickness(4d, 0d, 0d, 0d),
                    VerticalOptions = LayoutOptions.Center,
                    CornerRadius = 7f,
                    BackgroundColor = Color.FromHex("#F71A72"),
                    HeightRequest = 14d
                };
                // parent.Y * 0 discards the parent value, so this constraint is always the
                // constant 3: the 14-high frame sits 3 from the top of the 20-high layout and
                // leaves 3 below, which centres it vertically.
                RelativeLayout.SetYConstraint(titleFrame, Constraint.RelativeToParent(parent => parent.Y * 0d + 3d));
                // Likewise always 0, which pins the frame to the left edge of the badge layout.
                RelativeLayout.SetXConstraint(titleFrame, Constraint.RelativeToParent(parent => parent.X * 0d));
                // The 12-unit left margin keeps the text clear of the 20-wide icon that is drawn
                // over the left end of the frame.
                titleFrame.Content = new Label
                {
                    Text = "神秘人",
                    Margin = new Thickness(12d, 0d, 0d, 0d),
                    FontSize = 10d,
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                badgeLayout.Children.Add(titleFrame);

                // Added after the frame with no constraints, so it is placed at the layout origin
                // and drawn on top of the frame.
                badgeLayout.Children.Add(new Image
                {
                    BackgroundColor = Color.Transparent,
                    Source = "Naming_Week02.png",
                    HeightRequest = 20d,
                    WidthRequest = 20d,
                    Aspect = Aspect.AspectFit
                });
                nameRow.Children.Add(badgeLayout);
                info.Children.Add(nameRow);

                #endregion

                #region 标签、价格行

                var tagRow = new StackLayout
                {
                    Spacing = 0d,
                    Orientation = StackOrientation.Horizontal,
                    HeightRequest = 20d,
                    VerticalOptions = LayoutOptions.Center
                };

                // Pill with an icon and a number laid out horizontally; its right margin of 4
                // spaces it from the next pill.
                var sexFrame = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(6d, 0d),
                    Margin = new Thickness(0d, 0d, 4d, 0d),
                    VerticalOptions = LayoutOptions.Center,
                    CornerRadius = 7f,
                    BackgroundColor = Color.FromHex("#F93CB0"),
                    HeightRequest = 14d
                };
                var sexLayout = new StackLayout
                {
                    Spacing = 0d,
                    Orientation = StackOrientation.Horizontal
                };
                sexLayout.Children.Add(new Image
                {
                    BackgroundColor = Color.Transparent,
                    Source = "sexWIcon.png",
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 10d,
                    HeightRequest = 10d,
                    Aspect = Aspect.AspectFit
                });
                sexLayout.Children.Add(new Label
                {
                    Text = "21",
                    FontSize = 10d,
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                });
                sexFrame.Content = sexLayout;
                tagRow.Children.Add(sexFrame);

                // Second pill, again with fixed text, followed by the bound price.
                var levelFrame = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(6d, 0d),
                    Margin = new Thickness(0d, 0d, 4d, 0d),
                    VerticalOptions = LayoutOptions.Center,
                    CornerRadius = 7f,
                    BackgroundColor = Color.FromHex("#FF2E2E"),
                    HeightRequest = 14d
                };
                levelFrame.Content = new Label
                {
                    Text = "V1",
                    FontSize = 10d,
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                tagRow.Children.Add(levelFrame);

                // EndAndExpand takes up the remaining width of the row and pushes the price
                // against the right edge, whatever widths the pills before it have.
                var moneyLabel = new Label
                {
                    TextColor = Color.FromHex("#E2442B"),
                    FontSize = 14d,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                moneyLabel.SetBinding(Label.TextProperty, "PWMoney");
                tagRow.Children.Add(moneyLabel);
                info.Children.Add(tagRow);

                #endregion

                #region 评分、接单行

                var scoreRow = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Center,
                    Spacing = 0d,
                    HeightRequest = 20d,
                    Orientation = StackOrientation.Horizontal
                };

                // A single star icon placed in front of the bound rating value.
                scoreRow.Children.Add(new Image
                {
                    HeightRequest = 13d,
                    WidthRequest = 13d,
                    VerticalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFit,
                    Source = "starfull.png"
                });

                var vipLabel = new Label
                {
                    TextColor = Color.FromHex("#F9C742"),
                    IsEnabled = false,
                    FontSize = 12d,
                    Margin = new Thickness(2d, 0d, 4d, 0d),
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                vipLabel.SetBinding(Label.TextProperty, "PWVip");
                scoreRow.Children.Add(vipLabel);

                scoreRow.Children.Add(new Label
                {
                    TextColor = grey,
                    FontSize = 12d,
                    Text = "接单数",
                    Margin = new Thickness(6d, 0d, 0d, 0d),
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                });

                var numLabel = new Label
                {
                    TextColor = grey,
                    FontSize = 12d,
                    Margin = new Thickness(4d, 0d),
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                numLabel.SetBinding(Label.TextProperty, "PWNum");
                scoreRow.Children.Add(numLabel);

                // One unit wide and 12 high, this acts as a vertical separator between the order
                // count and the online text.
                scoreRow.Children.Add(new BoxView
                {
                    WidthRequest = 1d,
                    HeightRequest = 12d,
                    BackgroundColor = grey,
                    Margin = new Thickness(4d, 0d),
                    VerticalOptions = LayoutOptions.Center
                });

                scoreRow.Children.Add(new Label
                {
                    Text = "在线",
                    FontSize = 12d,
                    TextColor = grey,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                });

                // Also EndAndExpand, so the struck-through old price is right-aligned under the
                // current price in the row above.
                var oldMoneyLabel = new Label
                {
                    TextColor = grey,
                    FontSize = 12d,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    TextDecorations = TextDecorations.Strikethrough
                };
                oldMoneyLabel.SetBinding(Label.TextProperty, "PWOMoney");
                scoreRow.Children.Add(oldMoneyLabel);
                info.Children.Add(scoreRow);

                #endregion

                // 简介
                info.Children.Add(new Label
                {
                    FontSize = 12d,
                    HeightRequest = 20d,
                    LineBreakMode = LineBreakMode.NoWrap,
                    MaxLines = 1,
                    Margin = new Thickness(0d, 0d, 60d, 0d),
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = grey,
                    Text = "技术好不翻车，磁性声音直击内心。术好不翻车，磁性声音直击术好不翻车，磁性声音直击术好不翻车，磁性声音直击术好不翻车，磁性声音直击术好不翻车，磁性声音直击"
                });

                // The info column is added last so it sits to the right of the avatar; the
                // finished tree then becomes the content of the cell.
                root.Children.Add(info);
                cell.View = root;
                return cell;
            }
        }
	}
}
