// Stand-in for Xamarin.Forms.Platform.Android.Platform's renderer lookup: the renderer that the
// app's assemblies export for the element's type (or its nearest base type), given the element.
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public static class Platform
    {
        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, global::Android.Content.Context context)
        {
            var renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, context)
                ?? new DefaultRenderer(context);
            renderer.SetElement(element);
            return renderer;
        }
    }

    /// <summary>The renderer of an element that has none of its own: a plain view group.</summary>
    public class DefaultRenderer : VisualElementRenderer<VisualElement>
    {
        public DefaultRenderer(global::Android.Content.Context context) : base(context)
        {
        }
    }
}
