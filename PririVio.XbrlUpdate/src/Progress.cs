/*
 * Bindable progress state: each setter of Minimum, Maximum, Value and Text stores the new value
 * and raises PropertyChanged with that property's name so a bound view refreshes. Nothing clamps
 * or compares values, so Value can lie outside the range and re-setting an unchanged value still
 * notifies.
 */
using System.ComponentModel;

namespace PririVio.XbrlUpdate
{
    public class Progress : INotifyPropertyChanged
    {
        private double _minimum = 0;
        private double _maximum = 100;
        private double _value = 0;
        private string _text;

        public event PropertyChangedEventHandler PropertyChanged;

        public double Minimum
        {
            get
            {
                return _minimum;
            }
            set
            {
                _minimum = value;
                this.RaisePropertyChanged("Minimum");
            }
        }

        public double Maximum
        {
            get
            {
                return _maximum;
            }
            set
            {
                _maximum = value;
                this.RaisePropertyChanged("Maximum");
            }
        }

        public double Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
                this.RaisePropertyChanged("Value");
            }
        }

        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
                this.RaisePropertyChanged("Text");
            }
        }

        /// <summary>
        /// Does nothing while no handler is attached; the name passed must match the property name
        /// exactly for bindings to update.
        /// </summary>
        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
