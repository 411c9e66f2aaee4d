/*
 * Tests the file helpers. File-name cleaning replaces invalid characters. TextFile reads and
 * writes whole files and reports failures through a boolean and ErrorMessage. BinaryFile reads in
 * buffer-sized blocks, either through StartRead/ReadNext/StopRead or through one-off calls that
 * take a file name and position, and writes through StartWrite/WriteNext/StopWrite or a one-off
 * append.
 */
using System;
using System.IO;
using ValriRen.Utilities.File;
using Xunit;

namespace Tests.ValriRen
{
    public class FileTests
    {
        [Fact]
        public void InvalidFileNameCharactersAreReplaced()
        {
            // Both '/' and the NUL character are invalid and become the default '_'.
            Assert.Equal("a_b_c", FileTools.RemoveInvalidFileNameChars("a/b\0c"));
            Assert.Equal("a-b", FileTools.RemoveInvalidFileNameChars("a/b", '-'));
            Assert.Null(FileTools.RemoveInvalidFileNameChars(null));
        }

        [Fact]
        public void TextFileWritesAndReadsLines()
        {
            string file = Path.GetTempFileName();
            TextFile text = new TextFile();
            Assert.True(text.WriteAll(file, "one\r\ntwo"));
            string contents;
            Assert.True(text.ReadAll(file, out contents));
            // Reading gives each line followed by Environment.NewLine, so the last line gains a
            // newline it did not have.
            Assert.Equal("one" + Environment.NewLine + "two" + Environment.NewLine, contents);
            File.Delete(file);
            Assert.False(text.ReadAll(file, out contents));
            Assert.NotEmpty(text.ErrorMessage);
            // The path runs through an existing file, so no folder can be made and the write
            // fails.
            Assert.False(text.WriteAll(Path.Combine(file, "x", "y"), "z"));
        }

        [Fact]
        public void BinaryFileReadsAndWritesBlocksAndPositions()
        {
            string source = Path.GetTempFileName(), target = Path.GetTempFileName();
            File.WriteAllBytes(source, new byte[] { 65, 66, 67, 68, 69 });
            BinaryFile file = new BinaryFile { Name = source, BufferSize = 2 };

            Assert.True(file.StartRead());
            Assert.Equal(5, file.Size);
            // Five bytes in blocks of 2 gives 3 blocks: AB, CD and E.
            Assert.Equal(3, file.BufferTotal);
            byte[] block;
            Assert.True(file.ReadNext(out block));
            Assert.Equal("AB", file.ByteArrayToString(block));
            Assert.Equal(2, file.GetReadPosition());
            // After seeking to 4, the next block is the short final one, holding only byte 69.
            Assert.True(file.SetReadPosition(4));
            Assert.True(file.ReadNext(out block));
            Assert.Equal(new byte[] { 69 }, block);
            Assert.False(file.ReadNext(out block));
            file.StopRead();
            // Once reading stops, the position is reported as -1.
            Assert.Equal(-1, file.GetReadPosition());

            // Reading 2 bytes from offset 2 returns 4, the position after the block.
            Assert.Equal(4, file.ReadNext(source, 2, out block));
            Assert.Equal("CD", file.ByteArrayToString(block));
            Assert.Equal(0, file.ReadNext(source, 9, out block));
            Assert.Equal("Attempt to read past end of file", file.ErrorMessage);

            // The temp file already exists. With the second argument false the start fails; with
            // true it succeeds.
            Assert.False(file.StartWrite(target, false));
            Assert.True(file.StartWrite(target, true));
            Assert.True(file.WriteNext(new byte[] { 1 }));
            file.StopWrite();
            // After StopWrite, the one-off WriteNext appends to the file rather than replacing it.
            Assert.True(file.WriteNext(target, new byte[] { 2 }));
            Assert.Equal(new byte[] { 1, 2 }, File.ReadAllBytes(target));

            Assert.False(new BinaryFile { Name = source + ".missing" }.StartRead());
            File.Delete(source);
            File.Delete(target);
        }
    }
}
