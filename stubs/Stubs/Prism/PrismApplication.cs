// Stand-in for the Prism.Forms package (not served here): the application base that registers
// types, then starts the app through its navigation service.
using Prism.Common;
using Prism.Ioc;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism
{
    public abstract class PrismApplication : Application
    {
        protected PrismApplication()
        {
            var container = new ContainerRegistry();
            RegisterTypes(container);
            NavigationService = new PageNavigationService(null, container);
            OnInitialized();
        }

        protected INavigationService NavigationService { get; }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();
    }
}
