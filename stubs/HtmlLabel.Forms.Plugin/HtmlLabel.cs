// Stand-in for HtmlLabel of the outside package HtmlLabel.Forms.Plugin: only what Voice uses. A
// Xamarin.Forms Label whose Text the phone renders as HTML; off the phone the text stays as given.
using Xamarin.Forms;

namespace LabelHtml.Forms.Plugin.Abstractions
{
    public class HtmlLabel : Label
    {
    }
}
