/*
 * Gives view models a PropertyChanged event whose sender is passed in by the caller, so any object
 * can be reported as the source.
 */
using System.ComponentModel;

namespace VistingDoctor.Data.Entities
{
    public class BaseEmptyViewModel : INotifyPropertyChanged
    {



        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(object sender, string propertyName)
        {
            // With no subscribers the event is null, so the call does nothing.
            if (PropertyChanged != null)
            {
                PropertyChanged(sender, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
