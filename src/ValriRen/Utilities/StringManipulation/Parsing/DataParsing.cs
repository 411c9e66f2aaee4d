using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Collections;
using System.Text.RegularExpressions;

namespace ValriRen.Utilities.StringManipulation.Parsing
{
    /// <summary>
    /// This class parses the data comming in using criterias (DataParsingCriteria).
    /// Multiple criterias can be added (in a consequtive order) for the input data to pass through.
    /// The criterias of a parsing action to define are as follows.
    /// [-] SplitAt                          : Split data at value1.
    /// [-] ReplaceWith                      : Replaces a given string (value1) with another (value2) but does not insert value2 if value1 is null (empty).
    /// [-] IfContainsSend                   : If data contains value1 raises OnActionTrigger with the data, value1 and value2 (the port to send to). The data passed is the same data that has been worked on. 
    /// [-] InsertAtBeginning                : Insert the data specified at value1 at the beginning of the data string.
    /// [-] AppendToEnd                      : Append the data specified at value1 to the end of the data string.
    /// [-] ExtractWithEndWith               : Extract data starting with value1 ending with value2. The first occurance of the end value is considered the end value.
    /// [-] ExtractWithEndWithLength         : Extracts data starting with value1 ending with a forward character offset of value2.
    /// [-] InsertAtPosition                 : Insert value1 at index value2.
    /// [-] ExtraxtAtPositionEndWithLength   : Extracts data starting at index value1 ending with a forward character offset of value2.
    /// After extraction.
    /// 1. The BalanceProceedingAnExtract and BalancePreceedingAnExtract attributes are set with the proceeding and preceeding string of the extracted message.
    /// 2. The extracted values replace the source string and are parsed against the criterias left in queue.
    /// </summary>
    public class DataParsing
    {
        /// <summary>
        /// Prototype for OnActionTrigger.
        /// </summary>
        /// <param name="actionTriggered">Contains the action that triggered the event.</param>
        /// <param name="data">Data processed at action.</param>
        /// <param name="value1">First value of the triggering criteria.</param>
        /// <param name="value2">Second value of the triggering criteria.</param>
        public delegate void OnActionTriggerDelegate(DataParseActions actionTriggered, string data, string value1, string value2);
                
        /// <summary>
        /// This Event will fire when any data parse action is selected occurs to se which action has been triggered.
        /// </summary>
        public event OnActionTriggerDelegate OnActionTrigger;

        /// <summary>
        /// Property : BalanceProceedingAnExtract.
        /// Description : Is the data succeeding an extracted substring.
        /// </summary>
        public string BalanceProceedingAnExtract
        {
            get { return _BalanceProceedingAnExtract; }
            set { _BalanceProceedingAnExtract = value; }
        }

        /// <summary>
        /// Property : BalancePreceedingAnExtract.
        /// Description : Is the data precceeding an extracted substring.
        /// </summary>
        public string BalancePreceedingAnExtract
        {
            get { return _BalancePreceedingAnExtract; }
            set { _BalancePreceedingAnExtract = value; }
        }

        /// <summary>
        /// Both balances start empty and are only filled while they are still empty, so they keep
        /// the values from the first extract that set them until a caller resets them.
        /// </summary>
        private string _BalancePreceedingAnExtract = string.Empty;
        private string _BalanceProceedingAnExtract = string.Empty;

        /// <summary>
        /// Check if the text contains strictly alpha numeric values or not.
        /// </summary>
        /// <param name="text">Text to be tested</param>
        /// <returns>true if the text is alphanumeric</returns>
        public static bool IsAlphaNumeric(string text)
        {
            // Matches any character outside ASCII letters and digits; an empty string has no such
            // character and so counts as alphanumeric.
            System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex("[^a-zA-Z0-9]");
            return !re.IsMatch(text);
        }

