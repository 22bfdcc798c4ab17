// Stand-in for SelectionView of the outside package Plugin.InputKit: only what Voice uses. A
// Xamarin.Forms Grid with one button per item of ItemsSource (its text from ItemDisplayBinding),
// ColumnNumber to a row; a tap selects the item (Button, RadioButton: one at a time;
// MultipleButton, Checkbox: several) and the Button* colours show which are selected.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Plugin.InputKit.Shared.Controls
{
    public enum SelectionType { Button, RadioButton, Checkbox, MultipleButton }

    public class SelectionView : Grid
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(SelectionView),
            propertyChanged: (b, o, n) => ((SelectionView)b).Build());
        public static readonly BindableProperty ColumnNumberProperty = BindableProperty.Create(nameof(ColumnNumber), typeof(int), typeof(SelectionView), 2,
            propertyChanged: (b, o, n) => ((SelectionView)b).Build());
        public static readonly BindableProperty SelectionTypeProperty = BindableProperty.Create(nameof(SelectionType), typeof(SelectionType), typeof(SelectionView), SelectionType.Button,
            propertyChanged: (b, o, n) => ((SelectionView)b).Paint());
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SelectionView), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SelectionView)b).OnSelectedItemChanged(n));
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SelectionView), -1, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SelectionView)b).OnSelectedIndexChanged((int)n));
        public static readonly BindableProperty SelectedItemsProperty = BindableProperty.Create(nameof(SelectedItems), typeof(IList), typeof(SelectionView), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SelectionView)b).Paint(), defaultValueCreator: b => new List<object>());
        public static readonly BindableProperty ButtonCornerRadiusProperty = BindableProperty.Create(nameof(ButtonCornerRadius), typeof(int), typeof(SelectionView), 0,
            propertyChanged: (b, o, n) => ((SelectionView)b).Build());
        public static readonly BindableProperty ButtonFontSizeProperty = BindableProperty.Create(nameof(ButtonFontSize), typeof(double), typeof(SelectionView), 14d,
            propertyChanged: (b, o, n) => ((SelectionView)b).Build());
        public static readonly BindableProperty ButtonHeightProperty = BindableProperty.Create(nameof(ButtonHeight), typeof(double), typeof(SelectionView), -1d,
            propertyChanged: (b, o, n) => ((SelectionView)b).Build());
        public static readonly BindableProperty ButtonWidthProperty = BindableProperty.Create(nameof(ButtonWidth), typeof(double), typeof(SelectionView), -1d,
            propertyChanged: (b, o, n) => ((SelectionView)b).Build());
        public static readonly BindableProperty ButtonMarginProperty = BindableProperty.Create(nameof(ButtonMargin), typeof(Thickness), typeof(SelectionView), default(Thickness),
            propertyChanged: (b, o, n) => ((SelectionView)b).Build());
        public static readonly BindableProperty ButtonSelectedColorProperty = BindableProperty.Create(nameof(ButtonSelectedColor), typeof(Color), typeof(SelectionView), Color.Accent,
            propertyChanged: (b, o, n) => ((SelectionView)b).Paint());
        public static readonly BindableProperty ButtonSelectedTextColorProperty = BindableProperty.Create(nameof(ButtonSelectedTextColor), typeof(Color), typeof(SelectionView), Color.White,
            propertyChanged: (b, o, n) => ((SelectionView)b).Paint());
        public static readonly BindableProperty ButtonUnSelectedColorProperty = BindableProperty.Create(nameof(ButtonUnSelectedColor), typeof(Color), typeof(SelectionView), Color.LightGray,
            propertyChanged: (b, o, n) => ((SelectionView)b).Paint());
        public static readonly BindableProperty ButtonUnSelectedTextColorProperty = BindableProperty.Create(nameof(ButtonUnSelectedTextColor), typeof(Color), typeof(SelectionView), Color.Black,
            propertyChanged: (b, o, n) => ((SelectionView)b).Paint());

        public IList ItemsSource { get => (IList)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        BindingBase itemDisplayBinding;

        /// <summary>The binding that gives an item's text (a plain property, as Picker's, so that
        /// XAML hands the Binding itself over).</summary>
        public BindingBase ItemDisplayBinding
        {
            get => itemDisplayBinding;
            set { itemDisplayBinding = value; Build(); }
        }
        public int ColumnNumber { get => (int)GetValue(ColumnNumberProperty); set => SetValue(ColumnNumberProperty, value); }
        public SelectionType SelectionType { get => (SelectionType)GetValue(SelectionTypeProperty); set => SetValue(SelectionTypeProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public IList SelectedItems { get => (IList)GetValue(SelectedItemsProperty); set => SetValue(SelectedItemsProperty, value); }
        public int ButtonCornerRadius { get => (int)GetValue(ButtonCornerRadiusProperty); set => SetValue(ButtonCornerRadiusProperty, value); }
        public double ButtonFontSize { get => (double)GetValue(ButtonFontSizeProperty); set => SetValue(ButtonFontSizeProperty, value); }
        public double ButtonHeight { get => (double)GetValue(ButtonHeightProperty); set => SetValue(ButtonHeightProperty, value); }
        public double ButtonWidth { get => (double)GetValue(ButtonWidthProperty); set => SetValue(ButtonWidthProperty, value); }
        public Thickness ButtonMargin { get => (Thickness)GetValue(ButtonMarginProperty); set => SetValue(ButtonMarginProperty, value); }
        public Color ButtonSelectedColor { get => (Color)GetValue(ButtonSelectedColorProperty); set => SetValue(ButtonSelectedColorProperty, value); }
        public Color ButtonSelectedTextColor { get => (Color)GetValue(ButtonSelectedTextColorProperty); set => SetValue(ButtonSelectedTextColorProperty, value); }
        public Color ButtonUnSelectedColor { get => (Color)GetValue(ButtonUnSelectedColorProperty); set => SetValue(ButtonUnSelectedColorProperty, value); }
        public Color ButtonUnSelectedTextColor { get => (Color)GetValue(ButtonUnSelectedTextColorProperty); set => SetValue(ButtonUnSelectedTextColorProperty, value); }

        bool Multiple => SelectionType == SelectionType.MultipleButton || SelectionType == SelectionType.Checkbox;

        void Build()
        {
            Children.Clear();
            var items = ItemsSource;
            if (items == null) return;
            int columns = System.Math.Max(1, ColumnNumber);
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                var button = new Button
                {
                    BindingContext = item,
                    FontSize = ButtonFontSize,
                    HeightRequest = ButtonHeight,
                    WidthRequest = ButtonWidth,
                    Margin = ButtonMargin,
                    CornerRadius = ButtonCornerRadius,
                };
                if (ItemDisplayBinding is Binding display)
                    button.SetBinding(Button.TextProperty, new Binding(display.Path, BindingMode.OneWay, display.Converter, display.ConverterParameter, display.StringFormat));
                else
                    button.Text = item?.ToString();
                button.Clicked += (s, e) => Toggle(item);
                Children.Add(button, i % columns, i / columns);
            }
            Paint();
        }

        void Toggle(object item)
        {
            if (Multiple)
            {
                var selected = (SelectedItems ?? new List<object>()).Cast<object>().ToList();
                if (!selected.Remove(item)) selected.Add(item);
                SelectedItems = selected;
            }
            else
                SelectedItem = item;
        }

        void OnSelectedItemChanged(object item)
        {
            int index = ItemsSource == null || item == null ? -1 : ItemsSource.IndexOf(item);
            if (index != SelectedIndex) SelectedIndex = index;
            Paint();
        }

        void OnSelectedIndexChanged(int index)
        {
            var items = ItemsSource;
            var item = items != null && index >= 0 && index < items.Count ? items[index] : null;
            if (!Equals(item, SelectedItem)) SelectedItem = item;
            Paint();
        }

        void Paint()
        {
            var selected = SelectedItems;
            foreach (var button in Children.OfType<Button>())
            {
                bool on = Multiple ? selected != null && selected.Contains(button.BindingContext) : Equals(button.BindingContext, SelectedItem) && SelectedItem != null;
                button.BackgroundColor = on ? ButtonSelectedColor : ButtonUnSelectedColor;
                button.TextColor = on ? ButtonSelectedTextColor : ButtonUnSelectedTextColor;
            }
        }
    }
}

namespace Plugin.InputKit.Shared.Configuration
{
    /// <summary>Look settings of InputKit's controls.</summary>
    public class GlobalSetting
    {
        public Color Color { get; set; }
    }
}
