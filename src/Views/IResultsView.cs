using Browser.Infrastructure;

namespace search_results
{
    /// <summary>
    /// The results view.
    /// </summary>
    public interface IResultsView : IView
    {
        void ClearSorting();
    }
}
