/*
 * Supplies CSS for terms-of-use HTML. GetCSSForCurrentPlatform returns styles only on iOS, where
 * it joins the common size and weight rules with the Helvetica font rules as two separate style
 * elements. Every other platform gets an empty string, so nothing is added there.
 */
using Reactor.Common.Infrastructure;

namespace Reactor.Common.Helpers
{
    public class CssHelper
    {
        public static string iOSCssTermsOfUse =>
      @"
      <style>
        p { 
            font-family: 'Helvetica';
        }
        h2 {
            font-family: 'Helvetica';
        }
        h3 {
            font-family: 'Helvetica';
        }
      </style>";

        public static string CommonCssTermsOfUse =>
        @"
        <style>
        p { 
            font-size: 15px; 
            line-height: 1.5;
        }
        h2 {
            font-weight: bold;
            font-size: 20;
        }
        h3 {
            font-weight: 600;
            font-size: 15;
        }
      </style>";

        public static string GetCSSForCurrentPlatform()
        {
            if (AppSettings.Instance.Platform == "iOS")
            {
                // The two blocks set different properties, so joining them in this order overrides
                // nothing.
                return CommonCssTermsOfUse + iOSCssTermsOfUse;
            }

            return string.Empty;
        }
    }
}
