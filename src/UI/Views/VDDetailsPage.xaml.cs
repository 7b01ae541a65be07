using VistingDoctor.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VistingDoctor.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VDDetailsPage : BaseContentPage
    {
        public VDDetailsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model sets NotesError when a reject is tried without notes and then blocks
        /// both actions while it stays set; nothing in the view model clears it again. The notes
        /// requirement (NonEmptyNotes) is applied here: typed notes clear the error, and emptying
        /// them while the requirement is on raises it again.
        /// </summary>
        void OnNotesTextChanged(object sender, TextChangedEventArgs e)
        {
            if (BindingContext is VDDetailsPageViewModel vm)
            {
                vm.NotesError = vm.NonEmptyNotes && string.IsNullOrWhiteSpace(e.NewTextValue);
            }
        }
    }
}
