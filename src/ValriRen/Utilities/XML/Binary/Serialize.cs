/*
 * Wraps BinaryFormatter to deep-clone objects and to move them to and from byte arrays and files.
 * Reads go through PlainDataBinder, which refuses any framework type outside its list. Disk writes
 * and all reads catch SystemException, store its message in ErrorMessage and return false or null.
 * ToArray lets exceptions escape. ErrorMessage keeps the last failure and is not cleared by a
 * later success.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
namespace ValriRen.Utilities.XML.Binary
{
  public class Serialize
  {
    /// <summary>
    /// Lets the formatter build plain data only: strings, value types, arrays, Hashtable, ArrayList,
    /// List and Dictionary of them, and the caller's own types. Any other class of the framework is
    /// refused, so data from a file or an array cannot make the formatter build one.
    /// </summary>
    private class PlainDataBinder : SerializationBinder
    {
      /// <summary>
      /// Matched by FullName, and generic types are reduced to their definitions first, hence the
      /// backtick arity names. The comparers are listed because a serialized Dictionary carries its
      /// comparer.
      /// </summary>
      private static readonly string[] _framework_classes = new string[] {
        typeof(Hashtable).FullName, typeof(ArrayList).FullName, "System.Collections.Generic.List`1",
        "System.Collections.Generic.Dictionary`2", "System.Collections.Generic.GenericEqualityComparer`1",
        "System.Collections.Generic.ObjectEqualityComparer`1" };

      public override Type BindToType(string assemblyName, string typeName)
      {
        // An unresolvable name throws, and like the refusal below it is caught by the
        // SystemException handlers in FromArray and FromDisk.
        Type type = Type.GetType(typeName + ", " + assemblyName, true);
        if (!_IsAllowed(type))
        {
          throw new SerializationException("Type not allowed: " + type.FullName);
        }
        return type;
      }

      private static bool _IsAllowed(Type type)
      {
        // Arrays are judged by element type, recursively, so int[][] is allowed.
        if (type.IsArray)
        {
          return _IsAllowed(type.GetElementType());
        }
        // Every generic argument must pass too, so List<Hashtable> is accepted while a List of
        // some other framework class is refused.
        if (type.IsGenericType)
        {
          foreach (Type argument in type.GetGenericArguments())
          {
            if (!_IsAllowed(argument))
            {
              return false;
            }
          }
          type = type.GetGenericTypeDefinition();
        }
        // Types from the core library or the global assembly cache count as framework, and types
        // from any other assembly are allowed.
        bool framework = type.Assembly == typeof(object).Assembly || type.Assembly.GlobalAssemblyCache;
        return !framework || type.IsValueType || type == typeof(string) || Array.IndexOf(_framework_classes, type.FullName) > -1;
      }
    }

    private String _ErrorMessage = String.Empty;
    public String ErrorMessage
    {
      get
      {
        return _ErrorMessage;
      }
    }
    /// <summary>
    /// Round-trips through bytes, so the copy shares no references with the source, and a failed
    /// read gives null with ErrorMessage set.
    /// </summary>
    public object CloneObject(object serializable_object)
    {
      object obj = null;
      Byte[] data = this.ToArray(serializable_object);
      {
        if (data.Length > 0)
        {
          obj = this.FromArray(data);
        }
      }
      return obj;
    }
    public byte[] ToArray(object serializable_object)
    {
      MemoryStream memstream = new MemoryStream();
      BinaryFormatter formatter = new BinaryFormatter();
      formatter.Serialize(memstream, serializable_object);
      byte[] buffer = new byte[memstream.Length];
      memstream.Position = 0;
      memstream.Read(buffer, 0, (int)memstream.Length);
      memstream.Close();
      return buffer;
    }
    /// <summary>
    /// Returns false without writing when the file exists and overwrite is false, and
    /// FileMode.Create truncates an existing file.
    /// </summary>
    public bool ToDisk(string file_name, object serializable_object, bool overwrite)
    {
      bool result = true;
      if (!System.IO.File.Exists(file_name) || overwrite)
      {
        try
        {
          BinaryFormatter formatter = new BinaryFormatter();
          using (FileStream file = new FileStream(file_name, FileMode.Create))
          {
            formatter.Serialize(file, serializable_object);
            file.Close();
          }
        }
        catch (SystemException ex)
        {
          result = false;
          this._ErrorMessage = ex.Message;
        }
      }
      else
      {
        result = false;
        this._ErrorMessage = "File Already Exists.";
      }
      return result;
    }
    /// <summary>
    /// Returns null and sets ErrorMessage when the data is malformed or holds a refused type.
    /// </summary>
    public object FromArray(byte[] data)
    {
      object result = null;
      try
      {
        using (MemoryStream memstram = new MemoryStream())
        {
          memstram.Write(data, 0, data.Length);
          memstram.Position = 0;
          BinaryFormatter formatter = new BinaryFormatter();
          formatter.Binder = new PlainDataBinder();
          result = formatter.Deserialize(memstram);
          memstram.Close();
        }
      }
      catch (SystemException ex)
      {
        this._ErrorMessage = ex.Message;
      }
      return result;
    }
    /// <summary>
    /// A missing file gives null with its own message, and read failures are handled as in
    /// FromArray.
    /// </summary>
    public object FromDisk(string file_name)
    {
      object result = null;
      if (System.IO.File.Exists(file_name))
      {
        try
        {
          using (FileStream file_stream = new FileStream(file_name, FileMode.Open, FileAccess.Read))
          {
            BinaryFormatter bin_formatter = new BinaryFormatter();
            bin_formatter.Binder = new PlainDataBinder();
            result = bin_formatter.Deserialize(file_stream);
            file_stream.Close();
          }
        }
        catch (SystemException ex)
        {
          this._ErrorMessage = ex.Message;
        }
      }
      else
      {
        this._ErrorMessage = "File Not Found";
      }
      return result;
    }
  }
}
