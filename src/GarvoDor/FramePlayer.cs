/*
 * Plays back the timestamp list held by an ImageTableEx and raises GotFrame for each frame
 * reached. Play queues _Play on the thread pool. _Play first calls _Stop, which raises a stop flag
 * and waits on _signal until any running loop sees the flag in _IsStopRequested. The loop then
 * moves _last_position, a zero-based index into FrameList, while callers see one-based positions.
 * Each step is one frame plus the fast-speed extra, with a pause first for negative speeds.
 * _stop_play and _is_playing are guarded by _sync_stop and _play_speed by _play_speed_sync, and
 * during playback GotFrame handlers run on the pool thread.
 */
using System;
using ValriRen.Server.Bratelio.ClientUtilities;
using System.Collections.Generic;
using System.Threading;
namespace GarvoDor
{
  public class FramePlayer
  {
    /// <summary>
    /// Forward and Reverse loop until an end of the list is passed, the Single values advance one
    /// frame, and Stop only halts a running loop.
    /// </summary>
    public enum PlayDirection { Forward, Reverse, SingleForward, SingleReverse, Stop };
    public class FrameInformationEventArgs : EventArgs
    {
      public ImageTableEx.MinuteFrameInformation FrameInformation { get; set; }
      public FrameInformationEventArgs(ImageTableEx.MinuteFrameInformation frame_information)
      {
        FrameInformation = frame_information;
      }
    }
    /// <summary>
    /// Bundles camera and direction into the single state object that QueueUserWorkItem hands to
    /// _Play.
    /// </summary>
    private class PlayParameters
    {
      public int Camera { get; set; }
      public PlayDirection Direction { get; set; }
      public PlayParameters(int camera, PlayDirection direction)
      {
        Camera = camera;
        Direction = direction;
      }
    }

    private ImageTableEx _extended_it;
    /// <summary>
    /// Bounds SetPlaySpeed to the range -30..30 and is also the pause multiplier, so speed -2 waits
    /// 60 ms per frame.
    /// </summary>
    private const int MAX_PLAY_SPEED = 30;
    /// <summary>
    /// Is -1 before any frame has been raised, so GetCurrentPosition then returns 0.
    /// </summary>
    private int _last_position = -1;

    private bool _stop_play = false;
    private bool _is_playing = false;
    /// <summary>
    /// Positive values add frames to each step, negative values add a pause before each step, and
    /// zero plays frame by frame with no pause.
    /// </summary>
    private int _play_speed = 0;
    /// <summary>
    /// Each _Stop creates a new event here, and the loop sets it when it sees the stop flag.
    /// </summary>
    private AutoResetEvent _signal;

    
    private Object _sync_stop = new Object();
    private object _play_speed_sync = new object();
    private Object _sync_play = new Object();


    public FramePlayer(ImageTableEx extended_it)
    {
      this._extended_it = extended_it;
    }

    public event EventHandler<FramePlayer.FrameInformationEventArgs> GotFrame;

    /// <summary>
    /// Returns true whenever the minute has frames, even with no handler attached, but the position
    /// only moves when a handler exists. Position is one-based, so subtracting 1 stores the index,
    /// and a later Forward step raises the next frame.
    /// </summary>
    public bool GetFirstFrame(DateTime datetime, int camera)
    {
      bool r = false;
      List<ImageTableEx.MinuteFrameInformation> frames = this._extended_it.GetFrames(datetime, camera);
      if (frames.Count > 0)
      {
        r = true;
        if (GotFrame != null)
        {
          this._last_position = frames[0].Position - 1;
          GotFrame(this, new FrameInformationEventArgs(frames[0]));
        }
      }
      return r;
    }

