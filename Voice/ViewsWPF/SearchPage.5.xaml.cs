/*
 * Builds a data-template cell for SearchPage: LoadDataTemplate creates a ViewCell holding one
 * Label with a fixed loading message, gives the cell its own name scope, and registers each
 * element's place in the page's XAML for visual diagnostics. The second nested class holds only
 * the same two fields.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;



namespace Voice.ViewsWPF
{
    public partial class SearchPage : ContentPage
    {
        sealed class AssignProvideValueTargetd019f195f1d342629c54520939c0bd65
        {
            internal object[] parentValues;
            internal SearchPage root;


            public AssignProvideValueTargetd019f195f1d342629c54520939c0bd65()
            {
            }


            /// <summary>
            /// Returns the ViewCell typed as object; each call makes a new cell and label, so rows
            /// built from the template share no instances.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var Label_1 = new Label();
                // The two numbers are the element's line and column in the XAML file, used by
                // diagnostics tooling.
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(Label_1, new global::System.Uri("ViewsWPF\\SearchPage.xaml" + ";assembly=" + "Voice", global::System.UriKind.RelativeOrAbsolute), 290, 34);
                var ViewCell_1 = new ViewCell();
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(ViewCell_1, new global::System.Uri("ViewsWPF\\SearchPage.xaml" + ";assembly=" + "Voice", global::System.UriKind.RelativeOrAbsolute), 289, 30);
                // A fresh NameScope per cell keeps names inside one templated row apart from other
                // rows and from the page.
                var scope = new global::Xamarin.Forms.Internals.NameScope();
                global::Xamarin.Forms.Internals.NameScope.SetNameScope(ViewCell_1, scope);
                Label_1.SetValue(Label.TextProperty, "加载中......");
                ViewCell_1.View = Label_1;
                return ViewCell_1;
            }
        }

        sealed class AssignProvideValueTargetec7117492acb4faa86808215ffc14286
        {
            internal object[] parentValues;
            internal SearchPage root;


            public AssignProvideValueTargetec7117492acb4faa86808215ffc14286()
            {
            }
        }
    }
}
