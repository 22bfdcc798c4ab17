/*
 * Shows a list of user entries taken from LoginService.homePageModelsYou and builds each row in
 * code through the nested UserItemTemplate. Tapping a row, tapping its avatar area, or using one
 * of the row's three context actions pushes a detail, profile, chat or skills page. The chat
 * action shares two collections on LoginService: when a message record exists for the chosen user,
 * it moves that user's entry to the top of both lists before opening the chat page. The template
 * wires its menu items and tap recognizer to the handlers on root and uses DataTriggers keyed on
 * string values to set colours, icons and visibility.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Voice.Models;
using Voice.Models.API;
using Voice.Tools;
using Voice.Views.Communication;
using Voice.Views.Find;
using Voice.Views.Skill;
using Voice.Views.User;
using Voice.ViewsWPF.SkillWPF;
using Voice.ViewsWPF.UserWPF;
using Voice.ViewsWPF.UserWPF.Report;
using Voice.ViewsWPF.WalletWPF;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [QueryProperty(nameof(User_id), "user_id")]
    public partial class HomePage : ContentPage
    {
        public HomePage()
        {
            InitializeComponent();
            // The list reads its rows from the same collection that MenuItemChatPage_Clicked
            // reorders, so entries moved there are what this list shows.
            MyListViewHome.ItemsSource = LoginService.homePageModelsYou;
            MyListViewHome.ItemSelected += MyListViewHome_ItemSelected;
        }

        /// <summary>
        /// Pushes the chat detail page for the tapped row, then clears the selection so the same
        /// row can be tapped again.
        /// </summary>
        private async void MyListViewHome_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as HomePageModel;
            // Clearing SelectedItem below raises ItemSelected a second time with a null item; this
            // check ends that second call without navigating.
            if (item == null)
                return;

            await Navigation.PushAsync(new YouPanel_Detaile(item));
            //Reset the 'ItemSelected' property
            MyListViewHome.SelectedItem = null;
        }

        private void Avatar_Tapped(object sender, EventArgs e)
        {
            // The handler reads the row's BindingContext, the HomePageModel the cell inherits from
            // the list item, rather than the user_id bound to the recognizer's CommandParameter. A
            // context that is not a HomePageModel makes the cast throw.
            Navigation.PushAsync(new TaPageWPF(((HomePageModel)((BindableObject)sender).BindingContext).user_id));
        }

        /// <summary>
        /// Opens a chat with the user the context action was invoked on, using the CommandParameter
        /// bound to the whole row item in the template.
        /// </summary>
        private async void MenuItemChatPage_Clicked(object sender, EventArgs e)
        {
            var mi = ((MenuItem)sender);
            var toPeopleInfo = (HomePageModel)mi.CommandParameter;
            // Compares the row's user against the signed-in user held in Applicaiton.users, so a
            // user cannot open a chat with themselves; a toast is shown instead.
            if (Applicaiton.users.user_id == toPeopleInfo.user_id)
            {
                Acr.UserDialogs.UserDialogs.Instance.Toast("不能跟它自己聊天!");
                return;
            }
            // When LoginService reports an existing message record for this user, the entry is
            // taken from the shared lists so the chat page gets the stored model, not the row
            // copy.
            if (LoginService.GetMessageDataInstanceIsExist(toPeopleInfo.user_id))
            {
                // Looks the user up in both lists by user_id; FirstOrDefault gives null when a
                // list has no entry for that id.
                var Info = LoginService.homePageModels.Where(w => w.user_id == toPeopleInfo.user_id).FirstOrDefault();
                var Info1 = LoginService.homePageModelsYou.Where(w => w.user_id == toPeopleInfo.user_id).FirstOrDefault();

                // Remove comes before Insert so the entry is moved rather than duplicated. For
                // example, with a list A, B, C and the chosen user C, removing C and inserting it
                // at 0 gives C, A, B.
                LoginService.homePageModelsYou.Remove(Info1);

                LoginService.homePageModels.Remove(Info);
                LoginService.homePageModels.Insert(0, Info);
                LoginService.homePageModelsYou.Insert(0, Info1);

                // Clears the IsDestructive flag that the template set to true on this menu item
                // before leaving the page.
                mi.IsDestructive = false;
                await Navigation.PushAsync(new YouPanel_Detaile(Info));
            }
            else
            {
                // No stored record exists, so a new model is built from the row's fields for the
                // chat page. The naming fields are set to "0", a value none of the template's
                // naming_type triggers match.
                HomePageModel homePageModel = new HomePageModel();
                homePageModel.user_id = toPeopleInfo.user_id;
                homePageModel.nick_name = toPeopleInfo.nick_name;
                homePageModel.vip_level = toPeopleInfo.vip_level;
                homePageModel.avatar_url = toPeopleInfo.avatar_url;
                homePageModel.sexuality = toPeopleInfo.sexuality;
                homePageModel.naming = "0";
                homePageModel.age = toPeopleInfo.age;
                homePageModel.naming_type = "0";
                // Keeps the row's addtime when present; otherwise it uses the current local time,
                // formatted by DateTime.ToString with the current culture.
                if (toPeopleInfo.addtime != null)
                {
                    homePageModel.addtime = toPeopleInfo.addtime;
                }
                else
                {
                    homePageModel.addtime = DateTime.Now.ToString();
                }
                mi.IsDestructive = false;
                await Navigation.PushAsync(new YouPanel_Detaile(homePageModel));
            }
        }

        /// <summary>
        /// Opens the profile page for the row's user. It builds a UserInformation carrying only
        /// user_id and pushes onto App.NavigationRoot's stack instead of this page's own
        /// Navigation.
        /// </summary>
        private async void MenuItemAboutMe_Clicked(object sender, EventArgs e)
        {
            var mi = ((MenuItem)sender);
            var toPeopleInfo = (HomePageModel)mi.CommandParameter;
            UserInformation userInformation = new UserInformation();
            userInformation.user_id = toPeopleInfo.user_id;
            await App.NavigationRoot.Navigation.PushAsync((Page)(new AboutMePageWPF(userInformation)));
        }

        /// <summary>
        /// Opens the skills page for the row's user, passing a Skill_ListModels that carries only
        /// user_id. This navigation also goes through App.NavigationRoot.
        /// </summary>
        private async void MenuItemSkillsSpecifications_Clicked(object sender, EventArgs e)
        {
            var mi = ((MenuItem)sender);
            var toPeopleInfo = (HomePageModel)mi.CommandParameter;
            UserInformation userInformation = new UserInformation();
            userInformation.user_id = toPeopleInfo.user_id;

            Skill_ListModels skill_ = new Skill_ListModels();
            skill_.user_id = toPeopleInfo.user_id;

            await App.NavigationRoot.Navigation.PushAsync((Page)(new SkillSpecificationsPage(skill_)));
        }

        private sealed partial class UserItemTemplate
        {
            /// <summary>
            /// Builds one ViewCell per list item. Bindings are set with paths only, so every value
            /// comes from the item the cell is bound to. The row has an avatar on the left and
            /// three stacked rows on the right: name and naming badge, sex/age and VIP badges, then
            /// ID and fans count.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();

                // Each of the three context actions binds CommandParameter to "." so the handler
                // receives the whole row item, which the handlers then cast to HomePageModel.
                var chatItem = new MenuItem { Text = "发送消息", IsDestructive = true, IconImageSource = null };
                chatItem.Clicked += root.MenuItemChatPage_Clicked;
                chatItem.SetBinding(MenuItem.CommandParameterProperty, ".");
                cell.ContextActions.Add(chatItem);

                var aboutItem = new MenuItem { Text = "查看资料" };
                aboutItem.Clicked += root.MenuItemAboutMe_Clicked;
                aboutItem.SetBinding(MenuItem.CommandParameterProperty, ".");
                cell.ContextActions.Add(aboutItem);

                var skillsItem = new MenuItem { Text = "查看大神技能" };
                skillsItem.Clicked += root.MenuItemSkillsSpecifications_Clicked;
                skillsItem.SetBinding(MenuItem.CommandParameterProperty, ".");
                cell.ContextActions.Add(skillsItem);

                var rowLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(0, 6, 14, 4),
                    Spacing = 0,
                    BackgroundColor = Color.White
                };
                // The recognizer sits on the whole row layout, so a tap anywhere on the row fires
                // Avatar_Tapped, not only a tap on the image.
                var avatarTap = new TapGestureRecognizer();
                avatarTap.Tapped += root.Avatar_Tapped;
                avatarTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "user_id");
                rowLayout.GestureRecognizers.Add(avatarTap);

                var avatarImage = new Image
                {
                    StyleId = "ibAvatar",
                    HeightRequest = 80,
                    WidthRequest = 80,
                    Aspect = Aspect.AspectFit
                };
                avatarImage.SetBinding(Image.SourceProperty, "avatar_url");
                // The 60x60 frame clips the 80x80 image request and rounds its corners with radius
                // 8.
                var avatarFrame = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(0),
                    Margin = new Thickness(10, 0, 6, 0),
                    HeightRequest = 60,
                    WidthRequest = 60,
                    CornerRadius = 8,
                    Content = avatarImage
                };
                rowLayout.Children.Add(avatarFrame);

                var infoLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 0,
                    HeightRequest = 60
                };

                var titleLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };
                var nickNameLabel = new Label
                {
                    TextColor = Color.FromHex("#141418"),
                    FontSize = 14,
                    FontAttributes = FontAttributes.Bold,
                    VerticalTextAlignment = TextAlignment.Center
                };
                nickNameLabel.SetBinding(Label.TextProperty, "nick_name");
                titleLayout.Children.Add(nickNameLabel);

                var namingLayout = new RelativeLayout
                {
                    Margin = new Thickness(4, 0, 0, 0),
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 20
                };
                // Hides the whole naming badge only when naming equals the empty string; any other
                // text, including "0", leaves the badge visible.
                namingLayout.Triggers.Add(CreateTrigger(typeof(RelativeLayout), new Binding("naming", BindingMode.TwoWay), "", VisualElement.IsVisibleProperty, false));

                var namingFrame = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(6, 0),
                    Margin = new Thickness(4, 0, 0, 0),
                    VerticalOptions = LayoutOptions.Center,
                    CornerRadius = 8,
                    HeightRequest = 16
                };
                // Both constraints multiply by zero, so the frame is always placed at the layout's
                // origin. The icon added later has no constraints and also sits at the origin, so
                // it is drawn over the left edge of the frame.
                RelativeLayout.SetYConstraint(namingFrame, Constraint.RelativeToParent(parent => parent.Y * 0));
                RelativeLayout.SetXConstraint(namingFrame, Constraint.RelativeToParent(parent => parent.X * 0));
                // Sets the badge colour for naming_type "1" to "4"; any other value matches no
                // trigger and the frame keeps its default background.
                namingFrame.Triggers.Add(CreateTrigger(typeof(Frame), new Binding("naming_type", BindingMode.TwoWay), "1", VisualElement.BackgroundColorProperty, Color.FromHex("#5BAAFA")));
                namingFrame.Triggers.Add(CreateTrigger(typeof(Frame), new Binding("naming_type", BindingMode.TwoWay), "2", VisualElement.BackgroundColorProperty, Color.FromHex("#F98FD9")));
                namingFrame.Triggers.Add(CreateTrigger(typeof(Frame), new Binding("naming_type", BindingMode.TwoWay), "3", VisualElement.BackgroundColorProperty, Color.FromHex("#A791F9")));
                namingFrame.Triggers.Add(CreateTrigger(typeof(Frame), new Binding("naming_type", BindingMode.TwoWay), "4", VisualElement.BackgroundColorProperty, Color.FromHex("#F8C835")));

                // The 12 left padding plus the frame's 6 puts the text 18 units in from the
                // frame's edge, leaving room for the 20-wide icon drawn on top of that edge.
                var namingLabel = new Label
                {
                    BackgroundColor = Color.Transparent,
                    Padding = new Thickness(12, 0, 0, 0),
                    FontSize = 10,
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                namingLabel.SetBinding(Label.TextProperty, "naming");
                namingFrame.Content = namingLabel;
                namingLayout.Children.Add(namingFrame);

                var namingIcon = new Image
                {
                    BackgroundColor = Color.Transparent,
                    HeightRequest = 20,
                    WidthRequest = 20,
                    Aspect = Aspect.AspectFit
                };
                // Chooses the icon from naming_type using the same four values as the frame
                // colours; other values leave the image without a source.
                namingIcon.Triggers.Add(CreateTrigger(typeof(Image), new Binding("naming_type", BindingMode.TwoWay), "1", Image.SourceProperty, ImageSource.FromFile("Assets/Naming_Day02.png")));
                namingIcon.Triggers.Add(CreateTrigger(typeof(Image), new Binding("naming_type", BindingMode.TwoWay), "2", Image.SourceProperty, ImageSource.FromFile("Assets/Naming_Week02.png")));
                namingIcon.Triggers.Add(CreateTrigger(typeof(Image), new Binding("naming_type", BindingMode.TwoWay), "3", Image.SourceProperty, ImageSource.FromFile("Assets/Naming_Month02.png")));
                namingIcon.Triggers.Add(CreateTrigger(typeof(Image), new Binding("naming_type", BindingMode.TwoWay), "4", Image.SourceProperty, ImageSource.FromFile("Assets/Naming_Year02.png")));
                namingLayout.Children.Add(namingIcon);
                titleLayout.Children.Add(namingLayout);

                // This layout has no children and only fills the space left in the title row with
                // EndAndExpand.
                titleLayout.Children.Add(new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Spacing = 0
                });
                infoLayout.Children.Add(titleLayout);

                var badgeRow = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                var badgeLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Spacing = 0
                };

                var sexFrame = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(6, 0),
                    Margin = new Thickness(0, 0, 4, 0),
                    VerticalOptions = LayoutOptions.Center,
                    CornerRadius = 8,
                    HeightRequest = 16
                };
                // Colours the sex badge for sexuality "0" and "1"; other values match neither
                // trigger and leave the default background.
                sexFrame.Triggers.Add(CreateTrigger(typeof(Frame), new Binding("sexuality"), "0", VisualElement.BackgroundColorProperty, Color.FromHex("#FF78CB")));
                sexFrame.Triggers.Add(CreateTrigger(typeof(Frame), new Binding("sexuality"), "1", VisualElement.BackgroundColorProperty, Color.FromHex("#68CFFF")));

                var sexContent = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal
                };
                // The source set here is the same one the "0" trigger applies, so it is also shown
                // when sexuality matches neither trigger.
                var sexIcon = new Image
                {
                    BackgroundColor = Color.Transparent,
                    Source = ImageSource.FromFile("Assets/sexWIcon.png"),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start,
                    WidthRequest = 11,
                    HeightRequest = 11,
                    Aspect = Aspect.AspectFit
                };
                sexIcon.Triggers.Add(CreateTrigger(typeof(Image), new Binding("sexuality"), "0", Image.SourceProperty, ImageSource.FromFile("Assets/sexWIcon.png")));
                sexIcon.Triggers.Add(CreateTrigger(typeof(Image), new Binding("sexuality"), "1", Image.SourceProperty, ImageSource.FromFile("Assets/sexMIcon.png")));
                sexContent.Children.Add(sexIcon);

                var ageLabel = new Label
                {
                    FontSize = 11,
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                ageLabel.SetBinding(Label.TextProperty, "age");
                sexContent.Children.Add(ageLabel);
                sexFrame.Content = sexContent;
                badgeLayout.Children.Add(sexFrame);

                var vipImage = new Image
                {
                    HeightRequest = 17,
                    WidthRequest = 33,
                    Aspect = Aspect.AspectFill,
                    VerticalOptions = LayoutOptions.Center
                };
                // A vip_level of "0" hides the badge. The loop adds one trigger per level from 1
                // to 19 inclusive. For example, level 7 loads "Assets/V7.png", while a level above
                // 19 matches nothing and the image stays visible with no source.
                vipImage.Triggers.Add(CreateTrigger(typeof(Image), new Binding("vip_level"), "0", VisualElement.IsVisibleProperty, false));
                for (int level = 1; level <= 19; level++)
                {
                    vipImage.Triggers.Add(CreateTrigger(typeof(Image), new Binding("vip_level"), level.ToString(), Image.SourceProperty, ImageSource.FromFile("Assets/V" + level + ".png")));
                }
                badgeLayout.Children.Add(vipImage);
                badgeRow.Children.Add(badgeLayout);
                infoLayout.Children.Add(badgeRow);

                var bottomRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.EndAndExpand
                };

                var idLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0
                };
                // The fixed "ID:" label and the bound user_id label sit side by side with no
                // spacing, so they read as one run of text.
                idLayout.Children.Add(new Label
                {
                    Text = "ID:",
                    TextColor = Color.FromHex("#5F5F6B"),
                    FontSize = 10,
                    VerticalTextAlignment = TextAlignment.Center
                });
                var idLabel = new Label
                {
                    TextColor = Color.FromHex("#5F5F6B"),
                    FontSize = 10,
                    VerticalTextAlignment = TextAlignment.Center
                };
                idLabel.SetBinding(Label.TextProperty, "user_id");
                idLayout.Children.Add(idLabel);
                bottomRow.Children.Add(idLayout);

                // EndAndExpand pushes the fans count to the right end of the bottom row, across
                // from the ID.
                var fansLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                fansLayout.Children.Add(new Label
                {
                    Text = "粉丝数：",
                    TextColor = Color.FromHex("#97979F"),
                    FontSize = 10
                });
                var fansLabel = new Label
                {
                    TextColor = Color.FromHex("#97979F"),
                    FontSize = 10
                };
                fansLabel.SetBinding(Label.TextProperty, "fans_count");
                fansLayout.Children.Add(fansLabel);
                bottomRow.Children.Add(fansLayout);
                infoLayout.Children.Add(bottomRow);

                rowLayout.Children.Add(infoLayout);
                cell.View = rowLayout;
                return cell;
            }

            /// <summary>
            /// Makes a DataTrigger for the given target type with one Setter. The Setter applies
            /// setterValue to the property while the bound value matches value and is undone when
            /// it stops matching. Each call makes a new trigger, so every element gets its own
            /// instances.
            /// </summary>
            private static DataTrigger CreateTrigger(Type targetType, Binding binding, string value, BindableProperty property, object setterValue)
            {
                var trigger = new DataTrigger(targetType) { Binding = binding, Value = value };
                trigger.Setters.Add(new Setter { Property = property, Value = setterValue });
                return trigger;
            }
        }
    }
}
