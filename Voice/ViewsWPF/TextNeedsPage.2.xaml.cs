/*
 * Builds the whole requirement-entry page in code rather than by loading XAML. It produces a
 * vertical stack: a title bar with window icons, a row of category tabs, a row of game items, a
 * divider, and a horizontal body holding the requirement rows beside a free-text area with two
 * buttons. Each requirement row is a wrapping FlexLayout whose items come from a property of the
 * page's BindingContext, named by a path string and drawn with a template object that is given the
 * page as root. Taps on tabs, games and two title icons all go to the page's handler methods, so a
 * handler receives the tapped view as sender.
 */
using System;
using FFImageLoading.Forms;
using ImageCircle.Forms.Plugin.Abstractions;
using Microsoft.AspNetCore.SignalR.Client;
using Plugin.Permissions;
using Plugin.Settings;
using Plugins.Toast;
using Voice.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.WindowsSpecific;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TextNeedsPage : ContentPage
    {
        /// <summary>
        /// Shared palette: PageBackground fills the root; PanelBackground is used for the title
        /// bar, unselected tabs and the divider; AccentBlue marks the selected tab, the selected
        /// game label and the confirm button; MutedText is used for captions, unselected text and
        /// the placeholder.
        /// </summary>
        private static readonly Color PageBackground = Color.FromHex("#232428");
        private static readonly Color PanelBackground = Color.FromHex("#2F3035");
        private static readonly Color AccentBlue = Color.FromHex("#2C9EFF");
        private static readonly Color MutedText = Color.FromHex("#97979F");

        public TextNeedsPage()
        {
            // Calls the local InitializeComponent below, which builds every view in code, so
            // nothing is loaded from markup.
            InitializeComponent();
        }

        /// <summary>
        /// The order of the Children.Add calls sets the top-to-bottom order. The root is registered
        /// as "Main" in the page's name scope, reusing an existing scope if there is one, so a name
        /// lookup finds it; StyleId is only set when it is empty. The 952-wide divider plus 24 on
        /// each side gives 1000, matching the two 452-wide body areas plus their margins.
        /// </summary>
        private void InitializeComponent()
        {
            Shell.SetTabBarIsVisible(this, false);
            Title = "填写需求";

            var mainLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = PageBackground,
                Spacing = 0
            };
            var nameScope = Xamarin.Forms.Internals.NameScope.GetNameScope(this) ?? new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("Main", mainLayout);
            if (mainLayout.StyleId == null)
            {
                mainLayout.StyleId = "Main";
            }
            Main = mainLayout;

            mainLayout.Children.Add(CreateTitleBar());
            mainLayout.Children.Add(CreateCategoryBar());
            mainLayout.Children.Add(CreateGameArea());
            mainLayout.Children.Add(new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = PanelBackground,
                WidthRequest = 952,
                Margin = new Thickness(24, 10)
            });

            var body = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal };
            body.Children.Add(CreateRequirementsArea());
            body.Children.Add(CreateOtherArea());
            mainLayout.Children.Add(body);

            Content = mainLayout;
        }

        /// <summary>
        /// A 48-high strip with the caption at the left and the icon group pushed to the right.
        /// </summary>
        private View CreateTitleBar()
        {
            var titleBar = new StackLayout
            {
                HeightRequest = 48,
                BackgroundColor = PanelBackground,
                Spacing = 0,
                Orientation = StackOrientation.Horizontal
            };
            titleBar.Children.Add(new Label
            {
                Text = "选择游戏",
                Margin = new Thickness(24, 14, 0, 0),
                TextColor = Color.FromHex("#777777"),
                FontAttributes = FontAttributes.Bold,
                FontSize = 18,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            });

            // EndAndExpand gives this group the leftover width and aligns its icons to the right
            // edge.
            var windowButtons = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            // These two icons get null handlers, so they carry no tap recognizer; only the last
            // two icons respond to taps.
            windowButtons.Children.Add(CreateTitleIcon("Assets/Lobby_top.png", new Thickness(6, 0), null));
            windowButtons.Children.Add(CreateTitleIcon("Assets/Lobby_gd.png", new Thickness(6, 0), null));
            windowButtons.Children.Add(new BoxView
            {
                HeightRequest = 20,
                WidthRequest = 2,
                BackgroundColor = Color.FromHex("#969799"),
                Margin = new Thickness(6, 0),
                VerticalOptions = LayoutOptions.Center
            });
            windowButtons.Children.Add(CreateTitleIcon("Assets/Lobby_yc.png", new Thickness(6, 0), BtnMin));
            // The extra 30 on the right keeps the last icon away from the bar's edge.
            windowButtons.Children.Add(CreateTitleIcon("Assets/Lobby_off.png", new Thickness(6, 0, 30, 0), BtnClose));
            titleBar.Children.Add(windowButtons);
            return titleBar;
        }

        /// <summary>
        /// Builds a 20x20 icon and attaches a TapGestureRecognizer only when a handler is passed;
        /// with null it returns a plain image.
        /// </summary>
        private static Image CreateTitleIcon(string source, Thickness margin, EventHandler tapped)
        {
            var icon = new Image
            {
                Source = source,
                HeightRequest = 20,
                Margin = margin,
                WidthRequest = 20,
                VerticalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit
            };
            if (tapped != null)
            {
                var tap = new TapGestureRecognizer();
                tap.Tapped += tapped;
                icon.GestureRecognizers.Add(tap);
            }
            return icon;
        }

        /// <summary>
        /// Six tabs, and only the first starts selected. Spacing is 0, so the gaps come from each
        /// tab's 8-unit right margin.
        /// </summary>
        private View CreateCategoryBar()
        {
            var categoryBar = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Margin = new Thickness(24, 20, 24, 0)
            };
            categoryBar.Children.Add(CreateCategoryTab("全部", true));
            categoryBar.Children.Add(CreateCategoryTab("单机游戏", false));
            categoryBar.Children.Add(CreateCategoryTab("PC游戏", false));
            categoryBar.Children.Add(CreateCategoryTab("娱乐天地", false));
            categoryBar.Children.Add(CreateCategoryTab("哄睡", false));
            categoryBar.Children.Add(CreateCategoryTab("其他", false));
            return categoryBar;
        }

        /// <summary>
        /// The selected flag sets both the background (AccentBlue or PanelBackground) and the text
        /// colour (white or MutedText). Every tab uses the same handler, so only the sender tells
        /// the tabs apart.
        /// </summary>
        private Frame CreateCategoryTab(string text, bool selected)
        {
            var tab = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(0),
                Margin = new Thickness(0, 0, 8, 0),
                WidthRequest = 110,
                HeightRequest = 36,
                CornerRadius = 4,
                BackgroundColor = selected ? AccentBlue : PanelBackground
            };
            var tap = new TapGestureRecognizer();
            tap.Tapped += TapGestureRecognizer_Tapped_2;
            tab.GestureRecognizers.Add(tap);
            tab.Content = new Label
            {
                Text = text,
                TextColor = selected ? Color.White : MutedText,
                FontSize = 18,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            return tab;
        }

        /// <summary>
        /// Three game items with the same name; the first is selected. The 40-unit top margin
        /// separates them from the tabs.
        /// </summary>
        private View CreateGameArea()
        {
            var gameArea = new StackLayout { Spacing = 0, Margin = new Thickness(0, 40, 0, 0) };
            var gameRow = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal };
            gameRow.Children.Add(CreateGameItem("王者荣耀", true));
            gameRow.Children.Add(CreateGameItem("王者荣耀", false));
            gameRow.Children.Add(CreateGameItem("王者荣耀", false));
            gameArea.Children.Add(gameRow);
            return gameArea;
        }

        /// <summary>
        /// A 70x70 Frame with CornerRadius 35 (half of 70) and clipping crops the image to a
        /// circle. Unselected items drop to 0.4 opacity and use a muted label. The image source is
        /// fixed and does not depend on the name, and every item shares one tap handler.
        /// </summary>
        private StackLayout CreateGameItem(string name, bool selected)
        {
            var item = new StackLayout { Spacing = 0, WidthRequest = 120, HeightRequest = 100 };
            var tap = new TapGestureRecognizer();
            tap.Tapped += TapGestureRecognizer_Tapped_3;
            item.GestureRecognizers.Add(tap);

            item.Children.Add(new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Opacity = selected ? 1 : 0.4,
                Padding = new Thickness(0),
                WidthRequest = 70,
                HeightRequest = 70,
                CornerRadius = 35,
                HorizontalOptions = LayoutOptions.Center,
                Content = new CachedImage
                {
                    HeightRequest = 70,
                    WidthRequest = 70,
                    Aspect = Aspect.AspectFit,
                    Source = "Assets/game_wzry.png",
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                }
            });
            item.Children.Add(new Label
            {
                Text = name,
                TextColor = selected ? AccentBlue : MutedText,
                FontSize = 18,
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            });
            return item;
        }

        /// <summary>
        /// With 452 width plus 24 on each side, this area takes 500 units, half of the 1000-wide
        /// layout.
        /// </summary>
        private View CreateRequirementsArea()
        {
            var requirements = new StackLayout
            {
                Spacing = 0,
                WidthRequest = 452,
                Margin = new Thickness(24, 14)
            };

            var header = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 0, 0, 10)
            };
            header.Children.Add(new Label
            {
                Text = "选择需求",
                VerticalOptions = LayoutOptions.End,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.End,
                FontSize = 16,
                TextColor = MutedText
            });
            header.Children.Add(new Label
            {
                Text = "以下需求带*必选",
                TextColor = MutedText,
                Margin = new Thickness(6, 0, 0, 0),
                FontSize = 12,
                VerticalOptions = LayoutOptions.End,
                VerticalTextAlignment = TextAlignment.End
            });
            requirements.Children.Add(header);

            // Each row binds its options by a path on the inherited BindingContext. Each template
            // object receives the page as root, so the templates can reach the page.
            requirements.Children.Add(CreateRequirementRow("区服", true, "DanSelected",
                new DataTemplate(new ServerOptionTemplate { root = this }.LoadDataTemplate)));
            requirements.Children.Add(CreateRequirementRow("性别", false, "SexSelected",
                new DataTemplate(new SexOptionTemplate { root = this }.LoadDataTemplate)));
            requirements.Children.Add(CreateRequirementRow("段位要求", true, "DanSelected",
                new DataTemplate(new RankOptionTemplate { root = this }.LoadDataTemplate)));
            requirements.Children.Add(CreateRequirementRow("价格", false, "PriceSelected",
                new DataTemplate(new PriceOptionTemplate { root = this }.LoadDataTemplate)));
            return requirements;
        }

        /// <summary>
        /// The caption column is 72 wide and the options are 380, which sums to the 452 width of
        /// the area. When aligned is true, the star is pinned to the top of its line and the
        /// options are vertically centred; otherwise both keep their default placement.
        /// </summary>
        private static StackLayout CreateRequirementRow(string caption, bool aligned, string itemsPath, DataTemplate itemTemplate)
        {
            var row = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(0, 0, 0, 18),
                Orientation = StackOrientation.Horizontal
            };

            var captionLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                WidthRequest = 72,
                HeightRequest = 26,
                Margin = new Thickness(0, 10, 0, 0),
                VerticalOptions = LayoutOptions.Center
            };
            captionLayout.Children.Add(new Label
            {
                Text = caption,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                TextColor = MutedText,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            });
            // A red star follows every caption in every row.
            var star = new Label { Text = "*", FontSize = 14, TextColor = Color.Red };
            if (aligned)
            {
                star.VerticalOptions = LayoutOptions.Start;
                star.VerticalTextAlignment = TextAlignment.Start;
            }
            captionLayout.Children.Add(star);
            row.Children.Add(captionLayout);

            // Wrap lets the options flow onto further lines when they exceed 380 units.
            var options = new FlexLayout
            {
                Direction = FlexDirection.Row,
                WidthRequest = 380,
                Wrap = FlexWrap.Wrap
            };
            FlexLayout.SetGrow(options, 2f);
            FlexLayout.SetBasis(options, new FlexBasis(1f, true));
            if (aligned)
            {
                options.VerticalOptions = LayoutOptions.Center;
            }
            // The path is resolved against the BindingContext inherited from the page. If that
            // context lacks the property, ItemsSource stays null and the row shows no options.
            options.SetBinding(BindableLayout.ItemsSourceProperty, new Binding(itemsPath));
            // BindableLayout creates one child from this template for each item in the bound list.
            BindableLayout.SetItemTemplate(options, itemTemplate);
            row.Children.Add(options);
            return row;
        }

        /// <summary>
        /// EndAndExpand pushes this area to the bottom of the space it gets inside the horizontal
        /// body.
        /// </summary>
        private View CreateOtherArea()
        {
            var otherArea = new StackLayout
            {
                Spacing = 0,
                WidthRequest = 452,
                Margin = new Thickness(24, 14),
                VerticalOptions = LayoutOptions.EndAndExpand
            };

            var captionLayout = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal };
            captionLayout.Children.Add(new Label
            {
                Text = "其他要求",
                FontAttributes = FontAttributes.Bold,
                TextColor = MutedText,
                FontSize = 14,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.End
            });
            otherArea.Children.Add(captionLayout);

            // The Entry is single-line; the 86 height and top-start text alignment place the text
            // and the placeholder at the upper left of a taller white box.
            otherArea.Children.Add(new Entry
            {
                HeightRequest = 86,
                WidthRequest = 452,
                Margin = new Thickness(0, 12, 0, 0),
                BackgroundColor = Color.White,
                PlaceholderColor = MutedText,
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                Placeholder = "对您的要求做简单的描述"
            });

            // The two buttons are 170 wide each, which leaves 452 minus 340, or 112 units.
            // StartAndExpand and EndAndExpand push the buttons to opposite ends with that space
            // between them.
            var buttons = new StackLayout
            {
                HeightRequest = 36,
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Margin = new Thickness(0, 30, 0, 18)
            };
            buttons.Children.Add(CreateActionButton("取消", LayoutOptions.StartAndExpand, MutedText));
            buttons.Children.Add(CreateActionButton("开始派单", LayoutOptions.EndAndExpand, AccentBlue));
            otherArea.Children.Add(buttons);
            return otherArea;
        }

        /// <summary>
        /// The button's size, corner radius, font and white text are fixed; only the label,
        /// horizontal placement and background vary between the cancel and confirm buttons.
        /// </summary>
        private static Button CreateActionButton(string text, LayoutOptions horizontalOptions, Color background)
        {
            return new Button
            {
                Padding = new Thickness(0),
                CornerRadius = 6,
                FontSize = 14,
                WidthRequest = 170,
                HeightRequest = 36,
                Text = text,
                HorizontalOptions = horizontalOptions,
                BackgroundColor = background,
                TextColor = Color.White
            };
        }
    }
}
