/*
 * Converts sp and dp sizes to pixels with TypedValue.ApplyDimension. Overloads take a Resources
 * object, a Context, or nothing; with nothing, the application context is used.
 */
using Android.Content;
using Android.Content.Res;
using Android.Util;

namespace Reactor.Droid.Helpers
{
    public static class DimensionHelper
    {
        public static float SpToPixels(Resources resources, float sp)
        {
            // Sp scales with both density and the user's font size. For example, 10 sp at a scaled
            // density of 2.0 gives 20 pixels.
            return TypedValue.ApplyDimension(ComplexUnitType.Sp, sp, resources.DisplayMetrics);
        }

        public static float SpToPixels(this Context context, float sp)
        {
            return SpToPixels(context.Resources, sp);
        }

        public static float SpToPixels(float sp)
        {
            return SpToPixels(Android.App.Application.Context.Resources, sp);
        }

        public static float DpToPixels(Resources resources, float dp)
        {
            // Dp depends on screen density only. For example, 20 dp at a density of 2.0 gives 40
            // pixels.
            return TypedValue.ApplyDimension(ComplexUnitType.Dip, dp, resources.DisplayMetrics);
        }

        public static float DpToPixels(this Context context, float dp)
        {
            return DpToPixels(context.Resources, dp);
        }

        public static float DpToPixels(float dp)
        {
            // The application Context is passed here, so the call goes through the Context
            // overload and then the Resources overload.
            return DpToPixels(Android.App.Application.Context, dp);
        }
    }
}
