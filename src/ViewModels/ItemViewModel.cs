/*
 * Holds one gesture setting row: its registry location, display texts and an Enabled flag that
 * raises PropertyChanged only when the value actually changes.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace LumiaGestureSettingsBeta.ViewModels
{
    public class ItemViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public string KeyName { get; set; }
        public string KeyPath { get; set; }
        public string Subtitle { get; set; }
        public string Description { get; set; }
        public string Header { get; set; }
        private bool _Enabled;

        /// <remarks>
        /// Remeber to register if this is read in code and not via binding.
        /// </remarks>
        public bool Enabled
        {
            get
            {
                return _Enabled;
            }
            set
            {
                // Setting the current value again raises nothing, so listeners react once for each
                // real change.
                if (value != _Enabled)
                {
                    _Enabled = value;
                    NotifyPropertyChanged("Enabled");
                }
            }
        }

        private void NotifyPropertyChanged(String propertyName)
        {
            // Copying the handler first keeps the null check and the invocation on the same
            // delegate.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
