using System;

using System.Runtime.InteropServices;

namespace ValriRen.Utilities.Applications
{
    /// <summary>
    /// Collects window handles into Items. Items is null before the first GetWindows call and is
    /// replaced by each call.
    /// </summary>
    public class EnumWindows
    {
        delegate int EnumWindowsProc(IntPtr hwnd,int lParam);

        private class UnManagedMethods
        {
            [DllImport("user32")]
            public static extern int EnumWindows(EnumWindowsProc lpEnumFunc,int lParam);

            [DllImport("user32")]
            public static extern int EnumChildWindows(IntPtr hWndParent,
                                          EnumWindowsProc lpEnumFunc,
                                          Int32 lParam);
        }


        private EnumWindowsCollection items=null;

        ///<summary>Gets the collection of the enumerated windows</summary>
        public EnumWindowsCollection Items 
        { 
            get 
            { 
                return items; 
            } 
        }
        ///<summary>Gets a collection consisting of all top level windows</summary>
        public void GetWindows()
        {
            items=new EnumWindowsCollection();
            // EnumWindows calls back only during this call, so the delegate needs no reference
            // kept beyond it.
            EnumWindows.UnManagedMethods.EnumWindows(new EnumWindowsProc(WindowEnum),0);
        }
        ///<summary>Gets a collection consisting of the child windows of the given window</summary>
        public void GetWindows(IntPtr hWndParent)
        {
            items=new EnumWindowsCollection();
            EnumWindows.UnManagedMethods.EnumChildWindows(hWndParent,
                                     new EnumWindowsProc(WindowEnum),0);

        }
        ///<summary>To transparently marshal the unmanaged function to managed function</summary>
        private int WindowEnum(IntPtr hWnd,int lParam)
        {
            // Returning 1 continues the enumeration and 0 stops it.
            if(OnWindowEnum(hWnd)) 
            {
                return 1; 
            }
            return 0;
        }
        ///<summary>Used for actually enumerating the window Items</summary>
        protected virtual bool OnWindowEnum(IntPtr hWnd)
        {
            // Derived classes can override this to filter windows, or return false to stop early.
            items.Add(hWnd);
            return true;

        }
    }
}
