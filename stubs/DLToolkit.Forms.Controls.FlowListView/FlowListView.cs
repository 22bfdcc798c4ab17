// Stand-in for FlowListView of the outside package DLToolkit.Forms.Controls.FlowListView: only what
// Voice uses. It is a Xamarin.Forms ListView whose rows each hold FlowColumnCount items of
// FlowItemsSource side by side, built from FlowColumnTemplate. A tap on an item sets
// FlowLastTappedItem, raises FlowItemTapped and runs FlowItemTappedCommand; when the last row
// appears and more records are expected, FlowLoadingCommand runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

// One page names FlowListView without a prefix.
[assembly: XmlnsDefinition("http://xamarin.com/schemas/2014/forms", "DLToolkit.Forms.Controls")]

namespace DLToolkit.Forms.Controls
{
    public class FlowListView : ListView
    {
        public static readonly BindableProperty FlowItemsSourceProperty = BindableProperty.Create(
            nameof(FlowItemsSource), typeof(IEnumerable), typeof(FlowListView),
            propertyChanged: (b, o, n) => ((FlowListView)b).OnFlowItemsSourceChanged(o, n));

        public static readonly BindableProperty FlowColumnCountProperty = BindableProperty.Create(
            nameof(FlowColumnCount), typeof(int), typeof(FlowListView), 1,
            propertyChanged: (b, o, n) => ((FlowListView)b).BuildRows());

        public static readonly BindableProperty FlowColumnTemplateProperty = BindableProperty.Create(
            nameof(FlowColumnTemplate), typeof(DataTemplate), typeof(FlowListView),
            propertyChanged: (b, o, n) => ((FlowListView)b).BuildRows());

        public static readonly BindableProperty FlowLastTappedItemProperty = BindableProperty.Create(
            nameof(FlowLastTappedItem), typeof(object), typeof(FlowListView), null, BindingMode.TwoWay);

        public static readonly BindableProperty FlowItemTappedCommandProperty = BindableProperty.Create(
            nameof(FlowItemTappedCommand), typeof(ICommand), typeof(FlowListView));

        public static readonly BindableProperty FlowTappedBackgroundColorProperty = BindableProperty.Create(
            nameof(FlowTappedBackgroundColor), typeof(Color), typeof(FlowListView), Color.Transparent);

        public static readonly BindableProperty FlowIsLoadingInfiniteProperty = BindableProperty.Create(
            nameof(FlowIsLoadingInfinite), typeof(bool), typeof(FlowListView), false, BindingMode.TwoWay);

        public static readonly BindableProperty FlowLoadingCommandProperty = BindableProperty.Create(
            nameof(FlowLoadingCommand), typeof(ICommand), typeof(FlowListView));

        public static readonly BindableProperty FlowLoadingTemplateProperty = BindableProperty.Create(
            nameof(FlowLoadingTemplate), typeof(DataTemplate), typeof(FlowListView));

        public static readonly BindableProperty FlowTotalRecordsProperty = BindableProperty.Create(
            nameof(FlowTotalRecords), typeof(int), typeof(FlowListView), 0);

        public FlowListView() : base(ListViewCachingStrategy.RetainElement)
        {
            ItemTemplate = new DataTemplate(CreateRowCell);
            ItemAppearing += OnRowAppearing;
        }

        public IEnumerable FlowItemsSource
        {
            get => (IEnumerable)GetValue(FlowItemsSourceProperty);
            set => SetValue(FlowItemsSourceProperty, value);
        }

        public int FlowColumnCount
        {
            get => (int)GetValue(FlowColumnCountProperty);
            set => SetValue(FlowColumnCountProperty, value);
        }

        public DataTemplate FlowColumnTemplate
        {
            get => (DataTemplate)GetValue(FlowColumnTemplateProperty);
            set => SetValue(FlowColumnTemplateProperty, value);
        }

        public object FlowLastTappedItem
        {
            get => GetValue(FlowLastTappedItemProperty);
            set => SetValue(FlowLastTappedItemProperty, value);
        }

