/*
 * Stores a frame index table inside the video file itself by appending it after the file's
 * original bytes, and can later read, replace or strip it. The appended layout is an 8-byte
 * marker, then the deflate-compressed output of VideoFileFrameIndexTable.ToByteArray, then a
 * packed APPENDED_DATA_INFO footer recording the original length, the data length and the marker.
 * Every read path first locates and checks that footer at the very end of the file through
 * _GetAppendedDataFooter, which returns an open stream that the caller must close. Truncating the
 * file to the recorded original length removes the index, and UpdateIndex does this before
 * appending a new one.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using ValriRen.Utilities;

namespace ValriRen.FFMPEG
{
    public class VideoFileIndexer
    {
        #region Data struts

        /// <summary>
        /// With Pack = 1 the fields occupy 1 + 8 + 8 + 8 = 25 bytes with no padding, and this block
        /// is written as the last bytes of the file.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct APPENDED_DATA_INFO
        {
            public byte MarkerLength;
            public Int64 OriginalFileLength; //original file length when data was appended
            public Int64 AppenedDataLength;
            public Int64 EndMarker; //verify the stored value matches the inital read val

            /// <summary>
            /// Must run before the footer is written, so that MarkerLength holds 8 and EndMarker
            /// holds the marker's bytes read as an Int64 by BitConverter.
            /// </summary>
            public void Init()
            {
                MarkerLength = (byte)_Marker().Length;
                EndMarker = System.BitConverter.ToInt64(_Marker(), 0);
            }

            public byte[] GetMarker()
            {
                return _Marker();
            }

            byte[] _Marker()
            {
                return new byte[] { 0x00, 0x01, 0x02, 0xFE, 0xFE, 0x03, 0x04, 0x00 };
            }

            /// <summary>
            /// Accepts the footer only if the file length is exactly the sum of the recorded parts.
            /// For example, with a 25-byte footer, 1000 original bytes, 200 data bytes and the
            /// 8-byte marker require a file length of 1233, and the stored EndMarker must also
            /// match the marker.
            /// </summary>
            public bool Validate(Int64 file_length)
            {
                bool success = false;

                if (file_length == OriginalFileLength +
                                    AppenedDataLength +
                                    BinaryStructConverter.GetSize<APPENDED_DATA_INFO>() +
                                    MarkerLength)
                {
                    success = EndMarker == System.BitConverter.ToInt64(_Marker(), 0);
                }

                return success;
            }
        }
        #endregion
        #region Appending Data

        /// <summary>
        /// Any block already appended is left in place and counted in the new footer's
        /// OriginalFileLength; UpdateIndex removes it first.
        /// </summary>
        public bool AppendIndex(string filename, VideoFileFrameIndexTable index)
        {
            bool success = false;

            success = index.Validate();

            if (success)
            {
                byte[] data = new byte[0];
                success = index.ToByteArray(out data);

                if (success)
                {
                    // An empty compressed result counts as failure, and nothing is written.
                    data = _CompressData(data);
                    success = data.Length > 0;

                    if (success)
                    {
                        success = _AppendData(filename, data);
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// On any failure, index is set to null rather than left as an empty table. Exceptions from
        /// decompressing or deserializing the bytes are not caught here.
        /// </summary>
        public bool ExtractIndex(string filename, out VideoFileFrameIndexTable index)
        {
            bool success = false;
            index = new VideoFileFrameIndexTable();

            byte[] data;
            bool exists =  _ExtractData(filename, out data);
            if( exists )
            {            
                data = _DeCompressData(data);
                success = index.FromByteArray(data);
            }

            if (!success)
            {
                index = null;
            }
            
            return success;
        }

        /// <summary>
        /// Succeeds only on a file that already carries a valid appended index, because RemoveIndex
        /// returns false otherwise. If the removal succeeds but the append fails, the file is left
        /// with no index.
        /// </summary>
        public bool UpdateIndex(string filename, VideoFileFrameIndexTable index)
        {
            bool success = false;

            if (index.Validate())
            {
                if (RemoveIndex(filename))
                {
                    success = AppendIndex(filename, index);
                }
            }

            return success;
        }

        /// <summary>
        /// Closing the DeflateStream flushes its final compressed block into mem_compressed, so
        /// ToArray is called only afterward. MemoryStream.ToArray still works once that stream is
        /// closed.
        /// </summary>
        byte[] _CompressData(byte[] data)
        {
            MemoryStream mem_compressed = new MemoryStream();

            DeflateStream deflate_stream = new DeflateStream(mem_compressed, CompressionMode.Compress);
            try
            {
                deflate_stream.Write(data, 0, data.Length);
            }
            catch (Exception)
            {
            }

            deflate_stream.Close();

            return mem_compressed.ToArray();
        }

        /// <summary>
        /// Output is collected in 1024-byte chunks. Corrupt input makes Read throw, and that
        /// exception reaches the caller.
        /// </summary>
        byte[] _DeCompressData(byte[] data)
        {
            MemoryStream mem_compressed = new MemoryStream(data);

            DeflateStream deflate_stream = new DeflateStream(mem_compressed, CompressionMode.Decompress);

            MemoryStream mem_uncompressed = new MemoryStream();
            byte[] buffer = new Byte[1024];
            int n = 0;
            do
            {
                n = deflate_stream.Read(buffer, 0, buffer.Length);

                if (n > 0)
                {
                    mem_uncompressed.Write(buffer, 0, n);
                }

            }
            // A short read is not the end: only a read of nothing is.
            while (n > 0);

            deflate_stream.Close();

            return mem_uncompressed.ToArray();
        }

        bool _AppendData(string filename, byte[] data)
        {
            bool success = false;
            FileStream file_stream = null;

            try
            {
                //copy index to end of file.  write a marker
                file_stream = new FileStream(filename, FileMode.Open, FileAccess.Write);
                // The file must already exist because it is opened with FileMode.Open. Closing
                // this writer later also closes file_stream.
                BinaryWriter bw = new BinaryWriter(file_stream);
                file_stream.Position = file_stream.Length;

                APPENDED_DATA_INFO sinfo = new APPENDED_DATA_INFO();
                sinfo.Init();

                // Recorded before anything is written. It is the length RemoveIndex truncates back
                // to and the position where _ExtractData expects the start marker.
                sinfo.OriginalFileLength = file_stream.Length;

                //Initial marker
                bw.Write(sinfo.GetMarker());

                //Idx data
                bw.Write(data);

                //Record meta data info
                sinfo.AppenedDataLength = data.Length;
                // AppenedDataLength must be set before this conversion, because the footer bytes
                // capture sinfo as it stands at this point.
                byte[] sinfo_bytes = BinaryStructConverter.ToByteArray(sinfo);

                //end marker - indicator with data appended
                bw.Write(sinfo_bytes);

                bw.Close();
                file_stream.Close();

                success = true;
            }
            catch (Exception)
            {
                // A failed write still releases the file.
                try { if (file_stream != null) file_stream.Dispose(); } catch (Exception) { }
            }

            return success;
        }

        /// <summary>
        /// Truncation cuts off the marker, the data and the footer. It happens only when the footer
        /// validates, so a file without an index is left untouched and false is returned.
        /// </summary>
        public bool RemoveIndex(string filename)
        {
            bool result = false;
            //Read data
            AppendedDataFooterReadArgs args = _GetAppendedDataFooter(filename, FileAccess.ReadWrite);

            if (args != null)
            {
                try
                {
                    //Truncate all the data
                    args.file_stream.SetLength(args.append_info.OriginalFileLength);

                    result = true;
                }
                catch (Exception)
                {
                }

                args.CloseStreams();
            }

            return result;
        }

        /// <summary>
        /// Carries the open stream and reader from _GetAppendedDataFooter to its caller, together
        /// with the parsed footer, so the caller can keep reading or truncate. The caller owns the
        /// streams and must call CloseStreams.
        /// </summary>
        private class AppendedDataFooterReadArgs
        {
            APPENDED_DATA_INFO _append_info;
            FileStream _file_stream;
            BinaryReader _br;
            int _struct_length;

            public APPENDED_DATA_INFO append_info { get { return _append_info; } set { _append_info = value; } }
            public FileStream file_stream { get { return _file_stream; } set { _file_stream = value; } }
            public BinaryReader br { get { return _br; } set { _br = value; } }
            public int struct_length { get { return _struct_length; } set { _struct_length = value; } }

            /// <summary>
            /// Errors while closing are swallowed, so cleanup itself never throws.
            /// </summary>
            public void CloseStreams()
            {
                try
                {
                    if (br != null)
                    {
                        br.Close();
                    }

                    if (file_stream != null)
                    {
                        file_stream.Close();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Reads the last struct_length bytes of the file as the footer. A file shorter than the
        /// footer makes the Position assignment throw, which is caught. On that or on any failed
        /// check, the streams are closed and null is returned; on success the stream is left open.
        /// </summary>
        AppendedDataFooterReadArgs _GetAppendedDataFooter(string filename, FileAccess access_mode)
        {
            bool success = false;

            AppendedDataFooterReadArgs args = new AppendedDataFooterReadArgs();

            if (File.Exists(filename))
            {
                try
                {
                    args.file_stream = new FileStream(filename, FileMode.Open, access_mode);
                    args.br = new BinaryReader(args.file_stream);
                    //APPENDED_DATA_INFO
                    args.struct_length = BinaryStructConverter.GetSize<APPENDED_DATA_INFO>();

                    args.file_stream.Position = args.file_stream.Length - args.struct_length;
                    byte[] footer_bytes = args.br.ReadBytes(args.struct_length);

                    args.append_info = BinaryStructConverter.FromByteArray<APPENDED_DATA_INFO>(footer_bytes);

                    success = args.append_info.Validate(args.file_stream.Length);
                }
                catch (Exception)
                {
                }
            }

            if (!success)
            {
                args.CloseStreams();
                args = null;
            }

            return args;
        }

        /// <summary>
        /// On success, returns exactly AppenedDataLength bytes: the ones that follow the start
        /// marker.
        /// </summary>
        bool _ExtractData(string filename, out byte[] data)
        {
            bool success = false;
            data = new byte[0];

            AppendedDataFooterReadArgs args = _GetAppendedDataFooter(filename, FileAccess.Read);

            if (args != null)
            {
                try
                {
                    //goto start of our appened idx data
                    args.file_stream.Position = args.append_info.OriginalFileLength;
                    //Also validate the start marker
                    Int64 test_marker = args.br.ReadInt64();

                    // The leading 8 bytes are read as an Int64 and compared with the footer's
                    // EndMarker, which Init derived from the same marker bytes.
                    if (test_marker == args.append_info.EndMarker)
                    {
                        //get the entire idx dataset minus the length of the struct and the start marker
                        int idxlength = (int)(args.file_stream.Length - args.struct_length - args.append_info.OriginalFileLength - args.append_info.MarkerLength);
                        // Using the earlier example, 1233 - 25 - 1000 - 8 = 200, which must equal
                        // the recorded AppenedDataLength.
                        if (idxlength == args.append_info.AppenedDataLength)
                        {
                            data = args.br.ReadBytes(idxlength);

                            success = true;
                        }
                    }
                }
                catch (Exception)
                {
                    success = false;
                }

                args.CloseStreams();
            }

            return success;
        }

        #endregion
    }
}
