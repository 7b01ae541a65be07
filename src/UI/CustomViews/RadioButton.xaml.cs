/*
 * Wraps content defined in XAML in a tappable view with bindable Selected and Text values, both
 * two-way by default, and a bindable command that runs on tap. The constructor makes the control
 * the binding context of its View, so the markup inside binds to these properties. It also applies
 * the app's flow direction to that view. The tap recognizer is only attached once a command is
 * first assigned, so the control ignores taps until then.
 */
namespace VistingDoctor.UI.CustomViews
{
    public partial class RadioButton : Xamarin.Forms.ContentView
    {
        public static readonly Xamarin.Forms.BindableProperty ClickedCommandProperty =
    Xamarin.Forms.BindableProperty.Create("ClickedCommand", typeof(System.Windows.Input.ICommand), typeof(RadioButton), null, Xamarin.Forms.BindingMode.OneWay, null, (bindable, oldVal, newVal) =>
    {
        var view = (RadioButton)bindable;

        // A null command attaches nothing. The first command attaches one single-tap recognizer to
        // View; a later command reuses it, since it reads ClickedCommand at tap time.
        if (newVal is System.Windows.Input.ICommand && view.View.GestureRecognizers.Count == 0)
        {
            var tapGestureRecognizer = new Xamarin.Forms.TapGestureRecognizer
            {
                NumberOfTapsRequired = 1
            };

            tapGestureRecognizer.Tapped += (s, e) =>
            {
                // The command is read when the tap happens, and it receives the tap event args as
                // its parameter rather than the control or its Text.
                view.ClickedCommand.Execute(e);
            };

            view.View.GestureRecognizers.Add(tapGestureRecognizer);
        }
    });

        public System.Windows.Input.ICommand ClickedCommand
        {
            set { SetValue(ClickedCommandProperty, value); }
            get { return (System.Windows.Input.ICommand)GetValue(ClickedCommandProperty); }
        }

        /// <summary>
        /// Because the default mode is two-way, a binding from the hosting page also receives
        /// values written through this property.
        /// </summary>
        public static readonly Xamarin.Forms.BindableProperty SelectedProperty =
            Xamarin.Forms.BindableProperty.Create("Selected", typeof(bool),
                typeof(RadioButton), default(bool), Xamarin.Forms.BindingMode.TwoWay);

        public bool Selected
        {
            set { SetValue(SelectedProperty, value); }
            get { return (bool)GetValue(SelectedProperty); }
        }

        public static Xamarin.Forms.BindableProperty TextProperty =
            Xamarin.Forms.BindableProperty.Create("Text", typeof(string),
                typeof(RadioButton), "", Xamarin.Forms.BindingMode.TwoWay);

        public string Text
        {
            set { SetValue(TextProperty, value); }
            get { return (string)GetValue(TextProperty); }
        }
        public RadioButton()
        {
            InitializeComponent();
            // View is created by InitializeComponent, so this line and the flow-direction line
            // must run after that call.
            View.BindingContext = this;
            this.View.FlowDirection = UI.Resx.Language.GetFlowDirection();
        }
    }
}
