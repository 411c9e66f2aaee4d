/*
 * Builds lookup indexes over a list of frame timestamps. It keeps per-month ImageTable entries
 * keyed "yyyyMM", fed with per-hour arrays that mark the minutes having frames. It also keeps
 * per-minute lists of frames whose one-based positions match FrameList. Convert must run before
 * any lookup, and it replaces FrameList but adds to both dictionaries without clearing them.
 * Queries format the requested DateTime into the same invariant keys and return empty results when
 * the key is absent. _GetFirstOrLastDay walks years, then months, then days to find the earliest
 * or latest day that has images.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ValriRen.Server.Bratelio.ClientUtilities;
using ValriRen.Utilities;
namespace GarvoDor
{
  public class ImageTableEx
  {
    /// <summary>
    /// Position is the index in FrameList plus one, and stays 0 for a default record.
    /// </summary>
    public class MinuteFrameInformation
    {
      public DateTime TimeInformation { get; set; }
      public int Position { get; set; }
      public MinuteFrameInformation()
      {
        TimeInformation = new DateTime();
        Position = 0;
      }
    }
    // Keys are written in the Gregorian calendar whatever the current culture's calendar.
    private const String FORMAT_DATE = "yyyyMM";
    private const String FORMAT_DATEHOUR = "yyyyMMddHH";
    private const String FORMAT_DATEHOURMINUTE = "yyyyMMddHHmm";
    /// <summary>
    /// Keyed by "yyyyMM", one ImageTable per month that has frames.
    /// </summary>
    private Dictionary<String,ImageTable> _image_table = new Dictionary<string,ImageTable>();
    /// <summary>
    /// Keyed by "yyyyMMddHHmm", each list in the order its frames appear in the input.
    /// </summary>
    private Dictionary<String, List<MinuteFrameInformation>> _minute_framecount = new Dictionary<string, List<MinuteFrameInformation>>();
    public List<DateTime> FrameList { get; set; }
    /// <summary>
    /// Runs two passes so that every hour array is complete before the second pass hands it to
    /// ImageTable.Add. All frames of an hour share the same bool[] instance.
    /// </summary>
    public void Convert(List<DateTime> listof_datetime, int camera)
    {
      this.FrameList = listof_datetime;
      // hour based dictionary - will be used with the image_table dictionary
      Dictionary<String, bool[] > frame_count = new Dictionary<String, bool[]>();
      
      String date = string.Empty;
      int i = 0;

      for (i = 0; i < listof_datetime.Count; i++)
      {
        date = listof_datetime[i].ToString(FORMAT_DATEHOUR, CultureInfo.InvariantCulture);
        // add the hour key
        if (!frame_count.ContainsKey(date))
        {
          frame_count.Add(date, _InitMiniteArray());
        }
        // The array index is the minute, so a frame at 10:07:30 sets slot 7 of the hour-10 array.
        frame_count[date][listof_datetime[i].Minute] = true;
      }
      
      //image_table[YYYYMM][ImageTable][YYYYMMDDHH] 
      for (i = 0; i < listof_datetime.Count; i++)
      {
        date = listof_datetime[i].ToString(FORMAT_DATE, CultureInfo.InvariantCulture);
        // add the year-date key if doesn't exist
        if (!_image_table.ContainsKey(date))
        {
          _image_table.Add(date, new ImageTable());
        }

        // add the hour array
        date = listof_datetime[i].ToString(FORMAT_DATEHOUR, CultureInfo.InvariantCulture);
        // The first six characters of the hour key equal the month key created just above.
        _image_table[date.Substring(0, FORMAT_DATE.Length)].Add(listof_datetime[i], camera, frame_count[date]);

        // add the miniute list
        date = listof_datetime[i].ToString(FORMAT_DATEHOURMINUTE, CultureInfo.InvariantCulture);
        if (!_minute_framecount.ContainsKey(date))
        {
          _minute_framecount[date] = new List<MinuteFrameInformation>();
        }          
        MinuteFrameInformation mfi = new MinuteFrameInformation();
        mfi.TimeInformation = listof_datetime[i];
        // One-based, which is why FramePlayer subtracts 1 to get the list index.
        mfi.Position = i + 1;
        _minute_framecount[date].Add(mfi);
      }
    }
    /// <summary>
    /// Returns the stored list itself rather than a copy, so changes made by a caller alter the
    /// index. The camera argument takes no part in the lookup.
    /// </summary>
    public List<MinuteFrameInformation> GetFrames(DateTime datetime, int camera)
    {
      if (_minute_framecount.ContainsKey(datetime.ToString(FORMAT_DATEHOURMINUTE, CultureInfo.InvariantCulture)))
      {
        return _minute_framecount[datetime.ToString(FORMAT_DATEHOURMINUTE, CultureInfo.InvariantCulture)];
      }
      return new List<MinuteFrameInformation>();
    }
    /// <summary>
    /// Like GetHours and GetDays, it returns an empty array when the month was never converted and
    /// otherwise delegates to that month's ImageTable.
    /// </summary>
    public bool[] GetMinutes(DateTime datetime, int camera)
    {
      bool[] rb = new bool[0];
      if (_image_table.ContainsKey(datetime.ToString(FORMAT_DATE, CultureInfo.InvariantCulture)))
      {
        rb = _image_table[datetime.ToString(FORMAT_DATE, CultureInfo.InvariantCulture)].GetMinutes(datetime, camera);
      }
      return rb;
    }
    public bool[] GetHours(DateTime datetime, int camera)
    {
      bool[] rb = new bool[0];
      if(_image_table.ContainsKey(datetime.ToString(FORMAT_DATE, CultureInfo.InvariantCulture)))
      {
        rb = _image_table[datetime.ToString(FORMAT_DATE, CultureInfo.InvariantCulture)].GetHours(datetime, camera);
      }
      return rb;
    }
    public bool[] GetDays(DateTime datetime)
    {
      bool[] rb = new bool[0];
      if (_image_table.ContainsKey(datetime.ToString(FORMAT_DATE, CultureInfo.InvariantCulture)))
      {
        rb = _image_table[datetime.ToString(FORMAT_DATE, CultureInfo.InvariantCulture)].GetDays();
      }
      return rb;
    }
    public DateTime GetFirstDay()
    {
      return _GetFirstOrLastDay(true);
    }
    public DateTime GetLastDay()
    {
      return _GetFirstOrLastDay(false);
    }
    /// <summary>
    /// Returns DateTime.Now when the table is empty or when any stage of the search finds nothing.
    /// </summary>
    public DateTime _GetFirstOrLastDay(bool firstday)
    {
      // 1 - first day
      // -1 - last day
      int int_datechange = firstday ? 1 : -1;
      DateTime datetime = DateTime.Now;
      if (_image_table.Count > 0)
      {
        List<String> listof_years = new List<string>();

        foreach (String keys in _image_table.Keys)
        {
          // Only six-character month keys count, and their first four characters are the year.
          if (keys.Length == FORMAT_DATE.Length)
          {
            listof_years.Add(keys.Substring(0, 4));
          }
        }
        {
          // FIND THE FIRST YEAR

          int curr_changed_val = firstday ? 1900 : 2200;
          // Each turn moves before testing, so a forward search covers 1901 to 2200 and a backward
          // one 2199 down to 1900.
          bool exit = false;
          do
          {
            curr_changed_val += int_datechange;
            if (curr_changed_val > 2200) exit = true;
            if (curr_changed_val< 1900) exit = true;
          } while (!listof_years.Contains(curr_changed_val.ToString()) && !exit);
          if (!exit)
          {
            int year = curr_changed_val;
            datetime = DateAndTime.DateTimeDate(datetime, year, 1, 1);
            // FIND THE FIRST MONTH
            curr_changed_val = firstday ? 0 : 13;
            String temp = string.Empty;
            do
            {
              curr_changed_val += int_datechange;
              if (curr_changed_val > 12) exit = true;
              if (curr_changed_val< 1) exit = true;
              // Pads the month to two digits, so month 3 becomes "03" appended to the year to form
              // a month key.
              temp = curr_changed_val.ToString().Length < 2 ? "0" + curr_changed_val.ToString() : curr_changed_val.ToString();
            } while (!_image_table.ContainsKey(year + temp) && !exit);
            if (!exit)
            {
              int month = curr_changed_val;
              datetime = DateAndTime.DateTimeDate(datetime, year, month, 1);
              // FIND THE FIRST DAY
              curr_changed_val = firstday ? 0 : DateTime.DaysInMonth(datetime.Year, datetime.Month) + 1;
              // A backward search starts one past the month's length, so its first test is the
              // last day of the month.
              do
              {
                curr_changed_val += int_datechange;
                if (curr_changed_val > 31)
                  exit = true;
                

                // adjustment
                if (firstday)
                {
                  if (curr_changed_val > DateTime.DaysInMonth(datetime.Year, datetime.Month))
                    exit = true;
                }
                else
                {
                  if (curr_changed_val > DateTime.DaysInMonth(datetime.Year, datetime.Month))
                  {
                    curr_changed_val--;
                  }
                }

                if (curr_changed_val < 1)
                  exit = true;

                if (!exit)
                {
                  datetime = DateAndTime.DateTimeDate(datetime, year, month, curr_changed_val);
                }
              } while (!exit &&
                  !_image_table[datetime.ToString(FORMAT_DATE, CultureInfo.InvariantCulture)].DayHasImages(datetime));
              // final adjustment
              if (!exit)
              {
                datetime = DateAndTime.DateTimeDate(datetime, year, month, curr_changed_val);
              }
            }
          }
          // A failed stage sets exit, and the partly built date is replaced by the current time.
          if (exit)
          {
            datetime = DateTime.Now;
          }
        }
      }
      return datetime;
      
    }
    /// <summary>
    /// Sixty slots, one per minute of the hour, all starting false.
    /// </summary>
    private bool[] _InitMiniteArray()
    {
      bool[] mi = new bool[60];
      for (int i = 0; i < mi.Length; i++)
      {
        mi[i] = false;
      }
      return mi;
    }
  }
}
