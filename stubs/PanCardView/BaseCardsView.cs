// Stand-in for BaseCardsView of the outside package PanCardView, as Voice's home page declares it
// in XAML: a layout of cards with the settings the page gives it. Its cards are its children.
using System.Collections.Generic;
using Xamarin.Forms;

namespace PanCardView
{
    public class BaseCardsView : AbsoluteLayout
    {
        public static readonly BindableProperty IsAnimatedProperty = BindableProperty.Create(
            nameof(IsAnimated), typeof(bool), typeof(BaseCardsView), true);
        public static readonly BindableProperty IsCyclicalProperty = BindableProperty.Create(
            nameof(IsCyclical), typeof(bool), typeof(BaseCardsView), false);
        public static readonly BindableProperty IsDraggingEnabledProperty = BindableProperty.Create(
            nameof(IsDraggingEnabled), typeof(bool), typeof(BaseCardsView), true);
        public static readonly BindableProperty IsSwipeEnabledProperty = BindableProperty.Create(
            nameof(IsSwipeEnabled), typeof(bool), typeof(BaseCardsView), true);
        public static readonly BindableProperty ItemWidthProperty = BindableProperty.Create(
            nameof(ItemWidth), typeof(double), typeof(BaseCardsView), 1d);
        public static readonly BindableProperty ItemHeightProperty = BindableProperty.Create(
            nameof(ItemHeight), typeof(double), typeof(BaseCardsView), 1d);
        public static readonly BindableProperty ItemsContentLayoutProperty = BindableProperty.Create(
            nameof(ItemsContentLayout), typeof(string), typeof(BaseCardsView));
        public static readonly BindableProperty RenderingAlgorithmProperty = BindableProperty.Create(
            nameof(RenderingAlgorithm), typeof(string), typeof(BaseCardsView));
        public static readonly BindableProperty SwipeThresholdProperty = BindableProperty.Create(
            nameof(SwipeThreshold), typeof(double), typeof(BaseCardsView), 100d);

        public bool IsAnimated { get => (bool)GetValue(IsAnimatedProperty); set => SetValue(IsAnimatedProperty, value); }
        public bool IsCyclical { get => (bool)GetValue(IsCyclicalProperty); set => SetValue(IsCyclicalProperty, value); }
        public bool IsDraggingEnabled { get => (bool)GetValue(IsDraggingEnabledProperty); set => SetValue(IsDraggingEnabledProperty, value); }
        public bool IsSwipeEnabled { get => (bool)GetValue(IsSwipeEnabledProperty); set => SetValue(IsSwipeEnabledProperty, value); }
        public double ItemWidth { get => (double)GetValue(ItemWidthProperty); set => SetValue(ItemWidthProperty, value); }
        public double ItemHeight { get => (double)GetValue(ItemHeightProperty); set => SetValue(ItemHeightProperty, value); }
        /// <summary>Grid sizes of a card's content, such as "466,*".</summary>
        public string ItemsContentLayout { get => (string)GetValue(ItemsContentLayoutProperty); set => SetValue(ItemsContentLayoutProperty, value); }
        /// <summary>How the cards are laid out, such as "LeftToRight".</summary>
        public string RenderingAlgorithm { get => (string)GetValue(RenderingAlgorithmProperty); set => SetValue(RenderingAlgorithmProperty, value); }
        public double SwipeThreshold { get => (double)GetValue(SwipeThresholdProperty); set => SetValue(SwipeThresholdProperty, value); }

        /// <summary>The swipe processors (the page gives none).</summary>
        public IList<object> Processors { get; } = new List<object>();
    }
}