        /// <summary>
        /// Check if the text conatins path and file name restricted characters
        /// </summary>
        /// <param name="text">Text to be tested</param>
        /// <returns>true if contains path and file restricted characters</returns>
        public static bool HasRestrictedPathAndFilenameCharacters(string text)
        {
            bool rval = false;

            // Null or empty text is reported as having no restricted characters.
            if (!String.IsNullOrEmpty(text))
            {
                // The invalid path and file name sets overlap, so the combined string can hold
                // duplicates; that only affects lookup cost, not the result.
                char[] p_chars = Path.GetInvalidPathChars();
                String restrictedchars = String.Empty;

                for (int i = 0; i < p_chars.Length; i++)
                    restrictedchars += p_chars[i];

                p_chars = Path.GetInvalidFileNameChars();
                for (int i = 0; i < p_chars.Length; i++)
                    restrictedchars += p_chars[i];

                for (int i = 0; i < text.Length; i++)
                {
                    // The char is turned into a one-character string so that string.Contains can
                    // be used.
                    if (restrictedchars.Contains("" + text[i])) //Convert to string
                    {
                        rval = true;
                        break;
                    }
                }
            }

            return rval;
        }
        
        /// <summary>
        /// Restrict user password from limiting characters and text length.
        /// Usefull as a keypress event call back on a textbox.
        /// </summary>
        /// <param name="sender">First parameter of the callback</param>
        /// <param name="keychar">Second parameter of the callback</param>
        /// <param name="max_length">Maximum allowed length of the textbox</param>
        /// <returns>true if the key press is to be suppressed</returns>
        public static bool RestrictUserPassTextboxCharacters(object sender, char keychar, int max_length)
        {
            // The result is true when the key should be suppressed, so true means "block".
            bool retvalue = true;

            // Letters, digits and control keys such as Backspace are let through; everything else
            // is blocked.
            if (!Char.IsLetterOrDigit(keychar) && !Char.IsControl(keychar))
            {
                retvalue = true;
            }
            else 
            { 
                retvalue = false;
            }

            // The sender must be a TextBox, or the cast throws InvalidCastException.
            System.Windows.Forms.TextBox t = (System.Windows.Forms.TextBox)sender; //limits characters in only a textbox
            
            // Once the text holds max_length characters, printable keys are blocked but control
            // keys still pass so the user can delete. With max_length 8, the ninth letter is
            // rejected.
            if (t.TextLength > (max_length - 1))
            {
                if (!Char.IsControl(keychar))
                {
                    retvalue = true;
                }
            }

            return retvalue;
        }

        /// <summary>
        /// Restrict user password from limiting characters and text length.
        /// Usefull as a keypress event call back on a textbox.
        /// </summary>
        /// <param name="current_length">Current length of text string</param>
        /// <param name="keychar">Second parameter of the callback</param>
        /// <param name="max_length">Maximum allowed length of the textbox</param>
        /// <returns>true if the key press is to be suppressed</returns>
        public static bool RestrictUserPassCharacters(int current_length, char keychar, int max_length)
        {
            // Same rule as RestrictUserPassTextboxCharacters, but the current length is passed in
            // instead of being read from a TextBox.
            bool rval = true;

            if (!Char.IsLetterOrDigit(keychar) && !Char.IsControl(keychar))
                rval = true;
            else
                rval = false;

            // current_length >= max_length blocks every non-control key, even letters and digits.
            if (current_length > (max_length - 1))
            {
                if (!Char.IsControl(keychar))
                    rval = true;
            }

            return rval;
        }
        
