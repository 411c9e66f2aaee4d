namespace ValriRen.Utilities.File
{
    /// <summary>
    /// Raised by BinaryFile.CopyFile after each block; setting cancel stops the copy.
    /// </summary>
    public delegate void CopyProgressDelegate(int percent, long size, long bytes_sent, byte[] buffer, ref bool cancel);
}
