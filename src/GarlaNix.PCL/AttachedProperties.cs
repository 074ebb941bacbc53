/*
 * Supplies an attached double property for a ProgressBar that animates the bar toward each new
 * value instead of setting it at once.
 */
using Xamarin.Forms;

namespace GarlaNix.PCL
{
    public static class AttachedProperties
    {
        public static BindableProperty AnimatedProgressProperty =
            BindableProperty.CreateAttached("AnimatedProgress", typeof(double), typeof(ProgressBar), 0.0, BindingMode.OneWay, null, (b, o, n) => { ProgressBarProgressChanged((ProgressBar)b, (double)n); });

        static void ProgressBarProgressChanged(ProgressBar progressBar, double progress)
        {
            // Stops any running animation first, so quick successive updates do not overlap.
            progressBar.CancelAnimations();
            progressBar.ProgressTo(progress, 800, Easing.SinOut);
        }
    }
}
