/*
 * Holds the page's loading and pulse flags with change notification. Setting Loading to true also
 * broadcasts StartAnimation.
 */
using System.ComponentModel;
using Xamarin.Forms;

namespace GarlaNix.PCL.Models
{
    public class HybridWebViewPageViewModel : INotifyPropertyChanged
    {
        bool _loading;
        /// <summary>
        /// Starts true, so the first pulse fades the box in.
        /// </summary>
        bool _pulseUp = true;

        public HybridWebViewPageViewModel()
        {

        }

        public bool PulseUp
        {
            get => _pulseUp;
            set
            {
                _pulseUp = value;

                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("PulseUp"));
            }
        }
        
        public bool Loading
        {
            get => _loading;
            set
            {
                _loading = value;

                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Loading"));
                // Publishes on every true assignment, even when Loading was already true, after
                // bindings have been notified.
                if (value)
                {
                    MessagingCenter.Send<HybridWebViewPageViewModel>(this, "StartAnimation");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
