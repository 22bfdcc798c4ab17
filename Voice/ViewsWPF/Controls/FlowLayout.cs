using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Voice
{
    /// <summary>
    /// Lays the items of ItemsSource out in Column columns, row after row, each made from
    /// ItemTemplate with the item as its BindingContext (FoundFPage's dynamics wall).
    /// </summary>
    public class FlowLayout : Grid
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(FlowLayout), null, propertyChanged: OnItemsSourceChanged);

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(FlowLayout), null, propertyChanged: (b, o, n) => ((FlowLayout)b).Refresh());

        public static readonly BindableProperty ColumnProperty =
            BindableProperty.Create(nameof(Column), typeof(int), typeof(FlowLayout), 1, propertyChanged: (b, o, n) => ((FlowLayout)b).Refresh());

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public int Column
        {
            get { return (int)GetValue(ColumnProperty); }
            set { SetValue(ColumnProperty, value); }
        }

        static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var layout = (FlowLayout)bindable;
            if (oldValue is INotifyCollectionChanged oldList)
                oldList.CollectionChanged -= layout.OnCollectionChanged;
            if (newValue is INotifyCollectionChanged newList)
                newList.CollectionChanged += layout.OnCollectionChanged;
            layout.Refresh();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Refresh();

        void Refresh()
        {
            Children.Clear();
            ColumnDefinitions.Clear();
            int columns = Column < 1 ? 1 : Column;
            for (int c = 0; c < columns; c++)
                ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            if (ItemsSource == null || ItemTemplate == null) return;
            int i = 0;
            foreach (var item in ItemsSource)
            {
                var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
                if (template.CreateContent() is View view)
                {
                    view.BindingContext = item;
                    Children.Add(view, i % columns, i / columns);
                }
                i++;
            }
        }
    }
}
