/*
 * A compiled-XAML StackLayout that exposes four bindable properties (a user info object, two
 * strings and a status flag) so a page can bind values into it and its XAML can display them. Each
 * CLR property only wraps GetValue and SetValue on its static BindableProperty, so bindings and
 * direct assignments read and write the same stored value.
 */
using System.Collections.Concurrent;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Models;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserInfoViewCell : StackLayout
    {
        /// <summary>
        /// The default UserInfoData is created once here, so every instance that never sets
        /// UserInfo shares that same object. All four properties default to TwoWay binding.
        /// </summary>
        public static readonly BindableProperty UserInfoProperty = BindableProperty.Create("UserInfo", typeof(UserInfoData), typeof(UserInfoViewCell), new UserInfoData(), BindingMode.TwoWay);
        public static readonly BindableProperty UserDataProperty = BindableProperty.Create("UserData", typeof(string), typeof(UserInfoViewCell), "", BindingMode.TwoWay);
        public static readonly BindableProperty UserHobbyProperty = BindableProperty.Create("UserHobby", typeof(string), typeof(UserInfoViewCell), "", BindingMode.TwoWay);
        public static readonly BindableProperty StatusProperty = BindableProperty.Create("Status", typeof(bool), typeof(UserInfoViewCell), false, BindingMode.TwoWay);

        public UserInfoViewCell()
        {
            InitializeComponent();
        }

        public UserInfoData UserInfo
        {
            get { return (UserInfoData)GetValue(UserInfoProperty); }
            set { SetValue(UserInfoProperty, value); }
        }

        public string UserData
        {
            get { return (string)GetValue(UserDataProperty); }
            set { SetValue(UserDataProperty, value); }
        }
        public string UserHobby
        {
            get { return (string)GetValue(UserHobbyProperty); }
            set { SetValue(UserHobbyProperty, value); }
        }
        public bool Status
        {
            get { return (bool)GetValue(StatusProperty); }
            set { SetValue(StatusProperty, value); }
        }

    }
}
