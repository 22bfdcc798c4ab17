/*
 * Builds in code the visual tree for one item on the skills page. The tree holds a cover image, an
 * order count, a price with its unit, service hours, a voice button with an animation and a
 * duration label, a description, a comment-count header and a nested list of comments. Every
 * data-driven element is wired through Bind to a property path, so its value comes from whatever
 * BindingContext the root inherits. Each call builds a fresh tree with its own tap handler,
 * BindingContextChanged handler and NameScope. That name scope lets code holding the root look up
 * the animation view and duration label by name.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Voice.ViewsWPF
{
    /// <summary>
    /// 技能规格页面
    /// </summary>
    public partial class SkillsSpecificationsPage
    {
        /// <summary>
        /// 加载数据模板
        /// </summary>
        /// <returns></returns>
        private object LoadDataTemplate()
        {
            // Created ahead of the tree so the same instance can be placed inside the voice button
            // and registered in the name scope below; its StyleId matches that registered name. It
            // starts idle (IsPlaying false) and repeats once started because Loop is true.
            var animationView = new AnimationView
            {
                StyleId = "animationView",
                Margin = new Thickness(10, 0, 0, 0),
                IsPlaying = false,
                Loop = true,
                Animation = "https://res.studio.example/voice/json/yuyin-bai-r.json",
                WidthRequest = 16,
                HeightRequest = 16,
            };

            // Kept in a variable for the same reason as the animation view: it sits inside the
            // voice button and is registered by name. It shows the bound hobby_voice_length, and
            // the label after it appends a literal double-quote character.
            var lbWavLength = Bind(new Label
            {
                StyleId = "lbWavLength",
                Margin = new Thickness(4, 0, 0, 0),
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White,
                VerticalTextAlignment = TextAlignment.Center,
            }, Label.TextProperty, "hobby_voice_length");

            // Binding CommandParameter gives each row's recognizer that row's own hobby_voice
            // value. Xamarin.Forms passes the CommandParameter to Tapped handlers as
            // TappedEventArgs.Parameter, so one shared handler can tell rows apart.
            var tapPlayer = Bind(new TapGestureRecognizer(), TapGestureRecognizer.CommandParameterProperty, "hobby_voice");
            // The subscription is made on the recognizer created in this call, so each generated
            // tree adds exactly one handler to its own recognizer.
            tapPlayer.Tapped += TapPlayer_Tapped;

            // BindableLayout turns the stack into a repeater: it creates one child per element of
            // hobby_comment, and with a null source it shows no children.
            var slComment = Bind(new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
            }, BindableLayout.ItemsSourceProperty, "hobby_comment");
            // Each comment child is produced by calling LoadCommentTemplate through this
            // DataTemplate, once per element in hobby_comment.
            BindableLayout.SetItemTemplate(slComment, new DataTemplate(LoadCommentTemplate));

            // Spacing 0 means all vertical gaps come from the children's own margins. The first
            // child is a hidden label bound to rownum, which keeps the row number in the tree
            // without showing it.
            var root = new StackLayout
            {
                Spacing = 0,
                Children =
                {
                    Bind(new Label
                    {
                        IsVisible = false,
                    }, Label.TextProperty, "rownum"),
                    new Frame
                    {
                        HasShadow = false,
                        IsClippedToBounds = true,
                        Padding = new Thickness(0),
                        HorizontalOptions = LayoutOptions.Start,
                        CornerRadius = 8,
                        WidthRequest = 390,
                        HeightRequest = 230,
                        BackgroundColor = Color.Transparent,
                        Content = Bind(new Image
                        {
                            Aspect = Aspect.AspectFill,
                            WidthRequest = 390,
                            HeightRequest = 230,
                            BackgroundColor = Color.FromHex("F4F6FA"),
                            VerticalOptions = LayoutOptions.Center,
                        }, Image.SourceProperty, "hobby_img")
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Spacing = 0,
                        Margin = new Thickness(0,10,0,0),
                        Children =
                        {
                            new Label
                            {
                                // The left side of this row reads the literal caption followed by
                                // the bound bill_count. EndAndExpand pushes the price group to the
                                // right edge, where hobby_price is followed by hobby_unit
                                // formatted with 币{0}. For example, a price of 30 and a unit value
                                // U render as 30 then 币U.
                                Text="接单量：",
                                FontSize = 16,
                                TextColor = Color.FromHex("5F5F6B"),
                                MaxLines = 1,
                                VerticalOptions = LayoutOptions.Center,
                                VerticalTextAlignment = TextAlignment.Center,
                            },
                            Bind(new Label
                            {
                                FontSize = 16,
                                TextColor= Color.FromHex("5F5F6B"),
                                MaxLines = 1,
                                VerticalOptions = LayoutOptions.Center,
                                VerticalTextAlignment = TextAlignment.Center,
                            }, Label.TextProperty, "bill_count"),
                            new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                HorizontalOptions = LayoutOptions.EndAndExpand,
                                Spacing = 0,
                                Children =
                                {
                                    Bind(new Label
                                    {
                                        FontSize = 14,
                                        VerticalTextAlignment = TextAlignment.Center,
                                        VerticalOptions = LayoutOptions.Center,
                                        TextColor = Color.FromHex("E2442B"),
                                    }, Label.TextProperty, "hobby_price"),
                                    Bind(new Label
                                    {
                                        FontSize = 14,
                                        VerticalTextAlignment = TextAlignment.Center,
                                        VerticalOptions = LayoutOptions.Center,
                                        TextColor = Color.FromHex("E2442B"),
                                    }, Label.TextProperty, "hobby_unit", "币{0}")
                                }
                            }
                        }
                    },
                    new StackLayout
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Orientation = StackOrientation.Horizontal,
                        Margin = new Thickness(0,6,0,0),
                        Children =
                        {
                            new StackLayout
                            {
                                // The left side of this row shows start_hour, a dash with 6 units
                                // of margin on each side, then stop_hour. Spacing 0 keeps the
                                // three labels tight apart from that margin.
                                Spacing  = 0,
                                Orientation = StackOrientation.Horizontal,
                                Children =
                                {
                                    Bind(new Label
                                    {
                                        FontSize = 14,
                                        TextColor = Color.FromHex("97979F"),
                                        MaxLines = 1,
                                        VerticalTextAlignment = TextAlignment.Center,
                                    }, Label.TextProperty, "start_hour"),
                                    new Label
                                    {
                                        Margin = new Thickness(6,0),
                                        Text ="-",
                                        FontSize = 14,
                                        TextColor = Color.FromHex("97979F"),
                                        MaxLines = 1,
                                        VerticalTextAlignment = TextAlignment.Center,
                                    },
                                    Bind(new Label
                                    {
                                        FontSize = 14,
                                        TextColor = Color.FromHex("97979F"),
                                        MaxLines = 1,
                                        VerticalTextAlignment = TextAlignment.Center,
                                    }, Label.TextProperty, "stop_hour"),
                                }
                            },
                            new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                HorizontalOptions = LayoutOptions.EndAndExpand,
                                VerticalOptions = LayoutOptions.Center,
                                GestureRecognizers =
                                {
                                    tapPlayer,
                                },
                                Children =
                                {
                                    new Frame
                                    {
                                        // With HeightRequest 36 and CornerRadius 18 (half the
                                        // height), the frame's ends are fully rounded into a pill.
                                        // IsClippedToBounds keeps the animation and labels inside
                                        // that shape. The tap recognizer sits on the enclosing
                                        // stack, so a tap anywhere on the button raises
                                        // TapPlayer_Tapped.
                                        HasShadow = false,
                                        IsClippedToBounds = true,
                                        Padding = new Thickness(0),
                                        BackgroundColor = Color.FromHex("9980FA"),
                                        WidthRequest = 110,
                                        VerticalOptions = LayoutOptions.Center,
                                        HeightRequest = 36,
                                        CornerRadius = 18,
                                        Content = new StackLayout
                                        {
                                            Orientation = StackOrientation.Horizontal,
                                            Spacing = 0,
                                            HorizontalOptions = LayoutOptions.Start,
                                            VerticalOptions = LayoutOptions.Center,
                                            Children=
                                            {
                                                animationView,
                                                lbWavLength,
                                                new Label
                                                {
                                                    Text = "\"",
                                                    FontSize = 16,
                                                    FontAttributes = FontAttributes.Bold,
                                                    TextColor = Color.White,
                                                    VerticalTextAlignment = TextAlignment.Center,
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    },
                    //分割线
                    new BoxView
                    {
                        HeightRequest = 1,
                        BackgroundColor = Color.FromHex("E7EAF1"),
                        Margin = new Thickness(0,10)
                    },
                    Bind(new Label
                    {
                        TextColor = Color.FromHex("97979F"),
                        FontSize = 12
                    }, Label.TextProperty, "hobby_desc"),
                    //分割线
                    new BoxView
                    {
                        HeightRequest = 1,
                        BackgroundColor = Color.FromHex("E7EAF1"),
                        Margin = new Thickness(0,10)
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        WidthRequest = 600,
                        HeightRequest = 30,
                        HorizontalOptions = LayoutOptions.Center,
                        Spacing = 0,
                        BackgroundColor = Color.FromHex("E7EAF0"),
                        Children =
                        {
                            new StackLayout
                            {
                                // This inner stack uses CenterAndExpand inside the 600 by 30 band,
                                // so the caption, count and closing bracket stay centred together
                                // as one group.
                                Spacing = 0,
                                VerticalOptions = LayoutOptions.Center,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                Orientation = StackOrientation.Horizontal,
                                BackgroundColor = Color.Transparent,
                                Children =
                                {
                                    new Label
                                    {
                                        // The three labels read as one phrase. For example, a
                                        // comment_count of 5 shows as 评论(5).
                                        Text = "评论(",
                                        FontSize = 14,
                                        TextColor = Color.FromHex("5F5F6B"),
                                        MaxLines = 1,
                                        VerticalTextAlignment = TextAlignment.Center,
                                        HorizontalOptions = LayoutOptions.Center,
                                    },
                                    Bind(new Label
                                    {
                                        FontSize = 14,
                                        TextColor = Color.FromHex("5F5F6B"),
                                        MaxLines = 1,
                                        VerticalTextAlignment = TextAlignment.Center,
                                        HorizontalOptions = LayoutOptions.Center,
                                    }, Label.TextProperty, "comment_count"),
                                    new Label
                                    {
                                        Text=")",
                                        FontSize = 14,
                                        TextColor = Color.FromHex("5F5F6B"),
                                        MaxLines = 1,
                                        VerticalTextAlignment = TextAlignment.Center,
                                        HorizontalOptions = LayoutOptions.Center,
                                    }
                                }
                            }
                        }
                    },
                    slComment
                }
            };
            // Hooked after the tree is complete, so the handler sees every bound child. It runs
            // whenever the row receives or changes its item, which happens after this method
            // returns.
            root.BindingContextChanged += SlDetail_BindingContextChanged;

            // A new scope is made per call because registering the same name twice in one scope
            // throws. Separate scopes let every row register animationView and lbWavLength.
            // RegisterName is called through the INameScope interface.
            var nameScope = new NameScope();
            // Attaching the scope to the root is what lets a FindByName lookup on this row's tree
            // find the two registered elements.
            NameScope.SetNameScope(root, nameScope);
            ((INameScope)nameScope).RegisterName("animationView", animationView);
            ((INameScope)nameScope).RegisterName("lbWavLength", lbWavLength);

            // The root is returned as object, which is the shape a DataTemplate loader needs.
            return root;
        }

        /// <summary>
        /// 绑定属性
        /// </summary>
        private static T Bind<T>(T target, BindableProperty property, string path, string stringFormat = null) where T : BindableObject
        {
            // The Binding has no explicit Source, so it resolves against the target's inherited
            // BindingContext. With a null stringFormat the raw value is shown; with 币{0} the value
            // is inserted into that pattern. Returning the target lets calls nest directly inside
            // object and collection initializers.
            target.SetBinding(property, new Binding(path, stringFormat: stringFormat));
            return target;
        }
    }
}
