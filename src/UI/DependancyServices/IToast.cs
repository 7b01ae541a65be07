/*
 * Takes a single text string for ShowToas to display as a toast.
 */
namespace VistingDoctor.UI.DependancyServices
{
    public interface IToast
    {
        void ShowToas(string text);
    }
}
