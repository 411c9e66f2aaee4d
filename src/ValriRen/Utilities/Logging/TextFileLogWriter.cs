/*
 * Writes debug messages tagged with the calling method's module, source file, line and method to
 * the debug output and, when enabled, appends them to a dated text file. DebugLogging finds the
 * caller through a stack frame and prints to System.Diagnostics.Debug while Enabled is set. On the
 * first file write it creates the log folder and a per-module subfolder, then keeps one
 * TextFileLogWriter for later calls. TextFileLogWriter opens the file, appends one line and closes
 * it on every AddEntry. It reports failures through ErrorMessage instead of throwing.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace ValriRen.Utilities.Logging
{
  #region Text File Logging
  public class TextFileLogWriter
  {
    /// <summary>
    /// Holds the text of the last failed write; a later successful AddEntry does not clear it.
    /// </summary>
    private string _ErrorMessage = string.Empty;
    private string _FileName = string.Empty;
    private int _MaximumLines = 2000;
    private bool _AutoSaveDateTime = true;
    /// <summary>
    /// Placed, followed by a space, between the timestamp, the title and the message of each line.
    /// </summary>
    private string _Delimiter = ",";

    public string Delimiter
    {
      get
      {
        return (this._Delimiter);
      }
      set
      {
        this._Delimiter = value;
      }

    }

    public bool AutoSaveDateTime
    {
      get
      {
        return (this._AutoSaveDateTime);
      }
      set
      {
        this._AutoSaveDateTime = value;
      }

    }

    public int MaximumLines
    {
      get
      {
        return (this._MaximumLines);
      }
      set
      {
        _MaximumLines = value;
      }

    }

    public string FileName
    {
      get
      {
        return (this._FileName);
      }
      set
      {
        _FileName = value;
      }

    }

    public string ErrorMessage
    {
      get
      {
        return (this._ErrorMessage);
      }
      set
      {
        _ErrorMessage = value;
      }

    }

    /// <summary>
    /// Opens FileName in append mode, writes one line and closes it again. Returns false without
    /// touching ErrorMessage when FileName is null or empty. With AutoSaveDateTime set, title
    /// "App", message "ready" and delimiter "," the line reads: timestamp, comma, space, App,
    /// comma, space, ready.
    /// </summary>
    public bool AddEntry(string title, string message)
    {
      bool saved = false;

      if (!string.IsNullOrEmpty(_FileName))
      {
        try
        {
          // The true argument appends and creates the file if it is absent; a missing directory
          // makes the constructor throw, and the catch below reports it.
          using (StreamWriter sw = new StreamWriter(_FileName, true))
          {
            string lineEntry = string.Empty;

            if (_AutoSaveDateTime)
            {
              DateTime date = System.DateTime.Now;
              // The ffff specifier adds ten-thousandths of a second, so entries written close
              // together still differ.
              lineEntry = date.ToString("yyyy/MM/dd HH:mm:ss.ffff") + _Delimiter + " ";
            }

            if (string.IsNullOrEmpty(title))
            {
              // A null or empty title is replaced so every line keeps the same number of fields.
              title = "No Title";
            }

            lineEntry = lineEntry + title + _Delimiter + " " + message;
            sw.WriteLine(lineEntry);
            saved = true;
          }
        }
        catch (Exception er)
        {
          saved = false;          
          // Prefixes the file name so the message shows which path failed; only the latest error
          // is kept.
          _ErrorMessage = "File: " + this._FileName + ", " + er.Message;          
        }
      }
      return (saved);
    }

    /// <summary>
    /// Reads to the end of the stream in blocks of 32768 characters and returns the number of
    /// newline characters plus one. An empty stream gives 1, and a, newline, b, newline gives 3.
    /// The reader is left at the end of the stream.
    /// </summary>
    private int CountLines(StreamReader reader)
    {
        char[] buffer = new char[32768];
        int count = 1;

        int num;
        while ((num = reader.Read(buffer, 0, buffer.Length)) > 0)
        {
            for (int i = 0; i < num; ++i)
            {
                if (buffer[i] == '\n')
                {
                    ++count;
                }
            }
        }

        return count;
    }

  }
  #endregion

  /* Debug Log */

  /// <summary>
  ///  Used to log messages with the calling method's details to the debug output and a text file
  /// </summary>
  public class DebugLogging
  {
    private const string LOG_FOLDER_NAME = "Debug Log Files";

    /// <summary>
    /// Shares _Enabled with DebugLoggingEnabled, so setting either one switches the debug-output
    /// part of WriteToLog; file logging is not affected.
    /// </summary>
    public bool Enabled
    {
      get
      {
        return this._Enabled;
      }
      set
      {
        this._Enabled = value;
      }
    }


    /// <summary>
    /// Switches the file part of WriteToLog independently of Enabled; the constructor sets it to
    /// false.
    /// </summary>
    public bool TextFileLoggingEnabled
    {
        get
        {
            return this._TextFileLoggingEnabled;
        }
        set
        {
            this._TextFileLoggingEnabled = value;
        }
    }

     public bool DebugLoggingEnabled
    {
      get
      {
        return this._Enabled;
      }
      set
      {
        this._Enabled = value;
      }
    }

    /// <summary>
    /// Goes after the date in each log file name, so postfix "ui" gives DebugLog, the date as yyyy
    /// MM dd, a space, ui, then .log. An empty postfix leaves a space before .log.
    /// </summary>
    public string LogFilePostfix
    {
      get
      {
        return this._LogFilePostfix;
      }
      set
      {
        _LogFilePostfix = value;
      }
    }

    private bool _TextFileLoggingEnabled;
    private bool _Enabled = true;
    /// <summary>
    /// Created lazily on the first file write and then reused; its FileName is reset on every write
    /// so the target follows the current date.
    /// </summary>
    private TextFileLogWriter _textLog = null;
    private string _text_folder = string.Empty;
    /// <summary>
    /// The per-module subfolder of _text_folder; it is set only when _textLog is created.
    /// </summary>
    private string _module_folder = string.Empty;
    private string _LogFilePostfix;
    public DebugLogging()
    {
      this.LogFilePostfix = string.Empty;
      this._Enabled = true;
      this.TextFileLoggingEnabled = false;
      // Folder.GetApplicationSettingsFolder is called only here, so every later path in this
      // instance is built from this one value.
      this._text_folder = System.IO.Path.Combine(Folder.GetApplicationSettingsFolder(),LOG_FOLDER_NAME);      
    }

    /// <summary>
    /// Recursively removes the subfolder named after the calling module; any exception is silently
    /// ignored.
    /// </summary>
    public void DeleteThisApplicationsLogs()
    {
      if (Directory.Exists(this._text_folder))
      {
        // Called directly from this public method so that frame 2 in _GetMethodDetails is the
        // caller of DeleteThisApplicationsLogs.
        CallingMethodDetails details = _GetMethodDetails();     
        try
        {
          Directory.Delete(Path.Combine(_text_folder,details.ApplicationName),true);
        }
        catch (Exception) { }
      }
    }

    /// <summary>
    /// Removes every subfolder and file under the log folder but keeps the folder itself. The first
    /// exception ends the deletion, leaves the rest in place and is swallowed. _textLog and
    /// _module_folder are not reset here.
    /// </summary>
    public void DeleteAllLogs()
    {
      if (Directory.Exists(this._text_folder))
      {
        try
        {
          string[] subfolders = Directory.GetDirectories(_text_folder);
          string[] files = Directory.GetFiles(_text_folder);

          for (int i = 0; i < subfolders.Length; i++)
          {
            Directory.Delete(subfolders[i], true);
          }

          for (int i = 0; i < files.Length; i++)
          {
            System.IO.File.Delete(files[i]);
          }
        }
        catch (Exception) { }
      }
    }

    /// <summary>
    /// Returns the path only; the folder may not exist until a file write creates it.
    /// </summary>
    public string GetThisApplicationsLoggingFolder()
    {
      CallingMethodDetails details = _GetMethodDetails();
      return (Path.Combine(this._text_folder,details.ApplicationName));
    }

    public string GetLoggingFolder()
    {
      return (this._text_folder);
    }

    /// <summary>
    /// A null or empty message is replaced with a placeholder so an entry is still written. The
    /// debug line pads the message with dots to 50 characters, so "ready" gets 45 dots. It then
    /// adds module, file, method and line in brackets.
    /// </summary>
    public void WriteToLog(string message)
    {
      if (string.IsNullOrEmpty(message))
      {
        message = "this logger : Nothing To Write";
      }

      // log to debug console text log.         
      if (this._Enabled)
      {
        // Called directly here so frame 2 resolves to the caller of WriteToLog.
        CallingMethodDetails details = _GetMethodDetails();        
        System.Diagnostics.Debug.WriteLine(message.PadRight(50, '.') + " [" + details.ApplicationName + "." + details.ClassFileName + "." + details.MethodName + "." + details.LineNumber.ToString() + "]");
      }

      // log to text file
      if (this.TextFileLoggingEnabled)
      {
        // The folder and writer are set up only once. From then on entries go to _module_folder,
        // the module subfolder of _text_folder.
        if (this._textLog == null)
        {
          // Create the text folder if it doesn't exist
          if (!Directory.Exists(_text_folder))
          {
            try
            {
              // Errors are ignored; the Exists check below decides whether setup goes on.
              Directory.CreateDirectory(_text_folder);
            }
            catch (Exception) { }
          }

          CallingMethodDetails details = _GetMethodDetails();


          if (Directory.Exists(_text_folder))
          {


            if (!Directory.Exists(Path.Combine(_text_folder, details.ApplicationName  )))
              {
                  try
                  {
                      Directory.CreateDirectory(Path.Combine(_text_folder, details.ApplicationName) );
                  }
                  catch (Exception) { }
              }
          }

          // If either folder could not be created, _textLog stays null, no entry is written and
          // setup is tried again on the next call.
          if (Directory.Exists(Path.Combine(_text_folder, details.ApplicationName  )))
          {
            _module_folder = Path.Combine(_text_folder, details.ApplicationName);

            this._textLog = new TextFileLogWriter();
            this._textLog.AutoSaveDateTime = true;
            this._textLog.Delimiter = ",";
          }



        }

        if (this._textLog != null)
        {
          CallingMethodDetails details = _GetMethodDetails();
          // Rebuilt for each entry so writes made after midnight go to a new file named with the
          // new date.
          string logfilename = System.IO.Path.Combine(_module_folder, "DebugLog" + " " + System.DateTime.Now.ToString("yyyy MM dd") + " " + LogFilePostfix + ".log");
          this._textLog.FileName =logfilename;  
          // The module name becomes the title. The message is prefixed with the file name padded
          // to 30, the line padded to 8 and the method padded to 40 characters, so the columns
          // align. Failures show only in _textLog.ErrorMessage.
          this._textLog.AddEntry(details.ApplicationName, details.ClassFileName.PadRight(30) + details.LineNumber.ToString().PadRight(8) + details.MethodName.PadRight(40) + message);
        }

      }
    }

    /// <summary>
    /// Frame 0 is this method and frame 1 is the DebugLogging member that called it, so frame 2 is
    /// the code that called that member. Routing this call through one more helper would shift the
    /// result by one frame. Without debug symbols the file name is null and the line number 0, so
    /// the details read "N/A" and 0.
    /// </summary>
    private CallingMethodDetails _GetMethodDetails()
    {
      StackFrame frame = new StackFrame(2, true);
      System.Reflection.MethodBase thismethod = frame.GetMethod();
      string methodname = (thismethod != null) ? thismethod.Name : string.Empty;
      string fileName = frame.GetFileName();
      if (fileName != null)
        fileName = Path.GetFileName(fileName);

      int lineNumber = frame.GetFileLineNumber();

      CallingMethodDetails details = new CallingMethodDetails();

      details.ApplicationName = string.IsNullOrEmpty(thismethod.Module.Name) ? "N/A" : thismethod.Module.Name;
      details.ClassFileName = string.IsNullOrEmpty(fileName) ? "N/A" : fileName;
      details.LineNumber = lineNumber;
      details.MethodName = string.IsNullOrEmpty(methodname) ? "N/A" : methodname;
      return (details);
    }

    /// <summary>
    /// Holds the result of one stack-frame lookup; only _GetMethodDetails fills it in.
    /// </summary>
    private class CallingMethodDetails
    {
      private string _MethodName;
      private int _LineNumber;
      private string _ApplicationName;
      private string _ClassFileName;

      public string MethodName
      {
        get
        {
          return (this._MethodName);
        }
        set
        {
          this._MethodName = value;
        }
      }

      public int LineNumber
      {
        get
        {
          return (this._LineNumber);
        }
        set
        {
          this._LineNumber = value;
        }
      }

      public string ApplicationName
      {
        get
        {
          return (this._ApplicationName);
        }
        set
        {
          this._ApplicationName = value;
        }
      }

      public string ClassFileName
      {
        get
        {
          return (this._ClassFileName);
        }
        set
        {
          this._ClassFileName = value;
        }
      }

    }

  }
}
