/*
 * Backs a search page. The bound query and filter feed SearchCommand, which runs Search against
 * the app-wide REST service and publishes the hits as RecordCollection. SearchByCommand stores its
 * parameter's text as the filter, which starts as "all". isLoading is true only while a request is
 * awaited, and a failed or unparsed response leaves earlier results in place.
 */
using System;
using System.ComponentModel;
using System.Net.Http;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;
using ixtaTro.DataModels;
using ixtaTro.Views;

namespace ixtaTro.ViewModels
{
	public class SearchPageViewModel : INotifyPropertyChanged
	{
		private bool _isLoading;

		private string _searchQuery;
		private string _searchBy;
		private string _searchbarPlaceholder;
		private ObservableCollection<RecordModel> _recordCollection;

		public bool isLoading
		{
			get { return _isLoading; }
			set
			{
				_isLoading = value;
				OnPropertyChanged ("isLoading");
			}
		}
		public string SearchQuery
		{
			get { return _searchQuery; }
			set
			{
				_searchQuery = value;
				OnPropertyChanged ("SearchQuery");
			}
		}

		public string SearchBy
		{
			get { return _searchBy; }
			set
			{
				_searchBy = value;
				OnPropertyChanged ("SearchBy");
			}
		}

		public string SearchbarPlaceholder
		{
			get { return _searchbarPlaceholder; }
			set
			{
				_searchbarPlaceholder = value;
				OnPropertyChanged ("SearchbarPlaceholder");
			}
		}

		public ObservableCollection<RecordModel> RecordCollection
		{
			get { return _recordCollection; }
			set
			{
				_recordCollection = value;
				OnPropertyChanged ("RecordCollection");
			}
		}

		public ICommand SearchCommand { get; set; }
		public ICommand SearchByCommand { get; set; }
		public ICommand OrderByCommand { get; set; }

		public SearchPageViewModel()
		{
			SearchCommand = new Command(Search);
			// The command parameter's ToString value becomes SearchBy, which the next Search sends
			// as the first argument.
			SearchByCommand = new Command<object>(obj => SearchBy = obj.ToString());

			SearchbarPlaceholder = "test";
			SearchBy = "all";
			isLoading = false;
		}

		public async void Search()
		{
			// A null or empty query returns at once, with no request and no change to isLoading or
			// the results.
			if (!string.IsNullOrEmpty(SearchQuery))
			{
				isLoading = true;
				RestServiceModel callResult = await App.restService.getSearchResults(SearchBy, SearchQuery);
				isLoading = false;

				if (callResult.httpRequestSuccess && callResult.parsingSuccess)
				{
					// The payload is cast to SearchModel, and its records are copied into a new
					// collection, so bindings see a single RecordCollection change.
					SearchModel searchResult = (SearchModel) callResult.data;
					this.RecordCollection = new ObservableCollection<RecordModel>(searchResult.records);
				}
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
