using ixtaTro.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Mobile;

namespace ixtaTro.Views
{

    public partial class HomePage : ContentPage
    {
        /// <summary>
        /// Single guard shared by every tile: the first tap sets it and later taps do nothing, so a
        /// fast double tap cannot push two pages or open two scanners.
        /// </summary>
        bool buttonTouched;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Reset on return so the tiles respond again after the pushed page or the scanner is
            // closed.
            buttonTouched = false;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            buttonTouched = false;
        }

        public HomePage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            Title = Resx.Localization.HomePage_Title;

            // All tiles, including the filler, share this 90x90 request so the three columns line
            // up.
            int width = 90;
            int height = 90;

            if(Device.OS == TargetPlatform.iOS)
            {
                int device_height = DeviceInfoHelper.getScreenHeight();
                int device_width = DeviceInfoHelper.getScreenWidth();

                // Only a 414x736 iOS screen gets this background; every other size keeps the image
                // from the XAML, which sets no source.
                if (device_width == 414 && device_height == 736)
                {
                    bg.Source = ImageSource.FromResource("ixtaTro.Images.ios.screen414x736.splashscreen2.png");
                }

                EmbeddedResourceHelper.printEmbeddableResources();
            }

            Image buttonOneImage = new Image { Aspect = Aspect.Fill, Source = ImageSource.FromResource(Resx.Localization.HomePage_ImageButton_Search) };
            buttonOneImage.WidthRequest = width;
            buttonOneImage.HeightRequest = height;
            buttonOneImage.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async o =>
                {
                    if (!buttonTouched)
                    {
                        buttonTouched = true;
                        await Navigation.PushAsync(new SearchPage(""));
                    }
                }),
                NumberOfTapsRequired = 1
            });

            Image buttonTwoImage = new Image { Aspect = Aspect.Fill, Source = ImageSource.FromResource(Resx.Localization.HomePage_ImageButton_ScanBarcode) };
            buttonTwoImage.WidthRequest = width;
            buttonTwoImage.HeightRequest = height;
            buttonTwoImage.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async o =>
                {
                    if (!buttonTouched)
                    {
                        buttonTouched = true;
                        // Only Android is checked for autofocus; other platforms open the scanner
                        // directly.
                        if (Device.OS == TargetPlatform.Android)
                        {
                            bool hasAutofocus = true;
                            if (AutofocusHelper.hasAutofocus())
                            {
                                hasAutofocus = true;
                            }
                            else
                            {
                                hasAutofocus = false;
                            }

                            if (hasAutofocus)
                            {
                                startScanner();
                            }
                            else
                            {
                                // The guard is released only after the alert is dismissed, so taps
                                // made while it is showing are ignored.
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

            Image buttonThreeImage = new Image { Aspect = Aspect.Fill, Source = ImageSource.FromResource(Resx.Localization.HomePage_ImageButton_Showcase) };
            buttonThreeImage.WidthRequest = width;
            buttonThreeImage.HeightRequest = height;
            buttonThreeImage.GestureRecognizers.Add(new TapGestureRecognizer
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

            Image buttonFourImage = new Image { Aspect = Aspect.Fill, Source = ImageSource.FromResource(Resx.Localization.HomePage_ImageButton_User) };
            buttonFourImage.WidthRequest = width;
            buttonFourImage.HeightRequest = height;
            buttonFourImage.GestureRecognizers.Add(new TapGestureRecognizer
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

            Image buttonFiveImage = new Image { Aspect = Aspect.Fill, Source = ImageSource.FromResource(Resx.Localization.HomePage_ImageButton_Info) };
            buttonFiveImage.WidthRequest = width;
            buttonFiveImage.HeightRequest = height;
            buttonFiveImage.GestureRecognizers.Add(new TapGestureRecognizer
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

            Image buttonSixImage = new Image { Aspect = Aspect.Fill, Source = ImageSource.FromResource(Resx.Localization.HomePage_ImageButton_Events) };
            buttonSixImage.WidthRequest = width;
            buttonSixImage.HeightRequest = height;
            buttonSixImage.GestureRecognizers.Add(new TapGestureRecognizer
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

            // Filler that keeps the third column as tall as the others when the Windows phone
            // layout drops the scan tile.
            Image emptyImage = new Image { Aspect = Aspect.Fill, HeightRequest = height, WidthRequest = width, Source = ImageSource.FromResource(Resx.Localization.HomePage_ImageButton_Empty) };

            // Windows phones get no scan tile; its slot goes to the filler and the remaining tiles
            // shift columns. Each tile is added to exactly one column in either branch.
            if(Device.OS == TargetPlatform.Windows && Device.Idiom == TargetIdiom.Phone)
            {
                slcol1.Children.Add(buttonOneImage);
                slcol1.Children.Add(buttonFiveImage);

                slcol2.Children.Add(buttonThreeImage);
                slcol2.Children.Add(buttonSixImage);

                slcol3.Children.Add(buttonFourImage);
                slcol3.Children.Add(emptyImage);
            }
            else
            {
                slcol1.Children.Add(buttonOneImage);
                slcol1.Children.Add(buttonFourImage);

                slcol2.Children.Add(buttonTwoImage);
                slcol2.Children.Add(buttonFiveImage);

                slcol3.Children.Add(buttonThreeImage);
                slcol3.Children.Add(buttonSixImage);
            }
        }

        /// <summary>
        /// async void: the caller cannot await it, so the tap handler returns before scanning
        /// finishes and buttonTouched stays set for the whole scan.
        /// </summary>
        private async void startScanner()
        {
            var scanner = new ZXing.Mobile.MobileBarcodeScanner();
            var result = await scanner.Scan();

            // A null result means no code was read; the guard is released so the tiles work again.
            // On success it stays set until this page appears again.
            if (result != null)
            {
                // The scanned text is passed to the search page as its starting query, the same
                // page the search tile opens with an empty string.
                await Navigation.PushAsync(new SearchPage(result.Text));
            } else
            {
                buttonTouched = false;
            }
        }
    }
}
