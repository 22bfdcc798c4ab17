// Stand-in for the renderer side of Xamarin.Forms' Android platform: the renderer base classes
// that the app's Android head derives from. A renderer is given its Forms element (SetElement),
// makes its native view of the Android stand-in, tells of the element's property changes and
// hands the element's effects their container and control. Nothing is drawn.
using System;
using System.ComponentModel;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer : IRegisterable
    {
        VisualElement Element { get; }
        global::Android.Views.View View { get; }
        void SetElement(VisualElement element);
    }

    public static class ContextExtensions
    {
        public static double FromPixels(this global::Android.Content.Context self, double pixels)
            => pixels / self.Resources.DisplayMetrics.Density;
    }

    /// <summary>What every renderer does with its element: tell of the change, follow its property
    /// changes, and provide its effects (a platform effect gets the renderer as container and the
    /// native control as control).</summary>
    sealed class RendererTracker<TElement> : IEffectControlProvider where TElement : VisualElement
    {
        readonly Action<ElementChangedEventArgs<TElement>> changed;
        readonly PropertyChangedEventHandler propertyChanged;
        readonly Func<global::Android.Views.ViewGroup> container;
        readonly Func<global::Android.Views.View> control;

        public RendererTracker(Action<ElementChangedEventArgs<TElement>> changed, PropertyChangedEventHandler propertyChanged,
            Func<global::Android.Views.ViewGroup> container, Func<global::Android.Views.View> control)
        {
            this.changed = changed;
            this.propertyChanged = propertyChanged;
            this.container = container;
            this.control = control;
        }

        public TElement Element { get; private set; }

        public void SetElement(TElement element)
        {
            var old = Element;
            if (old != null)
                old.PropertyChanged -= propertyChanged;
            Element = element;
            changed(new ElementChangedEventArgs<TElement>(old, element));
            if (element != null)
                element.PropertyChanged += propertyChanged;
            EffectUtilities.RegisterEffectControlProvider(this, old, element);
        }

        public void RegisterEffect(Effect effect)
        {
            if (effect is PlatformEffect platformEffect)
            {
                platformEffect.SetContainer(container());
                platformEffect.SetControl(control());
            }
        }
    }

    public abstract class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        readonly RendererTracker<TElement> tracker;

        protected VisualElementRenderer(global::Android.Content.Context context) : base(context)
        {
            tracker = new RendererTracker<TElement>(OnElementChanged, OnElementPropertyChanged, () => this, () => ControlView);
        }

        public TElement Element => tracker.Element;

        VisualElement IVisualElementRenderer.Element => Element;

        public global::Android.Views.View View => this;

        internal virtual global::Android.Views.View ControlView => null;

        public void SetElement(TElement element) => tracker.SetElement(element);

        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView>
        where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(global::Android.Content.Context context) : base(context)
        {
        }

        public TNativeView Control { get; private set; }

        internal override global::Android.Views.View ControlView => Control;

        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null)
                RemoveView(Control);
            Control = control;
            AddView(control);
        }
    }

    /// <summary>The Entry's native field (Xamarin.Forms' FormsEditText).</summary>
    public class FormsEditText : global::Android.Widget.EditText
    {
        public FormsEditText(global::Android.Content.Context context) : base(context)
        {
        }
    }

    public class EntryRenderer : ViewRenderer<Entry, FormsEditText>
    {
        [Obsolete("This constructor is obsolete as of version 2.5. Please use EntryRenderer(Context) instead.")]
        public EntryRenderer() : base(Forms.Context)
        {
        }

        /// <summary>The entry's native field, made when the renderer gets its entry.</summary>
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null)
                SetNativeControl(new FormsEditText(Context));
        }
    }

    public class PageRenderer : VisualElementRenderer<Page>
    {
        [Obsolete("This constructor is obsolete as of version 2.5. Please use PageRenderer(Context) instead.")]
        public PageRenderer() : base(Forms.Context)
        {
        }
    }

    /// <summary>The renderer of an ImageButton is itself the native image button.</summary>
    public class ImageButtonRenderer : global::AndroidX.AppCompat.Widget.AppCompatImageButton, IVisualElementRenderer
    {
        readonly RendererTracker<ImageButton> tracker;

        public ImageButtonRenderer(global::Android.Content.Context context) : base(context)
        {
            tracker = new RendererTracker<ImageButton>(OnElementChanged, null, () => null, () => this);
        }

        VisualElement IVisualElementRenderer.Element => tracker.Element;

        public global::Android.Views.View View => this;

        public void SetElement(VisualElement element) => tracker.SetElement((ImageButton)element);

        protected virtual void OnElementChanged(ElementChangedEventArgs<ImageButton> e)
        {
        }
    }

    public abstract class PlatformEffect : PlatformEffect<global::Android.Views.ViewGroup, global::Android.Views.View>
    {
    }
}
