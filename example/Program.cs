/*
 * Builds a small WPF host for the results module. Five sample series are named by the profile's
 * mnemonic preference, and the shared services go into a Unity container before
 * ResultsModule.Initialize registers its views. The first view type registered for the search
 * region becomes a window's content, and the view model receives a result holding all five series.
 * The module's messages are answered with message boxes until going back to search closes the
 * window.
 */
using Browser.Infrastructure;
using Magellan.Searching;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Models;
using Models.Profile;
using Models.ResultsColumns;
using Models.Timeseries;
using Results;
using Results.ViewModels;
using Stubs;
using System;
using System.Linq;
using System.Windows;
using Unity;

namespace Example
{
    /// <summary>
    /// A short host: hands ResultsModule what the full program would, shows its view in a window
    /// with a search result, and answers its messages.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// WPF needs its UI thread in a single-threaded apartment; without this attribute, creating
        /// the window throws.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            var application = new Application();
            var profile = new UserProfileModel();
            var preference = profile.MnemonicPreference;
            // The two codes are seasonal adjustment, then real/nominal, each 1 or 2; GDPR (2, 1)
            // is adjusted and real, and only WPI is discontinued.
            var series = new ITimeseriesModel[]
            {
                new TimeseriesModel(1, "GDPR", "GDPR@W", "Real gross domestic product", 2, 1, false, preference),
                new TimeseriesModel(2, "GDP", "GDP@W", "Nominal gross domestic product", 2, 2, false, preference),
                new TimeseriesModel(3, "CPI", "CPI@W", "Consumer price index", 1, 2, false, preference),
                new TimeseriesModel(4, "IP", "IP@W", "Industrial production index", 1, 1, false, preference),
                new TimeseriesModel(5, "WPI", "WPI@W", "Wholesale price index", 1, 2, true, preference)
            };
            var events = new EventAggregator();
            var regionManager = new RegionManager();
            var container = new UnityContainer();
            container.RegisterInstance<IEventAggregator>(events);
            container.RegisterInstance<IRegionManager>(regionManager);
            container.RegisterInstance<IUserProfileModel>(profile);
            container.RegisterInstance<IColumnsVisibility>(new ColumnsVisibility());
            container.RegisterInstance<IMagellanSearchService>(new SearchServer(series));

            // Runs after the registrations above so they are in place when the module is resolved.
            // If it registers no view type for SearchRegion, GetViewTypes returns an empty list
            // and First below throws.
            container.Resolve<ResultsModule>().Initialize();

            var view = container.Resolve(regionManager.GetViewTypes(RegionNames.SearchRegion).First());
            var window = new Window { Title = "Search results", Content = view };
            container.Resolve<IResultsViewModel>().Results = new ResultsModel(series);

            events.GetEvent<NoSeriesSelectedMessageEvent>().Subscribe(b => MessageBox.Show("No series is checked."));
            events.GetEvent<SearchWithoutResultsMessageEvent>().Subscribe(b => MessageBox.Show("No series in the result matches the keyword."));
            events.GetEvent<ShowHelpEvent>().Subscribe(id => MessageBox.Show("Help topic " + id));
            events.GetEvent<BackToSearchEvent>().Subscribe(b => window.Close());
            application.Run(window);
        }
    }
}
