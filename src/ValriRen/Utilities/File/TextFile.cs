/*
 * Reads and writes whole text files, returning false on any exception and keeping its message in
 * ErrorMessage, which a later success does not clear.
 */
using System;
using System.IO;

namespace ValriRen.Utilities.File
{
    public class TextFile
	{
        private string _ErrorMessage;

        public string ErrorMessage
        {
            get { return _ErrorMessage; }
            set { _ErrorMessage = value; }
        }

		public bool ReadAll(string filename, out string contents)
		{
            contents = string.Empty;

			bool returnvalue = true;

			try
			{			
				using (StreamReader sr = new StreamReader(filename))
				{
					string line;

					while((line = sr.ReadLine()) != null)
					{
                        // Lines are rejoined with Environment.NewLine, so every line, including
                        // the last, ends with it; on failure contents keeps the text read so far.
                        contents = contents + line + Environment.NewLine;
					}
				}
			}
			catch (Exception e)
			{
                _ErrorMessage = e.Message;
				returnvalue = false;
			}

			return returnvalue;
		}

		public bool WriteAll(string filename, string contents)
		{
			bool returnvalue = true;

			try
			{			
				// Overwrites any existing file at this path.
				using (StreamWriter sw = new StreamWriter(filename))
				{
                    sw.Write(contents);
				}
			}
			catch (Exception e)
			{
				returnvalue = false;
                _ErrorMessage = e.Message;
			}

			return returnvalue;
		}
	}
}
