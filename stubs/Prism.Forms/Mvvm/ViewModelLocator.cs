// Stands in for Prism.Forms' ViewModelLocator: setting AutowireViewModel on a view gives it, at once,
// the view model named by convention (BelriTro.Views.XPage -> BelriTro.ViewModels.XPageViewModel),
// built by the container with a navigation service bound to that page.
using Prism.Ioc;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Mvvm
{
    public static class ViewModelLocator
    {
        public static readonly BindableProperty AutowireViewModelProperty = BindableProperty.CreateAttached(
            "AutowireViewModel", typeof(bool?), typeof(ViewModelLocator), null, propertyChanged: OnAutowireViewModelChanged);

        public static bool? GetAutowireViewModel(BindableObject bindable) => (bool?)bindable.GetValue(AutowireViewModelProperty);

        public static void SetAutowireViewModel(BindableObject bindable, bool? value) => bindable.SetValue(AutowireViewModelProperty, value);

        private static void OnAutowireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var viewType = bindable.GetType();
            var viewModelType = viewType.Assembly.GetType(viewType.FullName.Replace(".Views.", ".ViewModels.") + "ViewModel");
            if ((bool?)newValue != true || viewModelType == null)
            {
                return;
            }
            var container = (Container)PrismApplicationBase.Current.Container;
            var navigationService = new PageNavigationService(container) { Page = bindable as Page };
            bindable.BindingContext = container.Resolve(viewModelType, navigationService);
        }
    }
}
