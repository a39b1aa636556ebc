/*
 * A modal message window that shows text with one or two action buttons and reports which one
 * closed it. Show builds the window, blurs the owner, stores the message, mode and theme, reloads
 * the themed corner images and then blocks in ShowDialog. Once the content renders, ApplyMode lays
 * out the buttons and the message text is filled in. In Ok mode the first button runs Fermer,
 * which removes the blur, records a result from the mode and closes the window, and Show then
 * returns that result.
 */
using System;

namespace EligibilityTest
{
    /// <summary>
    /// Interaction logic for MessageBox.xaml
    /// </summary>
    public partial class MessageBox : System.Windows.Window
    {
        /// <summary>
        /// The constructor is private, so instances come only from Show. ApplyTheme runs here while
        /// Theme is still null, so it falls back to "Standard"; Show runs it again after setting
        /// the requested theme.
        /// </summary>
        private MessageBox()
        {
            InitializeComponent();
            this.SizeChanged += new System.Windows.SizeChangedEventHandler(MessageBox_SizeChanged);
            this.MouseDown += new System.Windows.Input.MouseButtonEventHandler(MainWindow_MouseDown);

            ApplyTheme();
        }

        /// <summary>
        /// This runs after ShowDialog has started, so Mode and MyMessage assigned by Show are
        /// already set when the buttons and text are applied.
        /// </summary>
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            ApplyMode();
            Message.Text = MyMessage;   
        }

