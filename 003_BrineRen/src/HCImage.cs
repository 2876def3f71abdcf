/*
 * An Image that swaps its Source among state images as the mouse enters, leaves, presses and
 * releases. It counts a click as a hit only where the bitmap pixel under the pointer is not fully
 * transparent. OnInitialized copies the original Source into ImageNormal when none was given, so
 * the mouse handlers have an image to return to. HitTestCore maps the hit point to a pixel,
 * converts the bitmap to Bgra32 if needed and reads that one pixel's alpha. A static flag shared
 * by all instances makes a nested hit test report a hit without reading pixels.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BrineRen
{
    public class HCImage : Image
    {
        #region Dependency properties
        /// <summary>
        /// Registered with no metadata, so each defaults to null. When a state image is null, the
        /// matching mouse handler leaves Source unchanged.
        /// </summary>
        public static readonly DependencyProperty ImageNormalProperty;
        public static readonly DependencyProperty ImageFocusedProperty;
        public static readonly DependencyProperty ImagePressedProperty;
        public static readonly DependencyProperty ImageDisabledProperty;
        #endregion

        #region Dependency properties static constructor
        static HCImage()
        {
            ImageNormalProperty = DependencyProperty.Register("ImageNormal", typeof(ImageSource), typeof(HCImage), null);
            ImageFocusedProperty = DependencyProperty.Register("ImageFocused", typeof(ImageSource), typeof(HCImage), null);
            ImagePressedProperty = DependencyProperty.Register("ImagePressed", typeof(ImageSource), typeof(HCImage), null);
            ImageDisabledProperty = DependencyProperty.Register("ImageDisabled", typeof(ImageSource), typeof(HCImage), null);

            DefaultStyleKeyProperty.OverrideMetadata(typeof(HCImage), new FrameworkPropertyMetadata(typeof(HCImage)));
        }
        #endregion
        #region UIElement
        /// <summary>
        /// Static, so it is shared by every HCImage. While it is set, HitTestCore on any instance
        /// returns a hit at once.
        /// </summary>
        static bool bProcess = false;
        protected override void OnInitialized(EventArgs e)
        {
            // Runs before base initialization, so the Source set in markup becomes the image
            // restored on mouse leave.
            if (null == ImageNormal) ImageNormal = Source;
            base.OnInitialized(e);
        }

        protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
        {
            // Each handler skips the swap while the control is disabled, so a disabled image keeps
            // whatever Source it had.
            if (null != ImageFocused && IsEnabled) Source = ImageFocused;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            if (null != ImageNormal && IsEnabled) Source = ImageNormal;
            base.OnMouseLeave(e);
        }
        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            if (null != ImagePressed && IsEnabled) Source = ImagePressed;
            base.OnMouseLeftButtonDown(e);
        }
        protected override void OnMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            // After a press, shows the focused image if the pointer is still directly over this
            // element. Otherwise it falls back to the normal image.
            if (null != ImageFocused && IsEnabled && IsMouseDirectlyOver) Source = ImageFocused;
            else if (null != ImageNormal && IsEnabled) Source = ImageNormal;
            base.OnMouseLeftButtonUp(e);
        }
        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            if (bProcess) return new PointHitTestResult(this, hitTestParameters.HitPoint);
            // Only a bitmap has pixels to read; without one (no Source, or a drawing) the image's
            // own drawn content decides the hit.
            BitmapSource image = Source as BitmapSource;
            if (null == image) return base.HitTestCore(hitTestParameters);
            bProcess = true;
            try
            {
                // Scales element coordinates to pixel coordinates. Example: ActualWidth 100,
                // PixelWidth 200 and hit X 50 give x 100; hit X 100 gives 200, which is clamped to
                // 199 below.
                int x = (int)(hitTestParameters.HitPoint.X / ActualWidth * image.PixelWidth);
                int y = (int)(hitTestParameters.HitPoint.Y / ActualHeight * image.PixelHeight);
                if (x >= image.PixelWidth) x = image.PixelWidth - 1;
                if (y >= image.PixelHeight) y = image.PixelHeight - 1;
                // Other formats (24-bit, indexed, ...) are read as 32-bit BGRA, so the fourth
                // byte is always alpha (255 where the source has none).
                if (image.Format != PixelFormats.Bgra32) image = new FormatConvertedBitmap(image, PixelFormats.Bgra32, null, 0);
                // Copies one pixel into 4 bytes with a stride of 4. An alpha of 0 makes the result
                // null, so the click passes through.
                byte[] data = new byte[4];
                image.CopyPixels(new Int32Rect(x, y, 1, 1), data, 4, 0);
                if (data[3] <= 0) return null;
                return new PointHitTestResult(this, hitTestParameters.HitPoint);
            }
            finally
            {
                // Cleared on every path, so a failed read does not leave every HCImage hit
                // everywhere.
                bProcess = false;
            }
        }
     
        public ImageSource ImageNormal
        {
            get { return GetValue(ImageNormalProperty) as ImageSource; }
            set { SetValue(ImageNormalProperty, value); }
        }
        public ImageSource ImageFocused
        {
            get { return GetValue(ImageFocusedProperty) as ImageSource; }
            set { SetValue(ImageFocusedProperty, value); }
        }
        public ImageSource ImagePressed
        {
            get { return GetValue(ImagePressedProperty) as ImageSource; }
            set { SetValue(ImagePressedProperty, value); }
        }
        public ImageSource ImageDisabled
        {
            get { return GetValue(ImageDisabledProperty) as ImageSource; }
            set { SetValue(ImageDisabledProperty, value); }
        }

        #endregion
    }
}
