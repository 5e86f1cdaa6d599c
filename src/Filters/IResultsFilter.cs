/*
 * Contract for choosing the shown time series: flags set by SetFilters, an optional id set from
 * searching within results, and a Visible test used to build the sublist.
 */
using Models.Timeseries;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Results.Filters
{
    public interface IResultsFilter
    {
        SortedSet<ulong> seriesIds { get; set; }
        void ResetSearchInResults();
        bool Visible(ITimeseriesModel ts);
        ObservableCollection<ITimeseriesModel> CreateSublistOfvisibleTimeseries(ObservableCollection<ITimeseriesModel> series);
        void SetFilters(bool real, bool nominal, bool sa, bool nsa, bool discontinued);
    }
}
