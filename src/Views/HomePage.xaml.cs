/*
 * Builds a home screen of six tappable image buttons across three stack columns, and each button
 * pushes a different page onto the navigation stack. One shared buttonTouched flag guards every
 * tap handler, so only one navigation starts at a time. The flag is cleared when the page appears
 * or disappears, and also by the scan paths that end without navigating. The scan button checks
 * for autofocus on Android, then runs the ZXing scanner and hands the decoded text to the search
 * page. On Windows phones the scan button is left out and an empty image fills its slot.
 */
using ixtaTro.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Mobile;

namespace ixtaTro.Views
{

    public partial class HomePage : ContentPage
    {
        /// <summary>
        /// The first tap handler to run sets this flag and every other handler checks it. A quick
        /// second tap therefore cannot push a second page before the first push finishes. It goes
        /// back to false only on appear or disappear, after the missing-autofocus alert, or when a
        /// scan returns null.
        /// </summary>
        bool buttonTouched;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Clearing the flag here re-enables the buttons when the user navigates back to this
            // page, since the tap that left the page had locked them.
            buttonTouched = false;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The flag is also cleared once another page covers this one, so the lock lasts only
            // until this page leaves the screen.
            buttonTouched = false;
        }

        public HomePage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            Title = Resx.Localization.HomePage_Title;

            // All six images share this 90 by 90 size, including the empty placeholder, so the
            // rows in the three columns line up.
            int width = 90;
            int height = 90;

            if(Device.OS == TargetPlatform.iOS)
            {
                int device_height = DeviceInfoHelper.getScreenHeight();
                int device_width = DeviceInfoHelper.getScreenWidth();

                // Only an exact 414 by 736 reading from the helper swaps in the size-specific
                // background. Any other size keeps the background defined in the XAML.
                if (device_width == 414 && device_height == 736)
                {
                    bg.Source = ImageSource.FromResource("ixtaTro.Images.ios.screen414x736.splashscreen2.png");
                }

                EmbeddedResourceHelper.printEmbeddableResources();
            }

