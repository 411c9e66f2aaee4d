/***************************************************************************\
ConfigurationStorage.cs

Basic configuration class, which provides a Set/Get methodology which
will save a configuration setting to a common (all users) or user-specific
location, depending on how _AllUsers is set. When _AutoSave is true, then
any Set will save the information appropriately. If it is false, then
no save will happen until Save() is explicitly called.

One requirement in using _AutoSave is that _ApplicationName is not blank.
This must be set to a valid folder name, under which ConfigurationStorage.csf
will be stored either in 
<local application data>\applicationname
or
<common application data>\applicationname
depending on the value of _AllUsers (False==<user>, True==<all users>).
\***************************************************************************/

using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using ValriRen.Utilities.XML.Binary;

namespace ValriRen.Utilities
{

    /// <summary>
    /// Settings live in one Hashtable keyed by name. With AutoSave on, Get, Exists and Delete
    /// reload from the file first and Set and Delete write back. Load replaces the table, so values
    /// set without a save are lost on the next read. Nothing is read or written while
    /// ApplicationName is null or empty.
    /// </summary>
    public class ConfigurationStorage
    {

        //
        //
        // PUBLIC
        //
        //

        public string Filename
        {
            get
            {
                return CONFIG_FILE_NAME;
            }

            set
            {
                CONFIG_FILE_NAME = value;
            }
        }

        public bool AllUsers
        {
            get { return this._AllUsers; }
            set { this._AllUsers = value; }
        }

        public bool AutoSave 
        { 
            get {return _AutoSave;}
            set { _AutoSave = value; }
        }
        
        public string ApplicationName 
        {
            get { return _ApplicationName; }
            set { _ApplicationName = value; }
        }
        
        public string ErrorMessage
        {
            get { return _ErrorMessage; }
        }

        //
        //
        // PRIVATE
        //
        //

        private string CONFIG_FILE_NAME = "ConfigurationStorage.csf";

        private string           _ApplicationName        = string.Empty;
        private bool             _AutoSave               = false;
        private string           _ErrorMessage           ;
        private List<string>     _keys_to_delete         = new List<string>();
        private bool             _AllUsers               ;
        private Hashtable        _settings               = new Hashtable();

        //
        //
        // CONSTRUCTOR(S)
        //
        //
        
        public ConfigurationStorage()
        {
            this.AllUsers = false;
        }

        //
        //
        // PUBLIC METHODS
        //
        //        

        //  set
        //
        public void Set(string setting_name, Object setting_value)
        {
            // Stored before saving so that Save merges this value into the copy read from disk.
            _settings[setting_name] = setting_value;

            // If there is a valid _ApplicationName, then save this per the _AllUsers
            if (_AutoSave == true)
            {
                Save();
            }
        }

        /// <summary>
        /// The value goes through Serialize into a byte array. Only GetPrivate turns it back, and
        /// GetPrivate returns null for any stored value that is not a byte[].
        /// </summary>
        public void SetPrivate(string setting_name, Object setting_value)
        {
            Serialize s = new Serialize();

            Set(setting_name, s.ToArray(setting_value));
        }

        public bool Exists(string setting_name)
        {
            bool returnvalue = false;

            if (_AutoSave == true)
            {
                Load();
            }

            returnvalue = _settings.ContainsKey(setting_name);

            return returnvalue;
        }

        public void Delete(string setting_name)
        {
            if (_AutoSave == true)
            {
                Load();
            }

            if (_settings.ContainsKey(setting_name) == true)
            {
                _settings.Remove(setting_name);
                // Remembered so _LoadBeforeSave also drops it from the file copy. Otherwise the
                // merge in Save would bring the key back from disk.
                _keys_to_delete.Add(setting_name);
            }

            if (_AutoSave == true)
            {
                Save();
            }
        }

        /// <summary>
        /// Null means either a missing key or a stored null.
        /// </summary>
        public Object Get(string setting_name)
        {
            if (_AutoSave == true)
            {
                Load();
            }

            if (_settings.ContainsKey(setting_name) == true)
            {
                return _settings[setting_name];
            }
            else
            {
                return null;
            }
        }

