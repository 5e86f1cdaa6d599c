using Models.Timeseries;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Magellan.EViews
{
    public interface ITimeSeriesToEViewsExporter
    {
        void Export(IEnumerable<ITimeseriesModel> series);
    }

    /// <summary>
    /// Writes an EViews program that fetches the series, one line each, in the order given.
    /// </summary>
    public class TimeSeriesToEViewsExporter : ITimeSeriesToEViewsExporter
    {
        /// <summary>
        /// The program file, in the temp folder.
        /// </summary>
        public static readonly string ProgramPath = Path.Combine(Path.GetTempPath(), "ResultsExport.prg");

        public void Export(IEnumerable<ITimeseriesModel> series)
        {
            File.WriteAllLines(ProgramPath, series.Select(s => "fetch " + s.SeriesName));
        }
    }
}
