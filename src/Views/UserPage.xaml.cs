/*
 * Hosts the user's tabs: a login tab chosen by App.monoLibrary at construction, plus barcode, rent
 * and reserve tabs that toggleLoggedTabs adds after login and removes again.
 */
using ixtaTro.Resx;


using Xamarin.Forms;


namespace ixtaTro.Views
{
    public partial class UserPage : TabbedPage
    {
        public static string USER_LOGIN_STATUS = "USER_LOGIN_STATUS";

        public UserPage()
        {
            InitializeComponent();

            this.Title = Localization.UserPage_Title;

            if ( App.monoLibrary )
                this.Children.Add(new UserLoginMonoLibraryPage());    
            else
                this.Children.Add(new UserLoginMultiLibraryPage());
        }

        public void toggleLoggedTabs(bool toggle)
        {
            if (toggle)
            {
                // The login tab appears again on every tab change; the tabs are added once.
                if (Children.Count > 1)
                    return;
                // Adding one tab per line keeps them in the order barcode, rent, reserve at
                // indices 1 to 3.
                this.Children.Add(new UserBarcodePage());
                this.Children.Add(new UserRentPage());
                this.Children.Add(new UserReservePage());
            } else
            {
                if (Children.Count > 1)
                {
                    // Removing from the highest index down keeps each remaining index valid; this
                    // relies on exactly the login tab plus the three added tabs being present.
                    this.Children.RemoveAt(3);
                    this.Children.RemoveAt(2);
                    this.Children.RemoveAt(1);
                }
            }
        }
    }
}
