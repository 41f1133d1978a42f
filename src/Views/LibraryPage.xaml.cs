/*
 * Builds the tabs for one library after fetching its full record from the server by codbib. The
 * constructor starts loadLibrary without awaiting it, so the page appears empty and the tabs are
 * added once the request finishes. A missing connection, a failed request or a failed parse each
 * shows an alert and leaves the page with no tabs.
 */
using ixtaTro.Resx;
using ixtaTro.DataModels;
using ixtaTro.Helpers;
using Xamarin.Forms;


namespace ixtaTro.Views
{
    public partial class LibraryPage : TabbedPage
    {
        public LibraryPage(LibraryModel lib)
        {
            InitializeComponent();
            this.Title = Localization.LibraryPage_Title;
            loadLibrary(lib);
        }

        private async void loadLibrary(LibraryModel lib)
        {
            // CHECK FOR INTERNET CONNECTION
            if ( !NetworkHelper.checkInternetConnectionDS() )
            {
                await DisplayAlert(Localization.Dialog_Title_Error, Localization.Dialog_NoInternet, Localization.Dialog_Button_OK);
                return;
            }

            // GET FROM/ POST TO SERVER
            RestServiceModel rsm = await App.restService.getLibrary(lib.codbib);


            // SERVER CHECKS AND MESSAGES
            if ( !rsm.httpRequestSuccess )
            {
                await DisplayAlert(Localization.Dialog_Title_Error, Localization.Dialog_NetworkError, Localization.Dialog_Button_OK);
                return;
            }

            if ( !rsm.parsingSuccess )
            {
                await DisplayAlert(Localization.Dialog_Title_Error, Localization.Dialog_ParsingError, Localization.Dialog_Button_OK);
                return;
            }

            LibraryModel library = (LibraryModel)rsm.data;

            this.Children.Add(new LibraryDetailPage(library));

            // A library whose latitude or longitude is exactly zero gets no map tab.
            if (library.lat != 0 && library.lng != 0)
            {
                this.Children.Add(new LibraryMapPage(library));
            }
        }
    }
}
