/*
 * Fetches reserve items from App.restService.getUserRentReserve each time the page appears and
 * shows them in lvReserveItems, with an alert for no connection, a request or parse failure, or an
 * empty result.
 */
using System;
using ixtaTro.DataModels;
using ixtaTro.Helpers;
using Xamarin.Forms;
using ixtaTro.Resx;
using System.Collections.ObjectModel;

namespace ixtaTro.Views
{
	public partial class UserReservePage : ContentPage
	{
		public UserReservePage()
		{
			InitializeComponent();

			NavigationPage.SetHasNavigationBar(this, true);
			Title = Localization.UserReservePage_Title;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			loadReserveItems();
		}

		/**
		 * Load reserve items
		 */
		async void loadReserveItems()
		{
			//show loading
			toggleLoader(true);

			if (!NetworkHelper.checkInternetConnectionDS())
			{
				//hide loading
				toggleLoader(false);
				await DisplayAlert(Localization.Dialog_Title_Error, Localization.Dialog_NoInternet, Localization.Dialog_Button_OK);
				return;
			}


			//show loading
			toggleLoader(true);

			RestServiceModel rsm = await App.restService.getUserRentReserve();

			//hide loading
			toggleLoader(false);

			if (!rsm.httpRequestSuccess)
			{
				// Download page error
				await DisplayAlert(Localization.Dialog_Title_Error, Localization.Dialog_NetworkError, Localization.Dialog_Button_OK);
			}
			else if (!rsm.parsingSuccess)
			{
				// Missing data error
				await DisplayAlert(Localization.Dialog_Title_Error, Localization.Dialog_ParsingError, Localization.Dialog_Button_OK);
			}
			else
			{
				// The response data is a UserModel whose reserveList is wrapped in a new
				// collection bound to the list.
				ObservableCollection<ReserveModel> rm = new ObservableCollection<ReserveModel>(((UserModel)rsm.data).reserveList);

				//refresh listview data with reserve items
				for (int i = 0; i < rm.Count; i++) {

					// Rewrites inizio for display as the period "inizio - scadenza"; e.g. inizio
					// "A" and scadenza "B" become "A - B", so inizio no longer holds the start
					// value alone.
					rm [i].inizio = rm [i].inizio + " - " + rm [i].scadenza;
				}
				lvReserveItems.ItemsSource = rm;

				//load message if no records were found
				if (rm.Count == 0)
				{
					// An empty list is still bound first, clearing any earlier rows, before this
					// alert.
					await DisplayAlert(Localization.UserReservePage_Dialog_Title, Localization.Dialog_NoRecordFound, Localization.Dialog_Button_OK);
				}
			}

			//hide loading
			toggleLoader(false);
		}

		void toggleLoader(bool toggle)
		{
			loader.IsVisible = toggle;
		}
	}
}
