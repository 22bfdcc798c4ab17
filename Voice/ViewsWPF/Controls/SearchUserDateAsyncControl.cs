using Voice.Models;
using Xamarin.Forms;

namespace Voice.Controls
{
    /// <summary>
    /// A user tile of the desktop search page's lists (found users, recommended users): avatar,
    /// nickname, game and signature of User. Written for the first commit's SearchPage.xaml, which
    /// names it.
    /// </summary>
    public class SearchUserDateAsyncControl : ContentView
    {
        public static readonly BindableProperty UserProperty =
            BindableProperty.Create(nameof(User), typeof(UserInfoData), typeof(SearchUserDateAsyncControl), null,
                propertyChanged: (bindable, oldValue, newValue) => ((SearchUserDateAsyncControl)bindable).Content.BindingContext = newValue);

        public UserInfoData User
        {
            get { return (UserInfoData)GetValue(UserProperty); }
            set { SetValue(UserProperty, value); }
        }

        public SearchUserDateAsyncControl()
        {
            var avatar = new Image { WidthRequest = 60, HeightRequest = 60, Aspect = Aspect.AspectFill, VerticalOptions = LayoutOptions.Center };
            avatar.SetBinding(Image.SourceProperty, nameof(UserInfoData.avatar_url));
            var name = new Label { FontSize = 14, TextColor = Color.FromHex("#141418") };
            name.SetBinding(Label.TextProperty, nameof(UserInfoData.nick_name));
            var game = new Label { FontSize = 12, TextColor = Color.FromHex("#97979f") };
            game.SetBinding(Label.TextProperty, nameof(UserInfoData.hb_name));
            var autograph = new Label { FontSize = 12, TextColor = Color.FromHex("#97979f"), MaxLines = 1, LineBreakMode = LineBreakMode.TailTruncation };
            autograph.SetBinding(Label.TextProperty, nameof(UserInfoData.autograph));
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(24, 6),
                Children = { avatar, new StackLayout { Spacing = 2, VerticalOptions = LayoutOptions.Center, Children = { name, game, autograph } } }
            };
        }
    }
}
