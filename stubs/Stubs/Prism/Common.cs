// Stand-in for the Prism.Forms package (not served here): the container, view-model location and
// page navigation that Prism performs for the app.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Ioc;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Common
{
    /// <summary>
    /// Builds services by constructor injection and pages with their view models. A view model is
    /// the registered one, else found by name: UI.Views.X gives UI.ViewModels.XViewModel.
    /// </summary>
    public class ContainerRegistry : IContainerRegistry
    {
        readonly Dictionary<Type, Type> types = new Dictionary<Type, Type>();
        readonly HashSet<Type> singletons = new HashSet<Type>();
        readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();
        readonly Dictionary<string, (Type view, Type viewModel)> pages = new Dictionary<string, (Type, Type)>();

        public void Register<TFrom, TTo>() where TTo : TFrom => types[typeof(TFrom)] = typeof(TTo);

        public void RegisterSingleton<TFrom, TTo>() where TTo : TFrom
        {
            types[typeof(TFrom)] = typeof(TTo);
            singletons.Add(typeof(TFrom));
        }

        public void RegisterSingleton<T>() => RegisterSingleton<T, T>();

        public void RegisterForNavigation<TView>(string name = null) where TView : Page =>
            pages[name ?? typeof(TView).Name] = (typeof(TView), null);

        public void RegisterForNavigation<TView, TViewModel>(string name = null) where TView : Page =>
            pages[name ?? typeof(TView).Name] = (typeof(TView), typeof(TViewModel));

        public object Resolve(Type type, Page page = null)
        {
            if (type == typeof(INavigationService)) return new PageNavigationService(page, this);
            if (instances.TryGetValue(type, out var instance)) return instance;
            var implementation = types.TryGetValue(type, out var mapped) ? mapped : type;
            if (implementation.IsAbstract) throw new InvalidOperationException("Nothing is registered for " + type);
            var constructor = implementation.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            var created = constructor.Invoke(constructor.GetParameters().Select(p => Resolve(p.ParameterType, page)).ToArray());
            if (singletons.Contains(type)) instances[type] = created;
            return created;
        }

        public Page CreatePage(string name)
        {
            if (!pages.TryGetValue(name, out var entry)) throw new InvalidOperationException("No page is registered as " + name);
            var page = (Page)Activator.CreateInstance(entry.view);
            // Prism's naming convention appends only "Model" when the view's name already ends in
            // "View". This stub always appends "ViewModel", so a page named FooView looks for
            // FooViewViewModel here, where Prism would look for FooViewModel.
            var viewModelType = entry.viewModel ?? entry.view.Assembly.GetType(
                entry.view.FullName.Replace(".Views.", ".ViewModels.") + "ViewModel");
            if (viewModelType != null) page.BindingContext = Resolve(viewModelType, page);
            if (page is NavigationPage navigationPage)
            {
                // A pop, from GoBackAsync or the device's back button, tells both view models.
                navigationPage.Popped += (s, e) =>
                {
                    PageNavigationService.NavigatedFrom(e.Page, new NavigationParameters());
                    PageNavigationService.NavigatedTo(navigationPage.CurrentPage, new NavigationParameters());
                };
            }
            return page;
        }
    }

    /// <summary>
    /// The navigation service of one page: a relative name pushes onto that page's navigation page,
    /// an absolute path "/A/B/C" replaces the main page, and going back removes the page.
    /// </summary>
    public class PageNavigationService : INavigationService
    {
        readonly ContainerRegistry container;

        public PageNavigationService(Page page, ContainerRegistry container)
        {
            Page = page;
            this.container = container;
        }

        public Page Page { get; }

        public Task NavigateAsync(string name) => NavigateAsync(name, null);

        /// <summary>
        /// Prism honours useModalNavigation and animated, but this stub ignores both. Every push
        /// here is unanimated, and it is modal only when no navigation page is found from this
        /// page.
        /// </summary>
        public Task NavigateAsync(Uri uri, INavigationParameters parameters, bool? useModalNavigation, bool animated) =>
            NavigateAsync(uri.OriginalString, parameters);

        public async Task NavigateAsync(string name, INavigationParameters parameters)
        {
            parameters = parameters ?? new NavigationParameters();
            var segments = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            var previous = CurrentPage(Application.Current.MainPage);
            if (name.StartsWith("/"))
            {
                var created = segments.Select(container.CreatePage).ToList();
                for (int i = 1; i < created.Count; i++)
                {
                    var parent = created.Take(i).Last(p => p is FlyoutPage || p is NavigationPage);
                    if (parent is FlyoutPage flyout) flyout.Detail = created[i];
                    else await ((NavigationPage)parent).PushAsync(created[i], false);
                }
                created.ForEach(p => NavigatingTo(p, parameters));
                Application.Current.MainPage = created[0];
                NavigatedFrom(previous, parameters);
                created.ForEach(p => NavigatedTo(p, parameters));
                return;
            }
            foreach (var segment in segments)
            {
                var page = container.CreatePage(segment);
                NavigatingTo(page, parameters);
                var navigationPage = FindNavigationPage(Page ?? Application.Current.MainPage);
                if (navigationPage != null) await navigationPage.PushAsync(page, false);
                else await Application.Current.MainPage.Navigation.PushModalAsync(page, false);
                NavigatedFrom(previous, parameters);
                NavigatedTo(page, parameters);
                previous = page;
            }
        }

        /// <summary>
        /// Unlike Prism, this stub's GoBackAsync takes no parameters. Pages it removes get no
        /// IDestructible call, and the page left on top is told only through the Popped handler or
        /// the modal branch, with empty parameters.
        /// </summary>
        public async Task GoBackAsync()
        {
            if (Page.Parent is NavigationPage navigationPage)
            {
                if (navigationPage.CurrentPage != Page)
                {
                    navigationPage.Navigation.RemovePage(Page);
                    NavigatedFrom(Page, new NavigationParameters());
                }
                else if (navigationPage.Navigation.NavigationStack.Count > 1)
                {
                    await navigationPage.PopAsync(false);
                }
            }
            else if (Application.Current.MainPage.Navigation.ModalStack.Contains(Page))
            {
                await Application.Current.MainPage.Navigation.PopModalAsync(false);
                NavigatedFrom(Page, new NavigationParameters());
                NavigatedTo(CurrentPage(Application.Current.MainPage), new NavigationParameters());
            }
        }

        static NavigationPage FindNavigationPage(Page page)
        {
            if (page is FlyoutPage flyout) return FindNavigationPage(flyout.Detail);
            for (Element element = page; element != null; element = element.Parent)
            {
                if (element is NavigationPage navigationPage) return navigationPage;
            }
            return null;
        }

        /// <summary>
        /// The page the user sees: the top modal page, else the detail of a flyout and the top of
        /// a navigation page, followed down from the main page.
        /// </summary>
        public static Page CurrentPage(Page page)
        {
            if (page == null) return null;
            var modal = page.Navigation.ModalStack.LastOrDefault();
            if (modal != null && modal != page) return CurrentPage(modal);
            if (page is FlyoutPage flyout) return CurrentPage(flyout.Detail);
            if (page is NavigationPage navigationPage) return CurrentPage(navigationPage.CurrentPage);
            return page;
        }

        public static IEnumerable<string> PathTo(Page page)
        {
            var names = new List<string>();
            for (Element element = page; element is Page p; element = element.Parent)
            {
                names.Insert(0, p.GetType().Name);
            }
            return names;
        }

        static void NavigatingTo(Page page, INavigationParameters parameters) =>
            (page?.BindingContext as INavigatingAware)?.OnNavigatingTo(parameters);

        internal static void NavigatedTo(Page page, INavigationParameters parameters) =>
            (page?.BindingContext as INavigatedAware)?.OnNavigatedTo(parameters);

        internal static void NavigatedFrom(Page page, INavigationParameters parameters) =>
            (page?.BindingContext as INavigatedAware)?.OnNavigatedFrom(parameters);
    }
}
