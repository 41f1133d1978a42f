/*
 * Shows the splash page without a navigation bar, then after three seconds pushes HomePage onto
 * the navigation stack.
 */
using ixtaTro.DataModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ixtaTro.Views
{
    public partial class Splashscreen : ContentPage
    {

        public Splashscreen()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            Navigate();
        }

        public async void Navigate()
        {
            // Not awaited by the constructor.
            await Task.Delay(3000);
            await Navigation.PushAsync(new HomePage());
        }
    }
}
