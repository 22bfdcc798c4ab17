/*
 * Builds a feed page showing one user's posts. The constructor fetches the posts for the given
 * user's id, copies them into a list, and builds each row in code through a DataTemplate factory
 * instead of XAML. Each row has a header with avatar, nickname, badges, id and location, then the
 * post text, an image, a time label and a three-item action bar. Its first two actions send taps
 * to RewardPop and CommentPop. WithBinding and WithBasis each return the view they are given, so
 * bindings and flex basis can be set inline inside the nested object initializers. The template is
 * built first, then InitializeComponent creates the XAML list element, then the template and the
 * items are assigned to it.
 */
using System.Collections.Generic;
using Voice.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FoundFPage : ContentPage
	{
        /// <summary>
        /// Takes the user whose posts are listed. Only u.user_id is read; a null u throws
        /// NullReferenceException before anything is shown.
        /// </summary>
        public FoundFPage (User u)
		{
            // A plain List<T> raises no change notifications, so posts added to l after
            // ItemsSource is set would not appear in the list.
            List<Video> l = new List<Video>();
            // AddRange copies whatever sequence Video.dynamics returns. If that call returns null,
            // AddRange throws ArgumentNullException and the page is never built.
            l.AddRange(Video.dynamics(u.user_id));
            // The lambda is a factory. It runs once for every cell the list creates, not once for
            // the page, so each cell gets its own fresh view tree and its own gesture recognizers.
            DataTemplate itemTemplate = new DataTemplate(() =>
            {
                // The recognizers are made inside the factory because each one is placed on a
                // single view. The sender passed to the handler is the tapped layout, and its
                // BindingContext is that row's Video.
                var rewardTap = new TapGestureRecognizer();
                // RewardPop is subscribed anew in every cell, so a tap in any row reaches the same
                // handler. The row is told apart only through the sender.
                rewardTap.Tapped += RewardPop;
                // Same pattern as the reward tap, one instance per cell.
                var commentTap = new TapGestureRecognizer();
                // CommentPop is shared by all rows in the same way as RewardPop.
                commentTap.Tapped += CommentPop;
                // Every string path bound below is resolved at run time against the properties of
                // the row's item. A misspelt or absent property raises no error; the control just
                // keeps its default value.
                return new ViewCell()
                {
                    View = new StackLayout
                    {
                        BackgroundColor = Color.White,
                        Padding = new Thickness(10),
                        Spacing = 0,
                        Children = {
                          new StackLayout{
                               // Header row: the fixed 60×60 avatar sits on the left, and the text
                               // column beside it uses FillAndExpand to take the rest of the
                               // width. Padding is left, top, right, bottom, so 6 above and 4
                               // below.
                               Orientation=StackOrientation.Horizontal,
                               Padding=new Thickness(0,6,0,4),
                               Children={
                                   WithBinding(new ImageButton{WidthRequest=60,HeightRequest=60,CornerRadius=8,Aspect=Aspect.AspectFit }, ImageButton.SourceProperty, "avatar_url"),
                                   new StackLayout{
                                       HorizontalOptions=LayoutOptions.FillAndExpand,
                                       Children={
                                            new StackLayout
                                            {
                                                // Spacing is 0, so the gaps between the nickname,
                                                // the two badge buttons, the badge image and the
                                                // naming label come only from each child's Margin.
                                                // The first badge button has Text "♀21" until one of
                                                // its triggers fires. When sexuality matches "0" the
                                                // text becomes ♀ followed by age, and when it
                                                // matches "1" it becomes ♂ followed by age, so age
                                                // 25 with "1" shows "♂25". Any other value leaves
                                                // "♀21". The second badge button is hidden only
                                                // while vip matches "0".
                                                Orientation=StackOrientation.Horizontal,
                                                Spacing=0,
                                                HorizontalOptions=LayoutOptions.FillAndExpand,
                                                Children={
                                                    WithBinding(new Label{ TextColor=Color.FromHex("#141418"),FontSize=18}, Label.TextProperty, "nick_name"),
                                                    new Button{ Text="♀21", HeightRequest=16,FontSize=12,Margin=new Thickness(6,0,6,0),
                                                           Padding=new Thickness(0),WidthRequest=36,
                                                           VerticalOptions=LayoutOptions.EndAndExpand,
                                                           CornerRadius=8,
                                                           TextColor=Color.White,
                                                           BackgroundColor=Color.FromHex("#FF6FAC"),
                                                           Triggers={
                                                               new DataTrigger(typeof(Button)){ Binding=new Binding("sexuality"), Value="0",
                                                                   Setters={ new Setter{ Property=Button.TextProperty, Value=new Binding("age", stringFormat:"♀{0}") } } },
                                                               new DataTrigger(typeof(Button)){ Binding=new Binding("sexuality"), Value="1",
                                                                   Setters={ new Setter{ Property=Button.TextProperty, Value=new Binding("age", stringFormat:"♂{0}") } } },
                                                           }
                                                    },
                                                    new Button{ Text="V1", HeightRequest=16,FontSize=12,Margin=new Thickness(0,0,10,0),
                                                           Padding=new Thickness(0),WidthRequest=30,
                                                           VerticalOptions=LayoutOptions.EndAndExpand,
                                                           CornerRadius=8,
                                                           TextColor=Color.White,
                                                           BackgroundColor=Color.FromHex("#FF2E2E"),
                                                           Triggers={
                                                               new DataTrigger(typeof(Button)){ Binding=new Binding("vip"), Value="0",
                                                                   Setters={ new Setter{ Property=VisualElement.IsVisibleProperty, Value=false } } },
                                                           }
                                                    },
                                                    new Image{
                                                        Margin=new Thickness(10,0,4,0),
                                                        Source="badgeIcon1.png",
                                                        HeightRequest=16,
                                                        WidthRequest=14,
                                                        VerticalOptions=LayoutOptions.End,
                                                        Aspect=Aspect.AspectFit,
                                                    },
                                                    WithBinding(new Label{ TextColor= (Color)App.Current.Resources["MainColor"], FontSize=14,
                                                                 VerticalTextAlignment=TextAlignment.End}, Label.TextProperty, "naming"),
                                                }
                                            },
                                            new StackLayout
                                            {
                                                VerticalOptions=LayoutOptions.Center,
                                                Orientation=StackOrientation.Horizontal,
                                                Children={
                                                    new Label{ Text="ID:", TextColor=Color.FromHex("#5F5F6B"),FontSize=12,
                                                       VerticalTextAlignment=TextAlignment.Center},
                                                    WithBinding(new Label{ TextColor=Color.FromHex("#5F5F6B"),FontSize=12,
                                                       VerticalTextAlignment=TextAlignment.Center}, Label.TextProperty, "user_id"),
                                                }
                                            },
                                            new StackLayout
                                            {
                                                Orientation=StackOrientation.Horizontal,
                                                VerticalOptions=LayoutOptions.Center,
                                                Children={
                                                    WithBinding(new Label{ TextColor=Color.FromHex("#97979F"),FontSize=12}, Label.TextProperty, "local_name"),
                                                    new BoxView{WidthRequest=1, BackgroundColor=Color.FromHex("#97979F"),HeightRequest=12,},
                                                    new Label{ Text="在线", TextColor=(Color)App.Current.Resources["MainColor"],FontSize=12},
                                                }
                                            }
                                       }
                                   },
                               }
                          },
                          WithBinding(new Label{ FontSize=16,Margin=new Thickness(0,8),
                                    TextColor=Color.FromHex("#141418"),VerticalTextAlignment=TextAlignment.Center,}, Label.TextProperty, "dynamic_txt"),
                          new FlexLayout{
                              Direction=FlexDirection.Row,
                              Wrap=FlexWrap.Wrap,
                              JustifyContent=FlexJustify.Start,
                              AlignItems=FlexAlignItems.Start,
                              Children={
                                  WithBasis(new Image{ Source="foundImg.png" ,
                                             HeightRequest=150, BackgroundColor=Color.Transparent, Margin=new Thickness(6),
                                             Aspect=Aspect.AspectFill
                                           }, new FlexBasis(0.6f, true)),
                              }
                          },
                               new Label{ Text="1小时以前", FontSize=12,
                                    TextColor=Color.FromHex("#97979F"),HeightRequest=30,VerticalTextAlignment=TextAlignment.Center},
                               new BoxView{ HeightRequest=1,BackgroundColor=Color.FromHex("#E7EAF0"),
                                    Margin=new Thickness(0,10,0,10),},
                                       new FlexLayout
                                       {
                                           Direction= FlexDirection.Row,
                                           Wrap= FlexWrap.NoWrap,
                                           JustifyContent= FlexJustify.SpaceBetween,
                                           Children=
                                            {
                                               WithBasis(new StackLayout
                                                {
                                                    Spacing=0,
                                                    GestureRecognizers={
                                                        rewardTap
                                                    },
                                                    Children={
                                                        new StackLayout
                                                        {
                                                            // Reward action: the image and label are centred in
                                                            // their column and held to a 26-unit row height.
                                                            // Tapping anywhere in the outer StackLayout fires
                                                            // rewardTap, because the recognizer sits on the
                                                            // outer layout and not on the icon.
                                                            Orientation= StackOrientation.Horizontal,
                                                            HorizontalOptions=LayoutOptions.Center,
                                                            HeightRequest=26,
                                                            Children=
                                                            {
                                                                new Image
                                                                {
                                                                    // The icon has no size request, so AspectFit scales
                                                                    // the image inside whatever space the 26-high row
                                                                    // gives it. The transparent background keeps the
                                                                    // white cell showing around it.
                                                                    Source="RewardIcon.png",Aspect=Aspect.AspectFit,BackgroundColor=Color.Transparent
                                                                },
                                                                new Label{ Text="打赏", TextColor=Color.FromHex("#97979F"),FontSize=14,
                                                                       VerticalTextAlignment=TextAlignment.Center}
                                                            }
                                                        }
                                                    }
                                                }, new FlexBasis(0.33f, true)),
                                                WithBasis(new StackLayout
                                                {
                                                    Spacing=0,
                                                    GestureRecognizers={
                                                        commentTap
                                                    },
                                                    Children={
                                                        new StackLayout
                                                        {
                                                            // Comment action, laid out the same way as the
                                                            // reward action. commentTap on the outer layout
                                                            // makes the whole third of the bar tappable.
                                                            Orientation= StackOrientation.Horizontal,
                                                            HorizontalOptions=LayoutOptions.Center,
                                                            HeightRequest=26,
                                                            Children=
                                                            {
                                                                new Image
                                                                {
                                                                    // Same sizing rule as the reward icon: AspectFit
                                                                    // within the 26-unit row.
                                                                    Source="CommentIcon.png",Aspect=Aspect.AspectFit,BackgroundColor=Color.Transparent
                                                                },
                                                                new Label{ Text="评论", TextColor=Color.FromHex("#97979F"),FontSize=14,
                                                                       VerticalTextAlignment=TextAlignment.Center}
                                                            }
                                                        }
                                                    }
                                                }, new FlexBasis(0.33f, true)),
                                                WithBasis(new StackLayout
                                                {
                                                    Spacing=0,

                                                    Children={
                                                        new StackLayout
                                                        {
                                                            // Third action with the same centred icon-and-label
                                                            // layout. Each of the three items has a relative
                                                            // basis of 0.33. On a 300-wide bar each item is 99
                                                            // wide, and SpaceBetween splits the remaining 3 into
                                                            // two gaps of 1.5.
                                                            Orientation= StackOrientation.Horizontal,
                                                            HorizontalOptions=LayoutOptions.Center,
                                                            HeightRequest=26,
                                                            Children=
                                                            {
                                                                new Image
                                                                {
                                                                    // Sized the same way as the other two action icons.
                                                                    Source="NLikeIcon.png",Aspect=Aspect.AspectFit,BackgroundColor=Color.Transparent
                                                                },
                                                                new Label{ Text="点赞", TextColor=Color.FromHex("#97979F"),FontSize=14,
                                                                       VerticalTextAlignment=TextAlignment.Center}
                                                            }
                                                        }
                                                    }
                                                }, new FlexBasis(0.33f, true)),
                                            }
                                        },
                             }
                    }
                };
            });
            // Must run before Biggie_List is touched, because it loads the XAML and assigns the
            // named element field. Before this call that field is null. Building the template
            // earlier is harmless, since it only stores the factory.
            InitializeComponent ();
            // The template is assigned before ItemsSource, so the first rows are generated with
            // this custom cell.
            Biggie_List.ItemTemplate = itemTemplate;
            // Assigning the list makes the control create a cell for each Video from the factory
            // and set that Video as the cell's BindingContext.
            Biggie_List.ItemsSource = l;
		}

        /// <summary>
        /// Lets a binding be set inside collection and object initializers, which accept only
        /// expressions. Because it is generic, it returns the caller's own control type, so it can
        /// be added straight into Children.
        /// </summary>
        private static T WithBinding<T>(T target, BindableProperty property, string path) where T : BindableObject
        {
            // SetBinding with a plain path builds a Binding in the default mode. Its source is
            // whatever BindingContext the target inherits from its row.
            target.SetBinding(property, path);
            // Returns the same instance, not a copy, so the view that holds the binding is the one
            // placed in the layout.
            return target;
        }

        /// <summary>
        /// Sets the flex basis inline, the same way WithBinding sets bindings. With the relative
        /// form, FlexBasis(0.6f, true) on a 400-wide container gives a starting main size of 240.
        /// </summary>
        private static T WithBasis<T>(T view, FlexBasis basis) where T : View
        {
            // Basis is an attached property stored on the child and read by the parent FlexLayout
            // during layout. It has an effect only when the view ends up as a direct child of a
            // FlexLayout, as both uses here are.
            FlexLayout.SetBasis(view, basis);
            // Returning the view lets the call sit directly in a Children initializer.
            return view;
        }
	}
}
