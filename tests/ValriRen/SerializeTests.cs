/*
 * Tests the XML and binary Serialize helpers. Objects go to and from strings, byte arrays and
 * files. Writing onto an existing file is refused unless overwrite is allowed. A failed read
 * returns null and fills ErrorMessage. The binary reader accepts plain data types but refuses
 * other framework classes, even when they are nested inside a list. The XML test also checks that
 * repeated calls with extra types load no new assemblies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;
using BinarySerialize = global::ValriRen.Utilities.XML.Binary.Serialize;
using XmlSerialize = global::ValriRen.Utilities.XML.Serialize;

namespace Tests.ValriRen
{
    public class SerializeTests
    {
        /// <summary>
        /// Detail is typed object, so the XML serializer can write a Point3 there only when Point3
        /// is listed in ExtraTypes.
        /// </summary>
        public class Shape
        {
            public string Name { get; set; }
            public object Detail { get; set; }
        }

        /// <summary>
        /// Binary serialization needs the [Serializable] mark on Point3.
        /// </summary>
        [Serializable]
        public class Point3
        {
            public int X, Y, Z;
        }

        [Fact]
        public void XmlGoesToAndFromStringAndDisk()
        {
            XmlSerialize xml = new XmlSerialize { ExtraTypes = new[] { typeof(Point3) } };
            string text;
            Assert.True(xml.ToString(out text, new Shape { Name = "box", Detail = new Point3 { X = 1 } }));
            Shape shape = (Shape)xml.FromString(text, typeof(Shape));
            Assert.Equal("box", shape.Name);
            Assert.Equal(1, ((Point3)shape.Detail).X);

            string file = Path.GetTempFileName();
            // GetTempFileName has already created the file, so asking for no overwrite fails with
            // "File Already Exists.".
            Assert.False(xml.ToDisk(file, shape, false));
            Assert.Equal("File Already Exists.", xml.ErrorMessage);
            // The default call overwrites the existing file.
            Assert.True(xml.ToDisk(file, shape));
            Assert.Equal("box", ((Shape)xml.FromDisk(file, typeof(Shape))).Name);
            File.Delete(file);
            Assert.Null(xml.FromDisk(file, typeof(Shape)));
            Assert.Equal("File Not Found.", xml.ErrorMessage);
            // Malformed XML gives null instead of throwing.
            Assert.Null(new XmlSerialize().FromString("<nonsense", typeof(Shape)));

            // A serializer with extra types is built once, not once a call.
            int loaded = AppDomain.CurrentDomain.GetAssemblies().Length;
            // Five more calls must leave the loaded assembly count unchanged, which would not hold
            // if a serializer were built for each call.
            for (int i = 0; i < 5; i++)
            {
                xml.ToString(out text, shape);
            }
            Assert.Equal(loaded, AppDomain.CurrentDomain.GetAssemblies().Length);
        }

        [Fact]
        public void BinaryGoesToAndFromArrayAndDiskAndClones()
        {
            BinarySerialize binary = new BinarySerialize();
            Point3 point = new Point3 { X = 1, Y = 2, Z = 3 };
            Point3 copy = (Point3)binary.FromArray(binary.ToArray(point));
            Assert.Equal(3, copy.Z);
            Point3 clone = (Point3)binary.CloneObject(point);
            // CloneObject returns a separate object that carries the same field values.
            Assert.NotSame(point, clone);
            Assert.Equal(2, clone.Y);

            string file = Path.GetTempFileName();
            // The temp file already exists, so writing with overwrite false is refused.
            Assert.False(binary.ToDisk(file, point, false));
            Assert.True(binary.ToDisk(file, new List<string> { "a" }, true));
            Assert.Equal(new List<string> { "a" }, binary.FromDisk(file));
            File.Delete(file);
            Assert.Null(binary.FromDisk(file));
            // Three arbitrary bytes are not a valid stream, so the read gives null and sets
            // ErrorMessage.
            Assert.Null(binary.FromArray(new byte[] { 1, 2, 3 }));
            Assert.NotEmpty(binary.ErrorMessage);
        }

        [Fact]
        public void BinaryDataBuildsNoFrameworkClassBeyondPlainData()
        {
            BinarySerialize binary = new BinarySerialize();
            Dictionary<string, int[]> plain = new Dictionary<string, int[]> { { "a", new[] { 1 } } };
            // A dictionary of strings to int arrays counts as plain data and reads back equal.
            Assert.Equal(plain, binary.FromArray(binary.ToArray(plain)));

            // Writing a StringBuilder works, but reading it back is refused, and the error message
            // names the type.
            Assert.Null(binary.FromArray(binary.ToArray(new System.Text.StringBuilder("text"))));
            Assert.Contains("System.Text.StringBuilder", binary.ErrorMessage);
            string file = Path.GetTempFileName();
            // The same class nested in a List<object> is still refused when a fresh serializer
            // reads the file.
            Assert.True(binary.ToDisk(file, new List<object> { new System.Text.StringBuilder("text") }, true));
            Assert.Null(new BinarySerialize().FromDisk(file));
            File.Delete(file);
        }
    }
}