    /// <summary>
    /// Takes a one-based position, so 1 reads FrameList[0], and 0 or anything above Count returns
    /// null.
    /// </summary>
    public ImageTableEx.MinuteFrameInformation GetFrameInformation(int position)
    {
      ImageTableEx.MinuteFrameInformation frame_info = null;
      position--;
      if (position > -1 && position < _extended_it.FrameList.Count)
      {
        DateTime r = _extended_it.FrameList[position];
        frame_info = new ImageTableEx.MinuteFrameInformation();
        position++;
        frame_info.Position = position;
        frame_info.TimeInformation = r;
      }
      return frame_info;
    }

    public int GetCurrentPosition()
    {
      return this._last_position + 1;
    }
    /// <summary>
    /// Stores the index of the given frame, so the next Forward step raises frame.Position + 1.
    /// </summary>
    public void SetLastPlayPosition(ImageTableEx.MinuteFrameInformation frame)
    {
      this._last_position = frame.Position - 1;
    }
    /// <summary>
    /// direction is the signed step, which can exceed 1 at fast speed, and the return value keeps
    /// the play loop running. When the step leaves the list, the index is clamped to the first or
    /// last frame. In a playing loop with speed above zero, the edge frame is raised once. With
    /// Count 10, index 7 and a step of 6, the index reaches 13 and is clamped to 9, frame 10 is
    /// raised and true is returned. The next step gives 15, which clamps back to 9 equal to the
    /// previous index, so false ends the loop. On an empty list the index ends at -1 and nothing is
    /// raised.
    /// </summary>
    private bool _GetNextFrame(int camera, int direction, PlayDirection direction_enum)
    {
      bool r = false;
      this._last_position += direction;
      if (_last_position < _extended_it.FrameList.Count &&
          _last_position >= 0)
      {
        //avoid having to play the frame, just raise the event when ready
        r = true;
        DoGotFrame();
      }
      else
      {
        // This was the last or first frame. Execute one more time
        // if the play speed is above zero, the step skipped past it and there is a frame.
        int previous_position = _last_position - direction;
        if (_last_position < 0)
        {
          _last_position = 0;
        }
        if (_last_position >= _extended_it.FrameList.Count)
        {
          _last_position = _extended_it.FrameList.Count-1;
        }
        if (GetPlaySpeed() > 0 && previous_position != _last_position && _last_position >= 0)
        {
          if (direction_enum == PlayDirection.Forward || direction_enum == PlayDirection.Reverse)
          {
            r = true;
            DoGotFrame();
          }
        }
      }
      return r;
    }