        /// <summary>
        /// Runs the criterias against the string to be parsed and gives the output in an ArrayList.
        /// </summary>
        /// <param name="criteria">Syntax parsing criterias to apply to the string.</param>
        /// <param name="string_to_parse">The string to be parsed using criterias.</param>
        /// <returns>Return the string as an array list of sub strings</returns>
        public ArrayList Parse(DataParsingCriteria[] criteria, string string_to_parse)
        {
            // This is what the function returns.
            ArrayList Strings = new ArrayList();
 
            // With null or empty criteria the returned list is empty; the input string is not
            // returned either.
            int NumberOfCriterias = 0;

            string Value1, Value2;
            Value1 = Value2 = string.Empty;

            if (criteria != null)
                NumberOfCriterias = criteria.Length;

            DataParseActions ParseAction;

            if (NumberOfCriterias > 0)
            {
                // The list starts with the whole input; splits and extracts grow or shrink it, and
                // every later criterion runs on each entry in turn.
                Strings.Add(string_to_parse);

                for (int i = 0; i < NumberOfCriterias; i++)
                {
                    // Criteria run in array order, so the order of the grid rows decides the
                    // result.
                    ParseAction = criteria[i].ParseAction;

                    if (criteria[i].Enabled == true)
                    {
                        for (int j = 0; j < Strings.Count; j++)
                        {
                            // Initialize value parameters to string.empty.
                            Value1 = Value2 = string.Empty;

                            // Set values.
                            
                            // Value1.
                            if (!string.IsNullOrEmpty(criteria[i].Value1))
                            {
                                // Replace all available sepial data
                                Value1 = ReplaceAllSpecialValues(criteria[i].Value1);
                            }

                            // Value2.
                            if (!string.IsNullOrEmpty(criteria[i].Value2))
                            {
                                // Replace all available sepial data
                                Value2 = ReplaceAllSpecialValues(criteria[i].Value2);
                            }

                            // Start performing data syntax parsing, differing as each parse action.
                            switch (ParseAction)
                            {
                                // Action_SplitAt returns one empty string when the separator is
                                // not found or the input is made only of separators; in that case
                                // the entry is removed.
                                case DataParseActions.SplitAt:
                                    string[] pieces = Action_SplitAt((string)Strings[j], Value1);

                                    // Remove the string if the split left nothing of it.
                                    // j steps back so the loop's j++ visits the entry that
                                    // moved into this place.
                                    if (pieces.Length == 1 && pieces[0] == string.Empty)
                                        Strings.RemoveAt(j--);

                                    // inserted stays 0 when nothing was split, so j is not moved
                                    // past the current entry.
                                    int inserted = 0;

                                    // Replace the string in the array with the split values.
                                    if (pieces.Length > 1)
                                    {
                                        Strings.RemoveAt(j);

                                        // Insert values A,B in string[] into the location of the string in the list.
                                        for (inserted = 0; inserted < pieces.Length; ++inserted)
                                            Strings.Insert(j + inserted, pieces[inserted]);
                                    }

                                    // j lands on the last inserted piece, so the loop's j++
                                    // visits the entry after it. For "a,b,c" followed by "d", the
                                    // pieces take indexes 0-2 and the next pass uses index 3, "d".
                                    j += inserted > 0 ? inserted - 1 : 0;
                                    break;

                                // See Action_ReplaceWith: an empty Value1 leaves the text
                                // unchanged, and an empty Value2 deletes the matches.
                                case DataParseActions.ReplaceWith:
                                    Strings[j] = Action_ReplaceWith((string)Strings[j], Value1, Value2);                                    
                                    break;

                                // An empty Value1 matches every string, because Contains("") is
                                // true.
                                case DataParseActions.IfContainsSend:
                                    // The handler gets the string as shaped by the criteria that
                                    // ran earlier, not the original input.
                                    if (((string)Strings[j]).Contains(Value1) == true)
                                    {
                                        if(OnActionTrigger != null)
                                            OnActionTrigger(criteria[i].ParseAction, (string)Strings[j], Value1, Value2);
                                        
                                    }
                                    break;

                                case DataParseActions.InsertAtBeginning:
                                    // An empty Value1 leaves the string unchanged.
                                    Strings[j] = Value1 + Strings[j];
                                    break;

                                case DataParseActions.AppendToEnd:
                                    Strings[j] = Strings[j] + Value1;
                                    break;

                                // The result is laid out as [0] remainder, [1] text before the
                                // first match, [2] text left after the last match, and [3..] the
                                // matches.
                                case DataParseActions.ExtractWithEndWith:
                                    string[] extracted = Action_ExtractWithEndWith((string)Strings[j], Value1, Value2);

                                    // Remove the string regardless of the case.
                                    Strings.RemoveAt(j);

                                    // Update the preceeding and balance variable if the extract is the first command.
                                    _BalancePreceedingAnExtract = string.IsNullOrEmpty(_BalancePreceedingAnExtract) ? extracted[1] : _BalancePreceedingAnExtract;
                                    // Both balance properties are written only when they are still
                                    // empty, so an earlier extract's values are kept.
                                    _BalanceProceedingAnExtract = string.IsNullOrEmpty(_BalanceProceedingAnExtract) ? extracted[2] : _BalanceProceedingAnExtract;

                                    // Add extracted values skipping remainder, preceeding and proceeding
                                    if (extracted.Length > 3)
                                    {
                                        // Insert values to end skipping preceeding and proceeding
                                        for (int t = 3; t < extracted.Length; ++t)
                                            Strings.Insert(j + t - 3, extracted[t]);
                                    }
                                    else 
                                    {
                                        // Decrement the reference counter otherwise the count will overflow if the extracted item is the only extracted item (which includes preceeding and proceeding data)
                                        --j;
                                    }
                                    // With no match, the entry is dropped and j is decremented, so
                                    // the next pass revisits the same index, which now holds the
                                    // next entry.
                                    break;

                                // Uses the same result layout and list handling as
                                // ExtractWithEndWith.
                                case DataParseActions.ExtractWithEndWithLength:
                                    string[] extracted_by_length = Action_ExtractWithEndWithLength((string)Strings[j], Value1, Value2);

                                    // Remove the string regardless of the case.
                                    Strings.RemoveAt(j);

                                    // Update the preceeding and balance variable if the extract is the first command.
                                    _BalancePreceedingAnExtract = string.IsNullOrEmpty(_BalancePreceedingAnExtract) ? extracted_by_length[1] : _BalancePreceedingAnExtract;
                                    // The same rule as above: a balance is set only if it is still
                                    // empty.
                                    _BalanceProceedingAnExtract = string.IsNullOrEmpty(_BalanceProceedingAnExtract) ? extracted_by_length[2] : _BalanceProceedingAnExtract;

                                    // Add extracted values skipping remainder, preceeding and proceeding
                                    if (extracted_by_length.Length > 3)
                                    {
                                        // Insert values to end skipping preceeding and proceeding
                                        for (int t = 3; t < extracted_by_length.Length; ++t)
                                            Strings.Insert(j + t - 3, extracted_by_length[t]);
                                    }
                                    else
                                    {
                                        // Decrement the reference counter otherwise the count will overflow if the extracted item is the only extracted item (which includes preceeding and proceeding data)
                                        --j;
                                    }
                                    // Each match takes the place of the removed entry, starting at
                                    // j.
                                    break;

                                case DataParseActions.InsertAtPosition:
                                    // Value2 is the 1-based position and Value1 is the text to
                                    // insert.
                                    Strings[j] = Action_InsertAtPosition((string)Strings[j], Value1, Value2);
                                    break;

                                case DataParseActions.ExtraxtAtPositionEndWithLength:
                                    // Returns an empty string when the position or length is
                                    // invalid, which replaces the entry instead of removing it.
                                    Strings[j] = Action_ExtractAtPositionWithLength((string)Strings[j], Value1, Value2);
                                    break;
                            }
                        }
                    }
                }
            }

            return Strings;
        }

