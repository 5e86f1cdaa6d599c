/*
 * Drives ResultsViewModel through a Unity container wired as the module would wire it. A double
 * stands in for the view, and the search service searches the fixture series. xUnit makes a new
 * instance for each test, so the container, events, profile and fixture start fresh. The
 * constructor assigns the result, which triggers the first display. Search tests wait for the
 * busy-off message, which comes after the list is shown.
 */
using Browser.Infrastructure;
using GARRALIN.DataInsight.Database.Edx.Contracts;
using Magellan;
using Magellan.EViews;
using Magellan.Searching;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Models;
using Models.Profile;
using Models.ResultsColumns;
using Models.Timeseries;
using Results.Filters;
using Results.ViewModels;
using search_results;
using Stubs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Unity;
using Unity.Lifetime;
using Xunit;

namespace Results.Tests
{
    /// <summary>
    /// Stands in for the WPF view, which cannot be created under Mono.
    /// </summary>
    internal class ResultsViewDouble : IResultsView
    {
        public object DataContext { get; set; }
        /// <summary>
        /// Counts ClearSorting calls so a test can check that the first display cleared sorting
        /// exactly once.
        /// </summary>
        public int SortingCleared;

        public void ClearSorting()
        {
            SortingCleared++;
        }
    }

    internal class FailingSearchService : IMagellanSearchService
    {
        public SortedSet<ulong> SearchInResults(IEnumerable<ulong> seriesIds, string keyword)
        {
            // Throws on every call. The failed-search test registers it only after the view model
            // exists and still expects that search to fail.
            throw new InvalidOperationException("The search server is down.");
        }
    }

    public class ResultsViewModelTests
    {
        private readonly IUnityContainer _container = new UnityContainer();
        private readonly ResultsViewDouble _view = new ResultsViewDouble();
        private readonly IEventAggregator _events = new EventAggregator();
        private readonly IUserProfileModel _profile = new UserProfileModel();
        private readonly ObservableCollection<ITimeseriesModel> _series = ResultsFilterTests.Series();
        private readonly IResultsModel _results;
        private readonly ResultsViewModel _viewModel;

        public ResultsViewModelTests()
        {
            // What the host hands the module.
            _container.RegisterInstance(_events);
            // Generic inference uses the fields' declared interface types, so _events above and
            // _profile here are registered as IEventAggregator and IUserProfileModel.
            _container.RegisterInstance(_profile);
            _container.RegisterInstance<IColumnsVisibility>(new ColumnsVisibility());
            _container.RegisterInstance<IMagellanSearchService>(new SearchServer(_series));
            // ResultsModule.Initialize's registrations, with the double for the view.
            _container.RegisterType<IResultsFilter, ResultsFilter>();
            // The double is registered as an instance, so the view model gets it and sets the
            // double's DataContext to itself.
            _container.RegisterInstance<IResultsView>(_view);
            // One view model per container, so every later Resolve returns the instance made here.
            _container.RegisterType<IResultsViewModel, ResultsViewModel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ITimeSeriesToEViewsExporter, TimeSeriesToEViewsExporter>();
            _container.RegisterType<IEdxContextSetter, EdxContextSetter>();
            _viewModel = (ResultsViewModel)_container.Resolve<IResultsViewModel>();
            _results = new ResultsModel(_series);
            // Assigning the result triggers the first display that
            // ShowingAResultSelectsTheFirstSeriesAndClearsSorting checks.
            _viewModel.Results = _results;
        }

        private ulong[] Shown()
        {
            return _results.Series.Select(s => s.SeriesId).ToArray();
        }

        /// <summary>
        /// Runs the search and waits for its busy-off message, which comes after the list is shown.
        /// </summary>
        private async Task Search(string keyword)
        {
            var busyOff = new TaskCompletionSource<bool>();
            // The subscriber stays after the search. TrySetResult ignores any busy-off message
            // after the first, so a second search in the same test does not throw.
            _events.GetEvent<BusyIndicatorForResultsEvent>().Subscribe(a => { if (!a.IamBusy) busyOff.TrySetResult(true); });
            _results.Keyword = keyword;
            _viewModel.SearchInResultsCommand.Execute(null);
            // If no busy-off message arrives within ten seconds, WhenAny returns the delay and the
            // assertion fails.
            Assert.Same(busyOff.Task, await Task.WhenAny(busyOff.Task, Task.Delay(10000)));
        }

        [Fact]
        public void ShowingAResultSelectsTheFirstSeriesAndClearsSorting()
        {
            Assert.Same(_viewModel, _view.DataContext);
            // One clear, from the constructor's assignment of the result.
            Assert.Equal(1, _view.SortingCleared);
            Assert.Equal(new ulong[] { 1, 2, 3, 4 }, Shown());
            Assert.Same(_series[0], _results.CurrentSelected);
            Assert.Same(_series[0], _results.CurrentFocued);
        }

