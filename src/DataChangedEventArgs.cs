using System;
using System.Runtime.CompilerServices;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Provides data for the DataChanged event.
    /// </summary>
    public class DataChangedEventArgs : EventArgs
    {
        private string _newData;

        public DataChangedEventArgs(string newData)
        {
            NewData = newData;
        }

        /// <summary>
        /// Gets the value of new data.
        /// </summary>
        [DontObfuscate]
        public string NewData
        {
            get { return _newData; }
            private set { _newData = value; }
        }
    }
}
