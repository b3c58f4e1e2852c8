using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DravoVio.Util
{
    /// <summary>
    /// Base of the models that notify the views of a changed property.
    /// </summary>
    public class LPropertyChanged : INotifyPropertyChanged
    {
        private PropertyChangedEventHandler nPropertyChanged;

        public event PropertyChangedEventHandler PropertyChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { nPropertyChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { nPropertyChanged -= value; }
        }

        /// <summary>
        /// propertyName must match the bound property's name or the control won't refresh.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (nPropertyChanged != null)
            {
                nPropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
