// Stand-in for HtmlLabel of the outside package HtmlLabel.Forms.Plugin: only what Voice uses.
using Xamarin.Forms;

namespace LabelHtml.Forms.Plugin.Abstractions
{
    public class HtmlLabel : Label
    {
    }
}