        [Fact]
        public void EachFilterFlagRebuildsTheShownListFromTheWholeResult()
        {
            // Series 2 and 4 have code 1 (unadjusted), so they stay; selection moves to 2, the
            // first shown series.
            _results.NSA = true;
            Assert.Equal(new ulong[] { 2, 4 }, Shown());
            Assert.Same(_series[1], _results.CurrentSelected);
            // Real plus NSA keeps only unadjusted real series: 4.
            _results.Real = true;
            Assert.Equal(new ulong[] { 4 }, Shown());
            // Hiding discontinued series removes 4, leaving none.
            _results.Discontinued = false;
            Assert.Empty(Shown());
            _results.NSA = false;
            _results.Real = false;
            // Nominal keeps 2 and 3; adding SA next keeps only the adjusted one, 3.
            _results.Nominal = true;
            Assert.Equal(new ulong[] { 2, 3 }, Shown());
            _results.SA = true;
            Assert.Equal(new ulong[] { 3 }, Shown());
        }

        [Fact]
        public void ResetFiltersShowsTheWholeResultAgain()
        {
            _results.SA = true;
            _results.Discontinued = false;
            _viewModel.ResetFiltersCommand.Execute(null);
            Assert.Equal(new ulong[] { 1, 2, 3, 4 }, Shown());
            Assert.False(_results.SA);
            Assert.True(_results.Discontinued);
        }

        [Fact]
        public void ExpandFiltersTogglesTheFilterPanel()
        {
            _viewModel.ExpandFiltersCommand.Execute(null);
            Assert.True(_results.IsControlVisible);
            _viewModel.ExpandFiltersCommand.Execute(null);
            Assert.False(_results.IsControlVisible);
        }

        [Fact]
        public void SelectAllChecksOnlyTheShownSeries()
        {
            // Real shows 1 and 4, so only the first and last series are checked.
            _results.Real = true;
            _viewModel.SelectAllCommand.Execute(null);
            Assert.Equal(new[] { true, false, false, true }, _series.Select(s => s.IsSelected));
        }

        [Fact]
        public async Task SearchWithinResultsShowsTheMatchesAndBarsTheSameKeyword()
        {
            // A keyword of only spaces cannot run a search.
            _results.Keyword = "  ";
            Assert.False(_viewModel.SearchInResultsCommand.CanExecute(null));
            _series[0].IsSelected = true;
            _results.Real = true;
            // "DOMESTIC" matches the descriptions of 1 and 3, ignoring case. The Real filter shows
            // only 1, the check on 1 is cleared, the same keyword cannot run again, and the busy
            // indicator is off.
            await Search("DOMESTIC");
            Assert.Equal(new ulong[] { 1 }, Shown());
            Assert.False(_series[0].IsSelected);
            Assert.False(_viewModel.SearchInResultsCommand.CanExecute(null));
            Assert.False(_viewModel.BusyIndicatorVisible);
            // The search ran over the whole result, hidden series included.
            _results.Real = false;
            Assert.Equal(new ulong[] { 1, 3 }, Shown());
        }

        [Fact]
        public async Task SearchWithoutMatchesSaysSoAndKeepsTheList()
        {
            var said = false;
            _events.GetEvent<SearchWithoutResultsMessageEvent>().Subscribe(b => said = b);
            // "wages" matches nothing; the message is sent with true, the list stays as is, and
            // the keyword is not recorded, so it can run again.
            await Search("wages");
            Assert.True(said);
            Assert.Equal(new ulong[] { 1, 2, 3, 4 }, Shown());
            Assert.True(_viewModel.SearchInResultsCommand.CanExecute(null));
        }

        [Fact]
        public async Task AFailedSearchKeepsTheLastResultAndDoesNotRecordItsKeyword()
        {
            await Search("DOMESTIC");
            _container.RegisterInstance<IMagellanSearchService>(new FailingSearchService());
            await Search("prices");
            // The failure keeps the shown 1 and 3 from "DOMESTIC", and SearchedKeyword still holds
            // "DOMESTIC".
            Assert.Equal(new ulong[] { 1, 3 }, Shown());
            Assert.Equal("DOMESTIC", _results.SearchedKeyword);
        }

        [Fact]
        public async Task ANewResultIsFilteredWithoutTheLastSearchWithinResults()
        {
            await Search("DOMESTIC");
            var next = new ResultsModel(ResultsFilterTests.Series());
            _viewModel.Results = next;
            next.Discontinued = false;
            // Hiding discontinued series gives 1, 2, 3. The earlier restriction to 1 and 3 is not
            // applied to the new result.
            Assert.Equal(new ulong[] { 1, 2, 3 }, next.Series.Select(s => s.SeriesId));
        }

