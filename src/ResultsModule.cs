/*
 * Registers the results filter, view, view model, EViews exporter and context setter with the
 * Unity container, creates the view model and puts the results view into the search region. The
 * view and view model are container-controlled, so each resolves to one shared instance; the
 * others get a new instance per resolution.
 */
using Browser.Infrastructure;
using GARRALIN.DataInsight.Database.Edx.Contracts;
using log4net;
using Magellan;
using Magellan.EViews;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Unity.Lifetime;
using Results.Filters;
using Results.ViewModels;
using search_results;

namespace Results
{
    public class ResultsModule:IModule
    {

        public ResultsModule(IUnityContainer container, IRegionManager regionManager)
        {
            _container = container;
            _regionManager = regionManager;
        }
        public void Initialize()
        {
            _container.RegisterType<IResultsFilter, ResultsFilter>();
            _container.RegisterType<IResultsView, SearchResultsControl>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IResultsViewModel, ResultsViewModel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ITimeSeriesToEViewsExporter, TimeSeriesToEViewsExporter>();
            _container.RegisterType<IEdxContextSetter, EdxContextSetter>();
            // Resolving here builds the view model at start-up, so its busy-indicator subscription
            // exists before the view is shown.
            _container.Resolve<IResultsViewModel>();
            _regionManager.RegisterViewWithRegion(RegionNames.SearchRegion, typeof(IResultsView));
        }


        private IUnityContainer _container;
        private IRegionManager _regionManager;
    }
}