        /// <summary>
        /// Extracts a part of the string starting with a given string and ending with a given string as arg 1 and 2 in the args respectively.
        /// </summary>
        /// <param name="source_string">Source string</param>
        /// <param name="start_with">Beginning of the extracted string</param>
        /// <param name="end_with">End of extracted string</param>
        /// <returns>Returns an array of strings with the remaining data, preceeding and proceeding data first, followed by the extracted strings</returns>
        private string[] Action_ExtractWithEndWith(string source_string, string start_with, string end_with)
        {
            bool loop = true;

            // Initialize string return parameter.
            string preceeding_string = string.Empty;
            string balance_string = string.Empty;

            string OriginalString = source_string;

            ArrayList ArrayToReturn = new ArrayList();

            // Stops when either marker is missing or the source is used up. An empty start_with or
            // end_with is always found, so loop termination then relies on the source shrinking.
            while (source_string.Contains(start_with) && source_string.Contains(end_with) && (loop == true))
            {
                int idx1 = source_string.IndexOf(start_with, 0);
                // Searching from idx1 + 1 keeps an end marker equal to the start marker from
                // matching the same spot. For "#ab#" with "#" and "#", idx1 is 0, idx2 is 3, and
                // the match is "#ab#".
                int idx2 = source_string.IndexOf(end_with, (idx1 + 1)); //Incriment by 1 position to avoid the getting the same index as the start_with index

                // When no end marker follows the start, idx2 is -1 and the else branch skips past
                // this start marker.
                if (idx2 > idx1)
                {
                    // The match includes both markers.
                    ArrayToReturn.Add(source_string.Substring(idx1, (idx2 - idx1 + end_with.Length)));

                    idx2 += end_with.Length;

                    // Only the text before the first match in the source is kept as preceding
                    // text; a match at index 0 leaves it empty.
                    if (idx1 > 0 && string.IsNullOrEmpty(preceeding_string))
                    {
                        preceeding_string = source_string.Substring(0, idx1);
                    }
                }
                else
                {
                    // Skips the unmatched start marker, or one character for an empty one, so the
                    // next pass searches the rest of the string.
                    idx2 = idx1 + (start_with.Length > 0 ? start_with.Length : 1);
                }

                source_string = source_string.Substring(idx2);

                // Stop if no more data is left in the source string.
                if (string.IsNullOrEmpty(source_string))
                    loop = false;
            }

               
            // Both branches insert at index 0, so the array always has at least three entries.
            if (!string.IsNullOrEmpty(source_string))
                ArrayToReturn.Insert(0, source_string);
            else
                ArrayToReturn.Insert(0, string.Empty);

            ArrayToReturn.Insert(1, preceeding_string);

            // When nothing was consumed, the balance stays empty instead of repeating the whole
            // input.
            if (string.Compare(OriginalString, source_string) != 0)
            {
                balance_string = source_string;
            }

            // Store balance at end of string.
            ArrayToReturn.Insert(2, balance_string);

            string []result = new string[ArrayToReturn.Count];
            ArrayToReturn.CopyTo(result);

            return result;
        }


