// The start: stands in for the phone running GarlaNix. Reads what its user and its page do from standard input, a line
// each, and prints what the phone shows after each.
using System;
using Xamarin.Forms;

var phone = new Phone();
var activities = 0;
Show();
string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Trim().Split(' ', 2);
    var argument = words.Length > 1 ? words[1].Trim() : "";
    var known = words[0] switch
    {
        "tap" => phone.Tap(argument),
        "back" => Do(phone.Back),
        "loaded" => Do(phone.Loaded),
        "link" => argument != "" && Do(() => phone.Link(argument)),
        "js" => argument != "" && Do(() => phone.Js(argument)),
        _ => false
    };
    if (known)
    {
        Show();
    }
    else
    {
        Console.WriteLine("commands: tap NAME | back | loaded | link URL | js TEXT");
    }
}

bool Do(Action action)
{
    action();
    return true;
}

void Show()
{
    var webView = phone.WebView;
    Console.WriteLine($"page: {webView.Url}");
    while (webView.Scripts.TryDequeue(out var script))
    {
        Console.WriteLine($"script run: {script}");
    }
    for (; activities < phone.Activity.StartedActivities.Count; activities++)
    {
        var intent = phone.Activity.StartedActivities[activities];
        Console.WriteLine($"activity started: {intent.Action} {intent.Type} {string.Join(",", intent.GetStringArrayExtra(Android.Content.Intent.ExtraEmail))}");
    }
    Console.WriteLine($"boxProgress opacity: {phone.Page.FindByName<View>("boxProgress").Opacity}");
}
