/*
 * Builds the invite page's layout in code: a scrolling header with rules and share taps, then
 * progress figures bound to PromotionStatInfo and a UsersPromotions list.
 */
using System;
using Voice.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Services;
using Newtonsoft.Json;
using System.Net.Http;
using Xamarin.Essentials;
using Plugins.Toast;
using Voice.Controls;

namespace Voice.Views
{
	public partial class PullNewUserPage : ContentPage
	{

        private void InitializeComponent()
        {
            var red = Color.FromRgb(252, 49, 67);
            var lightYellow = Color.FromRgb(255, 235, 126);
            var paleYellow = Color.FromRgb(255, 246, 172);
            var cardColor = Color.FromRgb(255, 238, 230);
            var stepBorder = Color.FromRgb(255, 188, 129);

            Resources = new ResourceDictionary
            {
                { "NumConverter", new CutoffConverter { Cutoff = 0 } }
            };
            Title = "邀请用户";
            BackgroundColor = Color.FromRgb(246, 77, 62);

            var scrollView = new ScrollView();
            scrollView.Scrolled += ScrollView_Scrolled;

            var rootStack = new StackLayout { Spacing = 0 };

            // header
            var header = new AbsoluteLayout { HeightRequest = 460 };

            var headerImage = new FFImageLoading.Forms.CachedImage
            {
                Source = ImageSource.FromFile("pullbg.png"),
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromRgb(249, 70, 62)
            };
            AbsoluteLayout.SetLayoutFlags(headerImage, AbsoluteLayoutFlags.WidthProportional);
            AbsoluteLayout.SetLayoutBounds(headerImage, new Rectangle(0, 0, 1, 460));
            header.Children.Add(headerImage);

            var rulesLabel = new Label
            {
                Text = "活动规则",
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.End,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            AbsoluteLayout.SetLayoutFlags(rulesLabel, AbsoluteLayoutFlags.XProportional);
            AbsoluteLayout.SetLayoutBounds(rulesLabel, new Rectangle(0.96, 6, 80, 20));
            var rulesTap = new TapGestureRecognizer();
            rulesTap.Tapped += Regulation_Tapped;
            rulesLabel.GestureRecognizers.Add(rulesTap);
            header.Children.Add(rulesLabel);

            var introStack = new StackLayout
            {
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            AbsoluteLayout.SetLayoutFlags(introStack, AbsoluteLayoutFlags.WidthProportional);
            AbsoluteLayout.SetLayoutBounds(introStack, new Rectangle(0, 260, 1, 300));

            introStack.Children.Add(new Label
            {
                Text = "每邀请1位新用户可获得",
                TextColor = lightYellow,
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            });
            introStack.Children.Add(new Label
            {
                Text = "丰厚现金奖励",
                TextColor = paleYellow,
                FontSize = 24,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            });
            introStack.Children.Add(new Label
            {
                Text = "邀请就有机会瓜分百万元现金",
                TextColor = lightYellow,
                Margin = new Thickness(0, 4, 0, 0),
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            });

            var shareFrame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                WidthRequest = 300,
                HeightRequest = 40,
                CornerRadius = 20,
                Margin = new Thickness(0, 20, 0, 10),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Green
            };
            var shareTap = new TapGestureRecognizer();
            shareTap.Tapped += Share_Tapped;
            shareFrame.GestureRecognizers.Add(shareTap);

            var shareGradient = new GradientColorStack
            {
                StartColor = Color.FromRgb(254, 212, 8),
                EndColor = Color.FromRgb(255, 163, 42),
                WidthRequest = 300,
                HeightRequest = 40,
                CornerRadius = 20,
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                HasShadow = false
            };
            shareGradient.Content = new Label
            {
                Text = "去邀请好友",
                FontSize = 16,
                TextColor = Color.FromRgb(249, 41, 4),
                VerticalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            shareFrame.Content = shareGradient;
            introStack.Children.Add(shareFrame);

            introStack.Children.Add(new Label
            {
                Text = "分享至不同的微信群有机会瓜分更多现金",
                TextColor = paleYellow,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            });
            header.Children.Add(introStack);
            rootStack.Children.Add(header);

            // body
            var body = new AbsoluteLayout();

            var outerBar = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(0),
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromRgb(255, 115, 9),
                CornerRadius = 20,
                Margin = new Thickness(20, 0)
            };
            AbsoluteLayout.SetLayoutFlags(outerBar, AbsoluteLayoutFlags.WidthProportional);
            AbsoluteLayout.SetLayoutBounds(outerBar, new Rectangle(0, 0, 1, 40));
            outerBar.Content = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(0),
                HeightRequest = 20,
                Margin = new Thickness(10),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromRgb(251, 36, 4),
                CornerRadius = 10
            };
            body.Children.Add(outerBar);

            var card = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(36, 0, 36, 48),
                Padding = new Thickness(0, 0, 0, 20),
                BackgroundColor = cardColor
            };
            AbsoluteLayout.SetLayoutFlags(card, AbsoluteLayoutFlags.WidthProportional | AbsoluteLayoutFlags.HeightProportional);
            AbsoluteLayout.SetLayoutBounds(card, new Rectangle(0, 10, 1, 1));

