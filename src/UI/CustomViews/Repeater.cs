/*
 * Renders one child view per item of a bound collection by instantiating the item template for
 * each item. All children are rebuilt whenever the template, the source or the binding context
 * changes, or when an observed collection raises a change. Replacing the source moves the
 * collection-changed subscription from the old collection to the new one, so only the current
 * source triggers rebuilds. Each child gets its own tap recognizer, which sends that child's item
 * to the selection command.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using Xamarin.Forms;

namespace VistingDoctor.UI.CustomViews
{
    public class Repeater : StackLayout
    {
        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create("ItemTemplate", typeof(DataTemplate), typeof(Repeater));

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create("ItemsSource", typeof(IEnumerable), typeof(Repeater), propertyChanging: ItemsSourceChanging);

        public static readonly BindableProperty ItemSelectedCommandProperty =
            BindableProperty.Create("ItemSelectedCommand", typeof(ICommand), typeof(Repeater));

        public ICommand ItemSelectedCommand
        {
            get { return (ICommand)GetValue(ItemSelectedCommandProperty); }
            set { SetValue(ItemSelectedCommandProperty, value); }
        }
        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// This runs before the new value is stored, which lets the old collection be unhooked so a
        /// replaced collection stops rebuilding this repeater.
        /// </summary>
        private static void ItemsSourceChanging(BindableObject bindable, object oldValue, object newValue)
        {
            if (oldValue is INotifyCollectionChanged oldCollection)
            {
                oldCollection.CollectionChanged -= ((Repeater)bindable).OnCollectionChanged;
            }

            if (newValue is INotifyCollectionChanged newCollection)
            {
                newCollection.CollectionChanged += ((Repeater)bindable).OnCollectionChanged;
            }
        }
        /// <summary>
        /// Any change, even a single added item, rebuilds every child from scratch rather than
        /// patching only the affected rows.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            this.Populate();
        }
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == ItemTemplateProperty.PropertyName || propertyName == ItemsSourceProperty.PropertyName)
            {
                this.Populate();
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            this.Populate();
        }

        /// <summary>
        /// A null source leaves the existing children untouched. Once a source is set, ItemTemplate
        /// must be set too. Only templates whose content is a ViewCell produce a child, and other
        /// content is skipped. For example, three items with a ViewCell template give three
        /// children in source order.
        /// </summary>
        public void Populate()
        {
            if (this.ItemsSource != null)
            {
                this.Children.Clear();
                foreach (var item in this.ItemsSource)
                {
                    if (this.ItemTemplate.CreateContent() is ViewCell content)
                    {
                        this.Children.Add(content.View);
                        // Each cell is bound to its own item, and its View inherits that context,
                        // so the fields of each child read from a single item.
                        content.BindingContext = item;

                        var tapGestureRecognizer = new TapGestureRecognizer()
                        {
                            NumberOfTapsRequired = 1
                        };
                        tapGestureRecognizer.Tapped += (s, e) =>
                        {
                            // The lambda captures this iteration's item, so a tap sends the data
                            // object itself, and with no command set the tap does nothing.
                            ItemSelectedCommand?.Execute(item);
                        };

                        content.View.GestureRecognizers.Add(tapGestureRecognizer);
                    }
                }
            }
        }
    }
}
