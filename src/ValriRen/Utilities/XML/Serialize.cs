using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace ValriRen.Utilities.XML
{
    /// <summary>
    /// Generic class to allow serializing of supplied classes to XML
    /// </summary>
    public class Serialize
    {
        /// <summary>
        /// Indicates the 'Extra' types to use if you have clases within classes that need to be serialized
        /// </summary>
        public Type[] ExtraTypes
        {
            get { return _ExtraTypes; }
            set { _ExtraTypes = value; }
        }

        /// <summary>
        /// Holds the message from the last failure. ToString and ToDisk reset it on entry. FromDisk
        /// and FromString do not, so a message from an earlier call stays after their success.
        /// </summary>
        string _ErrorMessage = string.Empty;
        Type[] _ExtraTypes = new Type[] { };

        /// <summary>
        /// The framework keeps no serializer built with extra types, and each new one loads an
        /// assembly of its own, so they are kept here by type and extra types.
        /// </summary>
        static readonly Dictionary<string, XmlSerializer> _serializers = new Dictionary<string, XmlSerializer>();

        XmlSerializer _GetSerializer(Type type)
        {
            string key = type.AssemblyQualifiedName;
            foreach (Type extra_type in ExtraTypes)
            {
                key += "|" + extra_type.AssemblyQualifiedName;
            }
            lock (_serializers)
            {
                XmlSerializer serializer;
                if (!_serializers.TryGetValue(key, out serializer))
                {
                    serializer = new XmlSerializer(type, ExtraTypes);
                    _serializers[key] = serializer;
                }
                return serializer;
            }
        }

        /// <summary>
        /// Returns any error message as a result of the Serialize or DeSerialize operations
        /// </summary>
        public string ErrorMessage
        {
            get { return _ErrorMessage; }
        }

        /// <summary>
        /// Saves the specified <paramref name="serializable_object"/> as a serialized XML file on disk.
        /// </summary>
        /// <param name="file_name">Name of the destination file</param>
        /// <param name="serializable_object">The serializable_object object.</param>
        /// <returns>Writes a serializable_object object, returns false if unsuccessful</returns>
        public bool ToDisk(string file_name, object serializable_object)
        {
            // Overwrites an existing file by default.
            return ToDisk(file_name, serializable_object, true);
        }

        /// <summary>
        /// Serializes an object and returns it as an XML <paramref name="result"/>
        /// </summary>
        /// <param name="result">XML Serialized Object</param>
        /// <param name="serializable_object">A serializable object that needs to be serialized to string</param>
        /// <returns>Returns false if serialization failed, else true</returns>
        public bool ToString(out string result, object serializable_object)
        {
            _ErrorMessage = string.Empty;
            bool ret_val = false;
            result = string.Empty;

            try
            {
                // The serializer is built from the runtime type of the object, not a declared
                // type. A null object throws inside the try and is reported as a failure.
                XmlSerializer xml_serialize = new XmlSerializer(serializable_object.GetType());
                // Extra types are only passed when some are given. This is needed when members
                // hold derived types the serializer cannot discover on its own.
                if (ExtraTypes.Length > 0)
                {
                    xml_serialize = _GetSerializer(serializable_object.GetType());
                }
                using (TextWriter text_writer = new StringWriter())
                {
                    xml_serialize.Serialize(text_writer, serializable_object);
                    result = text_writer.ToString();
                    ret_val = true;
                }
            }
            catch (SystemException _objException)
            {
                _ErrorMessage = _objException.Message;
                ret_val = false;
            }

            return ret_val;
        }

        /// <summary>
        /// Saves the specified <paramref name="serializable_object"/> as a serialized XML file on disk.
        /// </summary>
        /// <param name="file_name">Name of the destination file</param>
        /// <param name="serializable_object">The serializable_object object.</param>
        /// <param name="overwite">If the file already exists, force a overwrite</param>
        /// <returns>Writes a serializable_object object, returns false if unsuccessful</returns>
        public bool ToDisk(string file_name, object serializable_object, bool overwite)
        {
            _ErrorMessage = string.Empty;
            bool ret_val = false;

            // With overwrite off, an existing file is reported as an error and left untouched.
            if (System.IO.File.Exists(file_name) && !overwite)
            {
                ret_val = false;
                _ErrorMessage = "File Already Exists.";
            }
            else
            {
                try
                {
                    XmlSerializer xml_serialize = new XmlSerializer(serializable_object.GetType());
                    if (ExtraTypes.Length > 0)
                    {
                        xml_serialize = _GetSerializer(serializable_object.GetType());
                    }
                    // StreamWriter truncates an existing file, so on a failed write the previous
                    // content may already be lost.
                    using (StreamWriter stream_writer = new StreamWriter(file_name))
                    {
                        xml_serialize.Serialize(stream_writer, serializable_object);
                        stream_writer.Close();
                        ret_val = true;
                    }
                }
                catch (SystemException _objException)
                {
                    _ErrorMessage = _objException.Message;
                    ret_val = false;
                }
            }

            return ret_val;
        }

        /// <summary>
        /// Loads the specified <paramref name="file_name"/> file from disk and marks it as a serializable_objectd object.
        /// </summary>
        /// <param name="file_name">Name of the source file</param>
        /// <param name="serializable_type">The serializable_type.</param>
        /// <returns>Returns a serializable_object object, returns NULL if unsuccessful</returns>
        public object FromDisk(string file_name, Type serializable_type)
        {
            // A missing file is reported as "File Not Found." without attempting to read.
            if (System.IO.File.Exists(file_name))
            {
                try
                {
                    // serializable_type must match the root type that was written, and ExtraTypes
                    // must match as well, or deserialization fails and null is returned.
                    XmlSerializer xml_serializer = new XmlSerializer(serializable_type);
                    if (ExtraTypes.Length > 0)
                    {
                        xml_serializer = _GetSerializer(serializable_type);
                    }
                    using (StreamReader stream_reader = new StreamReader(file_name))
                    {
                        object objResult = xml_serializer.Deserialize(stream_reader);
                        stream_reader.Close();

                        return objResult;
                    }
                }
                catch (SystemException _objException)
                {
                    _ErrorMessage = _objException.Message;
                    return null;
                }
            }

            _ErrorMessage = "File Not Found.";
            return null;
        }

        /// <summary>
        /// Deserializes a string that was previously serialized using the Serialize class
        /// </summary>
        /// <param name="data_serialized">The data_serialized that was previously serialized</param>
        /// <param name="serializable_type">The serializable_type.</param>
        /// <returns>An object wrapping the de-serialized object, returns NULL if unsuccessful</returns>
        public object FromString(string data_serialized, Type serializable_type)
        {
            try
            {
                // Returns null on any SystemException, including malformed XML or a null string,
                // with the message kept in ErrorMessage.
                XmlSerializer xml_serializer = new XmlSerializer(serializable_type);
                if (ExtraTypes.Length > 0)
                {
                    xml_serializer = _GetSerializer(serializable_type);
                }
                using (TextReader text_reader = new StringReader(data_serialized))
                {
                    object objResult = xml_serializer.Deserialize(text_reader);
                    text_reader.Close();

                    return objResult;
                }
            }
            catch (SystemException _objException)
            {
                _ErrorMessage = _objException.Message;
                return null;
            }
        }
    }
}
