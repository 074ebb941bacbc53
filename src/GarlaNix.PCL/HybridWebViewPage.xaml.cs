/*
 * Builds the app's single page: a hybrid web view opened at the root site, toolbar taps that send
 * it navigation requests, and a box that pulses while pages load. The web view's load events
 * toggle the view model's Loading flag. Setting that flag to true makes the view model publish
 * StartAnimation, and this page answers that message by starting the pulse timer.
 */
using GarlaNix.PCL.Models;
using System;
using Xamarin.Forms;

namespace GarlaNix.PCL
{
	public partial class HybridWebViewPage : ContentPage
	{
        private HybridWebViewPageViewModel viewModel;
       

        public HybridWebViewPage ()
		{
			InitializeComponent ();
            hybridWebView.Uri = Constants.ROOT_SITE;

            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);

            viewModel = new HybridWebViewPageViewModel();
            BindingContext = viewModel;

            viewModel.Loading = true;

            hybridWebView.LoadFinished += (s, e) =>
            {
               viewModel.Loading = false;
            
            };

            hybridWebView.Navigating += (s, e) =>
            {
                viewModel.Loading = true;
            };

            // Runs StartAnimation each time the view model publishes StartAnimation, which it does
            // on every assignment of Loading to true.
            MessagingCenter.Subscribe<HybridWebViewPageViewModel>(this, "StartAnimation", (sender) =>
            {
                StartAnimation();
            });
        }

        void StartAnimation()
        {
            // Ticks every second and alternates the box's opacity. For example, when PulseUp is
            // true the box fades to 1 and PulseUp flips to false, so the next tick fades it to 0.
            Device.StartTimer(TimeSpan.FromMilliseconds(1000), () =>
            {

                if (viewModel.PulseUp)
                {
                    boxProgress.FadeTo(1, 1000);
                    viewModel.PulseUp = false;
                }
                else
                {
                    boxProgress.FadeTo(0, 1000);
                    viewModel.PulseUp = true;
                }


                // Once loading ends, the box fades out and PulseUp is reset, so the next pulse
                // starts by fading in.
                if (!viewModel.Loading)
                {
                    boxProgress.FadeTo(0, 1000);
                    viewModel.PulseUp = true;
                }

                // Returning false stops the timer, so pulsing lasts only while Loading stays true.
                return viewModel.Loading;
            });
        }
        void OnBackTapped(object sender, EventArgs e)
        {
            hybridWebView.GoBack();
        }

        void OnMessagesTapped(object sender, EventArgs e)
        {
            hybridWebView.NavigateToPage("sermons");
        }

        void OnNewsTapped(object sender, EventArgs e)
        {
            hybridWebView.NavigateToPage("announcements");
        }

        void OnEventsTapped(object sender, EventArgs e)
        {
            hybridWebView.NavigateToPage("events");
        }

        void OnGiveTapped(object sender, EventArgs e)
        {
            hybridWebView.LaunchGiving("https://garlanix.churchcenteronline.com/giving");
        }

        void OnHomeTapped(object sender, EventArgs e)
        {
            // An empty page name stands for the home view.
            hybridWebView.NavigateToPage("");
        }
    }
}
