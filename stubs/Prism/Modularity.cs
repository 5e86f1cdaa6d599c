// Stand-in for Prism 4's module contract: only the member this module implements.
namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }
}
