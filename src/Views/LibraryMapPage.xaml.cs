/*
 * Shows one library on an embedded map and passes its coordinates to the platform's own map app.
 * The constructor keeps the model in lib and, except on Windows phones, builds the page in code.
 * That page has a map centered on the library with a labeled pin, and below it a button whose
 * click calls launchMapApp. launchMapApp turns the name and coordinates into a platform-specific
 * URI and opens it through Device.OpenUri.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Maps;

using ixtaTro.Resx;
using ixtaTro.DataModels;

namespace ixtaTro.Views
{
    public partial class LibraryMapPage : ContentPage
    {
        public LibraryModel lib;

        public LibraryMapPage(LibraryModel library)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            this.Title = Localization.LibraryMapPage_Title;

            lib = library;

            // On a Windows phone nothing is built here, so the page keeps only what
            // InitializeComponent set up.
            if (!(Device.OS == TargetPlatform.Windows && Device.Idiom == TargetIdiom.Phone))
            {
                initializePage(library);
            }
        }

        private void initializePage(LibraryModel library)
        {
            Map theMap = new Map
            {
                HeightRequest = 100,
                WidthRequest = 960,
                IsShowingUser = true,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // The region and the pin use the same position, so the pin sits at the center of a
            // one-mile radius.
            theMap.MoveToRegion(MapSpan.FromCenterAndRadius(
                new Position(library.lat, library.lng), Distance.FromMiles(1)));

            theMap.Pins.Add(new Pin
            {
                Position = new Position(library.lat, library.lng),
                Label = library.biblioteca_breve
            });

            Button button = new Button
            {
                Text = Localization.LibraryMapPage_Button_Navigate
            };

            button.Clicked += (sender, e) => launchMapApp(library.biblioteca_breve, "1", library.lat, library.lng);

            StackLayout sln = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            sln.Children.Add(button);

            StackLayout stack = new StackLayout
            {
                Spacing = 0
            };

            stack.Children.Add(theMap);
            stack.Children.Add(sln);

            this.Content = stack;
        }

        public void launchMapApp(string name, string vicinity, double lat, double lng)
        {
            // A raw ampersand would end the query value early and start a new parameter, so it
            // becomes the word "and".
            name = name.Replace("&", "and");

            // ToString follows the current culture, which may use a comma as the decimal
            // separator. For example, 45.5 prints as "45,5" and is turned back into "45.5", so
            // with a longitude of 9.2 mapLocation becomes "45.5,9.2".
            string latitude = lat.ToString().Replace(",", ".");
            string longitude = lng.ToString().Replace(",", ".");

            string mapLocation = String.Format("{0},{1}", latitude, longitude);  // coordinates for the place we're interested in

            // OnPlatform picks the iOS, Android and Windows Phone string in that order; only the
            // iOS form swaps spaces in the name for plus signs.
            Device.OpenUri(new Uri(Device.OnPlatform(// iOS doesn't know "geo:", but Google does.
                                                     String.Format("http://maps.apple.com/maps?q={0}&sll={1}",
                                                     name.Replace(' ', '+'), mapLocation),
                                                     String.Format("geo:{0}?q={1}", mapLocation, mapLocation),

                                                     // Windows Phone doesn't know "geo:", either
                                                     String.Format("bingmaps:?cp={0}&q={1}", mapLocation, name))));
        }
    }
}
