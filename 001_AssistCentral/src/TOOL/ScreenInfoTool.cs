using System.Drawing;
using System.Windows;
using System.Windows.Interop;

namespace AssistCentral.TOOL
{
    /// <summary>
    /// The screen a window is on, with its bounds in device pixels.
    /// </summary>
    public class ScreenInfoTool
    {
        public Rectangle DeviceBounds { get; private set; }

        public static ScreenInfoTool GetScreenFrom(Window window)
        {
            System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(window).Handle);
            return new ScreenInfoTool { DeviceBounds = screen.Bounds };
        }
    }
}
