// Stand-in for Prism 4's regions: only the members this module calls or implements.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Regions
{
    public interface IRegionManager
    {
        IRegionManager RegisterViewWithRegion(string regionName, Type viewType);
    }

    /// <summary>
    /// Keeps the view types registered for each region, so that a host can fill the region.
    /// </summary>
    public class RegionManager : IRegionManager
    {
        private readonly Dictionary<string, List<Type>> _viewTypes = new Dictionary<string, List<Type>>();

        public IRegionManager RegisterViewWithRegion(string regionName, Type viewType)
        {
            if (!_viewTypes.ContainsKey(regionName))
            {
                _viewTypes.Add(regionName, new List<Type>());
            }
            _viewTypes[regionName].Add(viewType);
            return this;
        }

        /// <summary>
        /// The view types registered with the region, in the order they were registered.
        /// </summary>
        public IEnumerable<Type> GetViewTypes(string regionName)
        {
            List<Type> types;
            return _viewTypes.TryGetValue(regionName, out types) ? types : new List<Type>();
        }
    }

    public interface INavigationAware
    {
        void OnNavigatedTo(NavigationContext navigationContext);
        bool IsNavigationTarget(NavigationContext navigationContext);
        void OnNavigatedFrom(NavigationContext navigationContext);
    }

    public class NavigationContext
    {
    }
}
