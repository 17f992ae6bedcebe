// Stand-in for the SDK controls library: the clip-playback control. It reads a clip's stream
// headers and keeps the playback position, speed and pause it is given; it plays nothing.
using System;
using System.Collections.Generic;
using System.IO;

using AmericanDynamics.Sdk.ControlsLib.Common;

namespace AmericanDynamics.Sdk.ControlsLib.UserControls
{
    public class MediaPlayback : MediaControlBase
    {
        private int offsetSeconds;

        public MediaResultCode MediaStreamPlayback(int paneId, int streamId, string clipLocation) => StartStream(paneId, clipLocation, streamId);

        public MediaResultCode PlaybackExecute(StreamingAction action) => Execute(action);

        public MediaResultCode PlaybackFrameStep(int speed) => FrameStep(speed);

        public MediaResultCode PlaybackStartFrom(DateTime startTime) => StartFrom(startTime);

        public MediaResultCode PlaybackStartFromOffset(int offsetSeconds) => Accept(() => this.offsetSeconds = offsetSeconds);

        public MediaResultCode PlaybackStop() => StopPanes(pane => pane.Source != null);

        public MediaResultCode GetPlaybackStatus(out int speed, out int offsetSeconds, out DateTime dateTimeUTC, out DateTime dateTimeLocal, out bool isPaused)
        {
            offsetSeconds = this.offsetSeconds;
            return GetStatus(out speed, out dateTimeUTC, out dateTimeLocal, out isPaused);
        }

        /// <summary>
        /// Lists the clip's video streams. A missing file, or one that is not an AVI, gives an
        /// empty list.
        /// </summary>
        public MediaResultCode GetClipInfo(string clipLocation, out MediaClipInfo clipInfo)
        {
            clipInfo = new MediaClipInfo();
            string path = LocalPath(clipLocation);
            List<int> videoStreams = path != null && File.Exists(path) ? ReadVideoStreams(path) : null;
            if (videoStreams == null)
                return MediaResultCode.UNKNOWN_ERROR;

            foreach (int streamId in videoStreams)
                clipInfo.VideoStreams.Add(new VideoStreamInfo { StreamId = streamId });
            return MediaResultCode.OPERATION_ACCEPTED;
        }
    }
}
