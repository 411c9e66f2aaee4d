/*
 * Converts a struct to raw bytes and back by marshaling it through a temporary unmanaged buffer.
 * Sizes come from Marshal.SizeOf, the marshaled layout, which is also the byte count GetSize
 * reports.
 */
using System;
using System.Runtime.InteropServices;

namespace ValriRen.Utilities
{
    public static class BinaryStructConverter
    {
        public static T FromByteArray<T>(byte[] bytes) where T : struct
        {
            IntPtr ptr = IntPtr.Zero;
            try
            {
                int size = Marshal.SizeOf(typeof(T));
                ptr = Marshal.AllocHGlobal(size);
                // bytes must hold at least size entries, or Copy throws. Any extra bytes are
                // ignored.
                Marshal.Copy(bytes, 0, ptr, size);
                object obj = Marshal.PtrToStructure(ptr, typeof(T));
                return (T)obj;
            }
            finally
            {
                if (ptr != IntPtr.Zero)
                {
                    // The finally block frees the buffer even when the copy or conversion throws.
                    Marshal.FreeHGlobal(ptr);
                }
            }
        }
        public static int GetSize<T>() where T : struct
        {
            return Marshal.SizeOf(typeof(T));
        }
        public static byte[] ToByteArray<T>(T obj) where T : struct
        {
            IntPtr ptr = IntPtr.Zero;
            try
            {
                int size = Marshal.SizeOf(typeof(T));
                ptr = Marshal.AllocHGlobal(size);
                // The buffer is freshly allocated, so there are no old contents to destroy.
                Marshal.StructureToPtr(obj, ptr, false);
                byte[] bytes = new byte[size];
                Marshal.Copy(ptr, bytes, 0, size);
                return bytes;
            }
            finally
            {
                if (ptr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptr);
                }
            }
        }
    }
}
