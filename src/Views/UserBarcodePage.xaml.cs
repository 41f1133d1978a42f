/*
 * Builds a barcode page in a web view from an HTML template embedded in the assembly. Each
 * #BARCODE# placeholder is replaced with App.um.username, and the page is loaded with a fixed base
 * URL so relative links in it resolve against that URL.
 */
using ixtaTro.Resx;
using System.IO;
using System.Reflection;
using Xamarin.Forms;

namespace ixtaTro.Views
{
    public partial class UserBarcodePage : ContentPage
    {
        public UserBarcodePage()
        {
            InitializeComponent();

            Title = Localization.UserBarcodePage_Title;
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, true);

            var assembly = typeof(UserBarcodePage).GetTypeInfo().Assembly;
            Stream stream = assembly.GetManifestResourceStream("ixtaTro.HtmlResources.barcodeUser.html");
            string text = "";
            using (var reader = new System.IO.StreamReader(stream))
            {
                text = reader.ReadToEnd();
            }

            HtmlWebViewSource html = new HtmlWebViewSource();
            text=text.Replace("#BARCODE#", App.um.username);
            html.BaseUrl = "http://opac.example/catalog/";
            html.Html = text;
            barcodeUserWebview.Source = html;
        }
    }
}
