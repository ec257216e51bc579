/*
 * Parses an HTML string into styled text. On Android N and later it passes the compact mode flag;
 * on older versions it uses the single-argument overload.
 */
using Android.OS;
using Android.Text;

namespace Reactor.Droid.Helpers
{
    public static class HtmlHelper
    {
        public static ISpanned FromHtml(string html)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
            {
                return Html.FromHtml(html, Android.Text.FromHtmlOptions.ModeCompact);
            }
            else
            {
                return Html.FromHtml(html);
            }
        }
    }
}
