/*
 * Holds one search result's series and the screen state bound to it, and raises PropertyChanged
 * for every settable property so bindings and listeners see each change. Series starts as a new
 * ObservableCollection filled from the given sequence. The five filter flags are named in
 * FilterPopertyNames, so a listener can tell a filter change from other changed properties by
 * name. CheckedSeries and ClearSelection look only at the series currently in Series.
 */
using Models.Timeseries;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Models
{
    /// <summary>
    /// A search result as the results screen shows it: the series, the filter flags and the
    /// keyword of the search within results.
    /// </summary>
    public interface IResultsModel : INotifyPropertyChanged
    {
        ObservableCollection<ITimeseriesModel> Series { get; set; }
        string Keyword { get; set; }
        string SearchedKeyword { get; set; }
        bool IsControlVisible { get; set; }
        ITimeseriesModel CurrentSelected { get; set; }
        ITimeseriesModel CurrentFocued { get; set; }
        bool Real { get; set; }
        bool Nominal { get; set; }
        bool SA { get; set; }
        bool NSA { get; set; }
        bool Discontinued { get; set; }
        /// <summary>
        /// Real, Nominal, SA, NSA, Discontinued, in that order; the array is static, so every
        /// instance returns the same one.
        /// </summary>
        string[] FilterPopertyNames { get; }
        IEnumerable<ITimeseriesModel> CheckedSeries { get; }
        void ClearSelection();
        void ResetFilters();
    }

    /// <summary>
    /// Starts with the four type flags off and Discontinued (show discontinued series) on, so
    /// nothing is filtered out.
    /// </summary>
    public class ResultsModel : IResultsModel
    {
        private ObservableCollection<ITimeseriesModel> _series;
        /// <summary>
        /// Keyword starts as an empty string, while SearchedKeyword starts as null.
        /// </summary>
        private string _keyword = string.Empty;
        private string _searchedKeyword;
        private bool _isControlVisible;
        private ITimeseriesModel _currentSelected;
        private ITimeseriesModel _currentFocued;
        private bool _real;
        private bool _nominal;
        private bool _sa;
        private bool _nsa;
        /// <summary>
        /// True means discontinued series are shown; setting it false is what hides them, which is
        /// why it starts true while the other four start false.
        /// </summary>
        private bool _discontinued = true;
        private static readonly string[] _filterPopertyNames = { "Real", "Nominal", "SA", "NSA", "Discontinued" };

        /// <summary>
        /// The ObservableCollection constructor throws ArgumentNullException on a null sequence.
        /// </summary>
        public ResultsModel(IEnumerable<ITimeseriesModel> series)
        {
            _series = new ObservableCollection<ITimeseriesModel>(series);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Replacing the collection raises only "Series"; handlers attached to the old collection's
        /// CollectionChanged do not follow it to the new one.
        /// </summary>
        public ObservableCollection<ITimeseriesModel> Series { get { return _series; } set { _series = value; OnPropertyChanged("Series"); } }
        public string Keyword { get { return _keyword; } set { _keyword = value; OnPropertyChanged("Keyword"); } }
        public string SearchedKeyword { get { return _searchedKeyword; } set { _searchedKeyword = value; OnPropertyChanged("SearchedKeyword"); } }
        public bool IsControlVisible { get { return _isControlVisible; } set { _isControlVisible = value; OnPropertyChanged("IsControlVisible"); } }
        public ITimeseriesModel CurrentSelected { get { return _currentSelected; } set { _currentSelected = value; OnPropertyChanged("CurrentSelected"); } }
        public ITimeseriesModel CurrentFocued { get { return _currentFocued; } set { _currentFocued = value; OnPropertyChanged("CurrentFocued"); } }
        public bool Real { get { return _real; } set { _real = value; OnPropertyChanged("Real"); } }
        public bool Nominal { get { return _nominal; } set { _nominal = value; OnPropertyChanged("Nominal"); } }
        public bool SA { get { return _sa; } set { _sa = value; OnPropertyChanged("SA"); } }
        public bool NSA { get { return _nsa; } set { _nsa = value; OnPropertyChanged("NSA"); } }
        public bool Discontinued { get { return _discontinued; } set { _discontinued = value; OnPropertyChanged("Discontinued"); } }

        public string[] FilterPopertyNames
        {
            get { return _filterPopertyNames; }
        }

        /// <summary>
        /// The shown series that are checked.
        /// </summary>
        public IEnumerable<ITimeseriesModel> CheckedSeries
        {
            // ToList takes a snapshot in Series order, so later checks do not change it; no
            // checked series gives an empty list.
            get { return Series.Where(s => s.IsSelected).ToList(); }
        }

        /// <summary>
        /// Unchecks the shown series.
        /// </summary>
        public void ClearSelection()
        {
            // ToList copies the series so List.ForEach can be used; each assignment raises
            // IsSelected even for series that were already unchecked.
            Series.ToList().ForEach(s => s.IsSelected = false);
        }

        /// <summary>
        /// Puts the five filter flags back to their start.
        /// </summary>
        public void ResetFilters()
        {
            // Each assignment raises its own PropertyChanged, so a listener reacting to every
            // filter flag runs up to five times here.
            Real = false;
            Nominal = false;
            SA = false;
            NSA = false;
            Discontinued = true;
        }

        private void OnPropertyChanged(string propertyName)
        {
            // The null-conditional call skips raising when nothing is subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
