/*
 * A read-only list that an enumeration fills by window handle, wrapping each in an EnumWindowsItem
 * that the indexer returns typed.
 */
using System;

namespace ValriRen.Utilities.Applications
{
    public class EnumWindowsCollection : System.Collections.ReadOnlyCollectionBase
    {
        public void Add(IntPtr hWnd)
        {
            EnumWindowsItem item=new EnumWindowsItem(hWnd);
            InnerList.Add(item);
        }
        public EnumWindowsItem this[int index]
        {
            get
            {
                return (EnumWindowsItem)InnerList[index];
            }
        }
    }
}
