/*
 * Builds a bindable view model for one record's detail page: it holds the record and a loading
 * flag, and composes label-style formatted strings from record fields. Each FS property builds a
 * new FormattedString on every read, pairing a bold localized caption and ": " with the record's
 * field value in medium label size. Record must be set, as the constructor does, before any FS
 * property is read, since each getter dereferences it. Changes to IsLoading and Record are
 * reported through OnPropertyChanged.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using ixtaTro.DataModels;

namespace ixtaTro.ViewModels
{
    public class DetailPageViewModel : INotifyPropertyChanged
    {

        bool _isLoading;
        public bool IsLoading
        {
            get { return _isLoading; }
            set { _isLoading = value; OnPropertyChanged("IsLoading"); }
        }

        private RecordModel _record;
        public RecordModel Record
        {
            get { return _record; }
            // Only "Record" is announced here; the FS properties derived from it raise no change
            // of their own, so a view sees new values only when it reads them again.
            set { _record = value; OnPropertyChanged("Record"); }
        }

        public FormattedString EditorFS
        {
            get
            {
                var fs = new FormattedString();

                // Caption span is bold, at the named Medium size for a Label on the current
                // platform; the value span below uses the same size with no attributes.
                fs.Spans.Add(new Span { Text = Resx.Localization.DetailPage_Label_Editor, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) });
                fs.Spans.Add(new Span { Text = ": " });
                fs.Spans.Add(new Span { Text = Record.editore, FontAttributes = FontAttributes.None, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) });

                return fs;
            }
            // Assigned values are discarded; the text always comes from Record.
            set { }
        }
        public FormattedString EditionFS
        {
            get
            {
                var fs = new FormattedString();

                fs.Spans.Add(new Span { Text = Resx.Localization.DetailPage_Label_Edition, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) });
                fs.Spans.Add(new Span { Text = ": " });
                fs.Spans.Add(new Span { Text = Record.edizione, FontAttributes = FontAttributes.None, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) });

                return fs;
            }
            set { }
        }
        public FormattedString PhysicalDescriptionFS
        {
            get
            {
                var fs = new FormattedString();

                fs.Spans.Add(new Span { Text = Resx.Localization.DetailPage_Label_PhysicalDescription, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) });
                fs.Spans.Add(new Span { Text = ": " });
                fs.Spans.Add(new Span { Text = Record.descrizione_fisica, FontAttributes = FontAttributes.None, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) });

                return fs;
            }
            set { }
        }
        public FormattedString AbstractTxtTrimmedFS
        {
            get
            {
                var fs = new FormattedString();

                // Same caption and value layout as the other FS properties, plus a trailing bold
                // bracketed expand hint.
                fs.Spans.Add(new Span { Text = Resx.Localization.DetailPage_Label_Abstract, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) });
                fs.Spans.Add(new Span { Text = ": " });
                fs.Spans.Add(new Span { Text = Record.abstractTxtTrimmed, FontAttributes = FontAttributes.None, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) });
                // With caption "Abstract", trimmed text "abc" and hint "more", the result reads
                // "Abstract: abc [more]".
                fs.Spans.Add(new Span { Text = " [" + Resx.Localization.DetailPage_Label_Abstract_Expand + "]", FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) });

                return fs;
            }
            set { }
        }

        public FormattedString AbstractTxtFS
        {
            get
            {
                var fs = new FormattedString();

                // Untrimmed counterpart of AbstractTxtTrimmedFS, with the full abstract and no
                // expand hint.
                fs.Spans.Add(new Span { Text = Resx.Localization.DetailPage_Label_Abstract, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) });
                fs.Spans.Add(new Span { Text = ": " });
                fs.Spans.Add(new Span { Text = Record.abstractTxt, FontAttributes = FontAttributes.None, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) });

                return fs;
            }
            set { }
        }

        public DetailPageViewModel(RecordModel record)
        {
            Record = record;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            // Raising is skipped when no handler is subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
