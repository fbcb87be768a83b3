using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;

namespace Infragistics.Controls.Barcodes.AutomationPeers
{
    /// <summary>
    /// Automation peer for XamBarcode.
    /// </summary>
    public class XamBarcodeAutomationPeer : FrameworkElementAutomationPeer, IValueProvider
    {
        public XamBarcodeAutomationPeer(XamBarcode barcode)
            : base(barcode)
        {
            Barcode = barcode;
            Barcode.DataChanged += Barcode_DataChanged;
        }

        /// <summary>
        /// Gets or sets the XamBarcode.
        /// </summary>
        public XamBarcode Barcode { get; set; }

        /// <summary>
        /// Gets a value indicating whether the value is read-only.
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the value of the associated XamBarcode's Data property.
        /// </summary>
        public string Value
        {
            get { return Barcode.Data; }
        }

        /// <summary>
        /// Sets the value of the associated XamBarcode's Data property.
        /// </summary>
        /// <param name="value"></param>
        public void SetValue(string value)
        {
            if (!string.IsNullOrEmpty(value))
                Barcode.Data = value;
        }

        /// <summary>
        /// Returns the control type for the element that is associated with the automation peer.
        /// </summary>
        /// <returns></returns>
        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.Custom;
        }

        /// <summary>
        /// Returns the name of the class that is associated with this automation peer.
        /// </summary>
        /// <returns></returns>
        protected override string GetClassNameCore()
        {
            return Barcode.GetType().Name;
        }

        /// <summary>
        /// Returns the string that is associated with spoken name representation of the element.
        /// </summary>
        /// <returns></returns>
        protected override string GetNameCore()
        {
            return string.IsNullOrEmpty(Barcode.Name) ? Barcode.GetType().Name : Barcode.Name;
        }

        /// <summary>
        /// Returns the object that supports the specified control pattern, if the specified pattern is supported.
        /// </summary>
        /// <param name="patternInterface"></param>
        /// <returns></returns>
        public override object GetPattern(PatternInterface patternInterface)
        {
            if (patternInterface == PatternInterface.Value)
                return this;

           return base.GetPattern(patternInterface);
        }

        private void Barcode_DataChanged(object sender, DataChangedEventArgs e)
        {
            RaiseDataChangedEvent(e.NewData);
        }

        private void RaiseDataChangedEvent(string newData)
        {
            if (ListenerExists(AutomationEvents.PropertyChanged))
                RaisePropertyChangedEvent(ValuePatternIdentifiers.ValueProperty, "", newData);
        }
    }
}
