using Microsoft.Practices.Prism.Events;

namespace Browser.Infrastructure
{
    /// <summary>
    /// Turns the results busy indicator on (IamBusy) or off for one operation.
    /// </summary>
    public class BusyIndicatorForResultsEvent : CompositePresentationEvent<BusyIndicatorEventArgs>
    {
    }

    public class BusyIndicatorEventArgs
    {
        private bool _iamBusy;
        private string _operation;

        public bool IamBusy { get { return _iamBusy; } set { _iamBusy = value; } }
        public string Operation { get { return _operation; } set { _operation = value; } }
    }

    /// <summary>
    /// Asks the host to show the help topic with the given id.
    /// </summary>
    public class ShowHelpEvent : CompositePresentationEvent<int>
    {
    }

    /// <summary>
    /// Asks the host to say that no series is checked.
    /// </summary>
    public class NoSeriesSelectedMessageEvent : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// Asks the host to go back to the search screen.
    /// </summary>
    public class BackToSearchEvent : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// Asks the host to say that a search within results found nothing.
    /// </summary>
    public class SearchWithoutResultsMessageEvent : CompositePresentationEvent<bool>
    {
    }
}
