/*
 * Shows a custom message box window whose caption, message text, button labels, visible buttons
 * and optional system icon are set through constructors and internal properties. Each constructor
 * calls InitializeComponent first, then fills in the message, hides the icon or displays one, and
 * picks the visible buttons through DisplayButtons. DisplayImage maps a MessageBoxImage to a
 * system icon and converts it for WPF through MessageBoxUtil. Each of the four button handlers
 * records the matching MessageBoxResult in Result and closes the window, and the caller reads
 * Result afterwards.
 */
using System.Windows;
using System.Drawing;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Controls;


namespace Oblato.UserControls
{
    /// <summary>
    /// Interaction logic for CheckboxMessageBoxWindow.xaml
    /// </summary>
    public partial class CheckboxMessageBoxWindow : Window
    {
        /// <summary>
        /// These properties forward to named controls, so they only work after InitializeComponent
        /// has created them. The four button text properties change the labels inside the buttons,
        /// not which buttons are shown.
        /// </summary>
        internal string Caption
        {
            get { return this.Title; }
            set { this.Title = value; }
        }
        internal string Message
        {
            get { return this.TextBlock_Message.Text; }
            set { this.TextBlock_Message.Text = value; }
        }
        internal string OkButtonText
        {
            get { return Label_Ok.Content.ToString(); }
            set { this.Label_Ok.Content = value; }
        }
        internal string CancelButtonText
        {
            get { return Label_Cancel.Content.ToString(); }
            set { this.Label_Cancel.Content = value; }
        }
        internal string YesButtonText
        {
            get { return this.Label_Yes.Content.ToString(); }
            set { this.Label_Yes.Content = value; }
        }
        internal string NoButtonText
        {
            get { return this.Label_No.Content.ToString(); }
            set { this.Label_No.Content = value; }
        }

        /// <summary>
        /// Only the button handlers assign Result, so closing the window any other way, such as
        /// from the title bar, leaves it at MessageBoxResult.None, the enum's default.
        /// </summary>
        public MessageBoxResult Result { get; set; }

        /// <summary>
        /// Creates Checkbox Message Box
        /// </summary>
        public CheckboxMessageBoxWindow()
        {
            // Message, buttons and icon keep whatever the XAML defines, since nothing else is set
            // here.
            InitializeComponent();
        }

