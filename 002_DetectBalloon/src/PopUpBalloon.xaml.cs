/*
 * Code-behind of a balloon shown through an H.NotifyIcon TaskbarIcon and bound to the shared view
 * model in SingletonBalloon. Next to the taskbar icon's own close timer it runs a 13.5 s
 * System.Timers.Timer that asks the icon to close the balloon, and mouse movement restarts both.
 * Closing goes through CloseBalloon, whose fade-out ends in OnFadeOutCompleted, which disposes the
 * timer and closes the hosting Popup. isClosing records that closing has begun, after which mouse
 * movement no longer resets the icon's timer.
 */
using AssistCentral;
using H.NotifyIcon;
using System;
using System.Runtime.InteropServices;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace DetectBalloon
{
    /// <summary>
    /// Implements a simple balloon that can be used as a tooltip replacement.
    /// </summary>
    public partial class PopUpBalloon
    {
        public enum WindowsVersion
        {
            None = -1,
            VISTA = 60,
            WIN_7 = 61,
            WIN_8 = 62,
            WIN_81 = 63,
            WIN_10 = 100,
        }

        private bool isClosing;
        private System.Timers.Timer Timer2Close;

        public static readonly DependencyProperty BalloonTextProperty = DependencyProperty.Register("BalloonText", typeof(string), typeof(PopUpBalloon), new FrameworkPropertyMetadata(""));

        public string BalloonText
        {
            get { return (string)this.GetValue(BalloonTextProperty); }
            set { this.SetValue(BalloonTextProperty, value); }
        }

        #region Constructor

        /// <summary>
        /// Creates a new PopUpBalloon control.
        /// </summary>
        public PopUpBalloon()
        {
            try
            {
                this.InitializeComponent();
                this.DataContext = SingletonBalloon.balloonVM;
                TaskbarIcon.AddBalloonClosingHandler(this, this.OnBalloonClosing);
                Timer2Close = new System.Timers.Timer();
                // AutoReset keeps its default of true, so Elapsed repeats every 13.5 s until the
                // timer is disposed; each tick just asks for closing again.
                Timer2Close.Interval = 13500; // 13.5s
                Timer2Close.Elapsed += new System.Timers.ElapsedEventHandler(this.Timer2Close_Tick);
                Timer2Close.Enabled = true;
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Registered through AddBalloonClosingHandler, so it runs when the taskbar icon raises its
        /// balloon-closing event for this control.
        /// </summary>
        private void OnBalloonClosing(object sender, RoutedEventArgs e)
        {
            try
            {
                this.isClosing = true;
            }
            catch (Exception ex)
            {

            }
        }

        private void OnClickClose(object sender, RoutedEventArgs e)
        {
            try
            {
                TaskbarIcon.GetParentTaskbarIcon(this).CloseBalloon();
            }
            catch (Exception ex)
            {

            }
        }

        #endregion

        #region Mouse hover handling
        private void OnMouseMoving(object sender, MouseEventArgs e)
        {
            try
            {
                if (Timer2Close != null)
                {
                    // The old timer is stopped and disposed before a new one is made, so only one
                    // countdown is live and the 13.5 s start over from this move.
                    Timer2Close.Stop();
                    Timer2Close.Dispose();
                }
                Timer2Close = new System.Timers.Timer();
                Timer2Close.Interval = 13500; // 13.5s
                Timer2Close.Elapsed += new System.Timers.ElapsedEventHandler(this.Timer2Close_Tick);
                Timer2Close.Enabled = true;
                // The new timer is started even once closing has begun; only the reset of the
                // icon's own timer is skipped.
                if (isClosing) return;
                TaskbarIcon tbIcon = TaskbarIcon.GetParentTaskbarIcon(this);
                if (tbIcon != null)
                    tbIcon.ResetBalloonCloseTimer();
            }
            catch (Exception ex)
            {

            }
        }        
        #endregion


        #region Fade-Out

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the WPF calls are
        /// marshalled to the UI thread with Dispatcher.Invoke, which blocks this thread until they
        /// finish.
        /// </summary>
        private void Timer2Close_Tick(object sender, EventArgs e)
        {
            try
            {
                isClosing = true;
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        TaskbarIcon tbIcon = TaskbarIcon.GetParentTaskbarIcon(this);
                        if (tbIcon != null)
                            tbIcon.CloseBalloon();
                    }
                    catch (Exception ex)
                    {

                    }
                }));
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// When the fade-out animation (triggered by a CloseBalloon call)
        /// completes, we can actually hide the popup.
        /// </summary>
        private void OnFadeOutCompleted(object sender, EventArgs e)
        {
            try
            {
                // The balloon is gone, so its close timer stops for good.
                Timer2Close.Dispose();
                // The balloon sits inside the Popup that shows it, so closing that Popup hides it;
                // a parent of another type makes the cast throw, and the catch leaves things as
                // they are.
                Popup pp = (Popup)this.Parent;
                if (pp != null)
                {
                    pp.IsOpen = false;
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        private void OnOpenApClick(object sender, RoutedEventArgs e)
        {
            // strCurrentLocation is the entry assembly's folder; ExecuteFile starts nothing and
            // returns false when the file is absent, and asks for elevation when it exists.
            SingletonBalloon.ExecuteFile(SingletonBalloon.strCurrentLocation + @"\AssistCentral.exe");
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {

        }

        private void OnClickCloseButton(object sender, RoutedEventArgs e)
        {
            try
            {
                // Handled stops the Click from bubbling further, so handlers on ancestor elements
                // do not also run.
                e.Handled = true;
                this.isClosing = true;
                TaskbarIcon tbIcon = TaskbarIcon.GetParentTaskbarIcon(this);
                if (tbIcon != null)
                    tbIcon.CloseBalloon();
            }
            catch (Exception ex)
            {

            }

        }
    }
}