        [Fact]
        public async Task ClearSearchShowsTheWholeResultWithTheFiltersKept()
        {
            _results.Discontinued = false;
            await Search("prices");
            // "prices" matches only series 2's description; the discontinued filter is already on.
            Assert.Equal(new ulong[] { 2 }, Shown());
            _viewModel.ClearSearchCommand.Execute(null);
            // Clearing drops the search restriction but keeps Discontinued off, so 4 stays hidden
            // and the keyword is emptied.
            Assert.Equal(new ulong[] { 1, 2, 3 }, Shown());
            Assert.Equal("", _results.Keyword);
        }

        [Fact]
        public void ExportWritesAFetchLineForEachCheckedSeriesOrSaysNoneIsChecked()
        {
            var noneChecked = false;
            _events.GetEvent<NoSeriesSelectedMessageEvent>().Subscribe(b => noneChecked = b);
            // File.Delete does not throw when the file is missing, so the check that no file
            // exists after the first export starts from a known state.
            File.Delete(TimeSeriesToEViewsExporter.ProgramPath);
            _viewModel.ExportToEviewsCommand.Execute(null);
            Assert.True(noneChecked);
            Assert.False(File.Exists(TimeSeriesToEViewsExporter.ProgramPath));
            _series[2].IsSelected = true;
            _series[0].IsSelected = true;
            _viewModel.ExportToEviewsCommand.Execute(null);
            // Series 3 is checked before 1, but the lines follow the result's order: GDP, then
            // GDPN.
            Assert.Equal(new[] { "fetch GDP", "fetch GDPN" }, File.ReadAllLines(TimeSeriesToEViewsExporter.ProgramPath));
        }

        [Fact]
        public void ChoosingWefaOrDriRenamesEverySeriesAndSetsProfileAndContext()
        {
            // The Real filter shows only 1 and 4, yet all four series are renamed.
            _results.Real = true;
            _viewModel.Dri = false;
            _viewModel.Wefa = true;
            Assert.Equal(new[] { "GDPW", "CPIW", "GDPNW", "OLDW" }, _series.Select(s => s.SeriesName));
            Assert.Equal(MnemonicPreference.WEFA, _profile.MnemonicPreference);
            // The context setter keeps the preference in a static field shared by all tests, so
            // this test puts it back to DR at the end.
            Assert.Equal(MnemonicPreference.WEFA, EdxContextSetter.CurrentMnemonicPreference);
            _viewModel.Wefa = false;
            _viewModel.Dri = true;
            Assert.Equal("CPI", _series[1].SeriesName);
            Assert.Equal(MnemonicPreference.DR, EdxContextSetter.CurrentMnemonicPreference);
        }

        [Fact]
        public void TheBusyIndicatorStaysWhileAnyOperationIsBusy()
        {
            var busy = _events.GetEvent<BusyIndicatorForResultsEvent>();
            busy.Publish(new BusyIndicatorEventArgs { IamBusy = true });
            busy.Publish(new BusyIndicatorEventArgs { IamBusy = true });
            // Two busy-on messages and one busy-off leave one operation busy, so the indicator
            // stays; the second busy-off hides it.
            busy.Publish(new BusyIndicatorEventArgs { IamBusy = false });
            Assert.True(_viewModel.BusyIndicatorVisible);
            busy.Publish(new BusyIndicatorEventArgs { IamBusy = false });
            Assert.False(_viewModel.BusyIndicatorVisible);
            // The test expects a null payload to throw ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => busy.Publish(null));
        }

        [Fact]
        public void BackToSearchAsksTheHost()
        {
            var back = false;
            _events.GetEvent<BackToSearchEvent>().Subscribe(b => back = b);
            _viewModel.BackToSearchCommand.Execute(null);
            Assert.True(back);
        }

        [Fact]
        public void NavigatingToTheResultsShowsNoMessage()
        {
            // There are no subscribers and no assertions; the test passes if navigating throws
            // nothing.
            _viewModel.OnNavigatedTo(new NavigationContext());
        }

        [Fact]
        public void HelpAsksForTheResultsTopic()
        {
            var helpId = 0;
            _events.GetEvent<ShowHelpEvent>().Subscribe(id => helpId = id);
            _viewModel.HelpCommand.Execute(null);
            // HelpIds.BrowserResults is 2, both in the event's payload and in HelpId.
            Assert.Equal(HelpIds.BrowserResults, helpId);
            Assert.Equal(HelpIds.BrowserResults, _viewModel.HelpId);
        }
    }
}