            // The image resource names come from the localized resources, so each language can
            // point a button at a different embedded image.
            Image searchButtonImage = new Image { Aspect = Aspect.Fill, Source = ImageSource.FromResource(Resx.Localization.HomePage_ImageButton_Search) };
            searchButtonImage.WidthRequest = width;
            searchButtonImage.HeightRequest = height;
            searchButtonImage.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async o =>
                {
                    if (!buttonTouched)
                    {
                        buttonTouched = true;
                        // The search page opens with an empty query here. The scan path passes
                        // decoded barcode text into the same constructor instead.
                        await Navigation.PushAsync(new SearchPage(""));
                    }
                }),
                NumberOfTapsRequired = 1
            });

            Image scanBarcodeButtonImage = new Image { Aspect = Aspect.Fill, Source = ImageSource.FromResource(Resx.Localization.HomePage_ImageButton_ScanBarcode) };
            scanBarcodeButtonImage.WidthRequest = width;
            scanBarcodeButtonImage.HeightRequest = height;
            scanBarcodeButtonImage.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async o =>
                {
                    if (!buttonTouched)
                    {
                        buttonTouched = true;
                        // On Android the scanner starts only if the device reports autofocus.
                        // Otherwise an alert is shown, and the flag is cleared after it is
                        // dismissed so the user can tap again. Other platforms skip this check.
                        if (Device.OS == TargetPlatform.Android)
                        {
                            if (AutofocusHelper.hasAutofocus())
                            {
                                // startScanner is async void and is not awaited, so this handler
                                // returns at once. The flag stays set until the scan returns null
                                // or the page disappears.
                                startScanner();
                            }
                            else
                            {
                                await DisplayAlert(Resx.Localization.HomePage_Dialog_MissingAutofocus_Title, Resx.Localization.HomePage_Dialog_MissingAutofocus_Description, Resx.Localization.HomePage_Dialog_MissingAutofocus_Ok);
                                buttonTouched = false;
                            }
                        }
                        else
                        {
                            startScanner();
                        }

                    }
                }),
                NumberOfTapsRequired = 1
            });

            Image showcaseButtonImage = new Image { Aspect = Aspect.Fill, Source = ImageSource.FromResource(Resx.Localization.HomePage_ImageButton_Showcase) };
            showcaseButtonImage.WidthRequest = width;
            showcaseButtonImage.HeightRequest = height;
            showcaseButtonImage.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async o =>
                {
                    if (!buttonTouched)
                    {
                        buttonTouched = true;
                        await Navigation.PushAsync(new ShowcasePage());
                    }
                }),
                NumberOfTapsRequired = 1
            });

            Image userButtonImage = new Image { Aspect = Aspect.Fill, Source = ImageSource.FromResource(Resx.Localization.HomePage_ImageButton_User) };
            userButtonImage.WidthRequest = width;
            userButtonImage.HeightRequest = height;
            userButtonImage.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async o =>
                {
                    if (!buttonTouched)
                    {
                        buttonTouched = true;
                        await Navigation.PushAsync(new UserPage());
                    }
                }),
                NumberOfTapsRequired = 1
            });

            Image librariesButtonImage = new Image { Aspect = Aspect.Fill, Source = ImageSource.FromResource(Resx.Localization.HomePage_ImageButton_Info) };
            librariesButtonImage.WidthRequest = width;
            librariesButtonImage.HeightRequest = height;
            librariesButtonImage.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async o =>
                {
                    if (!buttonTouched)
                    {
                        buttonTouched = true;
                        await Navigation.PushAsync(new LibrariesPage());
                    }
                }),
                NumberOfTapsRequired = 1
            });

            Image eventsButtonImage = new Image { Aspect = Aspect.Fill, Source = ImageSource.FromResource(Resx.Localization.HomePage_ImageButton_Events) };
            eventsButtonImage.WidthRequest = width;
            eventsButtonImage.HeightRequest = height;
            eventsButtonImage.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async o => {
                    if (!buttonTouched)
                    {
                        buttonTouched = true;
                        await Navigation.PushAsync(new EventsPage());
                    }
                }),
                NumberOfTapsRequired = 1
            });

            // This placeholder is used only in the Windows-phone layout, where it takes the slot
            // the scan button has elsewhere.
            Image emptyImage = new Image { Aspect = Aspect.Fill, HeightRequest = height, WidthRequest = width, Source = ImageSource.FromResource(Resx.Localization.HomePage_ImageButton_Empty) };

            // In this layout columns 1 to 3 hold search and libraries, showcase and events, and
            // user and the empty image. Images stack top to bottom in the order they are added.
            if(Device.OS == TargetPlatform.Windows && Device.Idiom == TargetIdiom.Phone)
            {
                slcol1.Children.Add(searchButtonImage);
                slcol1.Children.Add(librariesButtonImage);

                slcol2.Children.Add(showcaseButtonImage);
                slcol2.Children.Add(eventsButtonImage);

                slcol3.Children.Add(userButtonImage);
                slcol3.Children.Add(emptyImage);
            }
            else
            {
                // In the default layout the scan button sits at the top of the middle column.
                slcol1.Children.Add(searchButtonImage);
                slcol1.Children.Add(userButtonImage);

                slcol2.Children.Add(scanBarcodeButtonImage);
                slcol2.Children.Add(librariesButtonImage);

                slcol3.Children.Add(showcaseButtonImage);
                slcol3.Children.Add(eventsButtonImage);
            }
        }

        /// <summary>
        /// A new scanner is created on each call. A non-null result navigates to the search page
        /// with the decoded text, and the flag is cleared later when this page disappears. A null
        /// result clears the flag right away.
        /// </summary>
        private async void startScanner()
        {
            var scanner = new ZXing.Mobile.MobileBarcodeScanner();
            var result = await scanner.Scan();

            if (result != null)
            {
                await Navigation.PushAsync(new SearchPage(result.Text));
            } else
            {
                buttonTouched = false;
            }
        }
    }
}