        void MainWindow_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is pressed, so other buttons are ignored
            // here.
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
            {
                DragMove();
            }
        }

        void MessageBox_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            AdaptHeightOfBorders();
        }
        void AdaptHeightOfBorders()
        {
            this.borderTop.Width = this.ActualWidth;
            // The bottom strip fills the gap between the two bottom corners; for example, a
            // 400-wide window with 20-wide corners gets a 360-wide strip.
            this.borderBottom.Width =this.ActualWidth-(this.bottomCornerLeft.Width+this.bottomCornerRight.Width);
           
        }
        void ApplyTheme()
        {
            if (string.IsNullOrEmpty(this.Theme))
                Theme = "Standard";
            
            // Each pack URI points into the EligibilityTest assembly under Themes/<Theme>/Images,
            // and each corner Image takes the bitmap's own height and width.
            System.Windows.Media.Imaging.BitmapImage my_left_bottom_image = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/EligibilityTest;component/Themes/" + Theme + "/Images/MSGBOX_bottom-corner-left.png"));
            bottomCornerLeft.Source = my_left_bottom_image;
            bottomCornerLeft.Height = my_left_bottom_image.Height;
            bottomCornerLeft.Width = my_left_bottom_image.Width;

            System.Windows.Media.Imaging.BitmapImage my_right_bottom_image = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/EligibilityTest;component/Themes/" + Theme + "/Images/MSGBOX_bottom-corner-right.png"));
            bottomCornerRight.Source = my_right_bottom_image;
            bottomCornerRight.Height = my_right_bottom_image.Height;
            bottomCornerRight.Width = my_right_bottom_image.Width;

            System.Windows.Media.Imaging.BitmapImage my_right_top_image = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/EligibilityTest;component/Themes/" + Theme + "/Images/MSGBOX_top-corner-right.png"));
            topCornerRight.Source = my_right_top_image;
            topCornerRight.Height = my_right_top_image.Height;
            topCornerRight.Width = my_right_top_image.Width;

            System.Windows.Media.Imaging.BitmapImage my_left_top_image = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/EligibilityTest;component/Themes/" + Theme + "/Images/MSGBOX_top-corner-left.png"));
            topCornerLeft.Source = my_left_top_image;
            topCornerLeft.Height = my_left_top_image.Height;
            topCornerLeft.Width = my_left_top_image.Width;
        }

        void ApplyMode() //O,OC,YN
        {
            switch (Mode)
            {
                case MessageBoxMode.Ok:
                    // A single button spans both grid columns and is centred; the second button is
                    // Hidden rather than Collapsed, so it still keeps its layout space.
                    System.Windows.Controls.Grid.SetColumnSpan(this.btn_Action1, 2);
                    this.btn_Action1.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    Action1Text.Text = "OK";
                    Action1Image.Source = null;
                    btn_Action1.Click += Fermer;
                    btn_Action2.Visibility = System.Windows.Visibility.Hidden;
                    break;
                case MessageBoxMode.OkCancel:
                    throw new NotImplementedException();
                case MessageBoxMode.YesNo:
                    Action1Text.Text = "Oui";
                    System.Windows.Media.Imaging.BitmapImage yes_image = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/EligibilityTest;component/Themes/Common/Images/Yes.png"));
                    Action1Image.Source = yes_image;

                    Action2Text.Text = "Non";
                    System.Windows.Media.Imaging.BitmapImage no_image = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/EligibilityTest;component/Themes/Common/Images/No.png"));
                    Action2Image.Source = no_image;
                    
                    break;
                case MessageBoxMode.Close:
                // Close and any value not matched above share the single-button layout with the
                // "Fermer" caption.
                default:
                    System.Windows.Controls.Grid.SetColumnSpan(this.btn_Action1, 2);
                    this.btn_Action1.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    Action1Text.Text = "Fermer";
                    System.Windows.Media.Imaging.BitmapImage close_image = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/EligibilityTest;component/Themes/Common/Images/No.png"));
                    Action1Image.Source = close_image;
                    btn_Action2.Visibility = System.Windows.Visibility.Hidden;
                    break;
            }
        }

        void Fermer(object sender, System.Windows.RoutedEventArgs e)
        {
            // This removes the blur that Show put on the owner window.
            LauncherWindow.Effect = null;
            switch (Mode)
            {
                case MessageBoxMode.Close:
                    result = MessageBoxResult.Ok;
                    break;
                case MessageBoxMode.Ok:
                    result = MessageBoxResult.Ok;
                    break;
                case MessageBoxMode.YesNo:
                    // Both YesNo buttons would share this handler, so the sender decides between
                    // Yes and No.
                    if (sender == btn_Action1)
                    {
                        result = MessageBoxResult.Yes;
                    }
                    else
                    {
                        result = MessageBoxResult.No;
                    }
                    break;
                case MessageBoxMode.OkCancel:
                    throw new NotImplementedException();
            }
            
            this.Close(); 
            // Marking the event handled stops the routed Click from bubbling further up the tree.
            e.Handled = true;
 
        }

        public enum MessageBoxMode { Ok, OkCancel, YesNo, Close };
        public enum MessageBoxResult { Ok, Cancel, Yes, No, Close };

        private string MyMessage = null;
        private string Theme = null;
        private MessageBoxMode Mode = MessageBoxMode.Ok;
        private System.Windows.Window LauncherWindow = null;
        /// <summary>
        /// The result starts as Ok, so a window closed without going through Fermer reports Ok.
        /// </summary>
        private MessageBoxResult result = MessageBoxResult.Ok;

        /// <summary>
        /// Blocks until the dialog closes. ownerWindow must be non-null, because its Effect is set
        /// directly; it is also the Owner, so the dialog stays above it, and it is the window that
        /// Fermer un-blurs.
        /// </summary>
        public static MessageBoxResult Show(string message, MessageBoxMode mode, System.Windows.Window ownerWindow, string theme = "Standard")
        {
            MessageBox boxe = new MessageBox();
            boxe.Owner = ownerWindow;
            boxe.LauncherWindow = ownerWindow;
            ownerWindow.Effect = new System.Windows.Media.Effects.BlurEffect();
            boxe.MyMessage = message;
            boxe.Mode = mode;
            boxe.Theme = theme;
            boxe.ApplyTheme();
            boxe.ShowDialog();

            return boxe.result;

        }
    }
}
