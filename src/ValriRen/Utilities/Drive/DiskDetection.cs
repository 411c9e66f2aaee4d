/*
 * Watches device-change window messages for volumes of one drive type (CD-ROM unless
 * DetectDriveType is changed) and raises DiskInserted or DiskEjected with a DriveInfo. The owning
 * form must pass each message from its WndProc to FilterWndProcMessage. That method reads the
 * broadcast structure through GetDrive, which turns the unit mask into a drive letter via
 * FirstDriveFromMask and checks the type. Each matching event is raised on a new thread, so
 * handlers run off the UI thread and must marshal to it before touching controls.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace ValriRen.Utilities.Drive
{
    public class DiskDetection
    {

        private const int WM_DEVICECHANGE = 0x0219;
        private const int DBT_DEVICEARRIVAL = 0x00008000;
        private const int DBT_DEVICEREMOVECOMPLETE = 0x00008004;
        /// <summary>
        /// Flags bit that marks a change to the media in a drive rather than to the drive itself.
        /// </summary>
        private const uint DBTF_MEDIA = 0x0001;

        private DiskEjectedDelegate DiskEjectedEvent;
        public event DiskEjectedDelegate DiskEjected
        {
            add { DiskEjectedEvent += value; }
            remove { DiskEjectedEvent -= value; }
        }




        private DiskInsertedDelegate DiskInsertedEvent;
        public event DiskInsertedDelegate DiskInserted
        {
            add { DiskInsertedEvent += value; }
            remove { DiskInsertedEvent -= value; }
        }

        /// <summary>
        /// Drive type a volume must report to raise an event; GetDrive compares it against
        /// DriveInfo.DriveType.
        /// </summary>
        private DriveType _detect_drive_type;
        public DriveType DetectDriveType
        {
            get { return _detect_drive_type;  }
            set { _detect_drive_type = value;  }
        }



        public DiskDetection() {
            _detect_drive_type = DriveType.CDRom;
        }



        public void FilterWndProcMessage(ref Message message)
        {
            if(message.Msg == WM_DEVICECHANGE)
            {
                // WParam carries the event code; LParam points to the broadcast structure read in
                // GetDrive.
                int message_type = message.WParam.ToInt32();
                switch (message_type)
                {
                    case DBT_DEVICEARRIVAL:  // The device information represents a device that has arrived on the bus.
                        DriveInfo drive_info;
                        bool ok = GetDrive(message.LParam, out drive_info, this.DetectDriveType);
                        if (ok==true)
                        {
                            // A new thread per event keeps handler work out of the message loop;
                            // the DriveInfo travels as the thread's start argument.
                            Thread T_DiskInserted = new Thread(new ParameterizedThreadStart(DoDiskInserted));
                            T_DiskInserted.Start(drive_info);
                        }
                        break;
                    case DBT_DEVICEREMOVECOMPLETE:  // The device information represents a device that has been removed or docked. 
                        //******* Windows Vista work around
                        if (this.DetectDriveType == DriveType.Removable)
                        {
                            this.DetectDriveType = DriveType.NoRootDirectory;
                        }
                        ok = GetDrive(message.LParam, out drive_info, this.DetectDriveType);
                        if(ok==true)
                        {
                            Thread T_DiskEjected = new Thread(new ParameterizedThreadStart(DoDiskEjected));
                            T_DiskEjected.Start(drive_info);
                        }
                        if (this.DetectDriveType == DriveType.NoRootDirectory)
                        {
                            this.DetectDriveType = DriveType.Removable;
                        }

                        break;
                }
            }
        }

        private void DoDiskInserted(object drive_info)
        {
            DriveInfo drive = (DriveInfo)drive_info;
            // Read once, so a handler that leaves meanwhile cannot make it null.
            DiskInsertedDelegate handler = DiskInsertedEvent;
            if (handler != null)
            {
                handler(drive);
            }
        }
        private void DoDiskEjected(object drive_info)
        {
            DriveInfo drive = (DriveInfo)drive_info;
            DiskEjectedDelegate handler = DiskEjectedEvent;
            if(handler!=null)
            {
                handler(drive);
            }
        }

        /// <summary>
        /// Returns false with drive_info null unless the broadcast is a volume notice whose first
        /// drive letter has the requested type.
        /// </summary>
        private bool GetDrive(IntPtr lParam, out DriveInfo drive_info, DriveType detect_drive_type)
        {
            bool ok = false;
            drive_info = null;
            string drive_name = String.Empty;
            // Copies the five-field volume layout out of the unmanaged memory that lParam points
            // to.
            DEV_BROADCAST_VOLUME dev_broadcast_volume = (DEV_BROADCAST_VOLUME)Marshal.PtrToStructure(lParam, typeof(DEV_BROADCAST_VOLUME));
            if (dev_broadcast_volume.DeviceType == (uint)DeviceTypes.DBT_DEVTYP_VOLUME && (dev_broadcast_volume.Flags & DBTF_MEDIA) == DBTF_MEDIA)
            {
                char c = FirstDriveFromMask(dev_broadcast_volume.UnitMask);
                drive_name = c.ToString();
                DriveInfo di = new DriveInfo(drive_name);
                if (di.DriveType == detect_drive_type)
                {
                    drive_info = di;
                    ok = true;
                }
            }
            // Notices without the media flag take the same path, so both media and device volume
            // changes are accepted.
            if (dev_broadcast_volume.DeviceType == (uint)DeviceTypes.DBT_DEVTYP_VOLUME && (dev_broadcast_volume.Flags & DBTF_MEDIA) == 0)
            {
                char c = FirstDriveFromMask(dev_broadcast_volume.UnitMask);
                drive_name = c.ToString();
                DriveInfo di = new DriveInfo(drive_name);
                if (di.DriveType == detect_drive_type)
                {
                    drive_info = di;
                    ok = true;
                }
            }

            return ok;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct DEV_BROADCAST_VOLUME
        {
            public uint Size;
            public uint DeviceType;
            public uint Reserved;
            public uint UnitMask;
            public uint Flags;
        }

        private enum DeviceTypes : uint
        {
            DBT_DEVTYP_OEM = 0x00000000,
            DBT_DEVTYP_DEVNODE = 0x00000001,
            DBT_DEVTYP_VOLUME = 0x00000002,
            DBT_DEVTYP_PORT = 0x00000003,
            DBT_DEVTYP_NET = 0x00000004
        }
        /// <summary>
        /// Returns the letter of the lowest set bit: a mask of 0x10 (bit 4) gives 'E', and a mask
        /// with bits 0 and 3 set gives only 'A'. If none of the low 26 bits is set, i reaches 26
        /// and the character after 'Z' is returned.
        /// </summary>
        private char FirstDriveFromMask(uint unitMask)
        {
            int i = 0;
            for (; i < 26; ++i)
            {
                if ((unitMask & 0x01) == 0x01)
                    break;
                unitMask = unitMask >> 1;
            }
            return (char)(i + 'A');
        }

    }
}
