/*
 * A list cell for search results that exposes a user record and two text values as bindable
 * properties, which its XAML and an item template can bind to; storage is left to the
 * bindable-property system.
 */
using Voice.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCellsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserInfoSearchViewCell : ViewCell
    {
        public UserInfoSearchViewCell()
        {
            // Builds the visual tree from the compiled XAML, so elements it names exist only after
            // this call.
            InitializeComponent();
        }

        public UserInfoData UserInfo
        {
            get { return (UserInfoData)GetValue(UserInfoProperty); }
            set { SetValue(UserInfoProperty, value); }
        }

        /// <summary>
        /// The default object is created once for the property, so every cell without a bound value
        /// reads that same instance; TwoWay sends writes back to the source.
        /// </summary>
        public static readonly BindableProperty UserInfoProperty =
            BindableProperty.Create(propertyName: nameof(UserInfo),
                                    returnType: typeof(UserInfoData),
                                    declaringType: typeof(UserInfoViewCell),
                                    defaultValue: new UserInfoData(),
                                    defaultBindingMode: BindingMode.TwoWay);

        public string UserData
        {
            get { return (string)GetValue(UserDataProperty); }
            set { SetValue(UserDataProperty, value); }
        }

        public static readonly BindableProperty UserDataProperty =
            BindableProperty.Create(propertyName: nameof(UserData),
                                    returnType: typeof(string),
                                    declaringType: typeof(UserInfoViewCell),
                                    defaultValue: "",
                                    defaultBindingMode: BindingMode.TwoWay);

        public string UserHobby
        {
            get { return (string)GetValue(UserHobbyProperty); }
            set { SetValue(UserHobbyProperty, value); }
        }

        public static readonly BindableProperty UserHobbyProperty =
            BindableProperty.Create(propertyName: nameof(UserHobby),
                                    returnType: typeof(string),
                                    declaringType: typeof(UserInfoViewCell),
                                    defaultValue: "",
                                    defaultBindingMode: BindingMode.TwoWay);
    }
}
