using Models.Timeseries;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Magellan.Searching
{
    /// <summary>
    /// The search service.
    /// </summary>
    public interface IMagellanSearchService
    {
        /// <summary>
        /// The ids among seriesIds whose series match the keyword.
        /// </summary>
        SortedSet<ulong> SearchInResults(IEnumerable<ulong> seriesIds, string keyword);
    }

    /// <summary>
    /// What a search within results asks for: the ids, copied when it is created, and the keyword.
    /// </summary>
    public class SearchInResultsParameters
    {
        private readonly List<ulong> _seriesIDs;
        private readonly string _keyword;

        public SearchInResultsParameters(ObservableCollection<ITimeseriesModel> series, string keyword)
        {
            _seriesIDs = series.Select(s => s.SeriesId).ToList();
            _keyword = keyword;
        }

        public List<ulong> SeriesIDs { get { return _seriesIDs; } }
        public string Keyword { get { return _keyword; } }
    }
}