        public string Get(string setting_name, string default_value)
        {
            string returnvalue = default_value;

            Object o = Get(setting_name);

            if (o != null)
            {
                // A stored value that is not a string gives default_value and leaves the cast
                // error in ErrorMessage.
                try
                {
                    returnvalue = (string)o;
                }
                catch (Exception e)
                {
                    _ErrorMessage = e.Message;
                }
            }

            return returnvalue;
        }

        public Object GetPrivate(string setting_name)
        {
            Object returnvalue = null;

            Object o = Get(setting_name);

            if (o != null)
            {
                if (o.GetType() == typeof(byte[]))
                {
                    Serialize s = new Serialize();

                    returnvalue = s.FromArray((byte[])o);
                }
            }

            return returnvalue;
        }


        //
        //  Save()
        //
        //  
        public bool Save()
        {
            bool returnvalue = false;

            if (string.IsNullOrEmpty(_ApplicationName) == false)
            {

                // Merge with the current file first, so keys on disk that were never loaded here
                // are kept and pending deletions are applied.
                _LoadBeforeSave();

                Serialize s = new Serialize();

                string folder_name = _GetFolderName();

                // Make sure directory exists
                System.IO.Directory.CreateDirectory(folder_name);

                // Add in filename
                folder_name = Path.Combine(folder_name, CONFIG_FILE_NAME);

                returnvalue = s.ToDisk(folder_name, _settings, true);

                _ErrorMessage = s.ErrorMessage;
            }

            return returnvalue;
        }


        //
        //  _GetFolderName()
        //
        //
        private string _GetFolderName()
        {
            // Per-user folder unless AllUsers is set. Nothing is created here; only Save creates
            // the folder.
            string returnvalue = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), _ApplicationName);

            if (AllUsers == true)
            {
                returnvalue = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), _ApplicationName);
            }

            return returnvalue;

        }

        //  GetFolderName()
        public string GetFolderName()
        {
            return _GetFolderName();
        }

        //
        //  Load()
        //
        //  
        public bool Load()
        {
            bool returnvalue = false;

            if (string.IsNullOrEmpty(_ApplicationName) == false)
            {

                Serialize s = new Serialize();

                string folder_name = _GetFolderName();

                // Add in filename
                folder_name = Path.Combine(folder_name, CONFIG_FILE_NAME);

                // The cast assumes the file holds a Hashtable. When FromDisk gives null, settings
                // start empty and Load returns false. The in-memory table is discarded in both
                // cases.
                _settings = (Hashtable)s.FromDisk(folder_name);

                _ErrorMessage = s.ErrorMessage;

                if (_settings == null)
                {
                    _settings = new Hashtable();
                }
                else
                {
                    returnvalue = true;
                }
            }

            return returnvalue;
        }

        //
        //
        // PRIVATE METHODS
        //
        //

        //  _LoadBeforeSave()
        //
        //  Remove from the existing configuration file
        //  all keys that need to be removed.
        //  Add all keys that have not been saved.
        //
        // Yes - this means keeping track between
        // saves. 
        //
        //
        private void _LoadBeforeSave()
        {

            if (string.IsNullOrEmpty(_ApplicationName) == false)
            {

                Serialize s = new Serialize();

                string folder_name = _GetFolderName();

                // Add in filename
                folder_name = Path.Combine(folder_name, CONFIG_FILE_NAME);

                // When h is null the in-memory table is saved as it is, and deletions stay pending
                // for the next save.
                Hashtable h = (Hashtable)s.FromDisk(folder_name);

                _ErrorMessage = s.ErrorMessage;

                if (h != null)
                {
                    // See if there are deletions

                    foreach (string key_to_delete in _keys_to_delete)
                    {
                        if (h.ContainsKey(key_to_delete) == true)
                        {
                            h.Remove(key_to_delete);
                        }
                    }

                    // Deletions are applied only to this one file read.
                    _keys_to_delete.Clear();

                    // For the same key, the in-memory value wins over the file value.
                    foreach (string key in _settings.Keys)
                    {
                        h[key] = _settings[key];
                    }

                    // Create a new _settings with the store Load data.
                    _settings = h;

                }
            }

        }

    }

    /// <summary>
    /// Settings for all users: AllUsers starts true.
    /// </summary>
    public class CommonConfigurationStorage : ConfigurationStorage
    {
        public CommonConfigurationStorage()
        {
            this.AllUsers = true;
        }
    }
}
