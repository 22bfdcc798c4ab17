/*
 * A list cell that exposes a user info object and two strings as bindable properties, which item
 * templates bind into the layout built from its paired XAML.
 */
using Voice.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserInfoSearchViewCell : ViewCell
    {
        public UserInfoSearchViewCell()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The default UserInfoData is built once when the type loads, so every cell that never
        /// sets UserInfo shares that one object.
        /// </summary>
        public static readonly BindableProperty UserInfoProperty =
            BindableProperty.Create(nameof(UserInfo), typeof(UserInfoData), typeof(UserInfoViewCell), new UserInfoData());
        public UserInfoData UserInfo
        {
            get => (UserInfoData)GetValue(UserInfoProperty);
            set => SetValue(UserInfoProperty, value);
        }

        /// <summary>
        /// Both string properties default to empty rather than null, so bindings read before any
        /// value is set still get a string.
        /// </summary>
        public static readonly BindableProperty UserDataProperty =
            BindableProperty.Create(nameof(UserData), typeof(string), typeof(UserInfoViewCell), "");
        public string UserData
        {
            get => (string)GetValue(UserDataProperty);
            set => SetValue(UserDataProperty, value);
        }

        public static readonly BindableProperty UserHobbyProperty =
            BindableProperty.Create(nameof(UserHobby), typeof(string), typeof(UserInfoViewCell), "");
        public string UserHobby
        {
            get => (string)GetValue(UserHobbyProperty);
            set => SetValue(UserHobbyProperty, value);
        }
    }
}
