// Stand-in for PanCardView.Extensions of the outside package PanCardView: the item count helper
// that Voice calls on a list.
using System.Collections;

namespace PanCardView.Extensions
{
    public static class CardViewExtensions
    {
        public static int Count(this IEnumerable collection)
        {
            var count = 0;
            foreach (var item in collection) count++;
            return count;
        }
    }
}