        /// <summary>
        /// Extract a part of a string starting at given index to which the length of the substring is given.
        /// </summary>
        /// <param name="source_string">Source string</param>
        /// <param name="start_at_pos">Begining of the extracted string in Base 1</param>
        /// <param name="end_with_length">Length of extracted string</param>
        /// <returns>Extracted parameter</returns>
        private string Action_ExtractAtPositionWithLength(string source_string, string start_at_pos, string end_with_length)
        {
            string rvalue = string.Empty;

            if (!string.IsNullOrEmpty(source_string))
            {
                try
                {
                    // The position is 1-based, so "1" means index 0. Non-numeric values throw, are
                    // caught, and yield an empty string.
                    int start_index = Convert.ToInt32(start_at_pos) - 1;
                    int length = Convert.ToInt32(end_with_length);

                    // The whole range must fit. For "abcdef", position 2 with length 3 gives
                    // "bcd".
                    if ((start_index > -1) && ((length + start_index) <= source_string.Length) && (length > 0))
                    {
                        rvalue = source_string.Substring(start_index, length);
                    }
                }
                catch (Exception e)
                {
                }
            }
            return rvalue;
        }
        
        /// <summary>
        /// Extracts part of the string starting with a search string to a length as given as the argument.
        /// </summary>
        /// <param name="source_string">Source string</param>
        /// <param name="start_with">Begining of the extracted string</param>
        /// <param name="end_with_length">Length of extracted string</param>
        /// <returns>Returns an array with the remaining, preceeding and balancing data first followed by all extracted occurances</returns>
        private string[] Action_ExtractWithEndWithLength(string source_string, string start_with, string end_with_length)
        {
            bool loop = true;

            // Initialize string return parameter.
            string preceeding_string = string.Empty;
            string balance_string = string.Empty;

            string OriginalString = source_string;

            int length;

            try
            {
                // Try the conversion so the extraction doesnt go more than the end of the string.
                length = Convert.ToInt32(end_with_length);
            }
            catch (Exception ex)
            {
                // This length almost never fits, so an unparseable Value2 usually means no
                // extraction.
                length = 1000000; // Some outrigish number.
            }

            ArrayList ArrayToReturn = new ArrayList();

            while (source_string.Contains(start_with) && (loop == true))
            {
                int idx1 = source_string.IndexOf(start_with, 0);

                // If the match is too short to supply the full length, or the length is not
                // positive, the loop stops and the rest stays in the remainder. For "xxAB12" with
                // "AB" and length 4, the match is "AB12".
                if (length > 0 && length <= (source_string.Length - idx1))
                {
                    ArrayToReturn.Add(source_string.Substring(idx1, length));

                    
                    if (idx1 > 0 && string.IsNullOrEmpty(preceeding_string))
                    {
                        preceeding_string = source_string.Substring(0, idx1);
                    }

                    // Continues after the extracted block so that the next occurrence can be
                    // found.
                    source_string = source_string.Substring(idx1 + length);
                }
                else
                {
                    loop = false; // Data string is longer than length specified.
                }

                // Stop if no more data is left in the source string.
                if (string.IsNullOrEmpty(source_string))
                    loop = false;
            }


            if (!string.IsNullOrEmpty(source_string))
                ArrayToReturn.Insert(0, source_string);
            else
                ArrayToReturn.Insert(0, string.Empty);

            ArrayToReturn.Insert(1, preceeding_string);

            if (string.Compare(OriginalString, source_string) != 0)
            {
                balance_string = source_string;
            }

            // Store balance at end of string.
            ArrayToReturn.Insert(2, balance_string);

            string[] result = new string[ArrayToReturn.Count];
            ArrayToReturn.CopyTo(result);

            return result;
        }

