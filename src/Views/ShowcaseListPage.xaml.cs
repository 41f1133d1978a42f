/*
 * Lists the records of one showcase category and opens a record's detail page when it is tapped.
 * The constructor builds the page title from the category's type code and then starts
 * loadShowcaseItems. That method checks connectivity, asks App.restService.getShowcaseResults for
 * the code, and either binds the returned records or alerts on offline, network, parse or empty
 * results. The type codes are the constants on ShowcasePage.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ixtaTro.Helpers;
using ixtaTro.DataModels;

namespace ixtaTro.Views
{
    public partial class ShowcaseListPage : ContentPage
    {

        public ShowcaseListPage(ShowcaseModel showcaseItem)
        {

            InitializeComponent();

            Title = Resx.Localization.ShowcaseListPage_Title;

            // A type code matched by none of these branches leaves the base title without a
            // suffix.
            if (showcaseItem.type == ShowcasePage.SHOWCASE_TYPE_BOOK)
            {
                Title += " - " + Resx.Localization.ShowcasePage_Filter_Book;
            }
            else if (showcaseItem.type == ShowcasePage.SHOWCASE_TYPE_MUS)
            {
                Title += " - " + Resx.Localization.ShowcasePage_Filter_Music;
            }
            else if (showcaseItem.type == ShowcasePage.SHOWCASE_TYPE_FLM)
            {
                Title += " - " + Resx.Localization.ShowcasePage_Filter_Film;
            }
            else if (showcaseItem.type == ShowcasePage.SHOWCASE_TYPE_MON)
            {
                Title += " - " + Resx.Localization.ShowcasePage_Filter_Monograph;
            }
            else if (showcaseItem.type == ShowcasePage.SHOWCASE_TYPE_NOVT)
            {
                Title += " - " + Resx.Localization.ShowcasePage_Filter_Highlight;
            }

            // Not awaited, so the constructor returns while the request runs and the list fills in
            // when it completes.
            loadShowcaseItems(showcaseItem.type);

            lvShowcase.ItemSelected += (object sender, SelectedItemChangedEventArgs e) =>
            {
                // Clearing the selection below raises ItemSelected again with null, which this
                // check ignores; clearing also lets the same row be tapped again.
                if (e.SelectedItem == null)
                    return;
                var detailPage = new DetailPage((RecordModel)e.SelectedItem);
                lvShowcase.SelectedItem = null;

                Navigation.PushAsync(detailPage);
            };
        }

        public async void loadShowcaseItems(string showcaseType)
        {
            toggleLoader(true);

            // The loader is hidden here because this path returns early and skips the final
            // toggleLoader call.
            if (!NetworkHelper.checkInternetConnectionDS())
            {
                toggleLoader(false);

                await DisplayAlert(
                    Resx.Localization.Dialog_Title_Error,
                    Resx.Localization.Dialog_NoInternet,
                    Resx.Localization.Dialog_Button_OK);

                return;
            }

            var response = await App.restService.getShowcaseResults(showcaseType);

            // The failure branches fall through to the final toggleLoader(false), so the loader is
            // hidden on every path once the request returns.
            if (!response.httpRequestSuccess)
            {
                await DisplayAlert(
                    Resx.Localization.Dialog_Title_Error,
                    Resx.Localization.Dialog_NetworkError,
                    Resx.Localization.Dialog_Button_OK);
            }
            else if (!response.parsingSuccess)
            {
                await DisplayAlert(
                    Resx.Localization.Dialog_Title_Error,
                    Resx.Localization.Dialog_ParsingError,
                    Resx.Localization.Dialog_Button_OK);
            }
            else
            {
                var searchModel = (SearchModel)response.data;

                if (searchModel.records.Count == 0)
                {
                    await DisplayAlert(
                        Resx.Localization.ShowcasePage_Title,
                        Resx.Localization.Dialog_NoRecordFound,
                        Resx.Localization.Dialog_Button_OK);
                }
                else
                {
                    // Bound only when at least one record came back; an empty result leaves the
                    // list as it was.
                    lvShowcase.ItemsSource = searchModel.records;
                }
            }

            toggleLoader(false);
        }

        private void toggleLoader(bool toggle)
        {
            loader.IsVisible = toggle;
        }
    }
}
