/*
 * Builds a catalogue search screen: the user types a query, picks a field filter from a picker,
 * and the text and filter's key are sent to App.restService.getSearchResults, whose result fills a
 * list view. A successful search stores its SearchModel in searchModel, which the order-by action
 * sheet later sorts in place before rebuilding the list's ItemsSource. Picker labels and request
 * keys are linked only through searchByParams, in both directions. Tapping a row opens a
 * DetailPage, and a non-empty barcode passed to the constructor starts a search at once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ixtaTro.DataModels;
using ixtaTro.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ixtaTro.Views
{
    public partial class SearchPage : ContentPage
    {
        /// <summary>
        /// Request key of the active filter; it starts as "all" and changes only through the picker
        /// handler.
        /// </summary>
        private string searchBy;
        private ObservableCollection<RecordModel> records = new ObservableCollection<RecordModel>();
        /// <summary>
        /// Maps each request key sent to the search service to its localized picker label; the
        /// picker stores only labels, so this is the one way back to a key.
        /// </summary>
        private Dictionary<string, string> searchByParams = new Dictionary<string, string>();
        /// <summary>
        /// Last successful search result, set in startSearch; the order-by handler sorts its
        /// records list directly.
        /// </summary>
        private SearchModel searchModel;

        public SearchPage(string barcode = "")
        {
            InitializeComponent();

            Title = Resx.Localization.SearchPage_Title;

            //Pickers Def
            searchByParams.Add("all", Resx.Localization.SearchPage_FilterAll);
            searchByParams.Add("titolo", Resx.Localization.SearchPage_FilterTitle);
            searchByParams.Add("autore", Resx.Localization.SearchPage_FilterAuthor);
            searchByParams.Add("soggetto", Resx.Localization.SearchPage_FilterSubject);

            // Android gets an explicit search bar height; other platforms keep the XAML size.
            if (Device.OS == TargetPlatform.Android)
            {
                sbSearch.HeightRequest = 50;
            }

            //Qui invece si esegue la query sulla searchbar
            sbSearch.SearchButtonPressed += async (sender, e) =>
            {
                // Whitespace-only text passes this check, but startSearch trims it to empty and
                // then returns without a request or an alert.
                if (sbSearch.Text == null || sbSearch.Text == "")
                {
                    await DisplayAlert(Resx.Localization.Dialog_Title_Error,
                                        Resx.Localization.SearchPage_Dialog_Empty_Search_Field,
                                        Resx.Localization.Dialog_Button_OK);
                }
                else if (!NetworkHelper.checkInternetConnectionDS())
                {
                    await DisplayAlert(Resx.Localization.Dialog_Title_Error,
                                         Resx.Localization.Dialog_NoInternet,
                                         Resx.Localization.Dialog_Button_OK);
                }
                else
                {
                    startSearch();
                }
            };

            //Picker Setup
            searchBy = "all";
            setSearchByPicker();

            searchByPicker.SelectedIndexChanged += (sender, e) =>
            {
                // Turns the shown label back into its request key; the label must match a
                // searchByParams value exactly, or searchBy becomes "".
                searchBy = getSearchByPickerParam(searchByPicker.Items[searchByPicker.SelectedIndex]);
            };

            btnOrderBy.Text = Resx.Localization.SearchPage_OrderByButton;

            //Order By ListView
            btnOrderBy.Clicked += async (sender, e) =>
            {
                string action = await DisplayActionSheet(Resx.Localization.SearchPage_Dialog_OrderBy_Title,
                    Resx.Localization.SearchPage_Dialog_OrderBy_Cancel,
                    null,
                    Resx.Localization.SearchPage_Dialog_OrderBy_Button_Title,
                    Resx.Localization.SearchPage_Dialog_OrderBy_Button_Author,
                    Resx.Localization.SearchPage_Dialog_OrderBy_Button_DateAsc,
                    Resx.Localization.SearchPage_Dialog_OrderBy_Button_DateDesc);

                if (action == Resx.Localization.SearchPage_Dialog_OrderBy_Button_Title)
                {
                    // The combined label is lowercased with the current culture, and the leading
                    // dash matches the prefix startSearch uses.
                    lblOrder.Text = "- " + (Resx.Localization.SearchPage_Ordered_by + ": " + Resx.Localization.SearchPage_Dialog_OrderBy_Button_Title).ToLower();
                    lblOrder.IsVisible = true;
                    // Sorting works on searchModel.records in place and then wraps a fresh
                    // ObservableCollection, because the list view only sees the new order when
                    // ItemsSource is replaced. The button shows only after a successful search,
                    // so searchModel is set.
                    searchModel.records.Sort(delegate (RecordModel x, RecordModel y)
                    {
                        // string.Compare is culture-sensitive, and a null titolo sorts before any
                        // non-null title.
                        return string.Compare(x.titolo, y.titolo);
                    });
                    lvSearch.ItemsSource = new ObservableCollection<RecordModel>(searchModel.records);
                    ListViewHelper.resetScroll(lvSearch, false);
                }
                else if (action == Resx.Localization.SearchPage_Dialog_OrderBy_Button_Author)
                {
                    lblOrder.Text = "- " + (Resx.Localization.SearchPage_Ordered_by + ": " + Resx.Localization.SearchPage_Dialog_OrderBy_Button_Author).ToLower();
                    lblOrder.IsVisible = true;
                    searchModel.records.Sort(delegate (RecordModel x, RecordModel y)
                    {
                        return string.Compare(x.autore, y.autore);
                    });
                    lvSearch.ItemsSource = new ObservableCollection<RecordModel>(searchModel.records);
                    ListViewHelper.resetScroll(lvSearch, false);
                }
                else if (action == Resx.Localization.SearchPage_Dialog_OrderBy_Button_DateAsc)
                {
                    lblOrder.Text = "- " + (Resx.Localization.SearchPage_Ordered_by + ": " + Resx.Localization.SearchPage_Dialog_OrderBy_Button_DateAsc).ToLower();
                    lblOrder.IsVisible = true;
                    searchModel.records.Sort(delegate (RecordModel r1, RecordModel r2)
                    {
                        // data1 is read as a whole-number year; any value that is not a plain
                        // integer counts as 0. For example "1998", "s.d." and "2005" sort
                        // ascending as "s.d.", "1998", "2005".
                        int date1 = 0;
                        int date2 = 0;

                        if (!Int32.TryParse(r1.data1, out date1))
                        {
                            date1 = 0;
                        }

                        if (!Int32.TryParse(r2.data1, out date2))
                        {
                            date2 = 0;
                        }

                        return date1.CompareTo(date2);
                    });
                    lvSearch.ItemsSource = new ObservableCollection<RecordModel>(searchModel.records);
                    ListViewHelper.resetScroll(lvSearch, false);
                }
                else if (action == Resx.Localization.SearchPage_Dialog_OrderBy_Button_DateDesc)
                {
                    lblOrder.Text = "- " + (Resx.Localization.SearchPage_Ordered_by + ": " + Resx.Localization.SearchPage_Dialog_OrderBy_Button_DateDesc).ToLower();
                    lblOrder.IsVisible = true;
                    searchModel.records.Sort(delegate (RecordModel r1, RecordModel r2)
                    {
                        int date1 = 0;
                        int date2 = 0;

                        if (!Int32.TryParse(r1.data1, out date1))
                        {
                            date1 = 0;
                        }

                        if (!Int32.TryParse(r2.data1, out date2))
                        {
                            date2 = 0;
                        }

                        // The operands are swapped compared with the ascending case, so years run
                        // newest first and unparsable dates, read as 0, go to the end.
                        return date2.CompareTo(date1);

                    });
                    lvSearch.ItemsSource = new ObservableCollection<RecordModel>(searchModel.records);
                    ListViewHelper.resetScroll(lvSearch, false);
                }
            };

            //Results ListView
            lvSearch.IsVisible = false;

            lvSearch.ItemSelected += (sender, e) =>
            {
                // SelectedItem is null when a selection is cleared, as below; no page is opened.
                if (e.SelectedItem == null)
                    return;
                RecordModel rm = (RecordModel)e.SelectedItem;
                DetailPage detailPage = new DetailPage(rm);
                // Clearing the selection lets the same row be tapped again later; it raises
                // ItemSelected again with null, which the guard above ignores.
                lvSearch.SelectedItem = null;
                Navigation.PushAsync(detailPage);
            };

            //Auto search otherwise don't
            if (barcode != "")
            {
                // Unlike the search button, this path skips the connectivity check, so an offline
                // start only shows up as the network error alert in startSearch.
                sbSearch.Text = barcode;
                startSearch();
            }
        }

        /// <summary>
        /// Fills the picker with labels in the dictionary's enumeration order and selects the
        /// first, which the constructor treats as the "all" filter.
        /// </summary>
        private void setSearchByPicker()
        {
            foreach (var x in searchByParams)
            {
                searchByPicker.Items.Add(x.Value);
            }
            searchByPicker.SelectedIndex = 0;
        }

        /// <summary>
        /// Linear scan over the dictionary; if two localized labels were equal, the first matching
        /// key is returned.
        /// </summary>
        private string getSearchByPickerParam(string selectedParam)
        {
            string searchByParam = "";
            foreach (var k in searchByParams)
            {
                if (selectedParam == k.Value)
                {
                    searchByParam = k.Key;
                    break;
                }
            }

            return searchByParam;
        }

        /// <summary>
        /// async void, so callers cannot await it; errors are reported through alerts and the
        /// page's visibility state, not to the caller.
        /// </summary>
        private async void startSearch()
        {
            //Query String cleaning
            string queryString = (sbSearch.Text == null ? "" : sbSearch.Text);
            queryString = queryString.Trim();
            // Puts the trimmed text back in the search bar so the user sees the exact query that
            // was sent.
            sbSearch.Text = queryString;
            if (queryString != "")
            {
                toggleLoader(true);
                // The loader stays visible for the whole request, and the result is checked in
                // order: transport first, then parsing, and only then is data read.
                RestServiceModel rsm = await App.restService.getSearchResults(searchBy, queryString);

                toggleLoader(false);

                if (!rsm.httpRequestSuccess)
                {
                    await DisplayAlert(Resx.Localization.Dialog_Title_Error,
                                        Resx.Localization.Dialog_NetworkError,
                                        Resx.Localization.Dialog_Button_OK);
                }
                else if (!rsm.parsingSuccess)
                {
                    await DisplayAlert(Resx.Localization.Dialog_Title_Error,
                                        Resx.Localization.Dialog_ParsingError,
                                        Resx.Localization.Dialog_Button_OK);
                }
                else
                {
                    // data is cast to SearchModel only after both success flags hold.
                    SearchModel sm = (SearchModel)rsm.data;

                    // Stored before the count checks, so even an empty result replaces the
                    // previous one.
                    searchModel = sm;
                    lblMeta.Text = "";
                    lblOrder.Text = "";

                    // No records hides the list, the metadata and the order controls, then tells
                    // the user nothing was found.
                    if (sm.records.Count == 0)
                    {
                        lvSearch.IsVisible = false;
                        searchResultMeta.IsVisible = false;
                        btnOrderBy.IsVisible = false;
                        lblOrder.IsVisible = false;

                        await DisplayAlert(Resx.Localization.SearchPage_Dialog_NoRecordFound_Title,
                        Resx.Localization.SearchPage_Dialog_NoRecordFound_Description,
                        Resx.Localization.SearchPage_Dialog_NoRecordFound_Ok);
                    }
                    else if (sm.records.Count == 1)
                    {
                        lblMeta.Text = "# " + sm.recordCount + "/" + sm.totalCount;
                        searchResultMeta.IsVisible = true;
                        btnOrderBy.IsVisible = false;
                        lblOrder.IsVisible = false;
                        lvSearch.IsVisible = true;
                    }
                    else
                    {
                        searchResultMeta.IsVisible = true;
                        btnOrderBy.IsVisible = true;
                        lblOrder.IsVisible = false;
                        lvSearch.IsVisible = true;
                    }

                    // Shows the records received against the server total, for example 20 records
                    // of 134 matches gives "# 20/134"; with no records the label is hidden anyway.
                    lblMeta.Text = "# " + sm.records.Count + "/" + sm.totalCount;

                    // The title ordering text is set in advance but stays hidden until the user
                    // picks an order.
                    lblOrder.Text = "- " + (Resx.Localization.SearchPage_Ordered_by + ": " + Resx.Localization.SearchPage_Dialog_OrderBy_Button_Title).ToLower();

                    toggleLoader(false);
                    // A new collection built from the result's records, so the list view always
                    // gets a fresh ItemsSource and does not share state with an earlier one.
                    lvSearch.ItemsSource = new ObservableCollection<RecordModel>(sm.records);
                    ListViewHelper.resetScroll(lvSearch, false);
                }
            }
        }

        /// <summary>
        /// Shows or hides the loading indicator; startSearch turns it on before the request and off
        /// when the reply arrives.
        /// </summary>
        private void toggleLoader(bool toggle)
        {
            loader.IsVisible = toggle;
        }
    }
}
