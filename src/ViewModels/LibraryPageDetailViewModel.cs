/*
 * Holds one library and turns its fields into labelled FormattedString values for a detail page.
 * Each getter ending in FS builds a fresh three-span string on every read. The spans are a bold
 * localized label, a ": " separator, and the matching Library field in normal weight. Both outer
 * spans use the platform's small named size for a Label. The constructor stores the library and
 * the localized openings heading. Because the getters read Library at call time, Library must be
 * non-null before any of them is read.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using ixtaTro.DataModels;
using ixtaTro.Views;
using ixtaTro.Resx;

namespace ixtaTro.ViewModels
{
	public class LibraryPageDetailViewModel : INotifyPropertyChanged
	{
		private bool _isLoading;
		/// <summary>
		/// Source of every value shown by the FS properties, assigned by the constructor and
		/// announced as "Library" through the setter.
		/// </summary>
		private LibraryModel _library;
		private string _title;
		/// <summary>
		/// Heading text, filled from the localized openings label in the constructor.
		/// </summary>
		private string _openings;

		public bool isLoading
		{
			get { return _isLoading; }
			set
			{
				_isLoading = value;
				OnPropertyChanged ("isLoading");
			}
		}

		public LibraryModel Library
		{
			get { return _library; }
			set
			{
				_library = value;
				OnPropertyChanged ("Library");
			}
		}

		public string Title
		{
			get { return _title; }
			set
			{
				_title = value;
				OnPropertyChanged ("Title");
			}
		}

		public string Openings
		{
			get { return _openings; }
			set
			{
				_openings = value;
				OnPropertyChanged ("Openings");
			}
		}

		/// <summary>
		/// Example: if the label resource is "Address" and indirizzo holds "X", the result reads
		/// "Address: X" with only "Address" in bold.
		/// </summary>
		public FormattedString AddressFS
		{
			get
			{
				// A new instance on every read, so no two bindings share spans.
				var FS = new FormattedString ();
				FS.Spans.Add (new Span {
					Text = Localization.LibraryDetailPage_Label_Address,
					FontAttributes = FontAttributes.Bold,
					FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label))});
				// The separator span sets no font size or attributes of its own, unlike the two
				// spans around it.
				FS.Spans.Add (new Span {
					Text = ": "});
				FS.Spans.Add (new Span {
					Text = Library.indirizzo,
					FontAttributes = FontAttributes.None,
					FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label))});
				return FS;
			}
			// Any assigned value is discarded and no notification is raised; the text always comes
			// from Library.
			set{ }
		}

		/// <summary>
		/// Same three-span layout as AddressFS, with the cap field after the cap label.
		/// </summary>
		public FormattedString CapFS
		{
			get
			{
				var FS = new FormattedString ();
				FS.Spans.Add (new Span {
					Text = Localization.LibraryDetailPage_Label_Cap,
					FontAttributes = FontAttributes.Bold,
					FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label))});
				FS.Spans.Add (new Span {
					Text = ": "});
				FS.Spans.Add (new Span {
					Text = Library.cap,
					FontAttributes = FontAttributes.None,
					FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label))});
				return FS;
			}
			set{ }
		}

		/// <summary>
		/// Same layout as AddressFS, pairing the city label with the citta field.
		/// </summary>
		public FormattedString CityFS
		{
			get
			{
				var FS = new FormattedString ();
				FS.Spans.Add (new Span {
					Text = Localization.LibraryDetailPage_Label_City,
					FontAttributes = FontAttributes.Bold,
					FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label))});
				FS.Spans.Add (new Span {
					Text = ": "});
				FS.Spans.Add (new Span {
					Text = Library.citta,
					FontAttributes = FontAttributes.None,
					FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label))});
				return FS;
			}
			set{ }
		}

		/// <summary>
		/// Same layout as AddressFS, pairing the province label with the provincia field.
		/// </summary>
		public FormattedString ProvinceFS
		{
			get
			{
				var FS = new FormattedString ();
				FS.Spans.Add (new Span {
					Text = Localization.LibraryDetailPage_Label_Province,
					FontAttributes = FontAttributes.Bold,
					FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label))});
				FS.Spans.Add (new Span {
					Text = ": "});
				FS.Spans.Add (new Span {
					Text = Library.provincia,
					FontAttributes = FontAttributes.None,
					FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label))});
				return FS;
			}
			set{ }
		}

		/// <summary>
		/// Same layout as AddressFS, pairing the phone label with the telefono field.
		/// </summary>
		public FormattedString PhoneFS
		{
			get
			{
				var FS = new FormattedString ();
				FS.Spans.Add (new Span {
					Text = Localization.LibraryDetailPage_Label_Phone,
					FontAttributes = FontAttributes.Bold,
					FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label))});
				FS.Spans.Add (new Span {
					Text = ": "});
				FS.Spans.Add (new Span {
					Text = Library.telefono,
					FontAttributes = FontAttributes.None,
					FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label))});
				return FS;
			}
			set{ }
		}

		/// <summary>
		/// Same layout as AddressFS, pairing the fax label with the fax field.
		/// </summary>
		public FormattedString FaxFS
		{
			get
			{
				var FS = new FormattedString ();
				FS.Spans.Add (new Span {
					Text = Localization.LibraryDetailPage_Label_Fax,
					FontAttributes = FontAttributes.Bold,
					FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label))});
				FS.Spans.Add (new Span {
					Text = ": "});
				FS.Spans.Add (new Span {
					Text = Library.fax,
					FontAttributes = FontAttributes.None,
					FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label))});
				return FS;
			}
			set{ }
		}

		/// <summary>
		/// Same layout as AddressFS, pairing the email label with the email field.
		/// </summary>
		public FormattedString EmailFS
		{
			get
			{
				var FS = new FormattedString ();
				FS.Spans.Add (new Span {
					Text = Localization.LibraryDetailPage_Label_Email,
					FontAttributes = FontAttributes.Bold,
					FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label))});
				FS.Spans.Add (new Span {
					Text = ": "});
				FS.Spans.Add (new Span {
					Text = Library.email,
					FontAttributes = FontAttributes.None,
					FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label))});
				return FS;
			}
			set{ }
		}

		/// <summary>
		/// Same layout as AddressFS, pairing the web site label with the internet field.
		/// </summary>
		public FormattedString WebSiteFS
		{
			get
			{
				var FS = new FormattedString ();
				FS.Spans.Add (new Span {
					Text = Localization.LibraryDetailPage_Label_WebSite,
					FontAttributes = FontAttributes.Bold,
					FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label))});
				FS.Spans.Add (new Span {
					Text = ": "});
				FS.Spans.Add (new Span {
					Text = Library.internet,
					FontAttributes = FontAttributes.None,
					FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label))});
				return FS;
			}
			set{ }
		}

		/// <summary>
		/// Same layout as AddressFS, pairing the Monday label with the lun field.
		/// </summary>
		public FormattedString MondayFS
		{
			get
			{
				var FS = new FormattedString ();
				FS.Spans.Add (new Span {
					Text = Localization.LibraryDetailPage_Label_Monday,
					FontAttributes = FontAttributes.Bold,
					FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label))});
				FS.Spans.Add (new Span {
					Text = ": "});
				FS.Spans.Add (new Span {
					Text = Library.lun,
					FontAttributes = FontAttributes.None,
					FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label))});
				return FS;
			}
			set{ }
		}

		/// <summary>
		/// Same layout as AddressFS, pairing the Tuesday label with the mar field.
		/// </summary>
		public FormattedString TuesdayFS
		{
			get
			{
				var FS = new FormattedString ();
				FS.Spans.Add (new Span {
					Text = Localization.LibraryDetailPage_Label_Tuesday,
					FontAttributes = FontAttributes.Bold,
					FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label))});
				FS.Spans.Add (new Span {
					Text = ": "});
				FS.Spans.Add (new Span {
					Text = Library.mar,
					FontAttributes = FontAttributes.None,
					FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label))});
				return FS;
			}
			set{ }
		}

		/// <summary>
		/// Same layout as AddressFS, pairing the Wednesday label with the mer field.
		/// </summary>
		public FormattedString WednesdayFS
		{
			get
			{
				var FS = new FormattedString ();
				FS.Spans.Add (new Span {
					Text = Localization.LibraryDetailPage_Label_Wednesday,
					FontAttributes = FontAttributes.Bold,
					FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label))});
				FS.Spans.Add (new Span {
					Text = ": "});
				FS.Spans.Add (new Span {
					Text = Library.mer,
					FontAttributes = FontAttributes.None,
					FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label))});
				return FS;
			}
			set{ }
		}

		/// <summary>
		/// Same layout as AddressFS, pairing the Thursday label with the gio field.
		/// </summary>
		public FormattedString ThursdayFS
		{
			get
			{
				var FS = new FormattedString ();
				FS.Spans.Add (new Span {
					Text = Localization.LibraryDetailPage_Label_Thursday,
					FontAttributes = FontAttributes.Bold,
					FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label))});
				FS.Spans.Add (new Span {
					Text = ": "});
				FS.Spans.Add (new Span {
					Text = Library.gio,
					FontAttributes = FontAttributes.None,
					FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label))});
				return FS;
			}
			set{ }
		}

		/// <summary>
		/// Same layout as AddressFS, pairing the Friday label with the ven field.
		/// </summary>
		public FormattedString FridayFS
		{
			get
			{
				var FS = new FormattedString ();
				FS.Spans.Add (new Span {
					Text = Localization.LibraryDetailPage_Label_Friday,
					FontAttributes = FontAttributes.Bold,
					FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label))});
				FS.Spans.Add (new Span {
					Text = ": "});
				FS.Spans.Add (new Span {
					Text = Library.ven,
					FontAttributes = FontAttributes.None,
					FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label))});
				return FS;
			}
			set{ }
		}

		/// <summary>
		/// Same layout as AddressFS, pairing the Saturday label with the sab field.
		/// </summary>
		public FormattedString SaturdayFS
		{
			get
			{
				var FS = new FormattedString ();
				FS.Spans.Add (new Span {
					Text = Localization.LibraryDetailPage_Label_Saturday,
					FontAttributes = FontAttributes.Bold,
					FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label))});
				FS.Spans.Add (new Span {
					Text = ": "});
				FS.Spans.Add (new Span {
					Text = Library.sab,
					FontAttributes = FontAttributes.None,
					FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label))});
				return FS;
			}
			set{ }
		}

		/// <summary>
		/// Same layout as AddressFS, pairing the Sunday label with the dom field.
		/// </summary>
		public FormattedString SundayFS
		{
			get
			{
				var FS = new FormattedString ();
				FS.Spans.Add (new Span {
					Text = Localization.LibraryDetailPage_Label_Sunday,
					FontAttributes = FontAttributes.Bold,
					FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label))});
				FS.Spans.Add (new Span {
					Text = ": "});
				FS.Spans.Add (new Span {
					Text = Library.dom,
					FontAttributes = FontAttributes.None,
					FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label))});
				return FS;
			}
			set{ }
		}

		/// <summary>
		/// Assigns Library through its setter, so "Library" is raised, and then sets Openings;
		/// Title is not set here.
		/// </summary>
		public LibraryPageDetailViewModel(LibraryModel library)
		{
			this.Library = library;
			this.Openings = Localization.LibraryDetailPage_Label_Openings;
		}

		/// <summary>
		/// Raises PropertyChanged with the given name only when at least one handler is attached;
		/// the name must match a property's name exactly for bindings to refresh.
		/// </summary>
		public void OnPropertyChanged (string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged (this, new PropertyChangedEventArgs (propertyName));
		}

		public event PropertyChangedEventHandler PropertyChanged;
	}
}
