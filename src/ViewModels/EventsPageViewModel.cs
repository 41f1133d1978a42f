/*
 * Loads the event list for the events page and exposes it as an observable collection with a
 * loading flag for the view. The constructor starts loadEvents without awaiting it, so
 * EventsCollection stays null until the REST call completes successfully.
 */
using ixtaTro.DataModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Xamarin.Forms;

namespace ixtaTro.ViewModels
{
    public class EventsPageViewModel : INotifyPropertyChanged
    {

        bool _isLoading;
        public bool IsLoading
        {
            get { return _isLoading; }
            set { _isLoading = value; OnPropertyChanged("IsLoading"); }
        }

        private ObservableCollection<EventModel> _eventsCollection;
        public ObservableCollection<EventModel> EventsCollection
        {
            get { return _eventsCollection; }
            set { _eventsCollection = value; OnPropertyChanged("EventsCollection"); }
        }

        public EventsPageViewModel()
        {
            IsLoading = false;
            loadEvents();
        }

        public async void loadEvents()
        {
            IsLoading = true;
            var callResult = await App.restService.getEvents();
            // Cleared once the call returns, whether or not it succeeded.
            IsLoading = false;

            // On HTTP or parse failure the collection is left as it was and nothing is reported.
            if (callResult.httpRequestSuccess && callResult.parsingSuccess)
            {
                // The result's data must be a List<EventModel> here, or the cast throws.
                List<EventModel> data = (List<EventModel>)callResult.data;
                EventsCollection = new ObservableCollection<EventModel>(data);

            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
