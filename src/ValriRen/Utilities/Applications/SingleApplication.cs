using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Reflection;
using Microsoft.Win32;

namespace ValriRen.Utilities.Applications
{
    /// <summary>
    /// Single-instance support built on a named Global mutex. The name comes from the executable's
    /// file name, so two copies with the same name in different folders count as the same program.
    /// </summary>
    public class SingleApplication
    {
        [DllImport("user32.dll", EntryPoint = "ShowWindow")]
        private static extern int ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern int SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "IsIconic")]
        private static extern int IsIconic(IntPtr hWnd);


        private const int SW_RESTORE = 9;
        static Mutex mutex;

        /// <summary>
        /// Looks for another process with the same name and the same main module path, and returns
        /// its main window. ".vshost" is stripped so that a copy running under the Visual Studio
        /// host process still matches. Returns IntPtr.Zero when no such window is found.
        /// </summary>
        private static IntPtr GetCurrentInstanceWindowHandle()
        {
            //the handle we want to find
            IntPtr hWnd = IntPtr.Zero;
            //Get our own process
            Process me = Process.GetCurrentProcess();
            //the first 'Process' got is the current running instance. 
            //it is followed by instances.
            string procName = me.ProcessName.Replace(".vshost", "");
            Process[] procs = Process.GetProcessesByName(procName);
            //if the instance running is more than one.     
            foreach (Process proc in procs)
            {
                Process proc2 = Process.GetProcessById(proc.Id);
                //comparing the file path of the current process's main module
                //to each instance's main module.
                //if it's actually the first process then it will not 
                //match since we excluded checking it.
                string myself = me.MainModule.FileName.Replace(".vshost", "");
                if (proc.Id != me.Id && proc.MainModule.FileName == myself)
                {
                    //we found our first instance,
                    //we can return it's main window handle.
                    //the first instance doesn't respond to 
                    //being called by another instance.
                    //that is, it may brake somewhere during load
                    //so we check for it


                    if (proc.MainWindowHandle != IntPtr.Zero)
                    {
                        hWnd = proc.MainWindowHandle;
                        break;
                    }
                    else
                    {
                        //this code deals with getting a window handle
                        //it will only progress if the simple way proc.MainWindowHandle doesn't work
                        EnumWindows lobj = new EnumWindows();
                        lobj.GetWindows();
                        EnumWindowsCollection en = lobj.Items;
                        for (int i = 0; i < en.Count; i++)
                        {
                            if (en[i].ProcessID == proc.Id)
                            {
                                // Accepts only a window whose origin is on screen, whose size is
                                // non-zero, and which is taller than a caption bar plus 26 pixels.
                                // The first window that passes is used.
                                if ((en[i].Location.X > -1) && (en[i].Location.Y > -1) && (en[i].Size.Height > 0) && (en[i].Size.Width > 0) && en[i].Size.Height > (SystemInformation.CaptionHeight + 26))
                                {
                                    //Yahbe we sure got it! 
                                    //we break the search because 
                                    //we simply need the first instance.
                                    hWnd = en[i].Handle;
                                    break;
                                }

                            }
                        }
                        //a break to stop the search in case a
                        //handle found 
                        break;
                    }
                }
            }
            return hWnd;
        }
        private static void SwitchToCurrentInstance()
        {
            //get the first instance
            IntPtr hWnd = GetCurrentInstanceWindowHandle();
            if (hWnd != IntPtr.Zero)
            {
                //this is a Windows XP specific fix (Thanks alot MSDN)
                //using the fix KB:319307 - 
                ShowWindow(hWnd, 1);
                //set it as the topmost window
                SetForegroundWindow(hWnd);
                // Restoring after the window has been made foreground brings a minimized window
                // back to its normal size.
                ShowWindow(hWnd, SW_RESTORE);
            }
        }

        public static bool Run(Form frmMain)
        {
            return Run(frmMain, false);
        }

        /// <summary>
        /// If another instance holds the mutex, frmMain is closed without being shown and false is
        /// returned. Otherwise this call blocks in Application.Run until the form closes, then
        /// returns true.
        /// </summary>
        public static bool Run(Form frmMain, bool set_focus)
        {
            //Call the function to check if it'll be the first or not.
            if (IsAlreadyRunning())
            {
                //we're already running
                //let's call the code to switch to the first instance.
                if (set_focus == true)
                {
                    SwitchToCurrentInstance();
                }
                frmMain.Close();
                //Run it again by the caller method

                return false;
            }
            else
            {
                Application.Run(frmMain);
                return true;
            }
        }




        /// <summary>
        /// This overload only checks. It never starts a message loop, so the caller runs the form
        /// when it gets true.
        /// </summary>
        public static bool Run()
        {
            //Call the function to check if it'll be the first or not.
            if (IsAlreadyRunning())
            {
                //we're already running
                return false;
            }
            else
            {
                return true;
            }
        }




        private static bool IsAlreadyRunning()
        {
            // The program's own file, not this library's, names the mutex. A host with no program
            // assembly, such as a test runner, gives the name of its application domain.
            Assembly program = Assembly.GetEntryAssembly();
            string strLoc = program == null ? AppDomain.CurrentDomain.FriendlyName : program.Location;
            FileSystemInfo fileInfo = new FileInfo(strLoc);
            string sExeName = fileInfo.Name;
            bool bCreatedNew;

            // Call this once per process. The static field keeps this process's mutex open so the
            // name stays claimed. A second call from the same process opens the same name and
            // reports true.
            mutex = new Mutex(true, "Global\\" + sExeName, out bCreatedNew);
            if (bCreatedNew)
                mutex.ReleaseMutex();

            return !bCreatedNew;
        }

    }
}
