/*
 * Loads the user's rent items each time the page appears, using getUserRentReserve, and shows them
 * through an ObservableCollection of RentModel. The load shows the loader, checks connectivity,
 * sends the request and hides the loader. It then checks the HTTP and parsing results in turn, and
 * each failure ends with an error dialog. On success it shows one dialog if the list is empty, or
 * one if any item has scaduto set.
 */
using ixtaTro.DataModels;
using ixtaTro.Resx;
using Xamarin.Forms;

namespace ixtaTro.Views
{
    public partial class UserRentPage : ContentPage
    {
        public UserRentPage()
        {
            InitializeComponent();

            Title = Localization.UserRentPage_Title;
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, true);
        }

        /// <summary>
        /// Loading here rather than in the constructor refreshes the list every time the page comes
        /// back into view.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            loadRentItems();
        }

        private async void loadRentItems()
        {
            //SHOW LOADER
            toggleLoader(true);

            //CHECK INTERNET
            if (!ixtaTro.Helpers.NetworkHelper.checkInternetConnectionDS())
            {
                //HIDE LOADER
                toggleLoader(false);
                // The loader is hidden before this dialog, so it is gone while the message waits.
                await DisplayAlert(Localization.Dialog_Title_Error, Localization.Dialog_NoInternet, Localization.Dialog_Button_OK);
                return;
            }

            //GET FUTURE RENT AND RESERVE
            RestServiceModel rsm = await App.restService.getUserRentReserve();
            //HIDE LOADER
            toggleLoader(false);
            if (!rsm.httpRequestSuccess)
            {
                await DisplayAlert(Localization.Dialog_Title_Error, Localization.Dialog_NetworkError, Localization.Dialog_Button_OK);
                return;
            }
            if (!rsm.parsingSuccess)
            {
                await DisplayAlert(Localization.Dialog_Title_Error, Localization.Dialog_ParsingError, Localization.Dialog_Button_OK);
                return;
            }
            // The cast requires rsm.data to be a UserModel when parsing succeeded. Its rentList
            // feeds the collection.
            UserModel userRentReserve = (UserModel)(rsm.data);

            //UPDATE UI
            var rentList = new System.Collections.ObjectModel.ObservableCollection<RentModel>(userRentReserve.rentList);
            lvRentItems.ItemsSource = rentList;

            //CHECK IF LIST IS EMPTY
            if (rentList.Count == 0)
            {
                await DisplayAlert(Localization.UserRentPage_Dialog_Title, Localization.Dialog_NoRecordFound, Localization.Dialog_Button_OK);
                return;
            }

            //OVERDUE
            for(int i=0; i<rentList.Count; i++)
            {
                if (rentList[i].scaduto)
                {
                    await DisplayAlert(Localization.UserRentPage_Dialog_Title, Localization.UserRentPage_Dialog_Alert_Item_Expired, Localization.Dialog_Button_OK);
                    break;
                }
            }
        }

        private void toggleLoader(bool toggle)
        {
            loader.IsVisible = toggle;
        }
    }
}
