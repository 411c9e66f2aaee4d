/*
 * Turns a bookmark on an image-table frame into a three-field delimited string and back, and
 * builds text for display. ToString writes the frame position, a fixed-width timestamp and the
 * description. FromString splits on the same delimiter and passes the timestamp to
 * _TryParseDateTime. ToolTipText, DisplayName and SelectedValue read FrameInformation and fall
 * back to fixed values when it is null.
 */
using System;
using System.Text;

namespace GarvoDor
{
    public class Bookmark
    {
        //Format of date time string: YYYYMMDDHHmmSSmil
        private String _field_delimiter = Encoding.ASCII.GetString(new byte[] { 0x02 });
        /// <summary>
        /// This format also sets the 17-character length that _TryParseDateTime checks before it
        /// slices the string into date parts.
        /// </summary>
        private const string DATETIME_FORMAT = "yyyyMMddHHmmssfff";
        private const string DISPLAY_DATETIME_FORMAT1 = "MMM dd yyyy, HH:mm:ss.fff";
        private const string DISPLAY_ERROR_MESSAGE = "Error";

        public ImageTableEx.MinuteFrameInformation FrameInformation { get; set; }
        public String Description { get; set; }

        public String ToolTipText
        {
            get
            {
                // With a frame and no description the tip asks for one and shows the frame number.
                // With a description it shows the frame's time, not the description text. With no
                // frame it stays at the error text.
                string ret = DISPLAY_ERROR_MESSAGE;
                if (FrameInformation != null)
                {
                    if (String.IsNullOrEmpty(Description) == true)
                        ret = "Frame # " + FrameInformation.Position + ", Click edit to add a description.";
                    else
                        ret = FrameInformation.TimeInformation.ToString(DISPLAY_DATETIME_FORMAT1);
                }
                return ret;
            }
        }

        public String DisplayName
        {
            get
            {
                // A bookmark with no frame shows as empty text. Otherwise the description wins
                // over the formatted frame time.
                if (FrameInformation != null)
                {
                    String ret = String.Empty;
                    if (String.IsNullOrEmpty(Description) == false)
                        ret = Description;
                    else 
                        if (FrameInformation != null)
                            ret = FrameInformation.TimeInformation.ToString(DISPLAY_DATETIME_FORMAT1);
                        else
                            ret = DISPLAY_ERROR_MESSAGE;
                    return ret;
                }
                return String.Empty;
            }
        }

        private int _SelectedValue = -1;
        public int SelectedValue
        {
            get
            {
                // Reports the frame position, or -1 when no frame is attached.
                int ret = -1;
                if (FrameInformation != null)
                    ret = FrameInformation.Position;
                return ret;
            }
            set
            {
                _SelectedValue = value;
            }
        }

        public override string ToString()
        {
            String ret = String.Empty;
            if (FrameInformation != null)
            {
                // A null description is set to empty here, so calling ToString can change
                // Description.
                if (String.IsNullOrEmpty(Description) == true)
                    Description = String.Empty;
                // Format is position, Gregorian timestamp in DATETIME_FORMAT, then description,
                // e.g. "42", "20240131235959123" and "Door".
                ret = FrameInformation.Position.ToString() + _field_delimiter + FrameInformation.TimeInformation.ToString(DATETIME_FORMAT, System.Globalization.CultureInfo.InvariantCulture) + _field_delimiter + Description;
            }
            // Without a frame the result is empty, and FromString rejects empty input.
            return ret;
        }

        public Boolean FromString(String data)
        {
            Boolean ret = false;
            if (String.IsNullOrEmpty(data) == false)
            {
                // StringSplitOptions.None keeps empty fields, so an empty description still gives
                // three nodes. A description that contains the delimiter gives more nodes and
                // fails the count check.
                String[] nodes = data.Split(new String[] { _field_delimiter }, StringSplitOptions.None);
                if (nodes.Length == 3)
                {
                    int position = 0;
                    if (int.TryParse(nodes[0], out position) == true)
                    {
                        // A new frame replaces any old one once the position parses, even if the
                        // call then returns false because the timestamp field is empty.
                        FrameInformation = new ImageTableEx.MinuteFrameInformation();
                        FrameInformation.Position = position;

                        if (String.IsNullOrEmpty(nodes[1]) == false)
                        {
                            DateTime date;
                            // If the timestamp cannot be parsed, the new frame's time is left
                            // unset but the call still succeeds.
                            if (_TryParseDateTime(nodes[1], out date))
                                FrameInformation.TimeInformation = date;

                            Description = nodes[2];
                            ret = true;
                        }
                    }
                }
            }
            return ret;
        }

        private Boolean _TryParseDateTime(String sdatetime, out DateTime datetime)
        {
            Boolean ret = false;
            datetime = new DateTime();
            // For example, "19991231080000005" gives 1999-12-31 08:00:00.005, with the last three
            // digits read as milliseconds.
            if (sdatetime.Length == DATETIME_FORMAT.Length)
            {
                try
                {
                    datetime = new DateTime(Convert.ToInt32(sdatetime.Substring(0, 4)),
                                            Convert.ToInt32(sdatetime.Substring(4, 2)),
                                            Convert.ToInt32(sdatetime.Substring(6, 2)),
                                            Convert.ToInt32(sdatetime.Substring(8, 2)),
                                            Convert.ToInt32(sdatetime.Substring(10, 2)),
                                            Convert.ToInt32(sdatetime.Substring(12, 2)),
                                            Convert.ToInt32(sdatetime.Substring(14, 3)));
                    ret = true;
                }
                catch (Exception) { }
            }
            return ret;
        }
    }
}
