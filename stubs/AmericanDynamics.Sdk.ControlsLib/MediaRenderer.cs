// Stand-in for the SDK controls library: the live-video control. Streaming plays a set of panes
// together from a recorded time; only the set, the time, the speed and the pause are kept.
using System;

using AmericanDynamics.Sdk.ControlsLib.Common;

namespace AmericanDynamics.Sdk.ControlsLib.Controls
{
    public class MediaRenderer : MediaControlBase
    {
        public MediaResultCode MediaStreamRender(int paneId, string mediaUri) => StartStream(paneId, mediaUri, null);

        /// <summary>
        /// The admin port belongs to the video server, which is not reached here.
        /// </summary>
        public MediaResultCode MediaStreamRender(int paneId, string mediaUri, int adminPort) => StartStream(paneId, mediaUri, null);

        public MediaResultCode MediaStreamStop(int paneId) => StopStream(paneId);

        public MediaResultCode StreamingAddPane(int paneId) => WithPane(paneId, pane => pane.Streaming = true);

        public MediaResultCode StreamingAddAllPanes() => Accept(() =>
        {
            foreach (Pane pane in Panes)
                pane.Streaming = true;
        });

        public MediaResultCode StreamingRemovePane(int paneId) => WithPane(paneId, pane => pane.Streaming = false);

        public MediaResultCode StreamingRemoveAllPanes() => Accept(() =>
        {
            foreach (Pane pane in Panes)
                pane.Streaming = false;
        });

        public MediaResultCode StreamingStartFrom(DateTime startTime) => StartFrom(startTime);

        public MediaResultCode StreamingStop() => StopPanes(pane => pane.Streaming);

        public MediaResultCode StreamingExecute(StreamingAction action) => Execute(action);

        public MediaResultCode StreamingFrameStep(int speed) => FrameStep(speed);

        public MediaResultCode GetStreamingStatus(out int speed, out DateTime dateTimeUTC, out DateTime dateTimeLocal, out bool isPaused) =>
            GetStatus(out speed, out dateTimeUTC, out dateTimeLocal, out isPaused);
    }
}
