using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;
using Infragistics.Controls.Barcodes.AutomationPeers;
using Infragistics.Controls.Barcodes.VisualData;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Base class for the barcode controls.
    /// </summary>
    public abstract class XamBarcode : Control
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="XamBarcode"/> class.
        /// </summary>
        protected XamBarcode()
        {
            this.View = CreateView();
            OnViewCreated(this.View);
            this.View.OnInit();
        }

        #endregion //Constructor

        #region Overrides

        /// <summary>
        /// Hands the template's parts to the view.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            View.OnTemplateProvided(GetTemplateChild);
            UpdateBackground();
            UpdateForeground();
        }

        /// <summary>
        /// Passes brush changes on to the barcode.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == BackgroundProperty)
            {
                UpdateBackground();
            }
            else if (e.Property == ForegroundProperty)
            {
                UpdateForeground();
            }
            else
            {
                return;
            }
            View.OnBrushChanged(e.Property.Name, e.OldValue, e.NewValue);
        }

        /// <summary>
        /// Returns the automation peer of the barcode.
        /// </summary>
        /// <returns></returns>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new XamBarcodeAutomationPeer(this);
        }

        #endregion //Overrides

        #region Events

        /// <summary>
        /// Occurs when the <see cref="Data"/> changes.
        /// </summary>
        public event EventHandler<DataChangedEventArgs> DataChanged;

        #endregion //Events

        #region Properties

        #region Data

        /// <summary>
        /// Gets or sets the data that the barcode encodes.
        /// </summary>
        public string Data
        {
            get { return (string)GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }
        /// <summary>
        /// Identifies the <see cref="Data"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", typeof(string), typeof(XamBarcode), new PropertyMetadata(null, OnDataChanged));

        private static void OnDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamBarcode control = (XamBarcode)d;
            control.View.ScheduleArrange();
            EventHandler<DataChangedEventArgs> handler = control.DataChanged;
            if (handler != null)
            {
                handler(control, new DataChangedEventArgs((string)e.NewValue));
            }
        }

        #endregion //Data

        #region ErrorMessageText

        /// <summary>
        /// Gets or sets the text that is shown when the data cannot be encoded.
        /// </summary>
        public string ErrorMessageText
        {
            get { return (string)GetValue(ErrorMessageTextProperty); }
            set { SetValue(ErrorMessageTextProperty, value); }
        }
        /// <summary>
        /// Identifies the <see cref="ErrorMessageText"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ErrorMessageTextProperty = DependencyProperty.Register("ErrorMessageText", typeof(string), typeof(XamBarcode), new PropertyMetadata(SR.GetString("InvalidData")));

        #endregion //ErrorMessageText

        #region Stretch

        /// <summary>
        /// Gets or sets how the barcode fills the available space.
        /// </summary>
        public Stretch Stretch
        {
            get { return (Stretch)GetValue(StretchProperty); }
            set { SetValue(StretchProperty, value); }
        }
        /// <summary>
        /// Identifies the <see cref="Stretch"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty StretchProperty = DependencyProperty.Register("Stretch", typeof(Stretch), typeof(XamBarcode), new PropertyMetadata(Stretch.Uniform, OnStretchChanged));

        private static void OnStretchChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamBarcode control = (XamBarcode)d;
            control.OnStretchChanged((Stretch)e.OldValue, (Stretch)e.NewValue);
        }

        #endregion //Stretch

        /// <summary>
        /// Gets whether the data and the settings can be drawn.
        /// </summary>
        public bool IsValid { get; protected internal set; }

        internal XamBarcodeView View { get; private set; }

        #endregion //Properties

        #region Methods

        #region Internal

        internal virtual XamBarcodeView CreateView()
        {
            return new XamBarcodeView(this);
        }

        internal virtual void OnViewCreated(XamBarcodeView view)
        {
        }

        /// <summary>
        /// Returns the offset that centres a size of <paramref name="controlSize"/> in <paramref name="size"/>.
        /// </summary>
        internal Point CalculateOffset(Size size, Size controlSize)
        {
            return new Point((size.Width - controlSize.Width) / 2, (size.Height - controlSize.Height) / 2);
        }

        internal virtual void ExportVisualDataInternal(BarcodeVisualData barcodeVisualData)
        {
            barcodeVisualData.Viewport = new Rect(0, 0, this.ActualWidth, this.ActualHeight);
        }

        #endregion //Internal

        #region Protected

        /// <summary>
        /// Validates the data and the settings; the derived barcodes draw when they are valid.
        /// </summary>
        protected internal virtual void ArrangeBarcode()
        {
            if (string.IsNullOrEmpty(Data) && DesignerProperties.GetIsInDesignMode(this))
            {
                SetCurrentValue(DataProperty, GetDesignTimeFakeData());
            }
            IsValid = ValidateData(Data) && ValidateParameters();
            if (IsValid)
            {
                ClearWarnings();
            }
            else
            {
                ErrorMessage(ErrorMessageText);
            }
        }

        /// <summary>
        /// Checks whether the data can be encoded.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        protected virtual bool ValidateData(string data)
        {
            return !string.IsNullOrEmpty(data);
        }

        /// <summary>
        /// Checks whether the settings of the barcode are valid.
        /// </summary>
        /// <returns></returns>
        protected virtual bool ValidateParameters()
        {
            return true;
        }

        /// <summary>
        /// Returns the data that is drawn in design mode while <see cref="Data"/> is empty.
        /// </summary>
        /// <returns></returns>
        protected virtual string GetDesignTimeFakeData()
        {
            return null;
        }

        /// <summary>
        /// Marks the barcode as invalid and shows the message of the exception.
        /// </summary>
        /// <param name="ex">The exception.</param>
        protected internal void ErrorMessage(Exception ex)
        {
            ErrorMessage(ex.Message);
        }

        /// <summary>
        /// Marks the barcode as invalid and shows the message.
        /// </summary>
        /// <param name="message">The message.</param>
        protected internal void ErrorMessage(string message)
        {
            IsValid = false;
            TextBlock errorTextBlock = View.GetErrorTextBlock();
            if (errorTextBlock != null)
            {
                errorTextBlock.Text = message;
                errorTextBlock.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Hides the error message.
        /// </summary>
        protected internal void ClearWarnings()
        {
            TextBlock errorTextBlock = View.GetErrorTextBlock();
            if (errorTextBlock != null)
            {
                errorTextBlock.Text = string.Empty;
                errorTextBlock.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Called when the stretch changes.
        /// </summary>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        protected virtual void OnStretchChanged(Stretch oldValue, Stretch newValue)
        {
        }

        /// <summary>
        /// Applies the background to the drawn barcode.
        /// </summary>
        protected internal virtual void UpdateBackground()
        {
        }

        /// <summary>
        /// Applies the foreground to the drawn barcode.
        /// </summary>
        protected internal virtual void UpdateForeground()
        {
        }

        #endregion //Protected

        #endregion //Methods
    }
}
