/*
 * Builds the view for one chat room entry: a vertical stack holding two rounded pill frames, and
 * the item's is_selected value picks which one shows when it is "1" or "0". The "1" pill has a
 * two-color gradient background and only the room name. The "0" pill has a flat background, the
 * room name and a small icon. Taps on either name label go to ChatRoomList_Tapped, taps on the
 * icon go to offChat, and each recognizer carries the bound item as its command parameter. Every
 * view is created fresh on each call, so entries share no view instances.
 */
using FFImageLoading.Forms;
using Voice.Controls;
using Xamarin.Forms;

namespace Voice.Views
{
    public partial class MatchChatPage : ContentPage
    {
        /// <summary>
        /// Returns the root layout typed as object. Its bindings name no source, so they resolve
        /// against whatever BindingContext the returned layout receives, and lobby_name and
        /// is_selected are read from that item.
        /// </summary>
        public object LoadDataTemplate()
        {
                // The "." binding sets CommandParameter to the bound item itself rather than one
                // of its properties, so ChatRoomList_Tapped can reach the whole room through the
                // recognizer that raised the event.
                var selectedTap = new TapGestureRecognizer();
                selectedTap.Tapped += ChatRoomList_Tapped;
                selectedTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

                // Centering on both axes keeps the size-12 name in the middle of the 26-unit pill
                // it sits in.
                var selectedLabel = new Label {
                    TextColor = Color.White,
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    GestureRecognizers = { selectedTap },
                };
                // The text comes from the item's lobby_name; if the item lacks that property, the
                // label stays empty.
                selectedLabel.SetBinding(Label.TextProperty, new Binding("lobby_name"));

                // The unselected label gets its own recognizer instance rather than sharing
                // selectedTap. It is wired to the same handler and parameter, so tapping the name
                // behaves the same in either state.
                var unselectedTap = new TapGestureRecognizer();
                unselectedTap.Tapped += ChatRoomList_Tapped;
                unselectedTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

                var unselectedLabel = new Label {
                    TextColor = Color.White,
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    GestureRecognizers = { unselectedTap },
                };
                // Same lobby_name binding as the selected label, so the name reads identically
                // whichever pill is showing.
                unselectedLabel.SetBinding(Label.TextProperty, new Binding("lobby_name"));

                // The icon's recognizer calls offChat instead of ChatRoomList_Tapped. The icon
                // sits only in the "0" pill, so this action can be reached only while the entry is
                // not selected.
                var offTap = new TapGestureRecognizer();
                offTap.Tapped += offChat;
                offTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

                // Hidden children take no layout space in a StackLayout, and Spacing 0 adds no
                // gap. With one pill visible, the stack is just that pill's 26 units tall.
                return new StackLayout
                {
                    Spacing = 0,
                    Children =
                    {
                        new Frame
                        {
                            // A HeightRequest of 26 with a CornerRadius of 13, half the height,
                            // turns the ends into semicircles. IsClippedToBounds makes the inner
                            // gradient follow those corners. The margin leaves 4 units on the left
                            // and 12 on the right between neighbouring entries.
                            HasShadow = false,
                            Padding = new Thickness(0),
                            IsClippedToBounds = true,
                            Margin = new Thickness(4,0,12,0),
                            HeightRequest = 26,
                            CornerRadius = 13,
                            BackgroundColor = new Color(0.15294118225574493, 0.11764705926179886, 0.29411765933036804, 1),
                            VerticalOptions = LayoutOptions.Center,
                            Triggers =
                                {
                                    new DataTrigger (typeof(Frame)) {
                                        // Visibility depends on is_selected equalling the string
                                        // "1", and the paired "0" trigger hides the pill. Any
                                        // other value matches neither trigger, so both pills keep
                                        // the default IsVisible of true and show at once.
                                        Binding = new Binding ("is_selected"),
                                        Value = "1",
                                        Setters = {
                                            new Setter { Property = IsVisibleProperty, Value = true }
                                        },
                                    },
                                     new DataTrigger (typeof(Frame)) {
                                        Binding = new Binding ("is_selected"),
                                        Value = "0",
                                        Setters = {
                                            new Setter { Property = IsVisibleProperty, Value = false }
                                        },
                                    },
                                },
                            Content = new GradientColorStack
                            {
                            StartColor = new Color(0.686274528503418, 0.32156863808631897, 0.9607843160629272, 1),
                            EndColor = new Color(0.1725490242242813, 0.6196078658103943, 1, 1),
                            HeightRequest = 26,
                            CornerRadius = 13,
                            Padding = new Thickness(0),
                            IsClippedToBounds = true,
                            HasShadow = false,
                            Content = new StackLayout
                            {
                                Spacing = 0,
                                Orientation = StackOrientation.Horizontal,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.Center,
                                Margin = new Thickness(10,0),
                                Children =
                                        {
                                            selectedLabel
                                        }
                            },
                        }
                    },
                        new Frame
                        {
                            HasShadow = false,
                            Padding = new Thickness(0),
                            IsClippedToBounds = true,
                            Margin = new Thickness(4,0,12,0),
                            HeightRequest = 26,
                            CornerRadius = 13,
                            BackgroundColor = new Color(0.15294118225574493, 0.11764705926179886, 0.29411765933036804, 1),
                            VerticalOptions = LayoutOptions.Center,
                            Triggers =
                                {
                                    new DataTrigger (typeof(Frame)) {
                                        // These triggers mirror the ones above with the values
                                        // swapped, so this pill shows for "0" and hides for "1".
                                        // Its gradient uses the same color for start and end,
                                        // which gives a flat fill.
                                        Binding = new Binding ("is_selected"),
                                        Value = "0",
                                        Setters = {
                                            new Setter { Property = IsVisibleProperty, Value = true }
                                        },
                                    },
                                     new DataTrigger (typeof(Frame)) {
                                        Binding = new Binding ("is_selected"),
                                        Value = "1",
                                        Setters = {
                                            new Setter { Property = IsVisibleProperty, Value = false }
                                        },
                                    },
                                },
                            Content = new GradientColorStack
                            {
                            StartColor = new Color(0.16862745583057404, 0.16470588743686676, 0.22745098173618317, 1),
                            EndColor =  new Color(0.16862745583057404, 0.16470588743686676, 0.22745098173618317, 1),
                            HeightRequest = 26,
                            CornerRadius = 13,
                            Padding = new Thickness(0),
                            IsClippedToBounds = true,
                            HasShadow = false,
                            Content = new StackLayout
                            {
                                Spacing = 0,
                                Orientation = StackOrientation.Horizontal,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.Center,
                                Margin = new Thickness(10,0),
                                Children =
                                        {
                                            unselectedLabel,
                                            new CachedImage {
                                                Source = "off_white.png",
                                                WidthRequest = 12,
                                                HeightRequest = 12,
                                                Margin=new Thickness(6,0,0,0),
                                                VerticalOptions = LayoutOptions.Center,
                                                HorizontalOptions=LayoutOptions.EndAndExpand,
                                                GestureRecognizers = {
                                                        offTap
                                                    },
                                            },
                                        }
                            },
                        }
                    },
                  },
                };
            }
        }
    }
