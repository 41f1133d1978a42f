/*
 * Shows the showcase categories as a list and opens a ShowcaseListPage for the tapped one. Each
 * entry pairs a localized title with a type code. ShowcaseListPage sends that code to the showcase
 * service and matches it against these constants to choose its own title.
 */
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ixtaTro.Helpers;
using ixtaTro.DataModels;

namespace ixtaTro.Views
{
    public partial class ShowcasePage : ContentPage
    {

        /// <summary>
        /// Type codes for the showcase categories, public so that ShowcaseListPage can compare
        /// against them and pass them to getShowcaseResults.
        /// </summary>
        public const string SHOWCASE_TYPE_NOVT = "NOVT";
        public const string SHOWCASE_TYPE_MON = "MON";
        public const string SHOWCASE_TYPE_MUS = "MUS";
        public const string SHOWCASE_TYPE_FLM = "FLM";
        public const string SHOWCASE_TYPE_BOOK = "B";

        public ShowcasePage()
        {
            InitializeComponent();

            Title = Resx.Localization.ShowcasePage_Title;

            var showcaseItems = new List<ShowcaseModel>();

            var showcaseBook = new ShowcaseModel();
            showcaseBook.title = Resx.Localization.ShowcasePage_Filter_Book;
            showcaseBook.type = SHOWCASE_TYPE_BOOK;

            var showcaseMusic = new ShowcaseModel();
            showcaseMusic.title = Resx.Localization.ShowcasePage_Filter_Music;
            showcaseMusic.type = SHOWCASE_TYPE_MUS;

            var showcaseFilm = new ShowcaseModel();
            showcaseFilm.title = Resx.Localization.ShowcasePage_Filter_Film;
            showcaseFilm.type = SHOWCASE_TYPE_FLM;

            var showcaseMonograph = new ShowcaseModel();
            showcaseMonograph.title = Resx.Localization.ShowcasePage_Filter_Monograph;
            showcaseMonograph.type = SHOWCASE_TYPE_MON;

            var showcaseHighlight = new ShowcaseModel();
            showcaseHighlight.title = Resx.Localization.ShowcasePage_Filter_Highlight;
            showcaseHighlight.type = SHOWCASE_TYPE_NOVT;

            // Only the book, music and film entries go into the bound list, in this order.
            showcaseItems.Add(showcaseBook);
            showcaseItems.Add(showcaseMusic);
            showcaseItems.Add(showcaseFilm);

            lvShowcase.ItemsSource = showcaseItems;

            lvShowcase.ItemSelected += (object sender, SelectedItemChangedEventArgs e) =>
            {
                // Ignores the null selection raised when the selection is cleared below; clearing
                // it also lets the same category be tapped again.
                if (e.SelectedItem == null)
                    return;
                var showcaseListPage = new ShowcaseListPage((ShowcaseModel)e.SelectedItem);
                lvShowcase.SelectedItem = null;
                Navigation.PushAsync(showcaseListPage);
            };
        }

    }
}
