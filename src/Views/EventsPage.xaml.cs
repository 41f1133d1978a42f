/*
 * Loads the XAML layout, keeps the navigation bar shown and binds the page to a new
 * EventsPageViewModel.
 */
using ixtaTro.ViewModels;
using Xamarin.Forms;

namespace ixtaTro.Views
{
    public partial class EventsPage : ContentPage
    {
        public EventsPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);

            BindingContext = new EventsPageViewModel();
        }
    }
}
