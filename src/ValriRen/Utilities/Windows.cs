/*
 * Wraps user32 calls that find top-level windows by title, wait for them to appear or vanish,
 * bring them forward, move or repaint them, and post a message to a control, plus a registry
 * change to ForegroundLockTimeout. The waiting methods poll FindWindow in a loop that calls
 * Application.DoEvents, so they block the caller while still pumping the calling thread's
 * messages. Instances hold no state. The static InstanceExists builds its own instance and chains
 * the process count check, the title lookup and the activation.
 */
using System;

using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing.Imaging;

using Microsoft.Win32;

namespace ValriRen.Utilities
{
    public class Windows
    {



        [DllImport("user32.dll", EntryPoint = "AllowSetForegroundWindow")]
        private static extern bool AllowSetForegroundWindow(IntPtr dwProcessId);
        [DllImport("user32.dll", EntryPoint = "AttachThreadInput")]
        private static extern bool AttachThreadInput(IntPtr idAttach, IntPtr idAttachTo, bool fAttach);

        [DllImport("user32.dll", EntryPoint="FindWindow")]
        private static extern IntPtr FindWindow(string classname, string windowname);

		[DllImport("user32.dll", SetLastError=true, EntryPoint="FindWindowEx")]
        private static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter,
           string lpszClass, string lpszWindow);

        [DllImport("user32.dll", EntryPoint = "GetWindowThreadProcessId")]
        private static extern IntPtr GetWindowThreadProcessId(IntPtr hWnd, Int32 ProcessId);


        [DllImport("kernel32.dll", EntryPoint = "GetCurrentThreadId")]
        private static extern IntPtr GetCurrentThreadId();

        [DllImport("user32.dll", EntryPoint="GetForegroundWindow")]
        private static extern IntPtr GetForegroundWindow();

        [DllImportAttribute("user32.dll", EntryPoint = "SetForegroundWindow", CharSet = CharSet.Auto)]
        private static extern bool SetForegroundWindow(IntPtr handle);

        [DllImportAttribute("user32.dll", EntryPoint = "ShowWindow", CharSet = CharSet.Auto)]
        private static extern bool ShowWindow(IntPtr handle, int cmd);

        [DllImport("user32.dll", EntryPoint = "InvalidateRect")]
        private static extern bool InvalidateRect(IntPtr hWnd, IntPtr lpRect, bool bErase);

