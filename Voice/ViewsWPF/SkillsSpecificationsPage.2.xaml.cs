/*
 * Builds the page in code, binding header controls to UserInfoHobby and hobby lists to allHobbys.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Voice.Helpers;

namespace Voice.ViewsWPF
{
    public partial class SkillsSpecificationsPage : ContentPage
    {
        private void InitializeComponent()
        {
            DataTrigger Trigger(Type targetType, string path, string value, BindableProperty property, object setterValue, BindingMode mode = BindingMode.Default)
            {
                var trigger = new DataTrigger(targetType)
                {
                    Binding = new Binding(path, mode),
                    Value = value
                };
                trigger.Setters.Add(new Setter { Property = property, Value = setterValue });
                return trigger;
            }

            Label InfoLabel()
            {
                return new Label
                {
                    TextColor = Color.FromHex("#5F5F6B"),
                    FontSize = 12,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
            }

            Resources = new ResourceDictionary();
            Resources.Add("AgeConverter", new CutoffConverter { Cutoff = 0 });
            Shell.SetTabBarIsVisible(this, false);
            Title = "技能资质";
            BackgroundColor = Color.FromHex("#2C9EFF");

            var root = new StackLayout { Spacing = 0, BackgroundColor = Color.FromHex("#F4F6FA") };

            // Window buttons
            var titleBar = new StackLayout { Spacing = 0, HeightRequest = 48, BackgroundColor = Color.White };
            var windowButtons = new StackLayout
            {
                Spacing = 0,
                WidthRequest = 60,
                HeightRequest = 14,
                Margin = new Thickness(0, 15, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            var minimizeImage = new Image
            {
                Source = ImageSource.FromFile("Assets/Lobby_yc.png"),
                Aspect = Aspect.AspectFit,
                HeightRequest = 18,
                WidthRequest = 18,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            var minimizeTap = new TapGestureRecognizer();
            minimizeTap.Tapped += BtnMin;
            minimizeImage.GestureRecognizers.Add(minimizeTap);
            windowButtons.Children.Add(minimizeImage);
            var closeImage = new Image
            {
                Source = ImageSource.FromFile("Assets/Lobby_off.png"),
                Aspect = Aspect.AspectFit,
                HeightRequest = 18,
                WidthRequest = 18,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(12, 0)
            };
            var closeTap = new TapGestureRecognizer();
            closeTap.Tapped += BtnClose;
            closeImage.GestureRecognizers.Add(closeTap);
            windowButtons.Children.Add(closeImage);
            titleBar.Children.Add(windowButtons);
            root.Children.Add(titleBar);

            // User header
            var headerOuter = new StackLayout { Spacing = 0 };
            var header = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(0, 10, 0, 0),
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(24, 26, 24, 0),
                BackgroundColor = Color.White,
                HeightRequest = 122
            };

            var avatarLayout = new AbsoluteLayout
            {
                HeightRequest = 90,
                WidthRequest = 90,
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.Start
            };
            lbAvatar = new Label
            {
                TextColor = Color.FromHex("#141418"),
                FontSize = 16,
                MaxLines = 1,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                IsVisible = false
            };
            lbAvatar.SetBinding(Label.TextProperty, new Binding("UserInfoHobby.avatar_url"));
            avatarLayout.Children.Add(lbAvatar);
            var avatarFrame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 80,
                WidthRequest = 80,
                CornerRadius = 40
            };
            AbsoluteLayout.SetLayoutBounds(avatarFrame, new Rectangle(0.5, 0.5, 80, 80));
            AbsoluteLayout.SetLayoutFlags(avatarFrame, AbsoluteLayoutFlags.PositionProportional);
            ibAvatar = new Image
            {
                HeightRequest = 80,
                WidthRequest = 80,
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            ibAvatar.SetBinding(Image.SourceProperty, new Binding("UserInfoHobby.avatar_url"));
            var avatarTap = new TapGestureRecognizer();
            avatarTap.Tapped += Avatar_Tapped;
            avatarTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("UserInfoHobby.user_id"));
            ibAvatar.GestureRecognizers.Add(avatarTap);
            avatarFrame.Content = ibAvatar;
            avatarLayout.Children.Add(avatarFrame);
            header.Children.Add(avatarLayout);

            var details = new StackLayout { Spacing = 0, HeightRequest = 100, Margin = new Thickness(30, 0, 0, 0) };

            // Nickname, sponsorship badge and follow button
            var nickRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                HeightRequest = 30,
                WidthRequest = 480,
                VerticalOptions = LayoutOptions.Center
            };
            lbNick = new Label
            {
                TextColor = Color.FromHex("#141418"),
                FontSize = 16,
                MaxLines = 1,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            lbNick.SetBinding(Label.TextProperty, new Binding("UserInfoHobby.nick_name"));
            nickRow.Children.Add(lbNick);

            var namingLayout = new RelativeLayout
            {
                Margin = new Thickness(4, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20
            };
            namingLayout.Triggers.Add(Trigger(typeof(RelativeLayout), "UserInfoHobby.naming_type", "0", VisualElement.IsVisibleProperty, false, BindingMode.TwoWay));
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
            namingFrame.Triggers.Add(Trigger(typeof(Frame), "UserInfoHobby.naming_type", "1", VisualElement.BackgroundColorProperty, Color.FromHex("#5BAAFA"), BindingMode.TwoWay));
            namingFrame.Triggers.Add(Trigger(typeof(Frame), "UserInfoHobby.naming_type", "2", VisualElement.BackgroundColorProperty, Color.FromHex("#F98FD9"), BindingMode.TwoWay));
            namingFrame.Triggers.Add(Trigger(typeof(Frame), "UserInfoHobby.naming_type", "3", VisualElement.BackgroundColorProperty, Color.FromHex("#A791F9"), BindingMode.TwoWay));
            namingFrame.Triggers.Add(Trigger(typeof(Frame), "UserInfoHobby.naming_type", "4", VisualElement.BackgroundColorProperty, Color.FromHex("#F8C835"), BindingMode.TwoWay));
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
            namingLabel.SetBinding(Label.TextProperty, new Binding("UserInfoHobby.naming"));
            namingFrame.Content = namingLabel;
            namingLayout.Children.Add(namingFrame,
                Constraint.RelativeToParent(parent => 0 * parent.X),
                Constraint.RelativeToParent(parent => 0 * parent.Y));
            var namingImage = new Image
            {
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20,
                WidthRequest = 20,
                Aspect = Aspect.AspectFit
            };
            namingImage.Triggers.Add(Trigger(typeof(Image), "UserInfoHobby.naming_type", "1", Image.SourceProperty, ImageSource.FromFile("Assets/Naming_Day02.png"), BindingMode.TwoWay));
            namingImage.Triggers.Add(Trigger(typeof(Image), "UserInfoHobby.naming_type", "2", Image.SourceProperty, ImageSource.FromFile("Assets/Naming_Week02.png"), BindingMode.TwoWay));
            namingImage.Triggers.Add(Trigger(typeof(Image), "UserInfoHobby.naming_type", "3", Image.SourceProperty, ImageSource.FromFile("Assets/Naming_Month02.png"), BindingMode.TwoWay));
            namingImage.Triggers.Add(Trigger(typeof(Image), "UserInfoHobby.naming_type", "4", Image.SourceProperty, ImageSource.FromFile("Assets/Naming_Year02.png"), BindingMode.TwoWay));
            namingLayout.Children.Add(namingImage);
            nickRow.Children.Add(namingLayout);

            slFocus = new StackLayout { Spacing = 0, HorizontalOptions = LayoutOptions.EndAndExpand };
            btnAddFocus = new Button
            {
                Text = "+关注",
                HorizontalOptions = LayoutOptions.End,
                FontSize = 14,
                CornerRadius = 6,
                HeightRequest = 30,
                Padding = new Thickness(0),
                WidthRequest = 100,
                TextColor = Color.White,
                BackgroundColor = Color.FromHex("#2C9EFF")
            };
            btnAddFocus.Clicked += BtnAddFocus_Clicked;
            btnAddFocus.SetBinding(Button.CommandParameterProperty, new Binding("UserInfoHobby.user_id"));
            slFocus.Children.Add(btnAddFocus);
            nickRow.Children.Add(slFocus);
            details.Children.Add(nickRow);

            // Gender, age and membership level
            var badgeRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20,
                Spacing = 0
            };
            var sexFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(6, 0),
                Margin = new Thickness(0, 0, 4, 0),
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 7.5f,
                BackgroundColor = Color.FromHex("#F93CB0"),
                HeightRequest = 15
            };
            sexFrame.Triggers.Add(Trigger(typeof(Frame), "UserInfoHobby.sexuality", "0", VisualElement.BackgroundColorProperty, Color.FromHex("#FF78CB")));
            sexFrame.Triggers.Add(Trigger(typeof(Frame), "UserInfoHobby.sexuality", "1", VisualElement.BackgroundColorProperty, Color.FromHex("#68CFFF")));
            var sexContent = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal };
            var sexImage = new Image
            {
                BackgroundColor = Color.Transparent,
                Source = ImageSource.FromFile("Assets/sexWIcon.png"),
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 11,
                HeightRequest = 11,
                Aspect = Aspect.AspectFit
            };
            sexImage.Triggers.Add(Trigger(typeof(Image), "UserInfoHobby.sexuality", "0", Image.SourceProperty, ImageSource.FromFile("Assets/sexWIcon.png")));
            sexImage.Triggers.Add(Trigger(typeof(Image), "UserInfoHobby.sexuality", "1", Image.SourceProperty, ImageSource.FromFile("Assets/sexMIcon.png")));
            sexContent.Children.Add(sexImage);
            btnSex = new Label
            {
                FontSize = 11,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            btnSex.SetBinding(Label.TextProperty, new Binding("UserInfoHobby.age"));
            sexContent.Children.Add(btnSex);
            sexFrame.Content = sexContent;
            badgeRow.Children.Add(sexFrame);

            var vipImage = new Image
            {
                HeightRequest = 17,
                WidthRequest = 33,
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.Center
            };
            vipImage.Triggers.Add(Trigger(typeof(Image), "UserInfoHobby.vip_level", "0", VisualElement.IsVisibleProperty, false));
            for (int level = 1; level <= 19; level++)
            {
                vipImage.Triggers.Add(Trigger(typeof(Image), "UserInfoHobby.vip_level", level.ToString(), Image.SourceProperty, ImageSource.FromFile("Assets/V" + level + ".png")));
            }
            badgeRow.Children.Add(vipImage);
            details.Children.Add(badgeRow);

            // ID row
            var idRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                HeightRequest = 20,
                VerticalOptions = LayoutOptions.Center
            };
            var idCaption = InfoLabel();
            idCaption.Text = "ID:";
            idRow.Children.Add(idCaption);
            var idValue = InfoLabel();
            idValue.SetBinding(Label.TextProperty, new Binding("UserInfoHobby.user_id"));
            idRow.Children.Add(idValue);
            details.Children.Add(idRow);

            // Likes, fans, follows and sponsorship
            var countRow = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0, HeightRequest = 30 };
            var likesCaption = InfoLabel();
            likesCaption.Text = "获赞:";
            countRow.Children.Add(likesCaption);
            var likesValue = InfoLabel();
            likesValue.Text = "0";
            countRow.Children.Add(likesValue);
            var fansCaption = InfoLabel();
            fansCaption.Text = "粉丝:";
            fansCaption.Margin = new Thickness(30, 0, 0, 0);
            countRow.Children.Add(fansCaption);
            var fansValue = InfoLabel();
            fansValue.SetBinding(Label.TextProperty, new Binding("UserInfoHobby.fans_count"));
            countRow.Children.Add(fansValue);
            var focusCaption = InfoLabel();
            focusCaption.Text = "关注:";
            focusCaption.Margin = new Thickness(30, 0, 0, 0);
            countRow.Children.Add(focusCaption);
            var focusValue = InfoLabel();
            focusValue.SetBinding(Label.TextProperty, new Binding("UserInfoHobby.focus_count"));
            countRow.Children.Add(focusValue);

            slNamingBG = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 100,
                HeightRequest = 30,
                CornerRadius = 6,
                BackgroundColor = Color.FromHex("#FFD302")
            };
            var namingTap = new TapGestureRecognizer();
            namingTap.Tapped += Naming_Tapped;
            namingTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("UserInfoHobby.user_id"));
            slNamingBG.GestureRecognizers.Add(namingTap);
            slNaming = new Label
            {
                Text = "我要冠名",
                FontSize = 14,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            slNamingBG.Content = slNaming;
            countRow.Children.Add(slNamingBG);
            details.Children.Add(countRow);

            header.Children.Add(details);
            headerOuter.Children.Add(header);
            root.Children.Add(headerOuter);

            // Hobbies
            var hobbyPanel = new StackLayout
            {
                Padding = new Thickness(20, 0, 0, 0),
                BackgroundColor = Color.Transparent,
                Spacing = 0
            };
            slHobby = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 16, 0, 12),
                HeightRequest = 40,
                IsVisible = true,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            slHobby.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("allHobbys"));
            var hobbyTemplate = new DataTemplate();
            var hobbyTemplateLoader = new HobbyItemTemplate();
            hobbyTemplateLoader.parentValues = new object[] { hobbyTemplate, slHobby, hobbyPanel, root, this };
            hobbyTemplateLoader.root = this;
            ((IDataTemplate)hobbyTemplate).LoadTemplate = hobbyTemplateLoader.LoadDataTemplate;
            BindableLayout.SetItemTemplate(slHobby, hobbyTemplate);
            hobbyPanel.Children.Add(slHobby);

            var detailScroll = new ScrollView { HeightRequest = 350 };
            slDetail = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(0, 0, 18, 0),
                HorizontalOptions = LayoutOptions.Start
            };
            slDetail.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("allHobbys"));
            var detailTemplate = new DataTemplate();
            var detailTemplateLoader = new DetailItemTemplate();
            detailTemplateLoader.parentValues = new object[] { detailTemplate, slDetail, detailScroll, hobbyPanel, root, this };
            detailTemplateLoader.root = this;
            ((IDataTemplate)detailTemplate).LoadTemplate = detailTemplateLoader.LoadDataTemplate;
            BindableLayout.SetItemTemplate(slDetail, detailTemplate);
            detailScroll.Content = slDetail;
            hobbyPanel.Children.Add(detailScroll);
            root.Children.Add(hobbyPanel);

            // Buttons for visitors
            stkNotme = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                WidthRequest = 650,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            btnChat = new Button
            {
                Text = "聊天",
                BackgroundColor = Color.FromHex("#2C9EFF"),
                FontSize = 18,
                WidthRequest = 325,
                HeightRequest = 60,
                TextColor = Color.White
            };
            btnChat.Clicked += btnChat_Clicked;
            btnChat.SetBinding(Button.CommandParameterProperty, new Binding("UserInfoHobby"));
            stkNotme.Children.Add(btnChat);
            btnOrder = new Button
            {
                Text = "50.00/小时 下单",
                BackgroundColor = Color.FromHex("#FF7700"),
                FontSize = 18,
                WidthRequest = 325,
                HeightRequest = 60,
                TextColor = Color.White
            };
            btnOrder.Clicked += btnOrder_Clicked;
            stkNotme.Children.Add(btnOrder);
            root.Children.Add(stkNotme);

            // Button for the owner
            stkIsme = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                WidthRequest = 650,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            btnEdit = new Button
            {
                Text = "编辑技能",
                BackgroundColor = Color.FromHex("#2C9EFF"),
                FontSize = 18,
                WidthRequest = 325,
                HeightRequest = 60,
                TextColor = Color.White
            };
            btnEdit.Clicked += edit_Clicked;
            stkIsme.Children.Add(btnEdit);
            root.Children.Add(stkIsme);

            Content = root;
        }
    }
}
