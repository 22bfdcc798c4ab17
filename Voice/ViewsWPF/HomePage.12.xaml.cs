/*
 * Builds the visual tree for one row of a list of users: a ViewCell holding an avatar, a name line
 * with a badge and status text, a line of tags, and an ID line. Each call to LoadDataTemplate
 * creates a new set of views and returns the cell. Bindings created without a source resolve
 * against the cell's binding context. They read the properties user_id, avatar_url, nick_name,
 * naming, naming_type, sexuality, age and vip_level. Row taps and the three context actions go to
 * handler methods on root, and each of them receives the bound user_id as its CommandParameter.
 */
using Voice.CustomCellsWPF;
using Voice.Model;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    public partial class HomePage : ContentPage
    {
        private sealed partial class akc
        {
            // LoadDataTemplate
            internal object LoadDataTemplate()
            {
                // Create Views
                ViewCell cell = new ViewCell();
                // All views are created up front and wired together only at the end. Every call
                // makes fresh instances, so no two rows share a view, trigger or gesture
                // recognizer.
                MenuItem chatItem = new MenuItem();
                MenuItem aboutItem = new MenuItem();
                MenuItem skillsItem = new MenuItem();
                StackLayout rowStack = new StackLayout();
                TapGestureRecognizer rowTap = new TapGestureRecognizer();
                Frame avatarFrame = new Frame();
                Image avatarImage = new Image();
                StackLayout infoStack = new StackLayout();
                StackLayout topStack = new StackLayout();
                Label nickNameLabel = new Label();
                RelativeLayout namingLayout = new RelativeLayout();
                Frame namingFrame = new Frame();
                Label namingLabel = new Label();
                Image namingIcon = new Image();
                StackLayout statusStack = new StackLayout();
                Label leftStatusLabel = new Label();
                BoxView statusSeparator = new BoxView();
                Label rightStatusLabel = new Label();
                StackLayout tagStack = new StackLayout();
                Frame sexAgeFrame = new Frame();
                StackLayout sexAgeStack = new StackLayout();
                Image genderIcon = new Image();
                Label ageLabel = new Label();
                Image vipImage = new Image();
                StackLayout idStack = new StackLayout();
                Label idCaptionLabel = new Label();
                Label idLabel = new Label();

                // Create ToolbarItem Views
                chatItem.Text = "发送消息";
                // Each context action is hooked to a handler on root and gets user_id as its
                // CommandParameter. The handler can then work out which row's user was chosen
                // without touching the cell itself.
                chatItem.Clicked += root.MenuItemChatPage_Clicked;
                chatItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("user_id"));
                // Marks this item as destructive, the flag the platform uses to style context
                // actions of that kind. The other two items keep the default.
                chatItem.IsDestructive = true;
                chatItem.IconImageSource = null;
                // ContextActions are added in order, so this item comes first among the three
                // actions.
                cell.ContextActions.Add(chatItem);
                aboutItem.Text = "查看资料";
                aboutItem.Clicked += root.MenuItemAboutMe_Clicked;
                aboutItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("user_id"));
                cell.ContextActions.Add(aboutItem);
                skillsItem.Text = "查看大神技能";
                skillsItem.Clicked += root.MenuItemSkillsSpecifications_Clicked;
                skillsItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("user_id"));
                cell.ContextActions.Add(skillsItem);

                // Init Views
                rowStack.Orientation = StackOrientation.Horizontal;
                rowStack.Padding = new Thickness(0, 6, 14, 4);
                rowStack.BackgroundColor = Color.White;
                rowStack.Spacing = 0;
                // The tap recognizer sits on the outer horizontal stack, so a tap anywhere in the
                // row raises Avatar_Tapped with the row's user_id, not only a tap on the avatar.
                rowTap.Tapped += root.Avatar_Tapped;
                rowTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("user_id"));
                rowStack.GestureRecognizers.Add(rowTap);

                // The frame sets a 60×60 box with zero padding and clips to its bounds, so its
                // corner radius of 8 rounds whatever the avatar image draws.
                avatarFrame.HasShadow = false;
                avatarFrame.IsClippedToBounds = true;
                avatarFrame.Margin = new Thickness(10, 0, 6, 0);
                avatarFrame.Padding = new Thickness(0);
                avatarFrame.HeightRequest = 60;
                avatarFrame.WidthRequest = 60;
                avatarFrame.CornerRadius = 8;
                avatarImage.SetBinding(Image.SourceProperty, new Binding("avatar_url"));
                // The image asks for 80×80, more than the 60×60 frame around it. Because the frame
                // clips, only the part that fits inside the frame is visible.
                avatarImage.HeightRequest = 80;
                avatarImage.WidthRequest = 80;
                avatarImage.Aspect = Aspect.AspectFit;
                avatarFrame.Content = avatarImage;
                rowStack.Children.Add(avatarFrame);

                // infoStack fills the width left after the avatar. Its three children stack
                // vertically: topStack is pushed to the top (StartAndExpand), tagStack to the
                // middle (CenterAndExpand) and idStack to the bottom (EndAndExpand).
                infoStack.HorizontalOptions = LayoutOptions.FillAndExpand;
                infoStack.Spacing = 0;
                topStack.Orientation = StackOrientation.Horizontal;
                topStack.HorizontalOptions = LayoutOptions.FillAndExpand;
                topStack.Spacing = 0;
                topStack.VerticalOptions = LayoutOptions.StartAndExpand;

                nickNameLabel.SetBinding(Label.TextProperty, new Binding("nick_name"));
                nickNameLabel.TextColor = Color.FromHex("#141418");
                nickNameLabel.FontSize = 14;
                nickNameLabel.FontAttributes = FontAttributes.Bold;
                nickNameLabel.VerticalTextAlignment = TextAlignment.Center;
                topStack.Children.Add(nickNameLabel);

                namingLayout.Margin = new Thickness(4, 0, 0, 0);
                namingLayout.VerticalOptions = LayoutOptions.Center;
                namingLayout.HeightRequest = 20;
                // The trigger hides the whole badge when the bound naming value equals the empty
                // string. Any other value leaves the layout visible.
                DataTrigger namingEmptyTrigger = new DataTrigger(typeof(RelativeLayout)) { Binding = new Binding("naming", BindingMode.TwoWay), Value = "" };
                namingEmptyTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                namingLayout.Triggers.Add(namingEmptyTrigger);

                namingFrame.HasShadow = false;
                namingFrame.IsClippedToBounds = true;
                namingFrame.Padding = new Thickness(6, 0);
                namingFrame.Margin = new Thickness(4, 0, 0, 0);
                namingFrame.VerticalOptions = LayoutOptions.Center;
                namingFrame.CornerRadius = 8;
                namingFrame.HeightRequest = 16;
                // Both constraints multiply the parent's coordinate by zero, so they always give
                // 0. For example, a parent Y of 35 gives 35 * 0 + 0 = 0, which pins the frame to
                // the top-left corner of namingLayout.
                namingFrame.SetValue(RelativeLayout.YConstraintProperty, Constraint.RelativeToParent(parent => parent.Y * 0 + 0));
                namingFrame.SetValue(RelativeLayout.XConstraintProperty, Constraint.RelativeToParent(parent => parent.X * 0 + 0));
                // naming_type picks the badge color by position: the string "1" selects index 0,
                // up to "4" for index 3. For example, naming_type "3" matches i = 2 and sets
                // #A791F9. Any value other than "1" to "4" leaves the frame's default background.
                string[] namingColors = { "#5BAAFA", "#F98FD9", "#A791F9", "#F8C835" };
                for (int i = 0; i < namingColors.Length; i++)
                {
                    // Each trigger compares against the string form of i + 1, so the bound
                    // naming_type must match the text "1", "2", "3" or "4".
                    DataTrigger trigger = new DataTrigger(typeof(Frame)) { Binding = new Binding("naming_type", BindingMode.TwoWay), Value = (i + 1).ToString() };
                    trigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex(namingColors[i]) });
                    namingFrame.Triggers.Add(trigger);
                }

                namingLabel.SetBinding(Label.TextProperty, new Binding("naming"));
                namingLabel.BackgroundColor = Color.Transparent;
                // The label's left padding of 12 adds to the frame's own 6, which moves the text
                // to the right. The icon, added to the same layout later at its default position,
                // can then sit over the start of the badge without covering the text.
                namingLabel.Padding = new Thickness(12, 0, 0, 0);
                namingLabel.FontSize = 10;
                namingLabel.TextColor = Color.White;
                namingLabel.HorizontalOptions = LayoutOptions.Start;
                namingLabel.HorizontalTextAlignment = TextAlignment.Start;
                namingLabel.VerticalOptions = LayoutOptions.Center;
                namingLabel.VerticalTextAlignment = TextAlignment.Center;
                namingFrame.Content = namingLabel;
                namingLayout.Children.Add(namingFrame);

                // No Source is set on the icon directly. Only the naming_type triggers below give
                // it an image, so a value outside "1" to "4" leaves it blank.
                namingIcon.BackgroundColor = Color.Transparent;
                namingIcon.HeightRequest = 20;
                namingIcon.WidthRequest = 20;
                namingIcon.Aspect = Aspect.AspectFit;
                // Icon paths map by the same index as the colors. For example, naming_type "2"
                // matches i = 1 and loads Assets/Naming_Week02.png.
                string[] namingIcons = { "Assets/Naming_Day02.png", "Assets/Naming_Week02.png", "Assets/Naming_Month02.png", "Assets/Naming_Year02.png" };
                for (int i = 0; i < namingIcons.Length; i++)
                {
                    DataTrigger trigger = new DataTrigger(typeof(Image)) { Binding = new Binding("naming_type", BindingMode.TwoWay), Value = (i + 1).ToString() };
                    trigger.Setters.Add(new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile(namingIcons[i]) });
                    namingIcon.Triggers.Add(trigger);
                }
                // Added after the frame, so within namingLayout the icon is drawn on top of the
                // colored badge.
                namingLayout.Children.Add(namingIcon);
                topStack.Children.Add(namingLayout);

                statusStack.Orientation = StackOrientation.Horizontal;
                statusStack.VerticalOptions = LayoutOptions.Center;
                statusStack.Spacing = 0;
                // EndAndExpand pushes the status group to the far right of topStack, after the
                // name and badge.
                statusStack.HorizontalOptions = LayoutOptions.EndAndExpand;
                leftStatusLabel.Text = "";
                leftStatusLabel.TextColor = Color.FromHex("#97979F");
                leftStatusLabel.FontSize = 10;
                leftStatusLabel.VerticalTextAlignment = TextAlignment.Center;
                statusStack.Children.Add(leftStatusLabel);
                // A 1-pixel-wide, 10-high box, with 6 units of margin on each side, draws a thin
                // vertical divider between the two status labels.
                statusSeparator.WidthRequest = 1;
                statusSeparator.BackgroundColor = Color.FromHex("#97979F");
                statusSeparator.Margin = new Thickness(6, 0);
                statusSeparator.HeightRequest = 10;
                statusStack.Children.Add(statusSeparator);
                rightStatusLabel.Text = "";
                rightStatusLabel.TextColor = Color.FromHex("#2C9EFF");
                rightStatusLabel.FontSize = 10;
                rightStatusLabel.VerticalTextAlignment = TextAlignment.Center;
                statusStack.Children.Add(rightStatusLabel);
                topStack.Children.Add(statusStack);
                infoStack.Children.Add(topStack);

                tagStack.Orientation = StackOrientation.Horizontal;
                tagStack.VerticalOptions = LayoutOptions.CenterAndExpand;
                tagStack.Spacing = 0;

                sexAgeFrame.HasShadow = false;
                sexAgeFrame.IsClippedToBounds = true;
                sexAgeFrame.Padding = new Thickness(6, 0);
                sexAgeFrame.Margin = new Thickness(0, 0, 4, 0);
                sexAgeFrame.VerticalOptions = LayoutOptions.Center;
                sexAgeFrame.CornerRadius = 8;
                sexAgeFrame.HeightRequest = 16;
                // The frame's background depends on sexuality: "0" gives #FF78CB and "1" gives
                // #68CFFF. Any other value leaves the frame's default background.
                DataTrigger femaleColorTrigger = new DataTrigger(typeof(Frame)) { Binding = new Binding("sexuality"), Value = "0" };
                femaleColorTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#FF78CB") });
                sexAgeFrame.Triggers.Add(femaleColorTrigger);
                DataTrigger maleColorTrigger = new DataTrigger(typeof(Frame)) { Binding = new Binding("sexuality"), Value = "1" };
                maleColorTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#68CFFF") });
                sexAgeFrame.Triggers.Add(maleColorTrigger);

                sexAgeStack.Spacing = 0;
                sexAgeStack.Orientation = StackOrientation.Horizontal;
                genderIcon.BackgroundColor = Color.Transparent;
                // The icon gets a default source before its triggers exist. A sexuality value
                // other than "0" or "1" still shows sexWIcon.png.
                genderIcon.Source = ImageSource.FromFile("Assets/sexWIcon.png");
                genderIcon.VerticalOptions = LayoutOptions.Center;
                genderIcon.HorizontalOptions = LayoutOptions.Start;
                genderIcon.WidthRequest = 11;
                genderIcon.HeightRequest = 11;
                genderIcon.Aspect = Aspect.AspectFit;
                DataTrigger femaleIconTrigger = new DataTrigger(typeof(Image)) { Binding = new Binding("sexuality"), Value = "0" };
                femaleIconTrigger.Setters.Add(new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("Assets/sexWIcon.png") });
                genderIcon.Triggers.Add(femaleIconTrigger);
                // Value "1" swaps the icon to sexMIcon.png. The "0" trigger above sets the same
                // file as the default.
                DataTrigger maleIconTrigger = new DataTrigger(typeof(Image)) { Binding = new Binding("sexuality"), Value = "1" };
                maleIconTrigger.Setters.Add(new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("Assets/sexMIcon.png") });
                genderIcon.Triggers.Add(maleIconTrigger);
                sexAgeStack.Children.Add(genderIcon);

                ageLabel.SetBinding(Label.TextProperty, new Binding("age"));
                ageLabel.FontSize = 11;
                ageLabel.TextColor = Color.White;
                ageLabel.HorizontalOptions = LayoutOptions.Start;
                ageLabel.HorizontalTextAlignment = TextAlignment.Start;
                ageLabel.VerticalOptions = LayoutOptions.Center;
                ageLabel.VerticalTextAlignment = TextAlignment.Center;
                sexAgeStack.Children.Add(ageLabel);
                sexAgeFrame.Content = sexAgeStack;
                tagStack.Children.Add(sexAgeFrame);

                // The badge is fixed at 33×17 with AspectFill, so each V image fills that box and
                // is cropped if its ratio differs.
                vipImage.HeightRequest = 17;
                vipImage.WidthRequest = 33;
                vipImage.Aspect = Aspect.AspectFill;
                vipImage.VerticalOptions = LayoutOptions.Center;
                // vip_level "0" hides the badge completely. Values outside "0" to "19" leave it
                // visible but without a source.
                DataTrigger vipHiddenTrigger = new DataTrigger(typeof(Image)) { Binding = new Binding("vip_level"), Value = "0" };
                vipHiddenTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                vipImage.Triggers.Add(vipHiddenTrigger);
                // One trigger is added for each level from 1 to 19, each loading its own file. For
                // example, vip_level "7" matches level 7 and loads Assets/V7.png.
                for (int level = 1; level <= 19; level++)
                {
                    DataTrigger trigger = new DataTrigger(typeof(Image)) { Binding = new Binding("vip_level"), Value = level.ToString() };
                    trigger.Setters.Add(new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("Assets/V" + level + ".png") });
                    vipImage.Triggers.Add(trigger);
                }
                tagStack.Children.Add(vipImage);
                infoStack.Children.Add(tagStack);

                idStack.Orientation = StackOrientation.Horizontal;
                idStack.Spacing = 0;
                // EndAndExpand keeps the ID line at the bottom of infoStack, below the tag line.
                idStack.VerticalOptions = LayoutOptions.EndAndExpand;
                idCaptionLabel.Text = "ID:";
                idCaptionLabel.TextColor = Color.FromHex("#5F5F6B");
                idCaptionLabel.FontSize = 10;
                idCaptionLabel.VerticalTextAlignment = TextAlignment.Center;
                idStack.Children.Add(idCaptionLabel);
                // The ID shown here comes from user_id, the same value the tap and context actions
                // pass to their handlers, so the displayed ID matches what those handlers receive.
                idLabel.SetBinding(Label.TextProperty, new Binding("user_id"));
                idLabel.TextColor = Color.FromHex("#5F5F6B");
                idLabel.FontSize = 10;
                idLabel.VerticalTextAlignment = TextAlignment.Center;
                idStack.Children.Add(idLabel);
                infoStack.Children.Add(idStack);

                // Assemble Visual Tree
                rowStack.Children.Add(infoStack);
                // rowStack becomes the cell's only content. Its children are the avatar frame and
                // infoStack, in that order, and the return type is object, so callers get the cell
                // without its type.
                cell.View = rowStack;
                return cell;
            }
        }
    }
}
