using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace ValriRen.Utilities.Applications
{
    /// <summary>
    /// One window found by EnumWindows, with its process and its place on the screen read from
    /// user32.
    /// </summary>
    public class EnumWindowsItem
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        private class UnManagedMethods
        {
            [DllImport("user32")]
            public static extern int GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);

            [DllImport("user32")]
            public static extern int GetWindowRect(IntPtr hWnd, ref RECT lpRect);
        }

        private IntPtr hWnd = IntPtr.Zero;

        public EnumWindowsItem(IntPtr hWnd)
        {
            this.hWnd = hWnd;
        }

        ///<summary>Gets the window's handle</summary>
        public IntPtr Handle
        {
            get { return hWnd; }
        }

        ///<summary>Gets the id of the process that owns the window</summary>
        public int ProcessID
        {
            get
            {
                int process_id = 0;
                UnManagedMethods.GetWindowThreadProcessId(hWnd, out process_id);
                return process_id;
            }
        }

        ///<summary>Gets the window's top left corner on the screen</summary>
        public Point Location
        {
            get
            {
                RECT rc = new RECT();
                UnManagedMethods.GetWindowRect(hWnd, ref rc);
                return new Point(rc.Left, rc.Top);
            }
        }

        ///<summary>Gets the window's size</summary>
        public Size Size
        {
            get
            {
                RECT rc = new RECT();
                UnManagedMethods.GetWindowRect(hWnd, ref rc);
                return new Size(rc.Right - rc.Left, rc.Bottom - rc.Top);
            }
        }
    }
}
