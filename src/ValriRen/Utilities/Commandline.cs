/*
 * Parses the process command line into named arguments, each mapped to the list of values that
 * follow it, and keeps the raw text and argument array in UnModified. The constructor and ReParse
 * both capture the environment with _GetLine and then run _Parse. _Parse uses the Identifier
 * prefix to tell argument names from values. GetArgument then looks names up in the resulting
 * dictionary. A change to Identifier takes effect only on the next ReParse.
 */
using System;
using System.Collections.Generic;

namespace ValriRen.Utilities
{
    public class Commandline
    {
        /// <summary>
        /// Prefix that marks a token as an argument name; the constructor sets it to "/". When it
        /// is null or empty, _Parse stores every token by its position instead.
        /// </summary>
        private string _Identifier;
        public string Identifier
        {
            get { return _Identifier; }
            set { _Identifier = value; }
        }

        #region Commandline.Raw
        public class Raw
        {
            private string _Commandline;
            public string Commandline
            {
                get { return _Commandline; }
                set { _Commandline = value; }
            }

            private string[] _Arguments;
            public string[] Arguments
            {
                get { return _Arguments; }
                set { _Arguments = value; }
            }

            public Raw() { }
        }
        #endregion

        private Raw _UnModified;
        public Raw UnModified
        {
            get { return _UnModified; }
            set { _UnModified = value; }
        }

        /// <summary>
        /// Maps each argument name, without its prefix, to its values; a name with no following
        /// values maps to an empty list.
        /// </summary>
        private Dictionary<string, List<string>> _Arguments;
        public Dictionary<string, List<string>> Arguments
        {
            get { return _Arguments; }
            set { _Arguments = value; }
        }

        public Commandline()
        {
            _Arguments = new Dictionary<string, List<string>>();
            _UnModified = new Raw();

            Identifier = "/";

            _GetLine();
            _Parse();
        }

        public void ReParse()
        {
            // Clearing first lets the new parse replace the old entries; without it, names already
            // present would keep their earlier values.
            _Arguments.Clear();
            _GetLine();
            _Parse();
        }

        private void _GetLine()
        {
            _UnModified.Commandline = Environment.CommandLine;
            _UnModified.Arguments = Environment.GetCommandLineArgs();
        }

        /// <summary>
        /// Returns the first value of the named argument, or default_value when the name is absent
        /// or had no values.
        /// </summary>
        public string GetArgument(string arg, string default_value)
        {
            string ret_val = default_value;

            if (_Arguments.ContainsKey(arg))
            {
                List<string> list = _Arguments[arg];
                if (list.Count > 0)
                {
                    ret_val = list[0];
                }
            }

            return ret_val;
        }

        /// <summary>
        /// Looks up the text through the string overload, passing the default as text, and falls
        /// back to default_value when the text does not parse as an int; "/n 12" gives 12, while
        /// "/n abc" gives the default.
        /// </summary>
        public int GetArgument(string arg, int default_value)
        {
            string ret_val = GetArgument(arg, default_value.ToString());
            int ivalue;
            bool bres = int.TryParse(ret_val, out ivalue);
            if (!bres)
            {
                ivalue = default_value;
            }
            return ivalue;
        }

        private void _Parse()
        {
            int i;
            List<string> values;

            if (!String.IsNullOrEmpty(Identifier))
            {
                // Index 0 holds the program path from GetCommandLineArgs, so scanning starts at 1;
                // tokens before the first name are ignored.
                for (i = 1; i < _UnModified.Arguments.Length; i++)
                {
                    if (_UnModified.Arguments[i].StartsWith(Identifier))
                    {
                        values = new List<string>();
                        // Collects the following tokens until the next one that has the prefix;
                        // "/size 10 20 /v" gives size → [10, 20] and v → [].
                        for (int j = i + 1; j < _UnModified.Arguments.Length; j++)
                        {
                            if (_UnModified.Arguments[j].StartsWith(Identifier))
                            {
                                // reached next argument
                                break;
                            }
                            values.Add(_RemoveUnwantedChars(_UnModified.Arguments[j]));
                        }
                        // The name is the token minus its first character; a bare prefix token
                        // gives an empty name and is dropped.
                        if (!String.IsNullOrEmpty(_UnModified.Arguments[i].Substring(1)))
                        {
                            // When a name repeats, only its first occurrence is kept.
                            if (!_Arguments.ContainsKey(_RemoveUnwantedChars(_UnModified.Arguments[i].Substring(1))))
                            {
                                _Arguments.Add(
                                    _RemoveUnwantedChars(_UnModified.Arguments[i].Substring(1))
                                  , values);
                            }
                        }
                    }
                }
            }
            // get any unnamed arguments that were supplied
            else
            {
                // Keys are the positions as text, so the tokens "a b" become "1" → [a] and "2" →
                // [b].
                for (int j = 1; j < _UnModified.Arguments.Length; j++)
                {
                    List<string> sl = new List<string>();
                    sl.Add(_RemoveUnwantedChars(_UnModified.Arguments[j].Trim()));
                    _Arguments.Add(j.ToString(), sl);
                }
            }
        }

        /// <summary>
        /// Strips carriage returns and line feeds from the value; null or empty input is returned
        /// unchanged.
        /// </summary>
        private string _RemoveUnwantedChars(string value)
        {
            if (!String.IsNullOrEmpty(value))
            {
                value = value.Replace("\r", String.Empty);
                value = value.Replace("\n", String.Empty);
                value = value.Replace("\r\n", String.Empty);
            }
            return value;
        }

    } // Commandline
}
