/*
 * Shows a list of libraries fetched from the REST service and opens a LibraryPage for the row the
 * user taps. The constructor wires the selection handler and then starts loadLibraries without
 * awaiting it, so the page appears before the data arrives. A loader stays visible while the
 * connectivity check and the request run. Each failure stage ends with an error dialog and leaves
 * the list unchanged.
 */
using ixtaTro.CustomViews;
using ixtaTro.DataModels;
using ixtaTro.Helpers;
using ixtaTro.Resx;
using ixtaTro.ViewModels;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace ixtaTro.Views
{
    public partial class LibrariesPage : ContentPage
    {
        public LibrariesPage()
        {
            InitializeComponent();

            Title = Localization.LibrariesPage_Title;

            lvLibraries.ItemSelected += (sender, e) =>
            {
                // Clearing the selection below raises ItemSelected again with no item.
                if (e.SelectedItem == null)
                    return;
                LibraryPage librarypage = new LibraryPage((LibraryModel)e.SelectedItem);
                // The selection is cleared, so tapping the same row again raises ItemSelected.
                lvLibraries.SelectedItem = null;
                Navigation.PushAsync(librarypage);
            };

            NavigationPage.SetHasNavigationBar(this, true);

            loadLibraries();
        }

        /// <summary>
        /// async void lets the constructor start it, but any exception thrown inside reaches no
        /// caller. Checks run in order: connectivity, HTTP result, then parsing. The first one that
        /// fails shows its own message and stops the load.
        /// </summary>
        public async void loadLibraries()
        {
            //SHOW LOADER
            toggleLoader(true);

            //CHECK INTERNET
            if (!ixtaTro.Helpers.NetworkHelper.checkInternetConnectionDS())
            {
                // In this branch the loader stays on screen until the dialog is dismissed.
                await DisplayAlert(Localization.Dialog_Title_Error, Localization.Dialog_NoInternet, Localization.Dialog_Button_OK);
                //HIDE LOADER
                toggleLoader(false);
                return;
            }

            //CALL REST SERVICE
            RestServiceModel rsm = await App.restService.getLibraries();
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

            // The direct cast requires rsm.data to hold a List<LibraryModel> whenever
            // parsingSuccess is true.
            List<LibraryModel> llm = (List<LibraryModel>)rsm.data;

            //UPDATE UI
            lvLibraries.ItemsSource = llm;
        }

        private void toggleLoader(bool toggle)
        {
            loader.IsVisible = toggle;
        }
    }
}
