/*
 * Fetches the library list from the app-wide REST service as soon as the view model is built, and
 * exposes it through LibrariesCollection for binding. IsLoading is true only while the request is
 * awaited. A successful, parsed response replaces the whole collection, while a failed one leaves
 * the previous collection as it was, which is null on first load.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using ixtaTro.Views;
using ixtaTro.DataModels;

namespace ixtaTro.ViewModels
{
	public class LibrariesPageViewModel : INotifyPropertyChanged
	{
		private bool _isLoading;
		private ObservableCollection<LibraryModel> _librariesCollection;

		public bool IsLoading
		{
			get { return _isLoading; }
			set
			{
				_isLoading = value;
				OnPropertyChanged ("IsLoading");
			}
		}

		public ObservableCollection<LibraryModel> LibrariesCollection
		{
			get { return _librariesCollection; }
			set
			{
				_librariesCollection = value;
				OnPropertyChanged ("LibrariesCollection");
			}
		}

		public LibrariesPageViewModel()
		{
			IsLoading = false;
			// The call is not awaited, so the constructor returns before the libraries arrive.
			loadLibraries();
		}

		public async void loadLibraries ()
		{
			IsLoading = true;
			RestServiceModel callResult = await App.restService.getLibraries();
			IsLoading = false;

			if (callResult.httpRequestSuccess && callResult.parsingSuccess)
			{
				// The data object is cast to a list of LibraryModel, so the service must return
				// that type for this call.
				List<LibraryModel> libraries = (List<LibraryModel>) callResult.data;
				LibrariesCollection = new ObservableCollection<LibraryModel>(libraries);
			}
		}

		public void OnPropertyChanged (string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged (this, new PropertyChangedEventArgs (propertyName));
		}

		public event PropertyChangedEventHandler PropertyChanged;
	}
}
