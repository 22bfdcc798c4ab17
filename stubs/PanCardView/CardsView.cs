// Stand-in for the card views of the outside package PanCardView (CardsView, CarouselView,
// CoverFlowView): only what Voice uses. The view shows one card, the item at SelectedIndex built
// from ItemTemplate, as its child (CurrentView) and raises ItemAppeared when a card comes in.
// Swipes, animations and the slide show's timer belong to the phone's touch screen: off the phone
// the card changes when SelectedIndex or SelectedItem is set.
using System.Collections;
using System.Collections.Specialized;
using PanCardView.EventArgs;
using Xamarin.Forms;

namespace PanCardView
{
    public delegate void CardsViewItemAppearedHandler(CardsView view, ItemAppearedEventArgs args);

    public delegate void CardsViewItemSwipedHandler(CardsView view, ItemSwipedEventArgs args);

    public class CardsView : AbsoluteLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource), typeof(IList), typeof(CardsView),
            propertyChanged: (b, o, n) => ((CardsView)b).OnItemsSourceChanged(o as IList, n as IList));

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(
            nameof(ItemTemplate), typeof(DataTemplate), typeof(CardsView),
            propertyChanged: (b, o, n) => ((CardsView)b).ShowCurrent());

        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(
            nameof(SelectedIndex), typeof(int), typeof(CardsView), -1, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((CardsView)b).OnSelectedIndexChanged());

        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(
            nameof(SelectedItem), typeof(object), typeof(CardsView), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((CardsView)b).OnSelectedItemChanged(n));

        public static readonly BindableProperty CurrentViewProperty = BindableProperty.Create(
            nameof(CurrentView), typeof(View), typeof(CardsView));

        public static readonly BindableProperty IsCyclicalProperty = BindableProperty.Create(
            nameof(IsCyclical), typeof(bool), typeof(CardsView), false);

        public static readonly BindableProperty SlideShowDurationProperty = BindableProperty.Create(
            nameof(SlideShowDuration), typeof(int), typeof(CardsView), 0);

        public static readonly BindableProperty IsAutoInteractionRunningProperty = BindableProperty.Create(
            nameof(IsAutoInteractionRunning), typeof(bool), typeof(CardsView), false);

        public IList ItemsSource
        {
            get => (IList)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public View CurrentView
        {
            get => (View)GetValue(CurrentViewProperty);
            private set => SetValue(CurrentViewProperty, value);
        }

        public bool IsCyclical
        {
            get => (bool)GetValue(IsCyclicalProperty);
            set => SetValue(IsCyclicalProperty, value);
        }

        /// <summary>Milliseconds between slides of the slide show (0: none).</summary>
        public int SlideShowDuration
        {
            get => (int)GetValue(SlideShowDurationProperty);
            set => SetValue(SlideShowDurationProperty, value);
        }

        public bool IsAutoInteractionRunning
        {
            get => (bool)GetValue(IsAutoInteractionRunningProperty);
            set => SetValue(IsAutoInteractionRunningProperty, value);
        }

        public event CardsViewItemAppearedHandler ItemAppeared;

        /// <summary>Raised when the user swipes a card away (touch only).</summary>
        public event CardsViewItemSwipedHandler ItemSwiped;

        void OnItemsSourceChanged(IList oldItems, IList newItems)
        {
            if (oldItems is INotifyCollectionChanged oldNotify)
                oldNotify.CollectionChanged -= OnItemsChanged;
            if (newItems is INotifyCollectionChanged newNotify)
                newNotify.CollectionChanged += OnItemsChanged;
            OnItemsChanged(this, null);
        }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var items = ItemsSource;
            int count = items?.Count ?? 0;
            if (count == 0)
                SelectedIndex = -1;
            else if (SelectedIndex < 0 || SelectedIndex >= count)
                SelectedIndex = 0;
            else
                OnSelectedIndexChanged();
        }

        void OnSelectedIndexChanged()
        {
            var items = ItemsSource;
            int index = SelectedIndex;
            SelectedItem = items != null && index >= 0 && index < items.Count ? items[index] : null;
            ShowCurrent();
        }

        void OnSelectedItemChanged(object item)
        {
            var items = ItemsSource;
            if (items == null) return;
            int index = item == null ? -1 : items.IndexOf(item);
            if (index >= 0 && index != SelectedIndex)
                SelectedIndex = index;
        }

        void ShowCurrent()
        {
            var item = SelectedItem;
            if (item == null || ItemTemplate == null)
            {
                if (CurrentView != null)
                {
                    Children.Remove(CurrentView);
                    CurrentView = null;
                }
                return;
            }
            var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
            var view = template.CreateContent() as View;
            if (view == null) return;
            view.BindingContext = item;
            if (CurrentView != null)
                Children.Remove(CurrentView);
            SetLayoutFlags(view, AbsoluteLayoutFlags.All);
            SetLayoutBounds(view, new Rectangle(0, 0, 1, 1));
            Children.Insert(0, view);
            CurrentView = view;
            ItemAppeared?.Invoke(this, new ItemAppearedEventArgs(SelectedIndex, item));
        }
    }

    public class CarouselView : CardsView
    {
    }

    public class CoverFlowView : CarouselView
    {
        public static readonly BindableProperty PositionShiftValueProperty = BindableProperty.Create(
            nameof(PositionShiftValue), typeof(double), typeof(CoverFlowView), 0d);

        /// <summary>How far the side cards stand from the centre one.</summary>
        public double PositionShiftValue
        {
            get => (double)GetValue(PositionShiftValueProperty);
            set => SetValue(PositionShiftValueProperty, value);
        }
    }
}

namespace PanCardView.EventArgs
{
    public class ItemAppearedEventArgs : System.EventArgs
    {
        public ItemAppearedEventArgs(int index, object item) { Index = index; Item = item; }
        public int Index { get; }
        public object Item { get; }
    }

    public class ItemSwipedEventArgs : System.EventArgs
    {
        public ItemSwipedEventArgs(int index, object item) { Index = index; Item = item; }
        public int Index { get; }
        public object Item { get; }
    }
}
