using System.ComponentModel;

namespace Mobile.Press
{
    /// <summary>
    /// Base of the bindable classes (menu entries, the menu's view model): announces property changes to bindings.
    /// </summary>
    public class ObservableProperty : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
