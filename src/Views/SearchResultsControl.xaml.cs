using System.Windows.Controls;

namespace search_results
{
    /// <summary>
    /// Shows the results: the grid of series, the search within results and the filters.
    /// </summary>
    public partial class SearchResultsControl : UserControl, IResultsView
    {
        public SearchResultsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Drops the grid's sorting, so the series show in the order of the result.
        /// </summary>
        public void ClearSorting()
        {
            SeriesGrid.Items.SortDescriptions.Clear();
            foreach (var column in SeriesGrid.Columns)
            {
                column.SortDirection = null;
            }
        }
    }
}
