using System.IO;

namespace ValriRen.Utilities.Drive
{
    /// <summary>
    /// Raised by DiskDetection when a disk arrives in a drive.
    /// </summary>
    public delegate void DiskInsertedDelegate(DriveInfo drive);

    /// <summary>
    /// Raised by DiskDetection when a disk leaves a drive.
    /// </summary>
    public delegate void DiskEjectedDelegate(DriveInfo drive);
}
