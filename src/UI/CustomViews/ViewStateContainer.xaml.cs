/*
 * Holds the values that describe a content area's state as bindable properties set by the page
 * using it. These are flags for loading, error, retry, login and no content, their message texts,
 * and the retry and login commands. The class applies no rules between the flags, so several can
 * be true at once, and which views appear for them is left to the markup bound to StateLayout. The
 * constructor points that layout's bindings at the control itself.
 */
using Xamarin.Forms;

namespace VistingDoctor.UI.CustomViews
{
    public partial class ViewStateContainer : ContentView
    {
        /// <summary>
        /// Both command properties default to null and bind one way, so values flow only from the
        /// page into the control.
        /// </summary>
        public static readonly BindableProperty LoginCommandProperty =
    BindableProperty.Create("LoginCommand", typeof(System.Windows.Input.ICommand), typeof(ViewStateContainer), null, Xamarin.Forms.BindingMode.OneWay);

        public System.Windows.Input.ICommand LoginCommand
        {
            set { SetValue(LoginCommandProperty, value); }
            get { return (System.Windows.Input.ICommand)GetValue(LoginCommandProperty); }
        }

        public static readonly BindableProperty RetryCommandProperty =
            BindableProperty.Create("RetryCommand", typeof(System.Windows.Input.ICommand), typeof(ViewStateContainer), null, Xamarin.Forms.BindingMode.OneWay);

        public System.Windows.Input.ICommand RetryCommand
        {
            set { SetValue(RetryCommandProperty, value); }
            get { return (System.Windows.Input.ICommand)GetValue(RetryCommandProperty); }
        }

        /// <summary>
        /// Each flag defaults to false and binds two-way by default, so a binding with no explicit
        /// mode also writes any change made here back to its source.
        /// </summary>
        public static readonly BindableProperty IsErrorProperty =
            BindableProperty.Create("IsError", typeof(bool),
                typeof(ViewStateContainer), default(bool), Xamarin.Forms.BindingMode.TwoWay);

        public bool IsError
        {
            set { SetValue(IsErrorProperty, value); }
            get { return (bool)GetValue(IsErrorProperty); }
        }

        /// <summary>
        /// Text and the two message properties default to an empty string rather than null, so
        /// readers get an empty string until a value is set.
        /// </summary>
        public static BindableProperty TextProperty =
            BindableProperty.Create("Text", typeof(string),
                typeof(ViewStateContainer), "", Xamarin.Forms.BindingMode.TwoWay);

        public string Text
        {
            set { SetValue(TextProperty, value); }
            get { return (string)GetValue(TextProperty); }
        }

        public static BindableProperty IsLoadingProperty =
            BindableProperty.Create("IsLoading", typeof(bool),
                typeof(ViewStateContainer), default(bool), Xamarin.Forms.BindingMode.TwoWay);

        public bool IsLoading
        {
            set { SetValue(IsLoadingProperty, value); }
            get { return (bool)GetValue(IsLoadingProperty); }
        }

        /// <summary>
        /// IsRetry and IsLogin only hold state, and nothing in this class checks that RetryCommand
        /// or LoginCommand is set when they are true.
        /// </summary>
        public static readonly BindableProperty IsRetryProperty =
            BindableProperty.Create("IsRetry", typeof(bool),
                typeof(ViewStateContainer), default(bool), Xamarin.Forms.BindingMode.TwoWay);

        public bool IsRetry
        {
            set { SetValue(IsRetryProperty, value); }
            get { return (bool)GetValue(IsRetryProperty); }
        }

        public static readonly BindableProperty IsLoginProperty =
            BindableProperty.Create("IsLogin", typeof(bool),
                typeof(ViewStateContainer), default(bool), Xamarin.Forms.BindingMode.TwoWay);

        public bool IsLogin
        {
            set { SetValue(IsLoginProperty, value); }
            get { return (bool)GetValue(IsLoginProperty); }
        }

        public static readonly BindableProperty ErrorMessageProperty =
            BindableProperty.Create("ErrorMessage", typeof(string),
                typeof(ViewStateContainer), "", Xamarin.Forms.BindingMode.TwoWay);

        public string ErrorMessage
        {
            set { SetValue(ErrorMessageProperty, value); }
            get { return (string)GetValue(ErrorMessageProperty); }
        }

        /// <summary>
        /// IsNoContent and IsError are independent, and nothing here clears one when the other is
        /// set, so the page must keep them consistent.
        /// </summary>
        public static readonly BindableProperty IsNoContentProperty =
            BindableProperty.Create("IsNoContent", typeof(bool),
                typeof(ViewStateContainer), default(bool), Xamarin.Forms.BindingMode.TwoWay);

        public bool IsNoContent
        {
            set { SetValue(IsNoContentProperty, value); }
            get { return (bool)GetValue(IsNoContentProperty); }
        }

        public static readonly BindableProperty NoContentMessageProperty =
            BindableProperty.Create("NoContentMessage", typeof(string),
                typeof(ViewStateContainer), "", Xamarin.Forms.BindingMode.TwoWay);

        public string NoContentMessage
        {
            set { SetValue(NoContentMessageProperty, value); }
            get { return (string)GetValue(NoContentMessageProperty); }
        }
        /// <summary>
        /// StateLayout is created by InitializeComponent, so the context assignment below must
        /// follow that call.
        /// </summary>
        public ViewStateContainer()
        {
            InitializeComponent();
            // Only StateLayout gets this control as its context, so its bindings read
            // the properties above. Other content keeps the context inherited from the page.
            this.StateLayout.BindingContext = this;
        }
    }
}
