/*
 * Holds progress-bar state (bounds, current value and label) for data binding. Every setter raises
 * PropertyChanged with the property's name, even when the value does not change.
 */
using System;
using System.ComponentModel;

namespace PririVio.UpdateProgram.View
{
    public class Progress : INotifyPropertyChanged
    {
        private double _minimum;

        
        /// <summary>
        /// The range defaults to 0 to 100, so percent values fit without the bounds being set
        /// first.
        /// </summary>
        private double _maximum =100;

       

        private double _value;

        private string _text;

        public event PropertyChangedEventHandler PropertyChanged;

        public double Minimum
        {
            get
            {
                return this._minimum;
            }
            set
            {
                this._minimum = value;
                RaisePropertyChanged("Minimum");
            }
        }
        public double Maximum
        {
            get
            {
                return this._maximum;
            }
            set
            {
                this._maximum = value;
                RaisePropertyChanged("Maximum");
            }
        }
        public double Value
        {
            get
            {
                return this._value;
            }
            set
            {
                this._value = value;
                RaisePropertyChanged("Value");
            }
        }
        public string Text
        {
            get
            {
                return this._text;
            }
            set
            {
                this._text = value;
                RaisePropertyChanged("Text");
            }
        }
        private void RaisePropertyChanged(string propertyName)
        {
            // With no subscribers, a setter only stores the value.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }
}
