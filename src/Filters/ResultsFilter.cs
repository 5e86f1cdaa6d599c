/*
 * Decides whether a time series passes the flag filters and the optional id set, and copies the
 * passing series into a new collection. SetFilters stores five flags that Visible reads on each
 * call. seriesIds is assigned from outside (the results view model stores search hits there) and
 * cleared by ResetSearchInResults. Before SetFilters is called all flags are false, so the four
 * category flags filter nothing, but discontinued series are hidden.
 */
using Models.Timeseries;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Results.Filters
{
    public class ResultsFilter : IResultsFilter
    {
        private bool Sa
        {
            get;
            set;
        }
        private bool Nsa
        {
            get;
            set;
        }

        private bool Real
        {
            get;
            set;
        }
        private bool Nominal
        {
            get;
            set;
        }
        private bool ShowDiscontinued
        {
            get;
            set;
        }

        /// <summary>
        /// Null or empty means no id restriction; a non-empty set keeps only series whose SeriesId
        /// it contains.
        /// </summary>
        public SortedSet<ulong> seriesIds
        {
            get;
            set;
        }

        /// <summary>
        /// Clears the set in place rather than nulling it; either way Visible then applies no id
        /// restriction.
        /// </summary>
        public void ResetSearchInResults()
        {
            if (seriesIds != null)
		    {
                seriesIds.Clear();
		    }
        }

        /// <summary>
        /// Each pair of flags forms one group. A group with neither flag set filters nothing;
        /// otherwise the series must match at least one set flag. Example: Sa true, Nsa false and
        /// SeasonalAdjustmentCode 1 give sa and nsa both false, so the series is hidden.
        /// </summary>
        public bool Visible(ITimeseriesModel ts)
        {
            bool showSeries = true;

            var sa = Sa && IsSeasonallyAdjusted(ts);
            var nsa = Nsa && IsNotSeasonallyAdjusted(ts);

            if (Sa|| Nsa)
            {
                if (!sa && !nsa)
                    return false;
            }

            var real = Real && IsReal(ts);
            var nominal = Nominal && IsNominal(ts);

            if (Real|| Nominal)
            {
                if (!real && !nominal)
                    return false;
            }

            if (!ShowDiscontinued && ts.Discontinued)
            {
                return false;
            }

            if (seriesIds!=null && seriesIds.Count > 0)
            {
                showSeries = seriesIds.Contains(ts.SeriesId);
            }

            return showSeries;
        }

        private bool IsSeasonallyAdjusted(ITimeseriesModel ts)
        {
            return ts.SeasonalAdjustmentCode==2;
        }

        private bool IsNotSeasonallyAdjusted(ITimeseriesModel ts)
        {
            return ts.SeasonalAdjustmentCode==1;
        }

        private bool IsReal(ITimeseriesModel ts)
        {
            return ts.RealNominalCode==1;
        }

        private bool IsNominal(ITimeseriesModel ts)
        {
            return ts.RealNominalCode==2;
        }


        public ObservableCollection<ITimeseriesModel> CreateSublistOfvisibleTimeseries(ObservableCollection<ITimeseriesModel> series)
        {
            ObservableCollection<ITimeseriesModel> newSeries = new ObservableCollection<ITimeseriesModel>();

            series.Where(Visible).ToList().ForEach(newSeries.Add);
            return newSeries;
        }


        public void SetFilters(bool real, bool nominal, bool sa, bool nsa, bool discontinued)
        {
            Real = real;
            Nominal = nominal;
            Sa = sa;
            Nsa = nsa;
            ShowDiscontinued = discontinued;
        }
    }
}
