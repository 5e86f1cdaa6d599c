// Stand-in for the search server behind the search service interface: it searches the series it
// was created with instead of the server's database.
using Magellan.Searching;
using Models.Timeseries;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Stubs
{
    public class SearchServer : IMagellanSearchService
    {
        private readonly List<ITimeseriesModel> _series;

        public SearchServer(IEnumerable<ITimeseriesModel> series)
        {
            _series = series.ToList();
        }

        /// <summary>
        /// A new set of those of the ids whose series' name or description holds the keyword,
        /// ignoring case.
        /// </summary>
        public SortedSet<ulong> SearchInResults(IEnumerable<ulong> seriesIds, string keyword)
        {
            var matching = _series.Where(s => Contains(s.SeriesName, keyword) || Contains(s.Description, keyword))
                .Select(s => s.SeriesId);
            return new SortedSet<ulong>(seriesIds.Intersect(matching));
        }

        private static bool Contains(string text, string keyword)
        {
            return text != null && text.IndexOf(keyword, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
