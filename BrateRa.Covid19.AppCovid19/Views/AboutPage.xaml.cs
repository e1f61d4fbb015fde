/*
 * Xamarin.Forms page whose layout is declared in XAML and loaded by its constructor.
 */
using System.ComponentModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using BrateRa.Covid19.AppCovid19.ViewModels;

namespace BrateRa.Covid19.AppCovid19.Views
{
    [DesignTimeVisible(false)]
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            // Builds the controls declared in the XAML; named elements stay null until this call
            // runs.
            InitializeComponent();
        }
    }
}
