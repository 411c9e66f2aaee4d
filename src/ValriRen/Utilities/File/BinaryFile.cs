using System;
using System.Text;
using System.IO;

namespace ValriRen.Utilities.File
{
    /// <summary>
    /// Reads a file into fixed-size blocks or writes blocks out, either through streams held open
    /// between StartRead/StartWrite and StopRead/StopWrite, or per call by file name. Failures are
    /// kept in ErrorMessage rather than thrown.
    /// </summary>
    public class BinaryFile
    {
        /// <summary>
        /// Default size of block to read or write
        /// </summary>
        private const int DEFAULT_BUFFER_SIZE = 8000;
        /// <summary>
        /// Stored in ErrorMessage when a CopyProgress handler sets cancel, so CopyFile then returns
        /// false like any other failure.
        /// </summary>
        private const string ERROR_TEXT_1000 = "1000:User Cancelled";

        /// <summary>
        /// Open file to read file for reading
        /// </summary>
        private FileStream _filestream_read;
        /// <summary>
        /// Open file for writing
        /// </summary>
        private FileStream _filestream_write;
        /// <summary>
        /// Reader for reading blocks from file
        /// </summary>
        private BinaryReader _binary_reader;
        /// <summary>
        /// Writer for writing blocks to file
        /// </summary>
        private BinaryWriter _binary_writer;
        /// <summary>
        /// Storage for size of buffer to read or write
        /// </summary>
        private int _BufferSize;
        /// <summary>
        /// Total buffers of given size
        /// </summary>
        private int _BufferTotal;
        /// <summary>
        /// Total size of file
        /// </summary>
        private long _Size;
        /// <summary>
        /// File Name to read or write
        /// </summary>
        private string _Name;
        private string _ErrorMessage;

        /// <summary>
        /// Raised once per block written by CopyFile, after the block is on the writer.
        /// </summary>
        public event CopyProgressDelegate CopyProgress;
        public string ErrorMessage
        {
            get { return (_ErrorMessage); }
        }

        /// <summary>
        /// Must be set before StartRead, which opens this path.
        /// </summary>
        public string Name
        {
            get { return (_Name); }
            set { _Name = value; }
        }
        /// <summary>
        /// Returns the total size of the file
        /// </summary>
        public long Size
        {
            // Set only by StartRead; it is 0 when the last StartRead failed.
            get { return (_Size); }
        }
        /// <summary>
        /// Sets or reads the current asking buffer size
        /// </summary>
        public int BufferSize
        {
            get { return (_BufferSize); }
            // Takes effect on the next read; BufferTotal is only computed again by StartRead.
            set { _BufferSize = value; }
        }
        /// <summary>
        /// Returns the total amound of file that will be returned in
        /// each buffer
        /// </summary>
        public int BufferTotal
        {
            // Number of blocks StartRead expects, rounded up: a 20,000 byte file with 8000 byte
            // blocks gives 3 (8000, 8000, 4000).
            get { return (_BufferTotal); }
        }

        public BinaryFile()
        {
            _Name = string.Empty;
            _Size = 0;
            _BufferSize = DEFAULT_BUFFER_SIZE;
            _ErrorMessage = string.Empty;
        }
        /// <summary>
        /// Initializes this class for reading a file
        /// </summary>
        /// <returns></returns>
        public bool StartRead()
        {

            bool func_status = false;
            try
            {
                if (System.IO.File.Exists(_Name))
                {
                    _filestream_read =
                        new FileStream(_Name, FileMode.Open, FileAccess.Read);
                    _binary_reader = new BinaryReader(_filestream_read);
                    _Size = _filestream_read.Length;
                    // A BufferSize of 0 would divide by zero in double arithmetic and give
                    // infinity, not throw, before the cast to int.
                    _BufferTotal =
                        (int)System.Math.Ceiling((double)_Size / (double)_BufferSize);
                    func_status = true;
                }
                else
                {
                    _ErrorMessage = "File Not Found";
                }
            }
            catch (SystemException ex)
            {
                _ErrorMessage = ex.Message;
            }
            if (!func_status)
            {
                _Size = 0;
            }
            return (func_status);
        }
        /// <summary>
        /// Initializes this class for writing a file
        /// </summary>
        /// <param name="file_name"></param>
        /// <param name="overwite">True will overwrite an existing file</param>
        /// <returns></returns>
        public bool StartWrite(string file_name, bool overwite)
        {
            bool func_status = false;
            FileMode file_mode = FileMode.Create;
            if (!overwite)
            {
                file_mode = FileMode.CreateNew;
            }

            try
            {
                _filestream_write =
                    new FileStream(file_name, file_mode, FileAccess.Write);
                _binary_writer = new BinaryWriter(_filestream_write);
                func_status = true;
            }
            catch (SystemException ex)
            {
                _ErrorMessage = ex.Message;
            }
            return (func_status);
        }
        /// <summary>
        /// Reads the next _BufferSize block from file
        /// </summary>
        /// <param name="buffer">Block read by this method</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool ReadNext(out byte[] buffer)
        { 
            buffer = new byte[_BufferSize];
            bool func_status = true;

            try
            {
                // ReadBytes returns a shorter array for the last block, so callers must use
                // buffer.Length, not BufferSize.
                buffer = _binary_reader.ReadBytes(buffer.Length);
                if (buffer.Length < 1)
                {
                    func_status = false;
                }
            }
            catch (SystemException ex)
            {
                func_status = false;
                _ErrorMessage = ex.Message;
            }
            return (func_status);
        }
        /// <summary>
        /// Writes a block to disk
        /// </summary>
        /// <param name="buffer">Block to write</param>
        /// <returns>True if successful writing, false otherwise</returns>
        public bool WriteNext(byte[] buffer)
        {
            bool func_status = false;
            try
            {
                _binary_writer.Write(buffer);
                func_status = true;
            }
            catch (SystemException ex)
            {
                _ErrorMessage = ex.Message;
            }
            return (func_status);
        }
        /// <summary>
        /// Reads the next block at the specified offset
        /// </summary>
        /// <param name="file_name"></param>
        /// <param name="startposition"></param>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public long ReadNext(string file_name, long startposition, out byte[] buffer)
        {
            buffer = new byte[_BufferSize];
            bool func_status = true;

            try
            {
                using (FileStream fs =
                    new FileStream(file_name, FileMode.Open, FileAccess.Read))
                {
                    using (BinaryReader br = new BinaryReader(fs))
                    {
                        // was the starting posistion past the end of the file
                        if (startposition > br.BaseStream.Length)
                        {
                            func_status = false;
                            _ErrorMessage = "Attempt to read past end of file";
                        }
                        else
                        {
                            br.BaseStream.Position = startposition;

                            buffer = br.ReadBytes(buffer.Length);
                            if (buffer.Length < 1)
                            {
                                func_status = false;
                            }
                            else
                            {
                                // return the next file position
                                startposition = br.BaseStream.Position;
                            }
                        }
                        br.Close();
                        fs.Close();
                    }
                }
            }
            catch (SystemException ex)
            {
                func_status = false;
                _ErrorMessage = ex.Message;
            }
            if (!func_status)
            {
                startposition = 0;
            }
            return (startposition);
        }

