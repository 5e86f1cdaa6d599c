/*
 * Describes one series of a result. The id, description, the two codes and the discontinued flag
 * are fixed at construction. Of its two mnemonics, only one is shown as SeriesName.
 * UpdateSeriesName picks that mnemonic: the constructor calls it, and it can be called again later
 * to rename the series. SeriesName and IsSelected raise PropertyChanged so a bound grid follows
 * renames and checks.
 */
using GARRALIN.DataInsight.Database.Edx.Contracts;
using System.ComponentModel;

namespace Models.Timeseries
{
    /// <summary>
    /// One series of a search result. SeasonalAdjustmentCode: 1 not adjusted, 2 adjusted.
    /// RealNominalCode: 1 real, 2 nominal.
    /// </summary>
    public interface ITimeseriesModel
    {
        ulong SeriesId { get; }
        string SeriesName { get; }
        string Description { get; }
        int SeasonalAdjustmentCode { get; }
        int RealNominalCode { get; }
        bool Discontinued { get; }
        bool IsSelected { get; set; }
        /// <summary>
        /// Changes only SeriesName; the id and both stored mnemonics stay as constructed.
        /// </summary>
        void UpdateSeriesName(MnemonicPreference preference);
    }

    public class TimeseriesModel : ITimeseriesModel, INotifyPropertyChanged
    {
        private readonly ulong _seriesId;
        private readonly string _driMnemonic;
        private readonly string _wefaMnemonic;
        private readonly string _description;
        private readonly int _seasonalAdjustmentCode;
        private readonly int _realNominalCode;
        private readonly bool _discontinued;
        /// <summary>
        /// The only fields besides _isSelected that change after construction.
        /// </summary>
        private string _seriesName;
        private bool _isSelected;

        /// <summary>
        /// The series is named by its mnemonic of the given preference.
        /// </summary>
        public TimeseriesModel(ulong seriesId, string driMnemonic, string wefaMnemonic, string description,
            int seasonalAdjustmentCode, int realNominalCode, bool discontinued, MnemonicPreference preference)
        {
            _seriesId = seriesId;
            _driMnemonic = driMnemonic;
            _wefaMnemonic = wefaMnemonic;
            _description = description;
            _seasonalAdjustmentCode = seasonalAdjustmentCode;
            _realNominalCode = realNominalCode;
            _discontinued = discontinued;
            // Called last, after the mnemonics are stored; it has no subscribers yet, so this
            // first name change notifies no one.
            UpdateSeriesName(preference);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ulong SeriesId { get { return _seriesId; } }
        public string Description { get { return _description; } }
        public int SeasonalAdjustmentCode { get { return _seasonalAdjustmentCode; } }
        public int RealNominalCode { get { return _realNominalCode; } }
        public bool Discontinued { get { return _discontinued; } }
        public string SeriesName { get { return _seriesName; } private set { _seriesName = value; OnPropertyChanged("SeriesName"); } }
        /// <summary>
        /// Raises IsSelected on every set, even when the value does not change.
        /// </summary>
        public bool IsSelected { get { return _isSelected; } set { _isSelected = value; OnPropertyChanged("IsSelected"); } }

        /// <summary>
        /// Shows the DRI or the WEFA mnemonic as SeriesName.
        /// </summary>
        public void UpdateSeriesName(MnemonicPreference preference)
        {
            // Only WEFA picks the WEFA mnemonic; DR gives the DRI one. With "GDP" and "GDPW", WEFA
            // names the series "GDPW".
            SeriesName = preference == MnemonicPreference.WEFA ? _wefaMnemonic : _driMnemonic;
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
