using ixtaTro.CustomViews;
using ixtaTro.DataModels;
using ixtaTro.Helpers;
using ixtaTro.Resx;
using ixtaTro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace ixtaTro.Views
{
    public partial class LibraryDetailPage : ContentPage
    {
        public LibraryDetailPage(LibraryModel library)
        {
            InitializeComponent();

            Title = Localization.LibraryPage_Title;
            NavigationPage.SetHasNavigationBar(this, true);

            BindingContext = new LibraryPageDetailViewModel(library);

            // Only iOS rewrites the image URL to HTTPS; other platforms use the bound value
            // unchanged.
            if (Device.OS == TargetPlatform.iOS)
            {
                libraryImage.Source = library.immagine.Replace("http://", "https://");
            }
        }
    }
}
