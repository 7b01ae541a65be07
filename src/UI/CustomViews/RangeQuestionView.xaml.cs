/*
 * Provides a list cell whose view takes its flow direction from the current language, and whose
 * text-changed handler normalizes what is typed into a BoxEntry. It strips minus signs, passes the
 * text through the decimal-point cleanup, and stores in FinalValue the text with Arabic digits
 * converted to English ones.
 */
using System;
using System.Linq;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace VistingDoctor.UI.CustomViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RangeQuestionView : ViewCell
    {
        public RangeQuestionView()
        {
            InitializeComponent();
            View.FlowDirection = Resx.Language.GetFlowDirection();
        }
        /// <summary>
        /// Empty text marks the answer with "-1", which the evaluation reads as not entered.
        /// </summary>
        public void Handle_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs arg)
        {
            var boxEntry = sender as BoxEntry;
            var enteredText = boxEntry.Text;
            
            if (string.IsNullOrEmpty(enteredText))
            {
                boxEntry.FinalValue = "-1";
            }
            else if (enteredText.Contains("-"))
            {
                // Dropping the minus keeps the answer non-negative, so "-12" becomes "12".
                enteredText = enteredText.Replace("-", string.Empty);
            }
            
            boxEntry.Text = Utils.CleanStringFromDecimalPoints(enteredText);
            // This tests enteredText after the minus is removed, so a lone "-" becomes empty and
            // also gives "-1".
            boxEntry.FinalValue = string.IsNullOrEmpty(enteredText) ? "-1" : Utils.ConvertArabicIntegerToEnglish(boxEntry.Text);
        }

    }
}
