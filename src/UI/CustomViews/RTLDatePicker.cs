/*
 * Extends DatePicker with SelectedDateChanged, a one-way bindable ICommand property whose value is
 * kept in the bindable property system.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace VistingDoctor.UI.CustomViews
{
    public class RTLDatePicker : DatePicker
    {
        /// <summary>
        /// The default is null, so no command is held until one is bound or set.
        /// </summary>
        public static readonly BindableProperty SelectedDateChangedProperty = BindableProperty.Create(nameof(SelectedDateChanged), typeof(ICommand), typeof(RTLDatePicker), null, BindingMode.OneWay);


        public ICommand SelectedDateChanged
        {
            get => (ICommand)GetValue(SelectedDateChangedProperty);
            set => SetValue(SelectedDateChangedProperty, value);
        }
    }
}
