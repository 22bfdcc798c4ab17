/*
 * Renders ChatEntryView on Android as a borderless, unpadded EditText and forwards keyboard editor
 * actions to the element's KeyBoardReturnKeyAction. OnElementChanged does the visual setup once,
 * on first attachment, and may focus the field and set a cursor drawable resource. It then
 * subscribes to EditorAction so each IME action calls back into the shared control.
 * ChangeCursorColor tints the cursor drawable, using the public property on newer Android and
 * private TextView editor fields through reflection on older releases.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views.InputMethods;
using Android.Widget;
using Voice.Controls;
using Voice.Droid.ControlRenderers;
using Voice.Droid.Helper;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRendererAttribute(typeof(Voice.Controls.ChatEntryView), typeof(Voice.Droid.ControlRenderers.ChatEntryViewRenderer))]
namespace Voice.Droid.ControlRenderers
{
    [Obsolete]
    public class ChatEntryViewRenderer:EntryRenderer
    {

        /// <summary>
        /// Holds the native EditText captured on first attachment; it is the same object as
        /// Control.
        /// </summary>
        private Android.Widget.EditText nativeControl;
        /// <summary>
        /// support send message when new line and press "enter"
        /// </summary>
        /// <param name="e"></param>
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            // Setup runs only when there is no previous element, so swapping elements on a reused
            // renderer does not repeat it.
            if (e.OldElement == null)
            {
                nativeControl = Control;


                // Clearing the background and making it fully transparent removes the platform's
                // default underline; zero padding lets the text line up with the Forms layout.
                nativeControl.Background = null;
                nativeControl.SetBackgroundColor(global::Android.Graphics.Color.Argb(0, 0, 0, 0));
                nativeControl.SetPadding(0, 0, 0, 0);

                var element = Element as ChatEntryView;
              
                try
                {
                    if (e.NewElement != null)
                    {
                        // A placeholder of exactly "." signals that the field should take focus as
                        // soon as it is created.
                        if (e.NewElement.Placeholder != null && e.NewElement.Placeholder.Equals("."))
                        {
                            nativeControl.FindFocus();
                            nativeControl.RequestFocus();
                        }
                    }

                    // Any exception from focusing or setting the cursor drawable is swallowed, so
                    // the renderer still finishes creating.
                    Control.SetTextCursorDrawable(Resource.Drawable.PlaceholderEditText_CursorColor);
                }
                catch (Exception ex)
                {
                }

            }

            // Every editor action, whatever its ActionId, invokes KeyBoardReturnKeyAction with 0
            // when one is set.
            Control.EditorAction += (object sender, TextView.EditorActionEventArgs args) =>
            {
                var content = Element as ChatEntryView;
       
                if (content.KeyBoardReturnKeyAction != null)
                {
                    content.KeyBoardReturnKeyAction.Invoke(0);
          
                }

                // Only the Send action is marked handled; other actions continue to the platform's
                // default handling.
                args.Handled = args.ActionId == ImeAction.Send;
             
            };

        }


        /// <summary>
        /// Set Entry Cursor Color
        /// </summary>
        /// <param name="color"></param>
        private void ChangeCursorColor(Android.Graphics.Color color)
        {
            // Without a native control there is nothing to tint, so it returns early.
            if (this.Control == null)
            {
                return;
            }
            try
            {
                // Get the cursor resource id
                Java.Lang.Reflect.Field field = Java.Lang.Class.FromType(typeof(TextView)).GetDeclaredField("mCursorDrawableRes");
                // Setting Accessible lets reflection read TextView's private cursor resource id
                // from the control.
                field.Accessible = true;
                int drawableResId = field.GetInt(this.Control);

                // Get the editor
                Java.Lang.Reflect.Field editorField = Java.Lang.Class.FromType(typeof(TextView)).GetDeclaredField("mEditor");
                editorField.Accessible = true;
                Java.Lang.Object editor = editorField.Get(this.Control);

                // Tint the drawable
                Drawable drawable = this.Context.GetDrawable(drawableResId);
                // SrcIn replaces the colour of the drawable's opaque pixels with the given colour
                // and keeps its shape.
                drawable.SetColorFilter(color, Android.Graphics.PorterDuff.Mode.SrcIn);

                // Set the drawables
                // SDK 29 and above
                if ((int)Build.VERSION.SdkInt >= 29)
                {
                    // From API 29 the cursor drawable is a public TextView property, so no
                    // reflection is needed.
                    Control.TextCursorDrawable = drawable;
                }
                else if ((int)Build.VERSION.SdkInt >= 28)
                {
                    // On API 28 the editor keeps a single cursor drawable in a private field.
                    Java.Lang.Reflect.Field drawableForCursorField = editor.Class.GetDeclaredField("mDrawableForCursor");
                    drawableForCursorField.Accessible = true;
                    drawableForCursorField.Set(editor, drawable);
                }
                else
                {
                    // Below API 28 the editor holds a two-slot drawable array, so the same tinted
                    // drawable goes in both slots.
                    Java.Lang.Reflect.Field drawableField = editor.Class.GetDeclaredField("mCursorDrawable");
                    drawableField.Accessible = true;
                    drawableField.Set(editor, new Drawable[] { drawable, drawable });
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
