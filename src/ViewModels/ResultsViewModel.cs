/*
 * Drives the search results screen. It holds the unfiltered series of the current results and
 * rebuilds the shown list through the results filter when filter flags change or a search within
 * results returns. It also exposes commands for selection, export to EViews, help and returning to
 * search. Assigning Results saves the backup list and hooks model change notifications, so Results
 * must be set before the filtering and search commands run. A counter fed by busy-indicator events
 * decides whether the busy indicator shows, and the Wefa and Dri flags switch the profile's
 * mnemonic preference and rename the backed-up series.
 */
using Browser.Infrastructure;
using GARRALIN.DataInsight.Database.Edx.Contracts;
using log4net;
using Magellan.EViews;
using Magellan.Searching;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Models;
using Models.Profile;
using Models.ResultsColumns;
using Models.Timeseries;
using Results.Filters;
using search_results;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Results.ViewModels
{
    public class ResultsViewModel : ViewModelBase, IResultsViewModel, INavigationAware, IHelpIdProvider
    {
        /// <summary>
        /// Unfiltered series of the current Results. Every filter or search rebuild starts from
        /// this list, so criteria never compound on an already filtered list.
        /// </summary>
        private ObservableCollection<ITimeseriesModel> _backupSeries;
        private IResultsModel _results;
        private readonly IResultsFilter _filter;
        private readonly IEventAggregator _eventAggregator;
        private readonly IUnityContainer _container;
        private readonly ITimeSeriesToEViewsExporter _exportToEviews;
        private readonly IResultsView _view;
        private readonly IUserProfileModel _profile;
        private readonly IEdxContextSetter _contextSetter;
        private readonly IColumnsVisibility _columns;

        public ResultsViewModel(IResultsView view, IEventAggregator eventAggregator, IUnityContainer container,
            IResultsFilter filter, ITimeSeriesToEViewsExporter exportToEviews, IColumnsVisibility columns, IUserProfileModel profile,
            IEdxContextSetter contextSetter)
            : base(view)
        {
            _view = view;
            _eventAggregator = eventAggregator;
            _container = container;
            _filter = filter;
            _exportToEviews = exportToEviews;
            _columns = columns;
            _profile = profile;
            _contextSetter = contextSetter;
            // Fields are set directly instead of through Wefa and Dri, so
            // ChangeMnemonicsPreferenceTo, which walks _backupSeries, does not run while that list
            // is still null.
            _dri = _profile.MnemonicPreference.Equals(MnemonicPreference.DR);
            _wefa = _profile.MnemonicPreference.Equals(MnemonicPreference.WEFA);
            BackToSearchCommand = new DelegateCommand(BackToSearchAction);
            ExportToEviewsCommand = new DelegateCommand(ExportToEviewsAction);
            // The search command is enabled only while CanSearch allows it;
            // Results_PropertyChanged re-queries it when Keyword changes.
            SearchInResultsCommand = new DelegateCommand(SearchInResultsAction, CanSearch);
            ClearSearchCommand = new DelegateCommand(ClearSearchAction);
            ExpandFiltersCommand = new DelegateCommand(ExpandFiltersAction);
            ResetFiltersCommand = new DelegateCommand(ResetFiltersAction);
            SelectAllCommand = new DelegateCommand(SelectAllAction);
            HelpCommand = new DelegateCommand(HelpAction);

            // Every busy-indicator event, whether from this class or elsewhere, adjusts the shared
            // counter in ShowHideBusyIndicator.
            eventAggregator.GetEvent<BusyIndicatorForResultsEvent>().Subscribe(ShowHideBusyIndicator);
        }

        /// <summary>
        /// Publishes the same help id that HelpId returns.
        /// </summary>
        private void HelpAction()
        {
            _eventAggregator.GetEvent<ShowHelpEvent>().Publish(HelpIds.BrowserResults);
        }


        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        public DelegateCommand BackToSearchCommand { get; set; }
        public DelegateCommand ExportToEviewsCommand { get; set; }
        public DelegateCommand SearchInResultsCommand { get; set; }
        public DelegateCommand ClearSearchCommand { get; set; }
        public DelegateCommand ExpandFiltersCommand { get; set; }
        public DelegateCommand ResetFiltersCommand { get; set; }
        public DelegateCommand SelectAllCommand { get; set; }
        public DelegateCommand HelpCommand { get; set; }

        public IColumnsVisibility Columns
        {
            get
            {
                return _columns;
            }
        }

        /// <summary>
        /// True when there are no results yet. Otherwise it is false when the keyword equals the
        /// last searched one or is blank after trimming. Example: SearchedKeyword "gdp" with
        /// Keyword "gdp" gives false, Keyword "  " gives false, and Keyword "cpi" gives true.
        /// </summary>
        private bool CanSearch()
        {
            if (Results != null)
            {
                if (!string.IsNullOrEmpty(Results.SearchedKeyword) && Results.SearchedKeyword.Equals(Results.Keyword))
                    return false;

                if (string.IsNullOrEmpty(Results.Keyword.Trim()))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Selects only the series currently shown, not the hidden ones in the backup.
        /// </summary>
        private void SelectAllAction()
        {
            this.Results.Series.ToList().ForEach(s => s.IsSelected = true);
        }

        private void ResetFiltersAction()
        {
            this.Results.ResetFilters();
        }

        private void ExpandFiltersAction()
        {
            this.Results.IsControlVisible = !this.Results.IsControlVisible;
        }

        public IResultsModel Results
        {
            get
            {
                return _results;
            }
            set
            {
                // Order matters. The backup is taken from the new Series before any filtering
                // replaces Results.Series, and the first series is selected only after that. A new
                // result starts with no search within results.
                _results = value;
                _filter.ResetSearchInResults();
                _view.ClearSorting();
                SaveOriginalResults();
                SelectFirstSeries();

                // Changes to filter properties and to Keyword on the model come back through
                // Results_PropertyChanged.
                this.Results.PropertyChanged += Results_PropertyChanged;
                OnPropertyChanged("Results");
            }
        }

        private bool _isExpanded = true;
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (value == _isExpanded)
                    return;

                _isExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }

        protected void SaveOriginalResults()
        {
            // Keeps a reference to the collection as given. Later filtering assigns new
            // collections to Results.Series, so this one stays unfiltered.
            _backupSeries = this.Results.Series;
        }

        private bool IsEmpty(ObservableCollection<ITimeseriesModel> coll)
        {
            if (coll != null)
            {
                return coll.Count().Equals(0);
            }
            return true;
        }

        /// <summary>
        /// Exports only the checked series. With none, SeriesSetEmpty shows the no-selection
        /// message and nothing is exported.
        /// </summary>
        protected void ExportToEviewsAction()
        {
            var checkedseries = _results.CheckedSeries;

            if (SeriesSetEmpty(checkedseries))
                return;
            
            _exportToEviews.Export(checkedseries);
        }

        /// <summary>
        /// Treats null and empty alike, and publishes the no-selection message itself as a side
        /// effect of returning true.
        /// </summary>
        private bool SeriesSetEmpty(IEnumerable<ITimeseriesModel> checkedseries)
        {
            if (checkedseries == null || !checkedseries.Any())
            {
                _eventAggregator.GetEvent<NoSeriesSelectedMessageEvent>().Publish(true);
                return true;
            }
            return false;
        }

        private void BackToSearchAction()
        {
            _eventAggregator.GetEvent<BackToSearchEvent>().Publish(true);
        }

        /// <summary>
        /// A filter property change copies all five flags from the model into the filter and
        /// rebuilds the shown list from the backup. A Keyword change re-queries CanSearch. Every
        /// change, whatever its name, is re-raised as a change of Results.
        /// </summary>
        private void Results_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.Results.FilterPopertyNames.Contains(e.PropertyName))
            {
                _filter.SetFilters(this.Results.Real, this.Results.Nominal, this.Results.SA, this.Results.NSA, this.Results.Discontinued);
                ShowVisibleSeries();
            }

            if (e.PropertyName.Equals("Keyword"))
            {
                SearchInResultsCommand.RaiseCanExecuteChanged();
            }
            OnPropertyChanged("Results");
        }

        #region "Search in results"

        /// <summary>
        /// Searches the whole unfiltered backup, not the shown list, with the keyword captured when
        /// the command runs. The service call runs on the worker thread. The busy indicator is
        /// raised before the call and lowered in the completion handler on every path, so the
        /// counter stays balanced.
        /// </summary>
        private void SearchInResultsAction()
        {
            _eventAggregator.GetEvent<BusyIndicatorForResultsEvent>().Publish(GetSearchWithinResultsActionArgs(true));
            using (var backgroundWorkerKw = new BackgroundWorker())
            {
                var searchService = _container.Resolve<IMagellanSearchService>();
                var searchParams = new SearchInResultsParameters(_backupSeries, Results.Keyword);
                backgroundWorkerKw.DoWork += (s, e) =>
                {
                    // The result replaces any earlier id set, even when it is null or empty.
                    _filter.seriesIds = searchService.SearchInResults(searchParams.SeriesIDs, searchParams.Keyword);
                };
                backgroundWorkerKw.RunWorkerCompleted += (s, e) =>
                {
                    // A failed search leaves the list and the id set of the last search as they were.
                    // Only a non-empty id set changes the shown list. Recording SearchedKeyword
                    // then disables the command for the same keyword.
                    if (e.Error != null)
                    {
                        Log.Error("Search within results failed", e.Error);
                    }
                    else if (AnyResultsReturned(_filter.seriesIds))
                    {
                        Results.SearchedKeyword = searchParams.Keyword;
                        Results.ClearSelection();
                        ShowVisibleSeries();

                        SearchInResultsCommand.RaiseCanExecuteChanged();
                    }
                    else
                    {
                        // An empty or null id set leaves the shown list as it was. Visible treats
                        // such a set as no id restriction, so the next rebuild shows every series
                        // that passes the flags.
                        NoResultsAction();
                    }
                    _eventAggregator.GetEvent<BusyIndicatorForResultsEvent>().Publish(GetSearchWithinResultsActionArgs(false));
                };
                backgroundWorkerKw.RunWorkerAsync();
            }
        }

        /// <summary>
        /// The same operation text marks both the start and the end of the search.
        /// </summary>
        private BusyIndicatorEventArgs GetSearchWithinResultsActionArgs(bool iamBusy)
        {
            return GetArgs(iamBusy, "Showing search within results results");
        }

        /// <summary>
        /// The shown list is the backup filtered by the current flags and ids; the first series is
        /// then selected.
        /// </summary>
        private void ShowVisibleSeries()
        {
            Results.Series = _filter.CreateSublistOfvisibleTimeseries(_backupSeries);
            SelectFirstSeries();
        }

        /// <summary>
        /// Sets both CurrentSelected and CurrentFocued to the first shown series; an empty list
        /// leaves both as they were.
        /// </summary>
        private void SelectFirstSeries()
        {
            if (Results.Series != null && Results.Series.Count > 0)
            {
                Results.CurrentSelected = Results.Series[0];
                Results.CurrentFocued = Results.Series[0];
            }
        }

        protected void NoResultsAction()
        {
            _eventAggregator.GetEvent<SearchWithoutResultsMessageEvent>().Publish(true);
        }

        protected bool AnyResultsReturned(SortedSet<ulong> set)
        {
            return set != null && set.Count > 0;
        }

        /// <summary>
        /// Despite the name, this applies every criterion of fltr.Visible (flags and discontinued
        /// state as well as ids) and returns a new collection.
        /// </summary>
        protected ObservableCollection<ITimeseriesModel> CreateSublistOfTimeseriesIfIdOnList(ObservableCollection<ITimeseriesModel> series, IResultsFilter fltr)
        {
            ObservableCollection<ITimeseriesModel> sublist = new ObservableCollection<ITimeseriesModel>();
            series.Where(fltr.Visible).ToList().ForEach(sublist.Add);
            return sublist;
        }

        
		#endregion

        /// <summary>
        /// Removes the keyword and the id restriction but keeps the flag filters, then rebuilds
        /// from the backup. Clearing SearchedKeyword lets the same keyword be searched again.
        /// </summary>
        private void ClearSearchAction()
        {
            Results.Keyword = string.Empty;
            Results.SearchedKeyword = string.Empty;
            _filter.ResetSearchInResults();
            ShowVisibleSeries();
        }

        #region INavigationAware Members

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            Log.Debug("OnNavigatedTo ResultsViewModel - load data");
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Accepts every navigation request as targeting this instance.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }




        private bool _busyIndicatorVisible;

        public bool BusyIndicatorVisible { get { return _busyIndicatorVisible; } set { if (value == _busyIndicatorVisible) return; _busyIndicatorVisible = value; OnPropertyChanged("BusyIndicatorVisible"); } }
        /// <summary>
        /// Each busy event adds one and each not-busy event subtracts one; the indicator shows
        /// while the count is above zero. Example: two starts then one end leave 1, so it stays
        /// visible. A count below zero is logged and the indicator stays hidden.
        /// </summary>
        private void ShowHideBusyIndicator(BusyIndicatorEventArgs args)
        {
            if (args == null)
                throw new ArgumentNullException("args");

            lock (this)
            {
                _busyIndicatorCount += (args.IamBusy) ? 1 : -1;
                if (_busyIndicatorCount < 0)
                    Log.DebugFormat("{0}: busy indicator count below zero", args.Operation ?? "Unknown operation");
                BusyIndicatorVisible = (_busyIndicatorCount > 0);
                
            }
        }

        private int _busyIndicatorCount;
        private bool _wefa;
        private bool _dri;

        private BusyIndicatorEventArgs GetArgs(bool iamBusy, string operation)
        {
            return new BusyIndicatorEventArgs
            {
                IamBusy = iamBusy,
                Operation = operation
            };
        }
        #endregion


        public int HelpId
        {
            get { return HelpIds.BrowserResults; }
        }

        public bool Wefa
        {
            get { return _wefa; }
            set
            {
                if (_wefa == value)
                    return;
                _wefa = value;
                OnPropertyChanged("Wefa");
                // Only switching on changes the preference; switching the flag off only raises the
                // notification.
                if (_wefa)
                {
                    ChangeMnemonicsPreferenceTo(MnemonicPreference.WEFA);
                }
            }
        }

        public bool Dri
        {
            get { return _dri; }
            set
            {
                if (_dri == value)
                    return;
                _dri = value;
                OnPropertyChanged("Dri");
                // As with Wefa, only true changes the preference, here to DR.
                if (_dri)
                {
                    ChangeMnemonicsPreferenceTo(MnemonicPreference.DR);
                }
            }
        }

        /// <summary>
        /// Updates the profile, renames every series in the backup (hidden ones included) and
        /// passes the preference to the context setter. Results must have been assigned first,
        /// since _backupSeries is null before that.
        /// </summary>
        private void ChangeMnemonicsPreferenceTo(MnemonicPreference preference)
        {
            _profile.MnemonicPreference = preference;
            _backupSeries.ToList().ForEach(s => s.UpdateSeriesName(preference));
            _contextSetter.SetMnemonicPreference(preference);
        }


        
    }
}
