/*
 * Holds the state the pages share as static fields; creating App fills in the REST service, an
 * empty circulation model and library list, and the user, then opens the splash screen inside a
 * navigation page.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using ixtaTro.DataModels;
using ixtaTro.Service;
using ixtaTro.Views;

namespace ixtaTro
{
	public class App : Application
	{
		public static bool debug = false;
		public static string web = "CLO";
		// The start (the phone host) sets both from its settings.
		public static string webservice_url = "http://127.0.0.1:8080/opac/iphone";
		public static string rss_url = "http://127.0.0.1:8080/rss";

		public static RestService restService;
		public static SearchModel sm;
		public static CirculationModel cm;
		public static List<LibraryModel> lms;
		public static LibraryModel lm;
		public static UserModel um;

		public static bool monoLibrary = false;
		public static string monoLibraryCodbib = "";

		public static LocalStorageService localStorageService = new LocalStorageService ();

		public App ()
		{
			restService = new RestService ();
			cm = new CirculationModel ();
			lms = new List<LibraryModel> ();
			// getUser returns null when no saved file can be read, which leaves an empty UserModel
			// with logged false.
			um = localStorageService.getUser () ?? new UserModel ();

			MainPage = new NavigationPage (new Splashscreen ());
		}
	}
}