        /// <summary>
        /// Writes the next block of a byte array to the end of a file.
        /// </summary>
        /// <param name="file_name">File to append block to</param>
        /// <param name="buffer">Block to append to file</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool WriteNext(string file_name, byte[] buffer)
        {
            bool func_status = false;
            FileMode file_mode = FileMode.Append;

            try
            {
                using (FileStream fs =
                    new FileStream(file_name, file_mode, FileAccess.Write))
                {
                    using (BinaryWriter bw = new BinaryWriter(fs))
                    {
                        func_status = true;

                        if (func_status)
                        {
                            func_status = false;

                            bw.Write(buffer);
                            bw.Close();
                            fs.Close();

                            func_status = true;
                        }
                    }
                }
            }
            catch (SystemException ex)
            {
                _ErrorMessage = ex.Message;
            }

            return (func_status);
        }
        /// <summary>
        /// Cleans up when reading file
        /// </summary>
        public void StopRead()
        {
            if (_binary_reader != null)
            {
                _binary_reader.Close();
            }
            if (_filestream_read != null)
            {
                _filestream_read.Close();
            }
        }
        /// <summary>
        /// Cleans up when writing file
        /// </summary>
        public void StopWrite()
        {
            if (_binary_writer != null)
            {
                _binary_writer.Close();
            }
            if (_filestream_write != null)
            {
                _filestream_write.Close();
            }
        }
        /// <summary>
        /// Returns current file position
        /// </summary>
        /// <returns></returns>
        public long GetReadPosition()
        {
            // -1 signals that no reader is open or the stream is closed.
            long func_status = -1;
            try
            {
                func_status = _binary_reader.BaseStream.Position;
            }
            catch (Exception)
            {
                func_status = -1;
            }
            return func_status;
        }
        /// <summary>
        /// Sets the file position to a specified byte index
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public bool SetReadPosition(long position)
        {
            bool func_status = false;
            try
            {
                _binary_reader.BaseStream.Position = position;
                func_status = true;
            }
            catch (Exception)
            {
                func_status = false;
            }
            return func_status;
        }
        /// <summary>
        /// Converts a byte array to a string
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public string ByteArrayToString(byte[] buffer)
        {
            string func_status = string.Empty;
            try
            {
                // ASCII maps every byte above 127 to '?', so binary data does not round-trip.
                func_status = Encoding.ASCII.GetString(buffer);
            }
            catch (SystemException ex)
            {
                _ErrorMessage = ex.Message;
            }
            return (func_status);
        }
        /// <summary>
        /// Copies in blocks of BufferSize. Returns true only when ErrorMessage is still empty at
        /// the end; a missing source sets it.
        /// </summary>
        public bool CopyFile(string source_file, string target_file, bool overwrite)
        {
            _Name = source_file;
            _ErrorMessage = string.Empty;

            bool status = StartRead();
            long bytes_sent = 0;
            bool cancel = false;
            int pct = 0;

            if (status)
            {
                byte[]  buffer = null;
                // The target is created before the first block is read, so an empty source
                // leaves an empty target file.
                status = StartWrite(target_file, overwrite);
                if (status)
                {
                    status = ReadNext(out buffer);
                }
                while (status)
                {
                    status = WriteNext(buffer);
                    if (status)
                    {
                        bytes_sent += buffer.Length;
                        // Float division: 4000 of 20,000 bytes gives 20. _Size is never 0 here,
                        // because a block was already read.
                        pct = (int)((float)bytes_sent / (float)_Size  * 100);
                        if (CopyProgress != null)
                        {
                            CopyProgress(pct, _Size, bytes_sent, buffer, ref cancel);
                        }
                        if (cancel)
                        {
                            _ErrorMessage = ERROR_TEXT_1000;
                            break;
                        }
                        // When this returns false at end of file, the loop ends normally with no
                        // error set.
                        status = ReadNext(out buffer);
                    }
                }
            }
            // Both stop calls run even when StartRead failed; they skip any stream that was never
            // opened.
            StopWrite();
            StopRead();

            if (string.IsNullOrEmpty(_ErrorMessage))
            {
                status = true;
            }
            else
            {
                status = false;
            }
            return (status);
        }
    }
}
