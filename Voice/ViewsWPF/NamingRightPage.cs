/*
 * Builds the item template for a list of bidding records, where each row shows an image, a title
 * line and a bottom line with the current bid and the end time, all bound to fields of the row's
 * data item. The image and the title text both depend on naming_type, and each is switched by four
 * data triggers that come from the two static factory methods. Tapping a row raises
 * ForRecord_Tapped, which receives that row's naming_id as the tap parameter.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    public partial class NamingRightPage : ContentPage
    {
        /// <summary>
        /// 竞价记录列表的条目模板
        /// </summary>
        private DataTemplate CreateRecordTemplate()
        {
            // The factory delegate runs once for each row the list creates, so every row gets its
            // own layouts, gesture recognizer, spans and triggers, and no view object is shared
            // between rows.
            return new DataTemplate(() =>
            {
                StackLayout recordLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    Margin = new Thickness(0, 10),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                TapGestureRecognizer recordRecognizer = new TapGestureRecognizer();
                recordRecognizer.Tapped += ForRecord_Tapped;
                // The recognizer takes its binding context from recordLayout, so CommandParameter
                // resolves to the tapped row's naming_id and reaches the Tapped handler as
                // TappedEventArgs.Parameter.
                recordRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("naming_id"));
                recordLayout.GestureRecognizers.Add(recordRecognizer);

                CachedImage namingImage = new CachedImage
                {
                    DownsampleToViewSize = true,
                    Aspect = Aspect.AspectFill,
                    HeightRequest = 80,
                    WidthRequest = 80,
                    VerticalOptions = LayoutOptions.Center
                };

                // Source is set only by these triggers, so a row whose naming_type matches none of
                // "1" to "4" shows an empty image.
                namingImage.Triggers.Add(CreateImageTrigger("1", "Assets/Naming_Day01.png"));
                namingImage.Triggers.Add(CreateImageTrigger("2", "Assets/Naming_Week01.png"));
                namingImage.Triggers.Add(CreateImageTrigger("3", "Assets/Naming_Month01.png"));
                namingImage.Triggers.Add(CreateImageTrigger("4", "Assets/Naming_Year01.png"));

                recordLayout.Children.Add(namingImage);

                StackLayout infoLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(8, 0, 0, 0),
                    HeightRequest = 60
                };

                Label nickNameLabel = new Label
                {
                    TextColor = Color.FromRgb(20, 20, 24),
                    FontSize = 16
                };
                // This plain binding is what shows when no trigger matches. While a trigger
                // matches, its setter's binding replaces it, and the plain binding comes back when
                // the trigger stops matching.
                nickNameLabel.SetBinding(Label.TextProperty, new Binding("lead_user_nick_name"));

                // For example, naming_type "3" with nickname "abc" makes the label read "月冠：abc".
                nickNameLabel.Triggers.Add(CreateTitleTrigger("1", "日冠：{0}"));
                nickNameLabel.Triggers.Add(CreateTitleTrigger("2", "周冠：{0}"));
                nickNameLabel.Triggers.Add(CreateTitleTrigger("3", "月冠：{0}"));
                nickNameLabel.Triggers.Add(CreateTitleTrigger("4", "年冠：{0}"));

                infoLayout.Children.Add(nickNameLabel);

                // EndAndExpand pushes this line to the bottom of the 60-unit-high info column,
                // below the nickname.
                StackLayout bottomLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.EndAndExpand
                };

                Label moneyLabel = new Label
                {
                    FontSize = 14,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start
                };

                Span moneySpan = new Span
                {
                    TextColor = Color.FromRgb(226, 68, 43)
                };
                // The format adds the currency suffix, so a lead_money of 500 shows as "500币".
                moneySpan.SetBinding(Span.TextProperty, new Binding("lead_money", stringFormat: "{0}币"));

                moneyLabel.FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span
                        {
                            Text = "当前出价：",
                            TextColor = Color.FromRgb(133, 133, 133)
                        },
                        moneySpan
                    }
                };

                bottomLayout.Children.Add(moneyLabel);

                // EndAndExpand sends this label to the right end of the bottom line, across from
                // the bid label, which stays at the start.
                Label endTimeLabel = new Label
                {
                    FontSize = 14,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    HorizontalTextAlignment = TextAlignment.End
                };

                Span endTimeSpan = new Span
                {
                    TextColor = Color.FromRgb(53, 165, 249)
                };
                // No string format is given, so end_time_value shows exactly as the item supplies
                // it.
                endTimeSpan.SetBinding(Span.TextProperty, new Binding("end_time_value"));

                endTimeLabel.FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span
                        {
                            Text = "竞价结束时间：",
                            TextColor = Color.FromRgb(133, 133, 133)
                        },
                        endTimeSpan
                    }
                };

                bottomLayout.Children.Add(endTimeLabel);

                infoLayout.Children.Add(bottomLayout);

                recordLayout.Children.Add(infoLayout);

                return recordLayout;
            });
        }

        /// <summary>
        /// Returns a trigger that compares the item's naming_type with namingType and, while they
        /// are equal, sets the image Source to the bundled file at the given path.
        /// </summary>
        private static DataTrigger CreateImageTrigger(string namingType, string source)
        {
            return new DataTrigger(typeof(CachedImage))
            {
                Binding = new Binding("naming_type"),
                Value = namingType,
                Setters =
                {
                    new Setter
                    {
                        Property = CachedImage.SourceProperty,
                        Value = ImageSource.FromFile(source)
                    }
                }
            };
        }

        /// <summary>
        /// The setter's value is a Binding rather than fixed text, so while naming_type equals
        /// namingType the label keeps following lead_user_nick_name, wrapped in stringFormat.
        /// </summary>
        private static DataTrigger CreateTitleTrigger(string namingType, string stringFormat)
        {
            return new DataTrigger(typeof(Label))
            {
                Binding = new Binding("naming_type"),
                Value = namingType,
                Setters =
                {
                    new Setter
                    {
                        Property = Label.TextProperty,
                        Value = new Binding("lead_user_nick_name", stringFormat: stringFormat)
                    }
                }
            };
        }
    }
}
