/*
 * Hosts the SDK's WPF MediaPlayback user control inside a native child window and exposes it to
 * COM through IMediaPlaybackControl. ShowParented creates an HwndSource under the caller's window,
 * makes a new control its root visual, applies a one-pane layout and subscribes to the control's
 * connection, state and pipeline events. Most other methods forward one call to that control and
 * return its MediaResultCode widened to Int64. Dispose and FreeVideoControl unhook the events and
 * release both objects; after that, every status-returning method reports ERROR_NO_INTERFACE until
 * ShowParented runs again. The subscribed control events are re-raised as this class's public
 * events for COM sinks.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

using AmericanDynamics.Sdk.ControlsLib.UserControls;
using AmericanDynamics.Sdk.ControlsLib.Common;

namespace MediaRendererControlInterop
{
    /// <summary>
    /// ClassInterfaceType.None generates no class interface, so COM clients reach the methods only
    /// through IMediaPlaybackControl. ComSourceInterfaces lets COM sinks receive the events
    /// declared at the bottom of the class, matched to the source interface by member name.
    /// </summary>
    [ComVisible(true)]
    [Guid("105F4099-41FD-48e6-B07E-D67AEC029982")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IMediaRendererControlEvents))]
    public class MediaPlaybackWrapper: IMediaPlaybackControl, IDisposable
    {
        /// <summary>
        /// Returned in place of a MediaResultCode whenever no control exists, that is, before
        /// ShowParented or after Dispose.
        /// </summary>
        private const Int64 ERROR_NO_INTERFACE = -1000;

        /// <summary>
        /// Native window that hosts the WPF control as a child of the caller's HWND; it is set by
        /// ShowParented and cleared by Dispose.
        /// </summary>
        private HwndSource hwndSource;
        /// <summary>
        /// The hosted control. Every forwarding method tests this field for null, so it also acts
        /// as the flag that says whether a control has been created.
        /// </summary>
        private AmericanDynamics.Sdk.ControlsLib.UserControls.MediaPlayback mediaPlayback;

        #region IDisposable Members
        /// <summary>
        /// Releases the source and the control, then forces a garbage collection. A second call
        /// finds both fields null and releases nothing more.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.Collect();
        }

        /// <summary>
        /// Only the disposing path does any work; with false, nothing is released. Each field is
        /// nulled after release, so the null checks elsewhere see the wrapper as closed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing) {
                /* Free all managed resources */
                if (this.hwndSource != null) {
                    // Detaches the control from the window before the window is destroyed; the
                    // control itself is released separately below.
                    this.hwndSource.RootVisual = null;
                    this.hwndSource.Dispose();
                    this.hwndSource = null;
                }

                // The four handlers are removed before the control is disposed, so events raised
                // during or after its disposal no longer reach this wrapper or its COM sinks.
                if (this.mediaPlayback != null) {
                    /* Free the WPF Control resource */
                    this.mediaPlayback.MediaConnectError -= OnMediaConnectError;
                    this.mediaPlayback.MediaConnectSuccess -= OnMediaConnectSuccess;
                    this.mediaPlayback.MediaStateChangeEvent -= OnMediaStateChanged;
                    this.mediaPlayback.MediaPipelineErrorEvent -= OnMediaPipelineError;
                    this.mediaPlayback.Dispose();
                    this.mediaPlayback = null;
                }
            }
        }
        #endregion

        /*
         * IMediaPlaybackControl implementation
         */
        #region IMediaPlaybackControl Members
        public void ShowParented(IntPtr Hwnd, int width, int height)
        {
            // A second call first disposes the earlier source and control.
            Dispose(true);

            /* The Windows Handle(HWND) to which the Control will be parented */
            hwndSource = new HwndSource(new HwndSourceParameters("WPF_HWND", width, height)
                {
                    /* WS_CHILD | WS_CLIPSIBLINGS | WS_CLIPCHILDREN */
                    WindowStyle = 0x46000000,
                    ParentWindow = Hwnd
                });

            // A new control is created on every call, so pane layout, overlays and playback state
            // from an earlier call are not carried over.
            mediaPlayback = new AmericanDynamics.Sdk.ControlsLib.UserControls.MediaPlayback();

            /* Connect the WPF UserControl to the HwndSource */
            hwndSource.RootVisual = mediaPlayback;

            // The window sizes itself to its content, so the Width and Height set on the control
            // here and in SetSize decide the window's size.
            hwndSource.SizeToContent = SizeToContent.WidthAndHeight;

            // Width and height arrive as ints and are used directly as WPF units; the same values
            // also went into the HwndSourceParameters above.
            mediaPlayback.Width = width;
            mediaPlayback.Height = height;

            // Starts with a single pane 0 marked as master, the same 1x1 layout that
            // MediaStreamPlaybackAll picks for a one-stream clip; its result code is not checked.
            mediaPlayback.SetPaneLayout("<?xml version=\"1.0\" encoding=\"utf-8\" ?><Layout xmlns=\"urn:VideoLayoutSchema\" Name=\"1x1\" Rows=\"1\" Columns=\"1\" AspectRatio=\"4:3\"><Pane Id=\"0\" RowSpan=\"1\" ColumnSpan=\"1\" RowNumber=\"0\" ColumnNumber=\"0\" IsMasterPane=\"true\" /></Layout>");

            // All overlay options are cleared at start-up.
            mediaPlayback.SetOverlayProperties(OverlayOptions.None);

            /* Add callbacks to get back events of interest */
            mediaPlayback.MediaConnectError += OnMediaConnectError;
            // Together with the line above, these four subscriptions re-raise control events as
            // this class's public events; Dispose removes exactly these four.
            mediaPlayback.MediaConnectSuccess += OnMediaConnectSuccess;
            mediaPlayback.MediaStateChangeEvent += OnMediaStateChanged;
            mediaPlayback.MediaPipelineErrorEvent += OnMediaPipelineError;

            /* Make sure we are visible */
            WinAPI.ShowWindow(hwndSource.Handle, WinAPI.SHOWWINDOW.SW_SHOW);
        }

        /// <summary>
        /// Equivalent to the public Dispose; the wrapper can be shown again afterwards with
        /// ShowParented.
        /// </summary>
        public void FreeVideoControl()
        {
            /* Release WPF sources */
            Dispose();
        }

        /// <summary>
        /// Zero or negative sizes, and calls made with no control, are ignored without any error
        /// because the method returns nothing. Through SizeToContent, the host window follows the
        /// new size.
        /// </summary>
        public void SetSize(int width, int height)
        {
            if (width <= 0)
                return;
            if (height <= 0)
                return;
            // Before ShowParented or after FreeVideoControl there is no control to resize.
            if (mediaPlayback == null)
                return;

            mediaPlayback.Width = width;
            mediaPlayback.Height = height;
        }

        /// <summary>
        /// Like most methods below, this checks for a control, forwards the call and casts the
        /// resulting MediaResultCode to Int64; the UNKNOWN_ERROR initialiser is overwritten by the
        /// forwarded result.
        /// </summary>
        public Int64 SetPaneLayout([MarshalAs(UnmanagedType.LPWStr)] string paneLayout)
        {
            if (mediaPlayback == null)
                return ERROR_NO_INTERFACE;

            MediaResultCode mediaResult = MediaResultCode.UNKNOWN_ERROR;

            mediaResult = mediaPlayback.SetPaneLayout(paneLayout);
            return (Int64)mediaResult;
        }

        public Int64 SetPanePermissions(Int32 paneId, Int64 panePermissions)
        {
            if (mediaPlayback == null)
                return ERROR_NO_INTERFACE;

            MediaResultCode mediaResult = MediaResultCode.UNKNOWN_ERROR;

            // The 64-bit value is cast to PanePermissions unchecked, so bits the enum does not
            // name reach the control unchanged.
            mediaResult = mediaPlayback.SetPanePermissions(paneId, (PanePermissions)panePermissions);

            return (Int64)mediaResult;
        }

        public Int64 GetPlaybackStatus(out Int32 speed, out Int32 offsetSeconds, out DateTime dateTimeUTC, out DateTime dateTimeLocal, out bool isPaused)
        {
            if (mediaPlayback == null)
            {
                // C# requires every out parameter to be set on each return path, so without a
                // control they get placeholders: zero, DateTime.Now for both times, and not
                // paused.
                speed = 0;
                offsetSeconds = 0;
                dateTimeUTC = DateTime.Now;
                dateTimeLocal = DateTime.Now;
                isPaused = false;

                return ERROR_NO_INTERFACE;
            }

            MediaResultCode mediaResult = MediaResultCode.UNKNOWN_ERROR;

            mediaResult = mediaPlayback.GetPlaybackStatus(out speed, out offsetSeconds, out dateTimeUTC, out dateTimeLocal, out isPaused);

            return (Int64)mediaResult;
        }

        public Int64 MediaStreamPlayback(Int32 paneId, Int32 streamId, string clipLocation)
        {
            if (mediaPlayback == null)
                return ERROR_NO_INTERFACE;

            MediaResultCode mediaResult = MediaResultCode.UNKNOWN_ERROR;

            mediaResult = mediaPlayback.MediaStreamPlayback(paneId, streamId, clipLocation);

            return (Int64)mediaResult;
        }

        public Int64 PlaybackExecute(Int64 action)
        {
            if (mediaPlayback == null)
                return ERROR_NO_INTERFACE;

            MediaResultCode mediaResult = MediaResultCode.UNKNOWN_ERROR;

            // The COM caller's Int64 is cast to StreamingAction without validation.
            mediaResult = mediaPlayback.PlaybackExecute((StreamingAction)action);

            return (Int64)mediaResult;
        }

        public Int64 PlaybackFrameStep(Int32 speed)
        {
            if (mediaPlayback == null)
                return ERROR_NO_INTERFACE;

            MediaResultCode mediaResult = MediaResultCode.UNKNOWN_ERROR;

            mediaResult =  mediaPlayback.PlaybackFrameStep(speed);

            return (Int64)mediaResult;
        }

        public Int64 PlaybackStartFrom(DateTime startTime)
        {
            if (mediaPlayback == null)
                return ERROR_NO_INTERFACE;

            MediaResultCode mediaResult = MediaResultCode.UNKNOWN_ERROR;

            // The DateTime is passed on as received; no conversion between UTC and local time
            // happens here.
            mediaResult = mediaPlayback.PlaybackStartFrom(startTime);

            return (Int64)mediaResult;
        }

        public Int64 PlaybackStartFromOffset(Int32 offsetSeconds)
        {
            if (mediaPlayback == null)
                return ERROR_NO_INTERFACE;

            MediaResultCode mediaResult = MediaResultCode.UNKNOWN_ERROR;

            mediaResult = mediaPlayback.PlaybackStartFromOffset(offsetSeconds);

            return (Int64)mediaResult;
        }

        public Int64 PlaybackStop()
        {
            if (mediaPlayback == null)
                return ERROR_NO_INTERFACE;

            MediaResultCode mediaResult = MediaResultCode.UNKNOWN_ERROR;

            mediaResult = mediaPlayback.PlaybackStop();

            return (Int64)mediaResult;
        }
        
        /// <summary>
        /// Plays every video stream of one clip at once. It reads the clip's stream list, picks the
        /// smallest square layout with enough panes, then starts stream n in pane n.
        /// </summary>
        public Int64 MediaStreamPlaybackAll(string clipLocation)
        {
            if (mediaPlayback == null)
                return ERROR_NO_INTERFACE;

            MediaResultCode mediaResult = MediaResultCode.UNKNOWN_ERROR;
            // The out argument of GetClipInfo replaces this instance.
            MediaClipInfo mediaClipInfo = new MediaClipInfo();

            /* Currently when playback of a .avi file is requested the SDK will split the playback across all available panes */
            /* Which could be a problem if only one .avi is queued for playback. So only split the .avi across all panes */
            /* if there is an available pane for each video stream in the .avi */

            /* The following code segment is missing the error checking intentionally */
            mediaPlayback.GetClipInfo(clipLocation, out mediaClipInfo);

            /* Set an appropriate layout for video streams */
            Int32 videoCount = mediaClipInfo.VideoStreams.Count;

            // The layouts hold 1, 4, 9 and 16 panes. For example, 3 streams fall in the 2..4 range
            // and get the 2x2 layout, leaving pane 3 empty; 7 streams get 3x3, leaving panes 7 and
            // 8 empty.
            if (1 == videoCount)
            {
                mediaResult = mediaPlayback.SetPaneLayout("<?xml version=\"1.0\" encoding=\"utf-8\" ?><Layout xmlns=\"urn:VideoLayoutSchema\" Name=\"1x1\" Rows=\"1\" Columns=\"1\" AspectRatio=\"4:3\"><Pane Id=\"0\" RowSpan=\"1\" ColumnSpan=\"1\" RowNumber=\"0\" ColumnNumber=\"0\" IsMasterPane=\"true\" /></Layout>");
            }
            else if (2 <= videoCount && 4 >= videoCount)
            {
                mediaResult = mediaPlayback.SetPaneLayout("<?xml version=\"1.0\" encoding=\"utf-8\" ?><Layout xmlns=\"urn:VideoLayoutSchema\" Name=\"2x2\" Rows=\"2\" Columns=\"2\" AspectRatio=\"4:3\"><Pane Id=\"0\" RowSpan=\"1\" ColumnSpan=\"1\" RowNumber=\"0\" ColumnNumber=\"0\" IsMasterPane=\"true\" /><Pane Id=\"1\" RowSpan=\"1\" ColumnSpan=\"1\" RowNumber=\"0\" ColumnNumber=\"1\" IsMasterPane=\"false\" /><Pane Id=\"2\" RowSpan=\"1\" ColumnSpan=\"1\" RowNumber=\"1\" ColumnNumber=\"0\" IsMasterPane=\"false\" /><Pane Id=\"3\" RowSpan=\"1\" ColumnSpan=\"1\" RowNumber=\"1\" ColumnNumber=\"1\" IsMasterPane=\"false\" /></Layout>");
            }
            else if (5 <= videoCount && 9 >= videoCount)
            {
                mediaResult = mediaPlayback.SetPaneLayout("<?xml version=\"1.0\" encoding=\"utf-8\" ?><Layout xmlns=\"urn:VideoLayoutSchema\" Name=\"3x3\" Rows=\"3\" Columns=\"3\" AspectRatio=\"4:3\"><Pane Id=\"0\" RowSpan=\"1\" ColumnSpan=\"1\" RowNumber=\"0\" ColumnNumber=\"0\" IsMasterPane=\"true\" /><Pane Id=\"1\" RowSpan=\"1\" ColumnSpan=\"1\" RowNumber=\"0\" ColumnNumber=\"1\" IsMasterPane=\"false\" /><Pane Id=\"2\" RowSpan=\"1\" ColumnSpan=\"1\" RowNumber=\"0\" ColumnNumber=\"2\" IsMasterPane=\"false\" /><Pane Id=\"3\" RowSpan=\"1\" ColumnSpan=\"1\" RowNumber=\"1\" ColumnNumber=\"0\" IsMasterPane=\"false\" /><Pane Id=\"4\" RowSpan=\"1\" ColumnSpan=\"1\" RowNumber=\"1\" ColumnNumber=\"1\" IsMasterPane=\"false\" /><Pane Id=\"5\" RowSpan=\"1\" ColumnSpan=\"1\" RowNumber=\"1\" ColumnNumber=\"2\" IsMasterPane=\"false\" /><Pane Id=\"6\" RowSpan=\"1\" ColumnSpan=\"1\" RowNumber=\"2\" ColumnNumber=\"0\" IsMasterPane=\"false\" /><Pane Id=\"7\" RowSpan=\"1\" ColumnSpan=\"1\" RowNumber=\"2\" ColumnNumber=\"1\" IsMasterPane=\"false\" /><Pane Id=\"8\" RowSpan=\"1\" ColumnSpan=\"1\" RowNumber=\"2\" ColumnNumber=\"2\" IsMasterPane=\"false\" /></Layout>");
            }
            else if (10 <= videoCount && 16 >= videoCount)
            {
                mediaResult = mediaPlayback.SetPaneLayout("<?xml version=\"1.0\" encoding=\"utf-8\" ?><Layout xmlns=\"urn:VideoLayoutSchema\" Name=\"4x4\" Rows=\"4\" Columns=\"4\" AspectRatio=\"4:3\"><Pane Id=\"0\" RowSpan=\"1\" ColumnSpan=\"1\" RowNumber=\"0\" ColumnNumber=\"0\" IsMasterPane=\"true\" /><Pane Id=\"1\" RowSpan=\"1\" ColumnSpan=\"1\" RowNumber=\"0\" ColumnNumber=\"1\" IsMasterPane=\"false\" /><Pane Id=\"2\" RowSpan=\"1\" ColumnSpan=\"1\" RowNumber=\"0\" ColumnNumber=\"2\" IsMasterPane=\"false\" /><Pane Id=\"3\" RowSpan=\"1\" ColumnSpan=\"1\" RowNumber=\"0\" ColumnNumber=\"3\" IsMasterPane=\"false\" /><Pane Id=\"4\" RowSpan=\"1\" ColumnSpan=\"1\" RowNumber=\"1\" ColumnNumber=\"0\" IsMasterPane=\"false\" /><Pane Id=\"5\" RowSpan=\"1\" ColumnSpan=\"1\" RowNumber=\"1\" ColumnNumber=\"1\" IsMasterPane=\"false\" /><Pane Id=\"6\" RowSpan=\"1\" ColumnSpan=\"1\" RowNumber=\"1\" ColumnNumber=\"2\" IsMasterPane=\"false\" /><Pane Id=\"7\" RowSpan=\"1\" ColumnSpan=\"1\" RowNumber=\"1\" ColumnNumber=\"3\" IsMasterPane=\"false\" /><Pane Id=\"8\" RowSpan=\"1\" ColumnSpan=\"1\" RowNumber=\"2\" ColumnNumber=\"0\" IsMasterPane=\"false\" /><Pane Id=\"9\" RowSpan=\"1\" ColumnSpan=\"1\" RowNumber=\"2\" ColumnNumber=\"1\" IsMasterPane=\"false\" /><Pane Id=\"10\" RowSpan=\"1\" ColumnSpan=\"1\" RowNumber=\"2\" ColumnNumber=\"2\" IsMasterPane=\"false\" /><Pane Id=\"11\" RowSpan=\"1\" ColumnSpan=\"1\" RowNumber=\"2\" ColumnNumber=\"3\" IsMasterPane=\"false\" /><Pane Id=\"12\" RowSpan=\"1\" ColumnSpan=\"1\" RowNumber=\"3\" ColumnNumber=\"0\" IsMasterPane=\"false\" /><Pane Id=\"13\" RowSpan=\"1\" ColumnSpan=\"1\" RowNumber=\"3\" ColumnNumber=\"1\" IsMasterPane=\"false\" /><Pane Id=\"14\" RowSpan=\"1\" ColumnSpan=\"1\" RowNumber=\"3\" ColumnNumber=\"2\" IsMasterPane=\"false\" /><Pane Id=\"15\" RowSpan=\"1\" ColumnSpan=\"1\" RowNumber=\"3\" ColumnNumber=\"3\" IsMasterPane=\"false\" /></Layout>");
            }

            // When the stream count is zero or above 16, no layout branch ran and mediaResult
            // still holds UNKNOWN_ERROR, which is returned here before any playback starts.
            if (MediaResultCode.OPERATION_ACCEPTED != mediaResult)
            {
                /* Fail */
                return (Int64)mediaResult;
            }

            MediaResultCode playbackResult = MediaResultCode.UNKNOWN_ERROR;
            // The stream index doubles as the pane id; the chosen layout has a pane for every
            // index below videoCount.
            for (int count = 0; count < videoCount; ++count)
            {
                playbackResult = mediaPlayback.MediaStreamPlayback(count, (int)mediaClipInfo.VideoStreams[count].StreamId, clipLocation);
                // Only the first failure is kept. Once mediaResult differs from
                // OPERATION_ACCEPTED, later results are ignored, but the remaining streams are
                // still started. For example, if stream 1 fails with code A and stream 2 with code
                // B, A is returned.
                if ((mediaResult == MediaResultCode.OPERATION_ACCEPTED) && (playbackResult != MediaResultCode.OPERATION_ACCEPTED))
                {
                    mediaResult = playbackResult;
                }
            }

            return (Int64)mediaResult;
        }

        /// <summary>
        /// The Int64 is cast to OverlayOptions unchecked; ShowParented starts the control with
        /// OverlayOptions.None.
        /// </summary>
        public Int64 SetOverlayProperties(Int64 overlayOptions)
        {
            if (mediaPlayback == null)
                return ERROR_NO_INTERFACE;

            MediaResultCode mediaResult = MediaResultCode.UNKNOWN_ERROR;

            mediaResult = mediaPlayback.SetOverlayProperties((OverlayOptions)overlayOptions);

            return (Int64)mediaResult;
        }

        public Int64 SetOverlayDateTimeType(Int64 overlayDateTimeType)
        {
            if (mediaPlayback == null)
                return ERROR_NO_INTERFACE;

            MediaResultCode mediaResult = MediaResultCode.UNKNOWN_ERROR;

            mediaResult = mediaPlayback.SetOverlayDateTimeType((OverlayDateTimeType)overlayDateTimeType);

            return (Int64)mediaResult;
        }

        public Int64 SetPaneOverlayProperties(Int32 paneId, Int64 overlayOptions)
        {
            if (mediaPlayback == null)
                return ERROR_NO_INTERFACE;

            MediaResultCode mediaResult = MediaResultCode.UNKNOWN_ERROR;

            mediaResult = mediaPlayback.SetPaneOverlayProperties(paneId, (OverlayOptions)overlayOptions);

            return (Int64)mediaResult;
        }

        public Int64 GetPaneIdFromPoint(Int64 x, Int64 y, out Int32 paneId)
        {
            if (mediaPlayback == null)
            {
                // Int32.MinValue marks the pane id as invalid when there is no control.
                paneId = Int32.MinValue;
                return ERROR_NO_INTERFACE;
            }

            MediaResultCode mediaResult = MediaResultCode.UNKNOWN_ERROR;

            // Both Int64 coordinates are converted implicitly to the doubles of a WPF Point and
            // passed on unscaled.
            System.Windows.Point windowPoint = new System.Windows.Point(x, y);

            mediaResult = mediaPlayback.GetPaneIdFromPoint(windowPoint, out paneId);

            return (Int64)mediaResult;
        }

        public Int64 SetPaneMonitorId(Int32 paneId, Int32 monitorId)
        {
            if (mediaPlayback == null)
                return ERROR_NO_INTERFACE;

            MediaResultCode mediaResult = MediaResultCode.UNKNOWN_ERROR;

            mediaResult = mediaPlayback.SetPaneMonitorId(paneId, monitorId);

            return (Int64)mediaResult;
        }

        public Int64 SetPaneAlarmEvent(Int32 paneId, Int64 alarmType)
        {
            if (mediaPlayback == null)
                return ERROR_NO_INTERFACE;

            MediaResultCode mediaResult = MediaResultCode.UNKNOWN_ERROR;

            mediaResult = mediaPlayback.SetPaneAlarmEvent(paneId, (AlarmType)alarmType);

            return (Int64)mediaResult;
        }

        public Int64 AudioStreamStart(Int32 paneId)
        {
            if (mediaPlayback == null)
                return ERROR_NO_INTERFACE;

            MediaResultCode mediaResult = MediaResultCode.UNKNOWN_ERROR;

            mediaResult = mediaPlayback.AudioStreamStart(paneId);

            return (Int64)mediaResult;
        }

        public Int64 AudioStreamStop()
        {
            if (mediaPlayback == null)
                return ERROR_NO_INTERFACE;

            MediaResultCode mediaResult = MediaResultCode.UNKNOWN_ERROR;

            mediaResult = mediaPlayback.AudioStreamStop();

            return (Int64)mediaResult;
        }

        public Int64 AudioStreamPause()
        {
            if (mediaPlayback == null)
                return ERROR_NO_INTERFACE;

            MediaResultCode mediaResult = MediaResultCode.UNKNOWN_ERROR;

            mediaResult = mediaPlayback.AudioStreamPause();

            return (Int64)mediaResult;
        }

        public Int64 AudioStreamPlay()
        {
            if (mediaPlayback == null)
                return ERROR_NO_INTERFACE;

            MediaResultCode mediaResult = MediaResultCode.UNKNOWN_ERROR;

            mediaResult = mediaPlayback.AudioStreamPlay();

            return (Int64)mediaResult;
        }

        public Int64 AudioStreamVolume(Int32 volume)
        {
            if (mediaPlayback == null)
                return ERROR_NO_INTERFACE;

            MediaResultCode mediaResult = MediaResultCode.UNKNOWN_ERROR;

            mediaResult = mediaPlayback.AudioStreamVolume(volume);

            return (Int64)mediaResult;
        }
        #endregion

        #region MediaPlaybackManager callbacks

        /// <summary>
        /// Forwards the pane id from the control's event args to the COM-facing
        /// InitialConnectSuccess event.
        /// </summary>
        private void OnMediaConnectSuccess(object sender, MediaManagerEventArgs e)
        {
            RaiseInitialConnectSuccessEvent(e.PaneId);

            return;
        }

        private void OnMediaConnectError(object sender, MediaManagerEventArgs e)
        {
            RaiseInitialConnectErrorEvent(e.PaneId);

            return;
        }

        /// <summary>
        /// The pane state enum is cast to int, then widened to Int64 for the COM event.
        /// </summary>
        private void OnMediaStateChanged(object sender, MediaStateChangeEventArgs e)
        {
            RaiseMediaStateChangedEvent(e.PaneId, (int)e.PaneState);

            return;
        }

        /// <summary>
        /// Passes the event's Result as the error code, cast to int and then widened to Int64.
        /// </summary>
        private void OnMediaPipelineError(object sender, MediaManagerEventArgs e)
        {
            RaiseMediaPipelineErrorEvent(e.PaneId, (int)e.Result);

            return;
        }

        #endregion

        #region Implicit Events for the COM interop
        /// <summary>
        /// COM sinks attach to these four delegate-and-event pairs. The parameters are Int64, so
        /// values cross the COM boundary as 64-bit integers.
        /// </summary>
        public delegate void PlaybackInitialConnectSuccessHandler(Int64 paneId);
        public event PlaybackInitialConnectSuccessHandler InitialConnectSuccess;
        /// <summary>
        /// Raising does nothing when no handler is attached; subclasses may override this to change
        /// or suppress the raise.
        /// </summary>
        protected virtual void RaiseInitialConnectSuccessEvent(Int64 paneId)
        {
            if (this.InitialConnectSuccess != null)
                this.InitialConnectSuccess(paneId);
        }

        public delegate void PlaybackInitialConnectErrorHandler(Int64 paneId);
        public event PlaybackInitialConnectErrorHandler InitialConnectError;
        protected virtual void RaiseInitialConnectErrorEvent(Int64 paneId)
        {
            if (this.InitialConnectError != null)
                this.InitialConnectError(paneId);
        }

        public delegate void PlaybackMediaStateChangedHandler(Int64 paneId, Int64 newState);
        public event PlaybackMediaStateChangedHandler MediaStateChanged;
        protected virtual void RaiseMediaStateChangedEvent(Int64 paneId, Int64 newState)
        {
            if (this.MediaStateChanged != null)
                this.MediaStateChanged(paneId, newState);
        }

        public delegate void PlaybackMediaPipelineErrorHandler(Int64 paneId, Int64 error);
        public event PlaybackMediaPipelineErrorHandler MediaPipelineError;
        protected virtual void RaiseMediaPipelineErrorEvent(Int64 paneId, Int64 errorCode)
        {
            if (this.MediaPipelineError != null)
                this.MediaPipelineError(paneId, errorCode);
        }

        #endregion
    }
}