        /// <summary>
        /// Creates Checkbox Message Box with custom message.
        /// </summary>
        internal CheckboxMessageBoxWindow(string message)
        {
            // InitializeComponent must come before the Message setter, which writes into
            // TextBlock_Message created by it.
            InitializeComponent();
            this.Message = message;
            this.Image_MessageBox.Visibility = Visibility.Collapsed;
            DisplayButtons(MessageBoxButton.OK);
        }
        /// <summary>
        /// Creates Checkbox Message Box with custom message and caption.
        /// </summary>
        internal CheckboxMessageBoxWindow(string message, string caption)
        {
            InitializeComponent();
            this.Message = message;
            this.Caption = caption;
            this.Image_MessageBox.Visibility = Visibility.Collapsed;
            DisplayButtons(MessageBoxButton.OK);
        }
        /// <summary>
        /// Creates Checkbox Message Box with custom message, caption and buttons.
        /// </summary>
        internal CheckboxMessageBoxWindow(string message, string caption, MessageBoxButton button)
        {
            InitializeComponent();
            this.Message = message;
            this.Caption = caption;
            this.Image_MessageBox.Visibility = Visibility.Collapsed;
            DisplayButtons(button);
        }
        /// <summary>
        /// Creates Checkbox Message Box with custom message, caption and icon.
        /// </summary>
        internal CheckboxMessageBoxWindow(string message, string caption, MessageBoxImage image)
        {
            InitializeComponent();
            this.Message = message;
            this.Caption = caption;
            DisplayImage(image);
            DisplayButtons(MessageBoxButton.OK);
        }
        /// <summary>
        /// Creates Checkbox Message Box with custom message, caption, buttons, and icon.
        /// </summary>
        internal CheckboxMessageBoxWindow(string message, string caption, MessageBoxButton button, MessageBoxImage image)
        {
            InitializeComponent();
            this.Message = message;
            this.Caption = caption;
            // The image is collapsed here but DisplayImage below makes it visible again, so this
            // overload always shows an icon. MessageBoxImage.None falls to the default branch and
            // shows the Information icon.
            this.Image_MessageBox.Visibility = Visibility.Collapsed;
            DisplayButtons(button);
            DisplayImage(image);
        }
        /// <summary>
        /// Displays the buttons of Checkbox Message Window.
        /// </summary>
        private void DisplayButtons(MessageBoxButton button)
        {
            // Every branch sets the visibility of all four buttons, so the outcome does not depend
            // on the XAML defaults. The first button shown gets keyboard focus.
            // MessageBoxButton.OK and any other value take the default branch with only OK
            // visible.
            switch (button)
            {
                case MessageBoxButton.OKCancel:
                    this.Button_OK.Visibility = Visibility.Visible;
                    this.Button_OK.Focus();
                    this.Button_Cancel.Visibility = Visibility.Visible;
                    this.Button_Yes.Visibility = Visibility.Collapsed;
                    this.Button_No.Visibility = Visibility.Collapsed;
                    break;
                case MessageBoxButton.YesNo:
                    this.Button_Yes.Visibility = Visibility.Visible;
                    this.Button_Yes.Focus();
                    this.Button_No.Visibility = Visibility.Visible;
                    this.Button_OK.Visibility = Visibility.Collapsed;
                    this.Button_Cancel.Visibility = Visibility.Collapsed;
                    break;
                case MessageBoxButton.YesNoCancel:
                    this.Button_Yes.Visibility = Visibility.Visible;
                    this.Button_Yes.Focus();
                    this.Button_No.Visibility = Visibility.Visible;
                    this.Button_Cancel.Visibility = Visibility.Visible;
                    this.Button_OK.Visibility = Visibility.Collapsed;
                    break;
                default:
                    this.Button_OK.Visibility = Visibility.Visible;
                    this.Button_OK.Focus();
                    this.Button_Yes.Visibility = Visibility.Collapsed;
                    this.Button_No.Visibility = Visibility.Collapsed;
                    this.Button_Cancel.Visibility = Visibility.Collapsed;
                    break;
            }
        }
        /// <summary>
        /// Displays the icon of Checkbox Message Window.
        /// </summary>
        private void DisplayImage(MessageBoxImage image)
        {
            System.Drawing.Icon imageIcon;
            // WPF's MessageBoxImage aliases share values: Warning equals Exclamation, Error and
            // Stop equal Hand, and Information equals Asterisk, so those members land in these
            // cases too. Any other value shows the Information icon.
            switch (image)
            {
                case MessageBoxImage.Exclamation:
                    imageIcon = SystemIcons.Exclamation;
                    break;
                case MessageBoxImage.Hand:
                    imageIcon = SystemIcons.Hand;
                    break;
                case MessageBoxImage.Asterisk:
                    imageIcon = SystemIcons.Information;
                    break;
                case MessageBoxImage.Question:
                    imageIcon = SystemIcons.Question;
                    break;
                default:
                    imageIcon = SystemIcons.Information;
                    break;
            }

            // The System.Drawing icon must be converted to a WPF ImageSource before an Image
            // control can show it.
            Image_MessageBox.Source = MessageBoxUtil.ToImageSource(imageIcon);
            Image_MessageBox.Visibility = Visibility.Visible;
        }



        /// <summary>
        /// Each click handler stores its result before Close, so a caller that opened the window
        /// with ShowDialog finds Result set once the call returns.
        /// </summary>
        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.OK;
            this.Close();
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.Cancel;
            this.Close();
        }

        private void Button_Yes_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.Yes;
            this.Close();
        }

        private void Button_No_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.No;
            this.Close();
        }
    }
}
