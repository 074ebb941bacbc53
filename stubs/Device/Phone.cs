// Stand-in for the phone, for the start program and the tests: launches the installed app's launcher activity as
// Android does, then acts as its user and its web page.
using Android.App;
using Android.Webkit;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

public class Phone
{
    public Phone()
    {
        Activity = Activity.Launch(Assembly.Load("GarlaNix.Android"));
    }

    public Activity Activity { get; }

    public Page Page => Application.Current.MainPage;

    public WebView WebView => Page.Descendants().OfType<View>().Select(v => Platform.GetRenderer(v)?.View).OfType<WebView>().First();

    public bool Tap(string name)
    {
        var view = Page.FindByName<View>(name);
        if (view == null)
        {
            return false;
        }
        foreach (var recognizer in view.GestureRecognizers)
        {
            recognizer.SendTapped(view);
        }
        return true;
    }

    public void Back() => Activity.OnBackPressed();

    public void Loaded() => WebView.FinishLoading();

    public void Link(string url) => WebView.FollowLink(url);

    public void Js(string text) => WebView.CallFromScript("Xamarin", "call", text);
}
