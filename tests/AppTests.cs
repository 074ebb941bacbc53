using Android.Content;
using GarlaNix.Droid;
using GarlaNix.PCL;
using GarlaNix.PCL.Models;
using System.Linq;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

// One class: MessagingCenter and the app are process-wide, so these tests run one at a time.
public class AppTests
{
    readonly Phone phone = new Phone();

    HybridWebView HybridWebView => phone.Page.FindByName<HybridWebView>("hybridWebView");

    /// <summary>
    /// SpinUntil returns false if the condition is still unmet after 5000 ms, which fails the test.
    /// </summary>
    static void WaitFor(System.Func<bool> condition) => Assert.True(SpinWait.SpinUntil(condition, 5000));

    [Fact]
    public void LaunchShowsTheHomePageInAConfiguredWebView()
    {
        var webView = phone.WebView;
        Assert.Equal("http://garlanix.com/", webView.Url);
        Assert.True(webView.Settings.JavaScriptEnabled && webView.Settings.DomStorageEnabled && !webView.Settings.SupportZoom);
        Assert.IsType<GarlaNix.Droid.Xamarin>(webView.JavascriptInterfaces["Xamarin"]);
        Assert.IsType<CustomWebViewClient>(webView.WebViewClient);
        Assert.NotNull(webView.WebChromeClient);
    }

    [Fact]
    public void BarButtonsLoadTheirPages()
    {
        // The home button loads the site root, so its page part is empty.
        foreach (var (button, page) in new[] { ("btnMessages", "sermons"), ("btnNews", "announcements"), ("btnEvents", "events"), ("btnHome", "") })
        {
            phone.Tap(button);
            Assert.Equal("http://garlanix.com/" + page, phone.WebView.Url);
        }
    }

    [Fact]
    public void GiveLoadsGivingAndSendsTheLogoHomeOnceLoaded()
    {
        phone.Loaded();
        // The logo script is queued only for the giving page, so finishing the home page queues
        // nothing.
        Assert.Empty(phone.WebView.Scripts);
        phone.Tap("btnGive");
        Assert.Equal("https://garlanix.churchcenteronline.com/giving", phone.WebView.Url);
        phone.Loaded();
        Assert.Equal("$('.org-logo').click(function(){window.location.href='http://garlanix.com/'});", Assert.Single(phone.WebView.Scripts));
    }

    [Fact]
    public void BackButtonsGoBackAPage()
    {
        phone.Tap("btnNews");
        phone.Tap("btnBack");
        Assert.Equal("http://garlanix.com/", phone.WebView.Url);
        phone.Tap("btnEvents");
        phone.Back();
        Assert.Equal("http://garlanix.com/", phone.WebView.Url);
    }

    [Fact]
    public void BoxPulsesWhileLoadingAndFadesOutWhenLoaded()
    {
        var box = phone.Page.FindByName<View>("boxProgress");
        WaitFor(() => box.Opacity == 1);
        phone.Loaded();
        Assert.False(((HybridWebViewPageViewModel)phone.Page.BindingContext).Loading);
        WaitFor(() => box.Opacity == 0);
    }

    [Fact]
    public void MailLinksGoToAnEmailAppAndOtherLinksLoad()
    {
        // A mailto link starts a send intent that carries the address before the query, and the
        // page stays where it was.
        phone.Link("mailto:a@b.org?subject=x");
        var intent = Assert.Single(phone.Activity.StartedActivities);
        Assert.Equal((Intent.ActionSend, "application/octet-stream"), (intent.Action, intent.Type));
        Assert.Equal(new[] { "a@b.org" }, intent.GetStringArrayExtra(Intent.ExtraEmail));
        Assert.Equal("http://garlanix.com/", phone.WebView.Url);
        phone.Link("http://garlanix.com/about");
        Assert.Equal("http://garlanix.com/about", phone.WebView.Url);
        Assert.Single(phone.Activity.StartedActivities);
    }

    [Fact]
    public void PageScriptReachesCallbacksAndFunctionsAndGetsResultsBack()
    {
        string received = null;
        HybridWebView.RegisterCallback("note", data => received = data);
        HybridWebView.RegisterNativeFunction("twice", data => new object[] { int.Parse(data) * 2 });
        // A message with no "a" field must not throw.
        phone.Js("{\"d\":1}");
        phone.Js("{\"a\":\"note\",\"d\":\"hi\"}");
        Assert.Equal("hi", received);
        // The "c" value names the page callback that gets the result: 21 doubled is 42, sent back
        // as NativeFuncs["7"](42); and polled for, since it may be queued later.
        phone.Js("{\"a\":\"twice\",\"d\":21,\"c\":\"7\"}");
        WaitFor(() => phone.WebView.Scripts.Contains("NativeFuncs[\"7\"](42);"));
        HybridWebView.CallJsFunction("show", "x", 2);
        // Nothing in the tests dequeues the scripts, so both stay in order; string arguments come
        // out quoted and numbers bare.
        Assert.Equal(new[] { "NativeFuncs[\"7\"](42);", "show(\"x\", 2);" }, phone.WebView.Scripts);
    }

    [Fact]
    public void NavigateToSiteLoadsIt()
    {
        HybridWebView.NavigateToSite("https://example.org/");
        Assert.Equal("https://example.org/", phone.WebView.Url);
    }

    [Fact]
    public void AnimatedProgressMovesTheBarsProgress()
    {
        var bar = new ProgressBar();
        // The change callback moves the bar, and the stub's ProgressTo sets Progress at once, so
        // no wait is needed.
        bar.SetValue(AttachedProperties.AnimatedProgressProperty, 0.6);
        Assert.Equal(0.6, bar.Progress);
    }

    [Fact]
    public void ANewElementCleansUpTheOldAndLoadsItsUri()
    {
        var old = HybridWebView;
        old.RegisterCallback("note", data => { });
        old.RegisterNativeFunction("twice", data => null);
        // Giving the same renderer a new element must drop the old element's callbacks, functions
        // and script interface, and load the new Uri.
        Platform.GetRenderer(old).SetElement(new HybridWebView { Uri = "http://garlanix.com/about" });
        Assert.False(old.RemoveCallback("note") || old.RemoveNativeFunction("twice"));
        Assert.Empty(phone.WebView.JavascriptInterfaces);
        Assert.Equal("http://garlanix.com/about", phone.WebView.Url);
    }
}
