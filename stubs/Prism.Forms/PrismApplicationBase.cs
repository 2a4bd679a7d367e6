// Stands in for Prism.Forms' PrismApplicationBase (with Prism.DryIoc's container): it builds the
// container, lets the platform and then the app register their types, and starts the app.
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism")]
[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.Mvvm")]

namespace Prism
{
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }

    public abstract class PrismApplicationBase : Application
    {
        protected PrismApplicationBase(IPlatformInitializer initializer = null)
        {
            var container = new Container();
            Container = container;
            container.RegisterInstance<IContainerProvider>(container);
            container.RegisterSingleton<IEventAggregator, EventAggregator>();
            container.RegisterSingleton<IPageDialogService, PageDialogService>();
            container.Register<INavigationService, PageNavigationService>();
            initializer?.RegisterTypes(container);
            RegisterTypes(container);
            NavigationService = container.Resolve<INavigationService>();
            OnInitialized();
        }

        public new static PrismApplicationBase Current => (PrismApplicationBase)Application.Current;

        public IContainerProvider Container { get; }

        /// <summary>
        /// The navigation service of the application itself, bound to no page.
        /// </summary>
        public INavigationService NavigationService { get; }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();
    }
}
