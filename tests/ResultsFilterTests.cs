/*
 * Tests ResultsFilter on its own: SetFilters sets five flags, seriesIds limits the visible series
 * to a set of ids, and ResetSearchInResults clears that set. CreateSublistOfvisibleTimeseries
 * returns the series that pass.
 */
using GARRALIN.DataInsight.Database.Edx.Contracts;
using Models.Timeseries;
using Results.Filters;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xunit;

namespace Results.Tests
{
    public class ResultsFilterTests
    {
        private readonly ResultsFilter _filter = new ResultsFilter();

        /// <summary>
        /// Fixture codes: 1 adjusted real, 2 unadjusted nominal, 3 adjusted nominal, and 4
        /// unadjusted real and discontinued. Each call builds new instances, so checks and names
        /// never carry over between uses.
        /// </summary>
        internal static ObservableCollection<ITimeseriesModel> Series()
        {
            return new ObservableCollection<ITimeseriesModel>
            {
                new TimeseriesModel(1, "GDP", "GDPW", "Gross domestic product", 2, 1, false, MnemonicPreference.DR),
                new TimeseriesModel(2, "CPI", "CPIW", "Consumer prices", 1, 2, false, MnemonicPreference.DR),
                new TimeseriesModel(3, "GDPN", "GDPNW", "Nominal domestic product", 2, 2, false, MnemonicPreference.DR),
                new TimeseriesModel(4, "OLD", "OLDW", "Old real output", 1, 1, true, MnemonicPreference.DR)
            };
        }

        private ulong[] Visible()
        {
            return _filter.CreateSublistOfvisibleTimeseries(Series()).Select(s => s.SeriesId).ToArray();
        }

        [Fact]
        public void APairWithBothBoxesOffOrBothOnKeepsEveryCode()
        {
            // Each call turns one pair of flags both on and the other pair both off, and both
            // calls expect all four ids.
            _filter.SetFilters(false, false, true, true, true);
            Assert.Equal(new ulong[] { 1, 2, 3, 4 }, Visible());
            _filter.SetFilters(true, true, false, false, true);
            Assert.Equal(new ulong[] { 1, 2, 3, 4 }, Visible());
        }

        [Fact]
        public void AnEmptyOrNullIdSetRestrictsNothingAndAFullOneKeepsItsIds()
        {
            _filter.SetFilters(false, false, false, false, true);
            // Only ids 1 and 3 are in both the set and the fixture, so only they stay visible.
            _filter.seriesIds = new SortedSet<ulong> { 3, 1 };
            Assert.Equal(new ulong[] { 1, 3 }, Visible());
            _filter.ResetSearchInResults();
            // The reset leaves an empty set rather than null, and an empty set restricts nothing.
            Assert.Empty(_filter.seriesIds);
            Assert.Equal(4, Visible().Length);
            // Starting from null, the reset must still leave every series visible.
            _filter.seriesIds = null;
            _filter.ResetSearchInResults();
            Assert.Equal(4, Visible().Length);
        }
    }
}