        /// <summary>
        /// Split a string at given string.
        /// </summary>
        /// <param name="source_string">String to be processed</param>
        /// <param name="seperator">Search string</param>
        /// <returns>Processed string array</returns>
        private string[] Action_SplitAt(string source_string, string seperator)
        {
            string[] values = new string[1];
            values[0] = seperator;

            // Empty pieces are dropped, so ",,a,,b" gives "a" and "b".
            string[] RetValue = source_string.Split(values, StringSplitOptions.RemoveEmptyEntries);
            // if the a string is passed without the split char then it is same as source_string

            if (RetValue.Length == 1)
            {
                // A single piece equal to the input means the separator was not found; it is
                // marked with an empty string so Parse removes it.
                if (string.Compare(RetValue[0],source_string) == 0)
                {
                    RetValue[0] = string.Empty;
                }
            }
           
            return RetValue;
        }

        /// <summary>
        /// Replaces one string by another given string.
        /// </summary>
        /// <param name="source_string">Source string</param>
        /// <param name="string_to_find">Search string</param>
        /// <param name="replace_with">Replacement string</param>
        /// <returns>Return a replaced string</returns>
        private string Action_ReplaceWith(string source_string, string string_to_find, string replace_with)
        {
            if (!(string.IsNullOrEmpty(source_string) || string.IsNullOrEmpty(string_to_find)))
            {
                // A null replacement makes string.Replace delete every match.
                if (string.IsNullOrEmpty(replace_with))
                    replace_with = null;

                source_string = source_string.Replace(string_to_find, replace_with);
            }
            return source_string;
        }

        /// <summary>
        /// Inserts a value at an index in a String data source.
        /// </summary>
        /// <param name="source_string">The source string to spefify with the insert criteria</param>
        /// <param name="insert_value">The string to insert</param>
        /// <param name="position_value">Insert index in Base 1</param>
        /// <returns></returns>
        private string Action_InsertAtPosition(string source_string, string insert_value, string position_value)
        {
            // insert value at * position
            try
            {
                // The position is 1-based. An unparseable value throws, is caught, and the string
                // is returned unchanged.
                int posVal = Convert.ToInt32(position_value) - 1;

                if(!string.IsNullOrEmpty(source_string))
                {
                    // posVal must be below Length, so appending at the very end is not possible
                    // here. A position of 0 or less makes Insert throw, and the exception is
                    // caught.
                    if(posVal < source_string.Length)
                        source_string = source_string.Insert(posVal, insert_value);
                }
            }
            catch (Exception ex)
            {
            }

            return source_string;
        }
        
        /// <summary>
        /// Returns the actual text translation of the parse criteria selected
        /// </summary>
        /// <param name="parse_actions"></param>
        /// <returns></returns>
        public string GetText(DataParseActions parse_actions)
        {
            // These texts are also shown in the grid's combo box and are matched back by
            // GetParseAction, so changing one changes the round-trip.
            string text = string.Empty;
                        
            switch(parse_actions)
            {
                case DataParseActions.SplitAt:
                    text = "Split Data At Value1";
                    break;

                case DataParseActions.ReplaceWith:
                    text = "Replace Value1 with Value2";
                    break;

                case DataParseActions.IfContainsSend:
                    text = "If Data Contains Value1 Send to Port At Value2";
                    break;

                case DataParseActions.InsertAtBeginning:
                    text = "Insert Value1 at the beginning";
                    break;

                case DataParseActions.AppendToEnd:
                    text = "Append value1 at the end";
                    break;

                case DataParseActions.ExtractWithEndWith:
                    text = "Extract data starting with Value1 ending with Value2";
                    break;

                case DataParseActions.ExtractWithEndWithLength:
                    text = "Extract data starting at Value1 with a character count of Value2";
                    break;

                case DataParseActions.InsertAtPosition:
                    text = "Insert Value1 at a position count of Value2";
                    break;

                case DataParseActions.ExtraxtAtPositionEndWithLength:
                    text = "Extract data starting at a position of Value1 with a character count of Value2";
                    break;

                default:
                    text = "Undefined";
                    break;
            }

            return text;
        }