        [DllImport("user32.dll", EntryPoint = "UpdateWindow")]
        private static extern bool UpdateWindow(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "MoveWindow")]
        private static extern bool MoveWindow(
          IntPtr hWnd,
          int X,
          int Y,
          int nWidth,
          int nHeight,
          bool bRepaint);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool SendNotifyMessage(IntPtr hWnd, uint Msg, UIntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "SetWindowPos")]
        public static extern IntPtr SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int Y, int cx, int cy, int wFlags);


        public bool SetWindowPosition(IntPtr hwnd, int x, int y, int width, int height)
        {
            bool success = true;
            // SetWindowPos returns zero on failure, so a zero result is reported as false.
            // SWP_NOZORDER | SWP_SHOWWINDOW: the window takes both the new position and size.
            IntPtr position_result = SetWindowPos(hwnd, 0, x, y, width, height, 0x44);

            if (position_result == IntPtr.Zero)
            {
                success = false;
            }
            
            return success;
        }

        public void SendClickMessage(IntPtr hWnd)
        {
            // SendNotifyMessage returns without waiting when the window belongs to another thread;
            // the call's result is discarded.
            SendNotifyMessage(hWnd, 0xf5, UIntPtr.Zero, IntPtr.Zero);
        }

        public bool RepaintScreen()
        {
            // A null window handle with a null rectangle asks for every window to be invalidated
            // and its background erased.
            return Windows.InvalidateRect(IntPtr.Zero, IntPtr.Zero, true);
        }

        /// <summary>
        /// X and Y are screen coordinates for a top-level window and parent-client coordinates for
        /// a child window.
        /// </summary>
        public bool Move(IntPtr handle, int x, int y, int width, int height, bool repaint)
        {
            return Windows.MoveWindow(handle, x, y, width, height, repaint);
        }




        public void ActivateProcess(IntPtr handle) // handle = main window handle of process
        {
            ShowWindow(handle, 0x1);     // unminimize
            SetForegroundWindow(handle); // make focus
            ShowWindow(handle, 9);
            
        }

        /// <summary>
        /// Takes the first process of that name, in whatever order GetProcessesByName returns;
        /// gives false with a null process when none match.
        /// </summary>
        public bool GetProcessByName(string process_name, out Process process)
        {
            Process[] pp = Process.GetProcessesByName(process_name);
            bool ok = false;
            process = null;
            if(pp.Length > 0)
            {
                process = pp[0];
                ok = true;
            }
            return ok;
        }

        /// <summary>
        /// Counts processes that share this process's name, itself included, and returns true for
        /// any count other than one, so a second running copy makes it true.
        /// </summary>
        public bool InstanceExists()
        {
            bool exists = false;
            Process curr_proc = Process.GetCurrentProcess();
            Process[] proc_list = Process.GetProcessesByName(curr_proc.ProcessName);
            if (proc_list.Length == 1)
            {
                exists = true;
            }

            return !exists;
        }

        /// <summary>
        /// When another copy is counted, looks up the window with that title and, if one is found,
        /// activates it. The return value is the count check alone, not whether activation worked.
        /// </summary>
        public static bool InstanceExists(string window_name, bool activate_prev_instance)
        {
            Windows win = new Windows();
            bool exists = win.InstanceExists();
            if (exists != false)
            {
                IntPtr window_prev_instance = win.WindowExists(window_name);
                if (window_prev_instance.ToInt32() != 0)
                {
                    win.ActivateProcess(win.WindowExists(window_name));
                }
            }
            return exists;
        }

        public IntPtr WindowExists(string window_name)
        {
            return WindowExists(window_name, 0);
        }
        /// <summary>
        /// Returns the first match at once; otherwise polls until the window is found or more than
        /// wait milliseconds pass, returning IntPtr.Zero on timeout. With wait 0, polling lasts
        /// under a millisecond, and a negative wait allows no polling.
        /// </summary>
        public IntPtr WindowExists(string window_name, int wait)
        {
            // A null class name makes FindWindow match on the title alone.
            IntPtr ip = Windows.FindWindow(null, window_name);
            Stopwatch timer = new Stopwatch();
            timer.Start();
            while (ip == IntPtr.Zero && timer.ElapsedMilliseconds <= wait)
            {
                Application.DoEvents();
                ip = Windows.FindWindow(null, window_name);
            }
            timer.Stop();
            timer.Reset();               
            return ip;
        }

        /// <summary>
        /// Mirror of WindowExists: true once no window has that title, or false if one is still
        /// there after wait milliseconds.
        /// </summary>
        public bool WindowGone(string window_name, int wait)
        {
            IntPtr ip = Windows.FindWindow(null, window_name);
            Stopwatch timer = new Stopwatch();
            timer.Start();
            while (ip != IntPtr.Zero && timer.ElapsedMilliseconds <= wait)
            {
                Application.DoEvents();
                ip = Windows.FindWindow(null, window_name);
            }
            timer.Stop();
            timer.Reset();
            bool gone = false;
            if (ip == IntPtr.Zero)
            {
                gone = true;
            }
            return gone;
        }

        public IntPtr FindChildWindow(IntPtr parent_handle, string class_name, string window_name)
        {
            // Searches the parent's children from the first one; a null class or window name
            // matches any value.
            return Windows.FindWindowEx(parent_handle, IntPtr.Zero, class_name, window_name);
        }

        /// <summary>
        /// Sets the current user's ForegroundLockTimeout under Control Panel\Desktop to DWORD 0
        /// when it is missing or nonzero; a stored value that is not an int makes the cast throw.
        /// </summary>
        public void AllowBringToFront()
        {
            RegistryKey mRegKey = Registry.CurrentUser;
            bool okAllow = false;
            mRegKey = mRegKey.OpenSubKey("Control Panel\\Desktop", true);
            Object keyValue = mRegKey.GetValue("ForegroundLockTimeout");
            if (keyValue != null)
            {
                if ((int)keyValue == 0)
                {
                    okAllow = true;
                }
            }
            if (okAllow == false)
            {
                mRegKey.SetValue("ForegroundLockTimeout", 0, RegistryValueKind.DWord);
            }
            mRegKey.Close();
        }
        /// <summary>
        /// Activates only a nonzero handle, then reports at once, without waiting, whether it is
        /// the foreground window.
        /// </summary>
        public bool ActivateWindow(IntPtr window_handle)
        {
            bool active_ok = false;
            if (window_handle != IntPtr.Zero)
            {
                ActivateProcess(window_handle);
            }
            if (Windows.GetForegroundWindow() == window_handle) active_ok = true;
            return active_ok;
        }
        public bool ActivateWindow(string window_name)
        {
            return ActivateWindow(window_name, 0);
        }
        /// <summary>
        /// Looks up the window once with no wait, then pumps messages until it is in the foreground
        /// or wait_milliseconds pass; returns false also when no window has that title.
        /// </summary>
        public bool ActivateWindow(string window_name, int wait_milliseconds)
        {
            bool active_ok = false;
            IntPtr window_handle = WindowExists(window_name);
            if (window_handle != IntPtr.Zero)
            {
                ActivateProcess(window_handle);
                Stopwatch past = new Stopwatch();
                past.Start();
                while (past.ElapsedMilliseconds < wait_milliseconds && Windows.GetForegroundWindow() != window_handle)
                {
                    Application.DoEvents();
                }
                past.Stop();
                if (Windows.GetForegroundWindow() == window_handle) active_ok = true;
            }
            return active_ok;
        }
    }
}
