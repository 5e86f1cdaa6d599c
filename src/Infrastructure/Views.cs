using System.ComponentModel;

namespace Browser.Infrastructure
{
    /// <summary>
    /// A view; a WPF UserControl fills DataContext.
    /// </summary>
    public interface IView
    {
        object DataContext { get; set; }
    }

    public interface IViewModel
    {
    }

    /// <summary>
    /// Sets itself as the DataContext of its view and tells the view of changed properties.
    /// </summary>
    public class ViewModelBase : IViewModel, INotifyPropertyChanged
    {
        public ViewModelBase(IView view)
        {
            view.DataContext = this;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public static class RegionNames
    {
        public const string SearchRegion = "SearchRegion";
    }

    /// <summary>
    /// A view model whose screen has a help topic.
    /// </summary>
    public interface IHelpIdProvider
    {
        int HelpId { get; }
    }

    public static class HelpIds
    {
        public const int BrowserResults = 2;
    }
}
