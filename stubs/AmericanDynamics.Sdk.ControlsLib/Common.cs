// Stand-in for the SDK controls library: the result codes, enums and event data that the
// wrappers use, with only the members that some code names.
using System;
using System.Collections.Generic;

namespace AmericanDynamics.Sdk.ControlsLib.Common
{
    public enum MediaResultCode
    {
        OPERATION_ACCEPTED = 0,
        UNKNOWN_ERROR = -1,
        UnknownError = UNKNOWN_ERROR,
        MediaObjectWasNull = -2
    }

    [Flags]
    public enum PanePermissions
    {
    }

    public enum StreamingAction
    {
        Play,
        Pause
    }

    [Flags]
    public enum OverlayOptions
    {
        None = 0
    }

    public enum OverlayDateTimeType
    {
    }

    public enum AlarmType
    {
    }

    public enum PaneState
    {
        Stopped,
        Playing
    }

    public class MediaManagerEventArgs : EventArgs
    {
        public MediaManagerEventArgs(int paneId, MediaResultCode result)
        {
            PaneId = paneId;
            Result = result;
        }

        public int PaneId { get; }

        public MediaResultCode Result { get; }
    }

    public class MediaStateChangeEventArgs : EventArgs
    {
        public MediaStateChangeEventArgs(int paneId, PaneState paneState)
        {
            PaneId = paneId;
            PaneState = paneState;
        }

        public int PaneId { get; }

        public PaneState PaneState { get; }
    }

    public class MediaClipInfo
    {
        public List<VideoStreamInfo> VideoStreams { get; } = new List<VideoStreamInfo>();
    }

    public class VideoStreamInfo
    {
        /// <summary>
        /// The stream's number in the clip file, counted from 0 over all its streams.
        /// </summary>
        public int StreamId { get; set; }
    }
}
