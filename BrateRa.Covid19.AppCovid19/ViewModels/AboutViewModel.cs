/*
 * View model of the about tab: it gives the page its title and a command, which the page binds,
 * that opens the statistics website.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace BrateRa.Covid19.AppCovid19.ViewModels
{
    public class AboutViewModel : BaseViewModel
    {
        public AboutViewModel()
        {
            Title = "Acerca de";
            // The platform opens the address (Android's browser).
            OpenWebCommand = new Command(() => Device.OpenUri(new Uri("https://www.worldometers.info/coronavirus/")));
        }

        public ICommand OpenWebCommand { get; }
    }
}