        /// <summary>
        /// Returns the DataParseActions based on the parse action text (first word).
        /// </summary>
        /// <param name="parse_action_text">Parse text</param>
        /// <returns>Returns DataParseActions value.</returns>
        public DataParseActions GetParseAction(string parse_action_text)
        {
            Array arrDPA = Enum.GetValues(typeof(DataParseActions));

            int match = -1;
            int[] dpa = new int[arrDPA.Length];

            DataParseActions returnValue = DataParseActions.Undefined;

            arrDPA.CopyTo(dpa, 0);

            for (int i = 0; i < dpa.Length; i++)
            {
                // A substring match is used and the last matching value wins, so a short text such
                // as "Value1" matches several actions.
                if (GetText((DataParseActions)dpa[i]).Contains(parse_action_text) == true)
                {
                    match = i;
                }
            }

            if (match > -1)
            {
                // match is the index in the Enum.GetValues order, and it is cast straight to the
                // enum. That gives the right value only if the values are sorted and dense from 0.
                returnValue = (DataParseActions)match;
            }

            return returnValue;
        }

        /// <summary>
        /// Returns the parse action text list from which the user is allowed to select actions.
        /// </summary>
        /// <returns>parse action text list from which the user is allowed to select actions</returns>
        public string[] GetParseActionTextList()
        {
            Array arrParseActions = Enum.GetValues(typeof(DataParseActions));
            string[] TextList = new string[arrParseActions.Length];

            for (int i = 0; i < arrParseActions.Length; ++i)
                TextList[i] = GetText((DataParseActions)arrParseActions.GetValue(i));

            return TextList;
        }

        /// <summary>
        /// Replaces any ascii values found in the syntax parsing with the specified values.
        /// </summary>
        /// <param name="source_string">The string to be checked for Ascii values</param>
        /// <returns>Returns string with all ascii values replaced accordingly</returns>
        private string ReplaceAllSpecialValues(string source_string )
        {
            string asciivalue = GetSpecialAsciiValue(source_string);
            
            // Placeholders are replaced one at a time, leftmost "[:" first, until none is left or
            // a replacement makes no change.
            while (!string.IsNullOrEmpty(asciivalue))
            {
                string replaced = ReplaceSpecialAsciiValue(source_string, asciivalue);

                // Stop if the value could not be replaced.
                if (string.Compare(replaced, source_string) == 0)
                    break;

                source_string = replaced;
                asciivalue = GetSpecialAsciiValue(source_string);
            }

            return source_string;
        }
        
        /// <summary>
        /// Extracts ascii values that start with '[:' and end with ']' in the data and returns them as a string.
        /// </summary>
        /// <param name="source_string">The string to be operated on</param>
        /// <returns>Return the ascii value digits found between '[:' and ']'</returns>
        private string GetSpecialAsciiValue(string source_string)
        {
            string asciivalue = string.Empty;

            if (!string.IsNullOrEmpty(source_string))
            {
                int startindex;
                int endindex;

                startindex = source_string.IndexOf("[:");
                // The first "]" after "[:" ends the code; a "]" before it does not count.
                endindex = source_string.IndexOf("]", startindex + 1);

                if ((startindex > -1) && (endindex > -1) && (endindex > startindex))
                {
                    startindex += ("[:").Length;
                    int length = endindex - startindex;
                    asciivalue = source_string.Substring(startindex, length);
                }
            }

            return asciivalue;
        }

        /// <summary>
        /// Replaces the identified special ascii value with the official ones
        /// </summary>
        /// <param name="source_string">The string to be checked for occurances</param>
        /// <param name="ascii_value">The ascii value digits to look for and replace</param>
        /// <returns>Returns the final replaced values of the string</returns>
        private string ReplaceSpecialAsciiValue(string source_string, string ascii_value)
        {           
            try
            {
                // syntax replacement
                string temp_ascii = "[:" + ascii_value + "]";
                // The code is decimal, so "[:13]" becomes the character with code 13. Non-numeric
                // or out-of-range codes throw, are caught, and leave the text unchanged, which
                // ends the loop in the caller.
                int j = Convert.ToInt32(ascii_value);  // in decimal

                char b = Convert.ToChar(j);
                string s = b.ToString();

                source_string = source_string.Replace(temp_ascii, s);
            }
            catch (Exception e)
            {
            }

            return source_string;
        }

    }
}