        public ICommand FlowItemTappedCommand
        {
            get => (ICommand)GetValue(FlowItemTappedCommandProperty);
            set => SetValue(FlowItemTappedCommandProperty, value);
        }

        public Color FlowTappedBackgroundColor
        {
            get => (Color)GetValue(FlowTappedBackgroundColorProperty);
            set => SetValue(FlowTappedBackgroundColorProperty, value);
        }

        public bool FlowIsLoadingInfinite
        {
            get => (bool)GetValue(FlowIsLoadingInfiniteProperty);
            set => SetValue(FlowIsLoadingInfiniteProperty, value);
        }

        public ICommand FlowLoadingCommand
        {
            get => (ICommand)GetValue(FlowLoadingCommandProperty);
            set => SetValue(FlowLoadingCommandProperty, value);
        }

        public DataTemplate FlowLoadingTemplate
        {
            get => (DataTemplate)GetValue(FlowLoadingTemplateProperty);
            set => SetValue(FlowLoadingTemplateProperty, value);
        }

        public int FlowTotalRecords
        {
            get => (int)GetValue(FlowTotalRecordsProperty);
            set => SetValue(FlowTotalRecordsProperty, value);
        }

        public event EventHandler<ItemTappedEventArgs> FlowItemTapped;

        void OnFlowItemsSourceChanged(object oldItems, object newItems)
        {
            if (oldItems is INotifyCollectionChanged oldNotify)
                oldNotify.CollectionChanged -= OnFlowItemsChanged;
            if (newItems is INotifyCollectionChanged newNotify)
                newNotify.CollectionChanged += OnFlowItemsChanged;
            BuildRows();
        }

        void OnFlowItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => BuildRows();

        void BuildRows()
        {
            var items = FlowItemsSource?.Cast<object>().ToList() ?? new List<object>();
            int columns = Math.Max(1, FlowColumnCount);
            var rows = new List<IList<object>>();
            for (int i = 0; i < items.Count; i += columns)
                rows.Add(items.Skip(i).Take(columns).ToList());
            ItemsSource = rows;
        }

        Cell CreateRowCell()
        {
            var grid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
            var cell = new ViewCell { View = grid };
            cell.BindingContextChanged += (s, e) => FillRow(grid, cell.BindingContext as IList<object>);
            return cell;
        }

        void FillRow(Grid grid, IList<object> row)
        {
            grid.Children.Clear();
            grid.ColumnDefinitions.Clear();
            int columns = Math.Max(1, FlowColumnCount);
            for (int c = 0; c < columns; c++)
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            if (row == null || FlowColumnTemplate == null) return;
            for (int c = 0; c < row.Count; c++)
            {
                var item = row[c];
                var template = FlowColumnTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : FlowColumnTemplate;
                var content = template.CreateContent();
                var view = content as View ?? (content as ViewCell)?.View;
                if (view == null) continue;
                view.BindingContext = item;
                var tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) => OnFlowItemTapped(item);
                view.GestureRecognizers.Add(tap);
                grid.Children.Add(view, c, 0);
            }
        }

        void OnFlowItemTapped(object item)
        {
            FlowLastTappedItem = item;
            FlowItemTapped?.Invoke(this, new ItemTappedEventArgs(null, item));
            var command = FlowItemTappedCommand;
            if (command != null && command.CanExecute(item))
                command.Execute(item);
        }

        void OnRowAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var rows = ItemsSource as IList;
            if (rows == null || rows.Count == 0 || !ReferenceEquals(e.Item, rows[rows.Count - 1])) return;
            int loaded = FlowItemsSource?.Cast<object>().Count() ?? 0;
            var command = FlowLoadingCommand;
            if (!FlowIsLoadingInfinite && loaded < FlowTotalRecords && command != null && command.CanExecute(null))
            {
                FlowIsLoadingInfinite = true;
                command.Execute(null);
            }
        }
    }
}
