using VistingDoctor.Data.Entities;
using Xamarin.Forms;

namespace VistingDoctor.UI.Views
{
    public partial class FillPeriodicEvaluationPage : BaseContentPage
    {
        public FillPeriodicEvaluationPage()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// Picks the cell of a periodic evaluation row by its kind: the notes row, a range question,
    /// a choice question, or any other question (shown by name only).
    /// </summary>
    public class PeriodicQuestionTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ChoiceTemplate { get; set; }
        public DataTemplate RangeTemplate { get; set; }
        public DataTemplate NotesTemplate { get; set; }
        public DataTemplate OtherTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (!(item is EvaluationQuestion question))
            {
                return OtherTemplate;
            }
            if (question.isNotes)
            {
                return NotesTemplate;
            }
            if (question.IsRangeQuestion)
            {
                return RangeTemplate;
            }
            if (question.IsMultiSelectQuestion)
            {
                return ChoiceTemplate;
            }
            return OtherTemplate;
        }
    }
}
