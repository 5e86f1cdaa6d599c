using Browser.Infrastructure;
using Models;

namespace Results.ViewModels
{
    /// <summary>
    /// Interfejs dla ViewModel widoku wyników
    /// </summary>
    public interface IResultsViewModel : IViewModel
    {
        /// <summary>
        /// The results model that views bind to.
        /// </summary>
        IResultsModel Results { get; set; }
    }
}
