using GarlaNix.PCL;
using Xamarin.Forms;
using Xunit;

public class AppTests
{
    [Fact]
    public void AnimatedProgressMovesTheBarsProgress()
    {
        var bar = new ProgressBar();
        bar.SetValue(AttachedProperties.AnimatedProgressProperty, 0.6);
        Assert.Equal(0.6, bar.Progress);
    }
}