            card.Children.Add(new BoxView
            {
                HeightRequest = 5,
                BackgroundColor = Color.FromRgb(255, 219, 189),
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 6, 0, 0)
            });
            card.Children.Add(new Label
            {
                Text = "分享攻略",
                TextColor = red,
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 20, 0, 6)
            });
            card.Children.Add(new Label
            {
                Text = "邀请好友你将必得丰厚现金奖励",
                TextColor = red,
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 0, 6)
            });

            var iconRow = new FlexLayout
            {
                JustifyContent = FlexJustify.SpaceBetween,
                WidthRequest = 220,
                Margin = new Thickness(0, 16, 0, 0),
                HorizontalOptions = LayoutOptions.Center
            };
            foreach (var icon in new[] { "shareicon.png", "moneyicon.png", "moneysicon.png" })
            {
                iconRow.Children.Add(new FFImageLoading.Forms.CachedImage
                {
                    Source = ImageSource.FromFile(icon),
                    HeightRequest = 40,
                    WidthRequest = 40,
                    Aspect = Aspect.AspectFill
                });
            }
            card.Children.Add(iconRow);

            var stepsLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 6, 0, 0)
            };
            var stepsLine = new BoxView
            {
                HeightRequest = 4,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = stepBorder,
                WidthRequest = 200,
                VerticalOptions = LayoutOptions.Center
            };
            AbsoluteLayout.SetLayoutBounds(stepsLine, new Rectangle(0, 6, 200, 4));
            AbsoluteLayout.SetLayoutFlags(stepsLine, AbsoluteLayoutFlags.None);
            stepsLayout.Children.Add(stepsLine);

            var stepDots = new FlexLayout
            {
                JustifyContent = FlexJustify.SpaceBetween,
                WidthRequest = 200,
                HorizontalOptions = LayoutOptions.Center
            };
            stepDots.Children.Add(new Button
            {
                BorderWidth = 2,
                BorderColor = stepBorder,
                BackgroundColor = Color.FromRgb(248, 39, 68),
                HeightRequest = 16,
                WidthRequest = 16,
                CornerRadius = 8
            });
            stepDots.Children.Add(new Button
            {
                BorderWidth = 2,
                BorderColor = stepBorder,
                BackgroundColor = cardColor,
                HeightRequest = 16,
                WidthRequest = 16,
                CornerRadius = 8
            });
            stepDots.Children.Add(new Button
            {
                BorderWidth = 2,
                BorderColor = stepBorder,
                BackgroundColor = cardColor,
                HeightRequest = 16,
                WidthRequest = 16,
                CornerRadius = 8
            });
            stepsLayout.Children.Add(stepDots);
            card.Children.Add(stepsLayout);

            var stepTexts = new FlexLayout
            {
                JustifyContent = FlexJustify.SpaceBetween,
                WidthRequest = 270,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 10, 0, 0)
            };
            foreach (var step in new[] { "邀请好友", "好友加入小鲸歌", "好友完成首单" })
            {
                stepTexts.Children.Add(new Label
                {
                    Text = step,
                    WidthRequest = 84,
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                });
            }
            card.Children.Add(stepTexts);

            card.Children.Add(new Label
            {
                Text = "我的分享进度",
                TextColor = red,
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 20, 0, 6)
            });

            var totalSpan = new Span { FontAttributes = FontAttributes.Bold, FontSize = 20 };
            totalSpan.SetBinding(Span.TextProperty, new Binding("PromotionStatInfo.money_total"));
            var totalText = new FormattedString();
            totalText.Spans.Add(new Span { Text = "累计瓜分" });
            totalText.Spans.Add(totalSpan);
            totalText.Spans.Add(new Span { Text = "元" });
            card.Children.Add(new Label
            {
                TextColor = red,
                FontSize = 18,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FormattedText = totalText
            });

            var exchangeRow = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(16, 16, 16, 0)
            };
            var moneyLabel = new Label
            {
                TextColor = red,
                FontSize = 14,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 0, 6)
            };
            moneyLabel.SetBinding(Label.TextProperty, new Binding("PromotionStatInfo.money", stringFormat: "可兑换金额：{0}元"));
            exchangeRow.Children.Add(moneyLabel);

            var exchangeLabel = new Label
            {
                Text = "兑换",
                TextColor = red,
                FontSize = 14,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                Margin = new Thickness(0, 0, 0, 6)
            };
            var exchangeTap = new TapGestureRecognizer();
            exchangeTap.Tapped += ExChange_Tapped;
            exchangeLabel.GestureRecognizers.Add(exchangeTap);
            exchangeRow.Children.Add(exchangeLabel);
            card.Children.Add(exchangeRow);

            var statsStack = new StackLayout { Spacing = 0 };

            var joinedRow = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(16)
            };
            joinedRow.Children.Add(new BoxView
            {
                HeightRequest = 4,
                WidthRequest = 4,
                CornerRadius = new CornerRadius(2),
                Margin = new Thickness(0, 0, 10, 0),
                BackgroundColor = red,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            });
            joinedRow.Children.Add(new Label
            {
                Text = "加入小鲸歌",
                TextColor = red,
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center
            });
            var joinedCount = new Label
            {
                TextColor = red,
                FontSize = 14,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.End
            };
            joinedCount.SetBinding(Label.TextProperty, new Binding("PromotionStatInfo.join_user", stringFormat: "{0}人"));
            joinedRow.Children.Add(joinedCount);
            statsStack.Children.Add(joinedRow);

            statsStack.Children.Add(new BoxView
            {
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromRgba(0, 0, 0, 19),
                Margin = new Thickness(16, 0)
            });

            var paidRow = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(16)
            };
            paidRow.Children.Add(new BoxView
            {
                HeightRequest = 4,
                WidthRequest = 4,
                CornerRadius = new CornerRadius(2),
                Margin = new Thickness(0, 0, 10, 0),
                BackgroundColor = red,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            });
            paidRow.Children.Add(new Label
            {
                Text = "完成首单",
                TextColor = red,
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center
            });
            var paidCount = new Label
            {
                TextColor = red,
                FontSize = 14,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.End
            };
            paidCount.SetBinding(Label.TextProperty, new Binding("PromotionStatInfo.pay_num", stringFormat: "{0}人"));
            paidRow.Children.Add(paidCount);
            statsStack.Children.Add(paidRow);

            statsStack.Children.Add(new BoxView
            {
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromRgba(0, 0, 0, 19),
                Margin = new Thickness(16, 0)
            });
            card.Children.Add(statsStack);

            var promotionsList = new StackLayout { Spacing = 0 };
            promotionsList.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("UsersPromotions"));
            var itemTemplate = new PromotionItemTemplate { root = this };
            BindableLayout.SetItemTemplate(promotionsList, new DataTemplate(itemTemplate.LoadDataTemplate));
            card.Children.Add(promotionsList);

            body.Children.Add(card);
            rootStack.Children.Add(body);

            scrollView.Content = rootStack;
            Content = scrollView;
        }

    }


}
