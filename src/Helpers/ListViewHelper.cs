/*
 * Scrolls a ListView back to its first item.
 */
using System;
using Xamarin.Forms;
using System.Linq;

namespace ixtaTro.Helpers
{
    class ListViewHelper
    {
        public static void resetScroll(ListView listView, Boolean animated){
            // An empty source makes First throw and a null ItemsSource makes OfType throw; both
            // are swallowed, leaving the scroll position unchanged.
            try {
                var first = listView.ItemsSource.OfType<Object> ().First ();
                if (first != null)
                    listView.ScrollTo (first, ScrollToPosition.Start, animated);
            } catch (Exception) {
            }
        }
    }
}
