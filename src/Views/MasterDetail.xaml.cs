/*
 * Runs a catalogue search from the master pane and shows the chosen result in the detail pane. The
 * constructor fills the search-field picker, wires up the search bar, the ordering button and the
 * result list, and starts a search at once when given a barcode. startSearch trims the query and
 * calls App.restService.getSearchResults with the picker's key. It reports network or parsing
 * failures, or stores the returned SearchModel in searchModel. The ordering button sorts that
 * stored record list in place and rebinds the list view to a fresh copy, so it relies on a search
 * having set searchModel. Selecting a record replaces Detail with a DetailPage and closes the
 * master pane.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ixtaTro.DataModels;
using ixtaTro.Helpers;

namespace ixtaTro.Views
{
    public partial class MasterDetail : MasterDetailPage
    {
        private ObservableCollection<RecordModel> records = new ObservableCollection<RecordModel>();
        /// <summary>
        /// Maps each query key sent to the search service to its localized picker label; the picker
        /// shows the values, and getSearchByPickerParam maps a chosen label back to its key.
        /// </summary>
        private Dictionary<string, string> searchByParams = new Dictionary<string, string>();
        /// <summary>
        /// Key of the field to search, passed to getSearchResults; it starts as "all" and then
        /// follows the picker.
        /// </summary>
        private string searchBy;
        /// <summary>
        /// Result of the last successful search, whose records list the ordering handler sorts; it
        /// stays null until a search has returned.
        /// </summary>
        private SearchModel searchModel;

        public MasterDetail(string barcode = "")
        {
            InitializeComponent();

            Title = Resx.Localization.SearchPage_Title;
            Master.Title = "< " + Resx.Localization.SearchPage_Title;

            searchByParams.Add("all", Resx.Localization.SearchPage_FilterAll);
            searchByParams.Add("titolo", Resx.Localization.SearchPage_FilterTitle);
            searchByParams.Add("autore", Resx.Localization.SearchPage_FilterAuthor);
            searchByParams.Add("soggetto", Resx.Localization.SearchPage_FilterSubject);


            sbSearch.SearchButtonPressed += async (object sender, EventArgs e) =>
            {
                // Null or empty text gets an alert here; whitespace-only text passes this check
                // and is dropped silently by startSearch after trimming.
                if (sbSearch.Text == null || sbSearch.Text == "")
                {
                    await DisplayAlert(
                        Resx.Localization.Dialog_Title_Error,
                        Resx.Localization.SearchPage_Dialog_Empty_Search_Field,
                        Resx.Localization.Dialog_Button_OK);

                    return;
                }

                // Checked before each search started from the button, so an offline device gets an
                // alert instead of sending a request.
                if (!NetworkHelper.checkInternetConnectionDS())
                {
                    await DisplayAlert(
                        Resx.Localization.Dialog_Title_Error,
                        Resx.Localization.Dialog_NoInternet,
                        Resx.Localization.Dialog_Button_OK);

                    return;
                }

                startSearch();
            };


            // Set directly because the SelectedIndex assignment inside setSearchByPicker runs
            // before the SelectedIndexChanged handler below is attached, so that first selection
            // never reaches searchBy.
            searchBy = "all";
            setSearchByPicker();


            searchByPicker.SelectedIndexChanged += (object sender, EventArgs e) =>
            {
                searchBy = getSearchByPickerParam(searchByPicker.Items[searchByPicker.SelectedIndex]);
            };

            btnOrderBy.Text = Resx.Localization.SearchPage_OrderByButton;

            btnOrderBy.Clicked += async (object sender, EventArgs e) =>
            {
                // The sheet returns the text of the tapped option, so the branches below match on
                // these same localized strings; cancel matches none of them and leaves the order
                // unchanged.
                var orderByParams = new string[] {
                    Resx.Localization.SearchPage_Dialog_OrderBy_Button_Title,
                    Resx.Localization.SearchPage_Dialog_OrderBy_Button_Author,
                    Resx.Localization.SearchPage_Dialog_OrderBy_Button_DateAsc,
                    Resx.Localization.SearchPage_Dialog_OrderBy_Button_DateDesc
                };

                var action = await DisplayActionSheet(
                    Resx.Localization.SearchPage_Dialog_OrderBy_Title,
                    Resx.Localization.SearchPage_Dialog_OrderBy_Cancel,
                    null,
                    orderByParams);

                if (action == Resx.Localization.SearchPage_Dialog_OrderBy_Button_Title)
                {
                    // The whole label, localized prefix included, is lowercased; for example
                    // "Ordered by: Title" becomes "- ordered by: title".
                    lblOrder.Text = "- " + (Resx.Localization.SearchPage_Ordered_by + ": " + Resx.Localization.SearchPage_Dialog_OrderBy_Button_Title).ToLower();

                    // Sorts the stored list in place with culture-aware String.Compare, where a
                    // null title sorts before any text; List.Sort is not stable, so records with
                    // equal titles may swap places.
                    searchModel.records.Sort(delegate (RecordModel x, RecordModel y)
                    {
                        return String.Compare(x.titolo, y.titolo);
                    });

                    // The list view is bound to a copy made from the old order, so sorting the
                    // model's list alone would not change it; binding a new collection shows the
                    // sorted order.
                    lvSearch.ItemsSource = new ObservableCollection<RecordModel>(searchModel.records);
                }
                else if (action == Resx.Localization.SearchPage_Dialog_OrderBy_Button_Author)
                {
                    lblOrder.Text = "- " + (Resx.Localization.SearchPage_Ordered_by + ": " + Resx.Localization.SearchPage_Dialog_OrderBy_Button_Author).ToLower();

                    searchModel.records.Sort(delegate (RecordModel x, RecordModel y)
                    {
                        return String.Compare(x.autore, y.autore);
                    });

                    lvSearch.ItemsSource = new ObservableCollection<RecordModel>(searchModel.records);
                }
                else if (action == Resx.Localization.SearchPage_Dialog_OrderBy_Button_DateAsc)
                {
                    lblOrder.Text = "- " + (Resx.Localization.SearchPage_Ordered_by + ": " + Resx.Localization.SearchPage_Dialog_OrderBy_Button_DateAsc).ToLower();

                    // Compares data1 as integers, and text that does not parse counts as 0; for
                    // data1 values "2005", "n.d." and "1998" the ascending order is n.d. (0),
                    // 1998, 2005.
                    searchModel.records.Sort(delegate (RecordModel r1, RecordModel r2)
                    {
                        int integerValue1, integerValue2;

                        if (!int.TryParse(r1.data1, out integerValue1))
                        {
                            integerValue1 = 0;
                        }

                        if (!int.TryParse(r2.data1, out integerValue2))
                        {
                            integerValue2 = 0;
                        }

                        return integerValue1.CompareTo(integerValue2);
                    });

                    lvSearch.ItemsSource = new ObservableCollection<RecordModel>(searchModel.records);
                }
                else if (action == Resx.Localization.SearchPage_Dialog_OrderBy_Button_DateDesc)
                {
                    lblOrder.Text = "- " + (Resx.Localization.SearchPage_Ordered_by + ": " + Resx.Localization.SearchPage_Dialog_OrderBy_Button_DateDesc).ToLower();

                    searchModel.records.Sort(delegate (RecordModel r1, RecordModel r2)
                    {
                        int integerValue1, integerValue2;

                        if (!int.TryParse(r1.data1, out integerValue1))
                        {
                            integerValue1 = 0;
                        }

                        if (!int.TryParse(r2.data1, out integerValue2))
                        {
                            integerValue2 = 0;
                        }

                        // The arguments are swapped relative to the ascending case, so unparsable
                        // entries (0) move to the end: 2005, 1998, n.d.
                        return integerValue2.CompareTo(integerValue1);
                    });

                    lvSearch.ItemsSource = new ObservableCollection<RecordModel>(searchModel.records);
                }
            };

            // Hidden until a search returns at least one record.
            lvSearch.IsVisible = false;

            lvSearch.ItemSelected += (object sender, SelectedItemChangedEventArgs e) =>
            {
                // Each selection replaces the whole detail stack with a new NavigationPage, then
                // closes the master pane so the detail is visible.
                DetailPage detailPage = new DetailPage((RecordModel)e.SelectedItem);
                Detail = new NavigationPage(detailPage);
                IsPresented = false;

                Title = Resx.Localization.DetailPage_Title;
            };

            // A non-empty barcode runs a search straight away with the barcode as the query text
            // and the default "all" field.
            if (barcode != "")
            {
                sbSearch.Text = barcode;
                startSearch();
            }
        }

        /// <summary>
        /// Fills the picker with the labels in the dictionary's enumeration order and selects the
        /// first one.
        /// </summary>
        private void setSearchByPicker()
        {
            foreach (var item in searchByParams)
            {
                searchByPicker.Items.Add(item.Value);
            }

            searchByPicker.SelectedIndex = 0;
        }

        /// <summary>
        /// Reverse lookup from label to key: the first entry whose label equals selectedParam wins,
        /// and no match returns an empty string.
        /// </summary>
        private string getSearchByPickerParam(string selectedParam)
        {
            var result = "";

            foreach (var item in searchByParams)
            {
                if (selectedParam == item.Value)
                {
                    result = item.Key;
                    break;
                }
            }

            return result;
        }

        private async void startSearch()
        {
            // Normalizes the query and writes the trimmed text back to the search bar, so the user
            // sees exactly what is sent.
            var searchText = sbSearch.Text == null ? "" : sbSearch.Text;
            searchText = searchText.Trim();

            sbSearch.Text = searchText;

            if (searchText == "")
            {
                return;
            }

            // The loader stays visible while the service call is awaited and is hidden before any
            // alert is shown.
            toggleLoader(true);

            var response = await App.restService.getSearchResults(searchBy, searchText);

            toggleLoader(false);

            // HTTP failure is reported before parse failure, and either one returns before
            // searchModel is replaced, so the previous results stay on screen.
            if (!response.httpRequestSuccess)
            {
                await DisplayAlert(
                    Resx.Localization.Dialog_Title_Error,
                    Resx.Localization.Dialog_NetworkError,
                    Resx.Localization.Dialog_Button_OK);

                return;
            }

            if (!response.parsingSuccess)
            {
                await DisplayAlert(
                    Resx.Localization.Dialog_Title_Error,
                    Resx.Localization.Dialog_ParsingError,
                    Resx.Localization.Dialog_Button_OK);

                return;
            }

            var mySearchModel = (SearchModel)response.data;
            // Kept for the ordering handler, which sorts this model's list.
            searchModel = mySearchModel;

            lblMeta.Text = "";
            lblOrder.Text = "";

            // With no records the result controls are hidden and an alert is shown; the list is
            // still bound to the empty collection at the end.
            if (mySearchModel.records.Count == 0)
            {
                lvSearch.IsVisible = false;
                searchResultMeta.IsVisible = false;
                btnOrderBy.IsVisible = false;
                lblOrder.IsVisible = false;

                await DisplayAlert(
                    Resx.Localization.SearchPage_Dialog_NoRecordFound_Title,
                    Resx.Localization.SearchPage_Dialog_NoRecordFound_Description,
                    Resx.Localization.SearchPage_Dialog_NoRecordFound_Ok);
            }
            else if (mySearchModel.records.Count == 1)
            {
                // With a single record the count and the list are shown, but the ordering controls
                // are hidden because there is nothing to reorder.
                lblMeta.Text = "# " + mySearchModel.recordCount + "/" + mySearchModel.totalCount;
                searchResultMeta.IsVisible = true;
                btnOrderBy.IsVisible = false;
                lblOrder.IsVisible = false;
                lvSearch.IsVisible = true;
            }
            else
            {
                searchResultMeta.IsVisible = true;
                btnOrderBy.IsVisible = true;
                lblOrder.IsVisible = true;
                lvSearch.IsVisible = true;
            }

            // Shows the records received over the total the service reports, so 20 records out of
            // 134 matches gives "# 20/134"; this replaces the text set in the single-record
            // branch.
            lblMeta.Text = "# " + mySearchModel.records.Count.ToString() + "/" + mySearchModel.totalCount.ToString();
            // Each new result set resets the ordering label to the title option, while the records
            // are bound in the order the service returned them.
            lblOrder.Text = "- " + (Resx.Localization.SearchPage_Ordered_by + ": " + Resx.Localization.SearchPage_Dialog_OrderBy_Button_Title).ToLower();

            toggleLoader(false);

            // Binds a copy of the list, which is why the ordering handler must rebind after
            // sorting searchModel.records.
            lvSearch.ItemsSource = new ObservableCollection<RecordModel>(mySearchModel.records);
        }

        /// <summary>
        /// Shows or hides the loader view.
        /// </summary>
        private void toggleLoader(bool toggle)
        {
            loader.IsVisible = toggle;
        }
    }
}