    /// <summary>
    /// Turns the current index into a one-based frame record, and the caller must have checked the
    /// index is inside FrameList.
    /// </summary>
    private void DoGotFrame()
    {
      if (GotFrame != null)
      {
        ImageTableEx.MinuteFrameInformation currFrame = new ImageTableEx.MinuteFrameInformation();
        currFrame.Position = _last_position + 1;
        currFrame.TimeInformation = _extended_it.FrameList[_last_position];
        GotFrame(this, new FrameInformationEventArgs(currFrame));
      }
    }
    /// <summary>
    /// The result only tells whether the work item was queued, and playback itself runs later on a
    /// pool thread.
    /// </summary>
    public bool Play(int camera, PlayDirection direction)
    {
      return ThreadPool.QueueUserWorkItem( new WaitCallback( _Play), new PlayParameters(camera, direction ));
    }
    private void _Stop()
    {
      // Stop any other playbacks. The event exists before the flag is set, so the playing
      // thread always signals the event that is waited on.
      lock (_sync_stop)
      {
        // Waits only when a loop is marked as playing; afterwards the flag is cleared so the new
        // playback is not stopped at once.
        _signal = new AutoResetEvent(false);
        _stop_play = true;
      }
      if (_GetIsPlaying())
      {
        // Blocks this pool thread until the old loop reaches _IsStopRequested, which can take up
        // to one pause of at most 900 ms.
        _signal.WaitOne();
        _signal.Reset();
      }
      lock (_sync_stop)
      {
        _stop_play = false;
      }
    }
    /// <summary>
    /// Called once per loop turn; when the flag is set it marks playback ended and sets _signal,
    /// which releases the wait in _Stop.
    /// </summary>
    private bool _IsStopRequested()
    {
      bool r = false;
      lock (_sync_stop)
      {
        r = _stop_play;
      }
      if (r)
      {
        _SetIsPlaying(false);
        _signal.Set();
      }
      return r;
    }
    public bool IsPlaying()
    {
      return _GetIsPlaying();
    }
    private bool _GetIsPlaying()
    {
      bool r = false;
      lock (_sync_stop)
      {
        r = _is_playing;
      }
      return r;
    }
    private void _SetIsPlaying(bool playing)
    {
      lock (_sync_stop)
      {
        _is_playing = playing;
      }
    }
    public int GetPlaySpeed()
    {
      int r = 0;
      lock (_play_speed_sync)
      {
        r = _play_speed;
      }
      return r;
    }
    /// <summary>
    /// Out-of-range values are clamped, so 45 becomes 30 and -50 becomes -30.
    /// </summary>
    public void SetPlaySpeed(int speed)
    {
      if (speed > MAX_PLAY_SPEED)
      {
        speed = MAX_PLAY_SPEED;
      }
      if (speed < -MAX_PLAY_SPEED)
      {
        speed = -MAX_PLAY_SPEED;
      }
      lock (_play_speed_sync)
      {
        _play_speed = speed;
      }
    }
    /// <summary>
    /// With fast_request it returns the extra frames per step, which is the speed when positive and
    /// otherwise 0. Without it, it returns the pause in ms, which is 0 for positive speed and
    /// otherwise the absolute speed times 30. So speed 4 makes steps of 5 frames, and speed -3
    /// waits 90 ms per frame.
    /// </summary>
    private int _GetPlaySpeed(bool fast_request)
    {
      int speed = GetPlaySpeed();
      if (fast_request)
      {
        if (speed < 0)
        {
          speed = 0;
        }
      }
      else
      {
        if (speed > 0)
        {
          speed = 0;
        }
        else
        {
          speed = Math.Abs(speed) * MAX_PLAY_SPEED;
        }
      }
      return speed;
    }
    private void _Play(object state)
    {
      // Ends any earlier loop first, so only one playback moves _last_position at a time.
      _Stop();
        PlayParameters pp = (PlayParameters)state;
        bool result = false;
        // Stop leaves the default, but neither branch below runs for it.
        int direction = 1;
        switch (pp.Direction)
        {
          case PlayDirection.Forward:
            direction = 1;
            break;
          case PlayDirection.Reverse:
            direction = -1;
            break;
          case PlayDirection.SingleForward:
            direction = 1;
            break;
          case PlayDirection.SingleReverse:
            direction = -1;
            break;
          case PlayDirection.Stop:
            break;
        }
        bool break_execution = false;
      if (pp.Direction == PlayDirection.Forward || pp.Direction== PlayDirection.Reverse)
      {
          // Set before looping so that a _Stop from the next Play waits for this loop.
          _SetIsPlaying(true);
          do
          {
            int pause = _GetPlaySpeed(false);
            if (pause > 0)
            {
              Thread.Sleep(pause);
            }
            int fast_speed = _GetPlaySpeed(true);
            // In reverse the extra is negated, so speed 4 gives a step of -1 + -4 = -5.
            if (fast_speed > 0 && pp.Direction == PlayDirection.Reverse)
            {
              fast_speed *= -1;
            }
            break_execution = _IsStopRequested();
            if (!break_execution)
            {
              result = _GetNextFrame(pp.Camera, direction + fast_speed, pp.Direction);
            }
            else
            {
              result = false;
            }
          } while (result);
          // When stopped, _IsStopRequested has already cleared the playing flag.
          if (!break_execution)
          {
            _SetIsPlaying(false);
          }
      }
      if (pp.Direction == PlayDirection.SingleForward || pp.Direction == PlayDirection.SingleReverse)
      {
          // A single step ignores play speed and raises a frame only if the new index is inside
          // the list.
          result = _GetNextFrame(pp.Camera, direction, pp.Direction);
      }
    }
  }
}
