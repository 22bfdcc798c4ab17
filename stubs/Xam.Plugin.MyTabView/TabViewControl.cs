// Stand-in for TabViewControl and TabItem of the outside package Xam.Plugin.MyTabView (a variant of
// Xam.Plugin.TabView): only what Voice uses. The control shows a row of header buttons, one per
// TabItem (its HeaderText), above the Content of the selected tab; a tap on a header selects that
// tab and raises PositionChanged.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Xam.Plugin.MyTabView
{
    public class PositionChangedEventArgs : EventArgs
    {
        public int NewPosition { get; set; }
        public int OldPosition { get; set; }
    }

    [ContentProperty(nameof(Content))]
    public class TabItem : BindableObject
    {
        public static readonly BindableProperty HeaderTextProperty = BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(TabItem), string.Empty);
        public static readonly BindableProperty HeaderIconProperty = BindableProperty.Create(nameof(HeaderIcon), typeof(ImageSource), typeof(TabItem));
        public static readonly BindableProperty HeaderIconDefaultProperty = BindableProperty.Create(nameof(HeaderIconDefault), typeof(ImageSource), typeof(TabItem));
        public static readonly BindableProperty HeaderIconSelectedProperty = BindableProperty.Create(nameof(HeaderIconSelected), typeof(ImageSource), typeof(TabItem));
        public static readonly BindableProperty HeaderTextColorProperty = BindableProperty.Create(nameof(HeaderTextColor), typeof(Color), typeof(TabItem), Color.Default);
        public static readonly BindableProperty HeaderTextColorDefaultProperty = BindableProperty.Create(nameof(HeaderTextColorDefault), typeof(Color), typeof(TabItem), Color.Default);
        public static readonly BindableProperty HeaderTextColorSelectedProperty = BindableProperty.Create(nameof(HeaderTextColorSelected), typeof(Color), typeof(TabItem), Color.Default);
        public static readonly BindableProperty HeaderSelectionUnderlineWidthProperty = BindableProperty.Create(nameof(HeaderSelectionUnderlineWidth), typeof(double), typeof(TabItem), 0d);
        public static readonly BindableProperty HeaderTabTextFontSizeProperty = BindableProperty.Create(nameof(HeaderTabTextFontSize), typeof(double), typeof(TabItem), 14d);
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(TabItem));

        public string HeaderText { get => (string)GetValue(HeaderTextProperty); set => SetValue(HeaderTextProperty, value); }
        public ImageSource HeaderIcon { get => (ImageSource)GetValue(HeaderIconProperty); set => SetValue(HeaderIconProperty, value); }
        public ImageSource HeaderIconDefault { get => (ImageSource)GetValue(HeaderIconDefaultProperty); set => SetValue(HeaderIconDefaultProperty, value); }
        public ImageSource HeaderIconSelected { get => (ImageSource)GetValue(HeaderIconSelectedProperty); set => SetValue(HeaderIconSelectedProperty, value); }
        public Color HeaderTextColor { get => (Color)GetValue(HeaderTextColorProperty); set => SetValue(HeaderTextColorProperty, value); }
        public Color HeaderTextColorDefault { get => (Color)GetValue(HeaderTextColorDefaultProperty); set => SetValue(HeaderTextColorDefaultProperty, value); }
        public Color HeaderTextColorSelected { get => (Color)GetValue(HeaderTextColorSelectedProperty); set => SetValue(HeaderTextColorSelectedProperty, value); }
        public double HeaderSelectionUnderlineWidth { get => (double)GetValue(HeaderSelectionUnderlineWidthProperty); set => SetValue(HeaderSelectionUnderlineWidthProperty, value); }
        public double HeaderTabTextFontSize { get => (double)GetValue(HeaderTabTextFontSizeProperty); set => SetValue(HeaderTabTextFontSizeProperty, value); }
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    }

    public class TabViewControl : ContentView
    {
        public static readonly BindableProperty HeaderBackgroundColorProperty = BindableProperty.Create(
            nameof(HeaderBackgroundColor), typeof(Color), typeof(TabViewControl), Color.Default);

        readonly Grid headers = new Grid { ColumnSpacing = 0 };
        readonly ContentView body = new ContentView { VerticalOptions = LayoutOptions.FillAndExpand };
        int selectedIndex = -1;

        public TabViewControl()
        {
            ItemSource.CollectionChanged += OnItemsChanged;
            Content = new StackLayout { Spacing = 0, Children = { headers, body } };
        }

        public Color HeaderBackgroundColor
        {
            get => (Color)GetValue(HeaderBackgroundColorProperty);
            set => SetValue(HeaderBackgroundColorProperty, value);
        }

        public ObservableCollection<TabItem> ItemSource { get; } = new ObservableCollection<TabItem>();

        public int SelectedTabIndex => selectedIndex;

        public event EventHandler<PositionChangedEventArgs> PositionChanged;

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(HeaderBackgroundColor))
                headers.BackgroundColor = HeaderBackgroundColor;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var item in ItemSource)
                SetInheritedBindingContext(item, BindingContext);
        }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            headers.Children.Clear();
            headers.ColumnDefinitions.Clear();
            for (int i = 0; i < ItemSource.Count; i++)
            {
                var item = ItemSource[i];
                SetInheritedBindingContext(item, BindingContext);
                int position = i;
                var header = new Button { Text = item.HeaderText, FontSize = item.HeaderTabTextFontSize, BackgroundColor = Color.Transparent };
                header.Clicked += (s, a) => SelectTab(position);
                headers.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                headers.Children.Add(header, i, 0);
            }
            if (ItemSource.Count == 0)
            {
                selectedIndex = -1;
                body.Content = null;
            }
            else
            {
                int index = Math.Min(Math.Max(selectedIndex, 0), ItemSource.Count - 1);
                selectedIndex = -1;
                Show(index);
            }
        }

        /// <summary>Selects the tab at position, as a tap on its header does.</summary>
        public void SelectTab(int position)
        {
            if (position < 0 || position >= ItemSource.Count || position == selectedIndex) return;
            int old = selectedIndex;
            Show(position);
            PositionChanged?.Invoke(this, new PositionChangedEventArgs { NewPosition = position, OldPosition = old });
        }

        void Show(int position)
        {
            selectedIndex = position;
            for (int i = 0; i < ItemSource.Count && i < headers.Children.Count; i++)
            {
                var item = ItemSource[i];
                ((Button)headers.Children[i]).TextColor = i == position ? item.HeaderTextColorSelected : item.HeaderTextColorDefault;
            }
            body.Content = ItemSource[position].Content;
        }
    }
}
