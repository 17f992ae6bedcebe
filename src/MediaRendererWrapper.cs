/*
 * Hosts a WPF MediaRenderer control inside a child Win32 window created under a parent handle that
 * a COM client supplies, and exposes the renderer to COM. ShowParented builds the host window and
 * renderer and hooks four renderer events. Every other interface method forwards its arguments to
 * the renderer and returns the renderer's MediaResultCode as an integer, or MediaObjectWasNull
 * while no renderer exists. Renderer events are turned into COM-visible events that carry only
 * pane ids and numeric codes. Dispose, FreeVideoControl and the start of ShowParented all tear
 * down the window and renderer, so the wrapper can be rebuilt by calling ShowParented again.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Interop;

using AmericanDynamics.Sdk.ControlsLib.Controls;
using AmericanDynamics.Sdk.ControlsLib;
using AmericanDynamics.Sdk.ControlsLib.Common;
using AmericanDynamics.Sdk.ControlsLib.UserControls;

namespace MediaRendererControlInterop
{
    /// <summary>
    /// The fixed Guid is the class identity COM clients bind to, so changing it breaks existing
    /// registrations. ClassInterfaceType.None means clients reach members only through
    /// IMediaRendererControl. ComSourceInterfaces publishes the events declared below as connection
    /// points, matched by name to the methods of IMediaRendererControlEvents.
    /// </summary>
    [Guid("777DED7E-35CB-4f53-AB80-D761223E36A9")]
    [ComSourceInterfaces(typeof(IMediaRendererControlEvents))]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class MediaRendererWrapper : IMediaRendererControl, IDisposable
    {
        /// <summary>
        /// Win32 host window for the renderer; null before ShowParented and after disposal.
        /// </summary>
        HwndSource hwndSource = null;
        /// <summary>
        /// The hosted renderer. The null check on this field is the only state test the forwarding
        /// methods make, so it marks whether the control is currently shown and not yet freed.
        /// </summary>
        MediaRenderer mediaRender = null;

        /// <summary>
        /// Can be called repeatedly: the null checks in Dispose(bool) make later calls release
        /// nothing, and only the GC calls run again.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.Collect();
        }
        
        /// <summary>
        /// Only the disposing branch does any work; with false nothing is released. Each field is
        /// set to null after release, so repeated calls and the Dispose(true) at the start of
        /// ShowParented skip anything already released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (hwndSource != null)
                {
                    // Clears the root visual first so the renderer is detached from the window
                    // before the window is disposed; the renderer itself is disposed separately
                    // below.
                    hwndSource.RootVisual = null;
                    hwndSource.Dispose();
                    hwndSource = null;
                }

                if (mediaRender != null)
                {
                    // Removes the four handlers added in ShowParented. Passing a new delegate
                    // works because delegate equality compares target and method, so each line
                    // removes the handler this instance added earlier.
                    mediaRender.MediaConnectError -= new EventHandler<MediaManagerEventArgs>(OnMediaConnectError);
                    mediaRender.MediaConnectSuccess -= new EventHandler<MediaManagerEventArgs>(OnMediaConnectSuccess);
                    mediaRender.MediaStateChangeEvent -= new EventHandler<MediaStateChangeEventArgs>(OnMediaStateChanged);
                    mediaRender.MediaPipelineErrorEvent -= new EventHandler<MediaManagerEventArgs>(OnMediaPipelineError);

                    mediaRender.Dispose();
        
                    mediaRender = null;
                }
            }
        }

        #region IMediaRendererControl Methods

        /// <summary>
        /// Must be called once before any other method. Until then mediaRender is null and every
        /// call returns MediaObjectWasNull. A second call first disposes the earlier window and
        /// renderer.
        /// </summary>
        public void ShowParented(IntPtr Hwnd, int width, int height)
        {
            Dispose(true);
            // The window takes the caller's width and height as given; unlike SetSize, this method
            // does not check them for zero or negative values.
            HwndSourceParameters param = new HwndSourceParameters("WPF_HWND", width, height);
            // WS_CHILD | WS_CLIPSIBLINGS | WS_CLIPCHILDREN
            param.WindowStyle = 0x46000000;
            // Parenting to the caller's handle embeds the WPF content in the client's native
            // window rather than in a top-level window.
            param.ParentWindow = Hwnd;  
            hwndSource = new HwndSource(param);

            mediaRender = new MediaRenderer();
            // Setting RootVisual places the renderer inside the Win32 window. Because
            // SizeToContent is then set to WidthAndHeight, the window follows the renderer's size,
            // so later SetSize calls resize the window too.
            hwndSource.RootVisual = mediaRender;
            hwndSource.SizeToContent = SizeToContent.WidthAndHeight;
            mediaRender.Width = width;
            mediaRender.Height = height;

            // Starts with a single-pane layout (one row, one column, pane 0 as the master pane),
            // so pane id 0 is usable right after ShowParented; clients can replace it through
            // SetPaneLayout.
            mediaRender.SetPaneLayout("<?xml version=\"1.0\" encoding=\"utf-8\" ?><Layout xmlns=\"urn:VideoLayoutSchema\" Name=\"1x1\" Rows=\"1\" Columns=\"1\" AspectRatio=\"4:3\"><Pane Id=\"0\" RowSpan=\"1\" ColumnSpan=\"1\" RowNumber=\"0\" ColumnNumber=\"0\" IsMasterPane=\"true\" /></Layout>");
            // Overlays start switched off; SetOverlayProperties can turn them on later.
            mediaRender.SetOverlayProperties(OverlayOptions.None);

            // These four subscriptions are exactly the ones Dispose(bool) removes; a renderer
            // event added here needs a matching removal there.
            mediaRender.MediaConnectError += new EventHandler<MediaManagerEventArgs>(OnMediaConnectError);
            mediaRender.MediaConnectSuccess += new EventHandler<MediaManagerEventArgs>(OnMediaConnectSuccess);
            mediaRender.MediaStateChangeEvent += new EventHandler<MediaStateChangeEventArgs>(OnMediaStateChanged);
            mediaRender.MediaPipelineErrorEvent += new EventHandler<MediaManagerEventArgs>(OnMediaPipelineError);

            //Need to do this to show the child wpf control
            WinAPI.ShowWindow(hwndSource.Handle, WinAPI.SHOWWINDOW.SW_SHOW);
        }

        public void FreeVideoControl()
        {
            Dispose();
        }

        /// <summary>
        /// Has no return value, so it reports nothing when it ignores a call. Non-positive sizes
        /// and calls made before ShowParented are dropped. Example: SetSize(0, 300) leaves both
        /// width and height unchanged.
        /// </summary>
        public void SetSize(int width, int height)
        {
            if (width <= 0) return;
            if (height <= 0) return;
            if (mediaRender == null) return;

            mediaRender.Width = width;
            mediaRender.Height = height;
        }

        /// <summary>
        /// Pattern shared by the forwarding methods below: return MediaObjectWasNull when no
        /// renderer exists, otherwise pass the arguments through and return the renderer's
        /// MediaResultCode cast to int and widened to long. The UnknownError initial value is
        /// always overwritten by the call's result. The string arrives from COM as a
        /// null-terminated UTF-16 pointer.
        /// </summary>
        public long SetPaneLayout([MarshalAs(UnmanagedType.LPWStr)] string paneLayout)
        {
            if (mediaRender == null)
                return (int)MediaResultCode.MediaObjectWasNull;

            MediaResultCode mediaResult = MediaResultCode.UnknownError;

            mediaResult = mediaRender.SetPaneLayout(paneLayout);

            return (int)mediaResult;
        }

        /// <summary>
        /// panePermissions is converted to PanePermissions with no check here, so its meaning is
        /// whatever that enum assigns to the number the client sends.
        /// </summary>
        public long SetPanePermissions(int paneId, long panePermissions)
        {
            if (mediaRender == null)
                return (int)MediaResultCode.MediaObjectWasNull;

            MediaResultCode mediaResult = MediaResultCode.UnknownError;

            mediaResult = mediaRender.SetPanePermissions(paneId, (PanePermissions)panePermissions);

            return (int)mediaResult;
        }

        public long MediaStreamRender(int paneId, [MarshalAs(UnmanagedType.LPWStr)] string mediaUri)
        {
            if (mediaRender == null)
                return (int)MediaResultCode.MediaObjectWasNull;

            MediaResultCode mediaResult = MediaResultCode.UnknownError;

            mediaResult = mediaRender.MediaStreamRender(paneId, mediaUri);

            return (int)mediaResult;
        }

        /// <summary>
        /// Same as MediaStreamRender, but it uses the renderer overload that also takes adminPort.
        /// </summary>
        public long MediaStreamRenderEx(int paneId, [MarshalAs(UnmanagedType.LPWStr)] string mediaUri, int adminPort)
        {
            if (mediaRender == null)
                return (int)MediaResultCode.MediaObjectWasNull;

            MediaResultCode mediaResult = MediaResultCode.UnknownError;

            mediaResult = mediaRender.MediaStreamRender(paneId, mediaUri, adminPort);

            return (int)mediaResult;
        }

        public long MediaStreamStop(int paneId)
        {
            if (mediaRender == null)
                return (int)MediaResultCode.MediaObjectWasNull;

            MediaResultCode mediaResult = MediaResultCode.UnknownError;

            mediaResult = mediaRender.MediaStreamStop(paneId);

            return (int)mediaResult;
        }

        public long StreamingAddPane(int paneId)
        {
            if (mediaRender == null)
                return (int)MediaResultCode.MediaObjectWasNull;

            MediaResultCode mediaResult = MediaResultCode.UnknownError;

            mediaResult = mediaRender.StreamingAddPane(paneId);

            return (int)mediaResult;
        }

        public long StreamingAddAllPanes()
        {
            if (mediaRender == null)
                return (int)MediaResultCode.MediaObjectWasNull;

            MediaResultCode mediaResult = MediaResultCode.UnknownError;

            mediaResult = mediaRender.StreamingAddAllPanes();

            return (int)mediaResult;
        }

        public long StreamingRemovePane(int paneId)
        {
            if (mediaRender == null)
                return (int)MediaResultCode.MediaObjectWasNull;

            MediaResultCode mediaResult = MediaResultCode.UnknownError;

            mediaResult = mediaRender.StreamingRemovePane(paneId);

            return (int)mediaResult;
        }

        public long StreamingRemoveAllPanes()
        {
            if (mediaRender == null)
                return (int)MediaResultCode.MediaObjectWasNull;

            MediaResultCode mediaResult = MediaResultCode.UnknownError;

            mediaResult = mediaRender.StreamingRemoveAllPanes();

            return (int)mediaResult;
        }

        /// <summary>
        /// The start time is forwarded as received; no time zone conversion happens in this
        /// wrapper.
        /// </summary>
        public long StreamingStartFrom(DateTime startTime)
        {
            if (mediaRender == null)
                return (int)MediaResultCode.MediaObjectWasNull;

            MediaResultCode mediaResult = MediaResultCode.UnknownError;

            mediaResult = mediaRender.StreamingStartFrom(startTime);

            return (int)mediaResult;
        }

        public long StreamingStop()
        {
            if (mediaRender == null)
                return (int)MediaResultCode.MediaObjectWasNull;

            MediaResultCode mediaResult = MediaResultCode.UnknownError;

            mediaResult = mediaRender.StreamingStop();

            return (int)mediaResult;
        }

        /// <summary>
        /// action is cast to StreamingAction, so the COM client selects the action by that enum's
        /// numeric value.
        /// </summary>
        public long StreamingExecute(long action)
        {
            if (mediaRender == null)
                return (int)MediaResultCode.MediaObjectWasNull;

            MediaResultCode mediaResult = MediaResultCode.UnknownError;

            mediaResult = mediaRender.StreamingExecute((StreamingAction)action);

            return (int)mediaResult;
        }

        public long StreamingFrameStep(int speed)
        {
            if (mediaRender == null)
                return (int)MediaResultCode.MediaObjectWasNull;

            MediaResultCode mediaResult = MediaResultCode.UnknownError;

            mediaResult = mediaRender.StreamingFrameStep(speed);

            return (int)mediaResult;
        }

        /// <summary>
        /// Out parameters must be assigned even when no renderer exists. In that case they get
        /// placeholder values: speed 0, not paused, and both times set to the current local time.
        /// Callers should check the result code before reading them.
        /// </summary>
        public long GetStreamingStatus(out int speed, out DateTime dateTimeUTC, out DateTime dateTimeLocal,
                                      out bool isPaused)
        {
            if (mediaRender == null)
            {
                speed = 0;
                dateTimeUTC = DateTime.Now;
                dateTimeLocal = DateTime.Now;
                isPaused = false;

                return (int)MediaResultCode.MediaObjectWasNull;
            }

            MediaResultCode mediaResult = MediaResultCode.UnknownError;

            mediaResult = mediaRender.GetStreamingStatus(out speed, out dateTimeUTC, out dateTimeLocal, out isPaused);

            return (int)mediaResult;
        }

        /// <summary>
        /// Replaces the OverlayOptions.None set in ShowParented; the options arrive as the enum's
        /// numeric value.
        /// </summary>
        public long SetOverlayProperties(long overlayOptions)
        {
            if (mediaRender == null)
                return (int)MediaResultCode.MediaObjectWasNull;

            MediaResultCode mediaResult = MediaResultCode.UnknownError;

            mediaResult = mediaRender.SetOverlayProperties((OverlayOptions)overlayOptions);

            return (int)mediaResult;
        }

        public long SetOverlayDateTimeType(long overlayDateTimeType)
        {
            if (mediaRender == null)
                return (int)MediaResultCode.MediaObjectWasNull;

            MediaResultCode mediaResult = MediaResultCode.UnknownError;

            mediaResult = mediaRender.SetOverlayDateTimeType((OverlayDateTimeType)overlayDateTimeType);

            return (int)mediaResult;
        }

        /// <summary>
        /// Per-pane variant of SetOverlayProperties, with the options passed the same way.
        /// </summary>
        public long SetPaneOverlayProperties(int paneId, long overlayOptions)
        {
            if (mediaRender == null)
                return (int)MediaResultCode.MediaObjectWasNull;

            MediaResultCode mediaResult = MediaResultCode.UnknownError;

            mediaResult = mediaRender.SetPaneOverlayProperties(paneId, (OverlayOptions)overlayOptions);

            return (int)mediaResult;
        }

        /// <summary>
        /// x and y become a WPF Point of doubles, and the renderer finds the pane under it. With no
        /// renderer, paneId is set to int.MinValue rather than 0, since 0 is the id of the default
        /// pane.
        /// </summary>
        public long GetPaneIdFromPoint(long x, long y, out int paneId)
        {
            if (mediaRender == null)
            {
                paneId = int.MinValue;
                return (int)MediaResultCode.MediaObjectWasNull;
            }

            MediaResultCode mediaResult = MediaResultCode.UnknownError;
            Point p = new Point(x, y);
            mediaResult = mediaRender.GetPaneIdFromPoint(p, out paneId);

            return (int)mediaResult;
        }

        public long SetPaneMonitorId(int paneId, int monitorId)
        {
            if (mediaRender == null)
                return (int)MediaResultCode.MediaObjectWasNull;

            MediaResultCode mediaResult = MediaResultCode.UnknownError;

            mediaResult = mediaRender.SetPaneMonitorId(paneId, monitorId);

            return (int)mediaResult;
        }

        /// <summary>
        /// alarmType is cast to AlarmType by its numeric value.
        /// </summary>
        public long SetPaneAlarmEvent(int paneId, long alarmType)
        {
            if (mediaRender == null)
                return (int)MediaResultCode.MediaObjectWasNull;

            MediaResultCode mediaResult = MediaResultCode.UnknownError;

            mediaResult = mediaRender.SetPaneAlarmEvent(paneId, (AlarmType)alarmType);

            return (int)mediaResult;
        }

        /// <summary>
        /// Audio is started for one pane; the stop, pause, play and volume calls below take no pane
        /// id.
        /// </summary>
        public long AudioStreamStart(int paneId)
        {
            if (mediaRender == null)
                return (int)MediaResultCode.MediaObjectWasNull;

            MediaResultCode mediaResult = MediaResultCode.UnknownError;

            mediaResult = mediaRender.AudioStreamStart(paneId);

            return (int)mediaResult;
        }

        public long AudioStreamStop()
        {
            if (mediaRender == null)
                return (int)MediaResultCode.MediaObjectWasNull;

            MediaResultCode mediaResult = MediaResultCode.UnknownError;

            mediaResult = mediaRender.AudioStreamStop();

            return (int)mediaResult;
        }

        public long AudioStreamPause()
        {
            if (mediaRender == null)
                return (int)MediaResultCode.MediaObjectWasNull;

            MediaResultCode mediaResult = MediaResultCode.UnknownError;

            mediaResult = mediaRender.AudioStreamPause();

            return (int)mediaResult;
        }

        public long AudioStreamPlay()
        {
            if (mediaRender == null)
                return (int)MediaResultCode.MediaObjectWasNull;

            MediaResultCode mediaResult = MediaResultCode.UnknownError;

            mediaResult = mediaRender.AudioStreamPlay();

            return (int)mediaResult;
        }

        /// <summary>
        /// volume is forwarded with no range check in this wrapper.
        /// </summary>
        public long AudioStreamVolume(int volume)
        {
            if (mediaRender == null)
                return (int)MediaResultCode.MediaObjectWasNull;

            MediaResultCode mediaResult = MediaResultCode.UnknownError;

            mediaResult = mediaRender.AudioStreamVolume(volume);

            return (int)mediaResult;
        }

        #endregion
        
        #region Media Renderer Events

        #region InitialConnectSuccess
        /// <summary>
        /// The events use long arguments so COM clients receive plain integers instead of renderer
        /// types.
        /// </summary>
        public delegate void LiveInitialConnectSuccessHandler(long paneId);

        public event LiveInitialConnectSuccessHandler InitialConnectSuccess;

        /// <summary>
        /// Raises the event only when a COM sink or a managed handler is attached; with none, the
        /// notification is dropped.
        /// </summary>
        protected virtual void RaiseInitialConnectSuccessEvent(long paneId)
        {
            if (InitialConnectSuccess != null)
                InitialConnectSuccess(paneId);
        }
        #endregion

        #region InitialConnectError
        public delegate void LiveInitialConnectErrorHandler(long paneId);

        public event LiveInitialConnectErrorHandler InitialConnectError;

        protected virtual void RaiseInitialConnectErrorEvent(long paneId)
        {
            if (InitialConnectError != null)
                InitialConnectError(paneId);
        }
        #endregion

        #region MediaStateChanged
        public delegate void LiveMediaStateChangedHandler(long paneId, long newState);

        public event LiveMediaStateChangedHandler MediaStateChanged;

        /// <summary>
        /// newState is the integer value of the renderer's pane state, converted in
        /// OnMediaStateChanged.
        /// </summary>
        protected virtual void RaiseMediaStateChangedEvent(long paneId, long newState)
        {
            if (MediaStateChanged != null)
                MediaStateChanged(paneId, newState);
        }
        #endregion

        #region MediaPipelineError
        public delegate void LiveMediaPipelineErrorHandler(long paneId, long error);

        public event LiveMediaPipelineErrorHandler MediaPipelineError;

        protected virtual void RaiseMediaPipelineErrorEvent(long paneId, long errorCode)
        {
            if (MediaPipelineError != null)
                MediaPipelineError(paneId, errorCode);
        }
        #endregion

        #endregion
        
        #region EventCallbacks
        /// <summary>
        /// These callbacks call the Raise methods directly on whatever thread the renderer raises
        /// its events on, without marshalling to another thread.
        /// </summary>
        private void OnMediaConnectSuccess(object sender, MediaManagerEventArgs e)
        {
            RaiseInitialConnectSuccessEvent(e.PaneId);
        }

        /// <summary>
        /// Like the success event, the error event reports only the pane id; the renderer's result
        /// code for the failure is not passed on.
        /// </summary>
        private void OnMediaConnectError(object sender, MediaManagerEventArgs e)
        {
            RaiseInitialConnectErrorEvent(e.PaneId);
        }

        private void OnMediaStateChanged(object sender, MediaStateChangeEventArgs e)
        {
            // The pane state enum is cast to int and then widened to long for the COM event.
            RaiseMediaStateChangedEvent(e.PaneId, (int)e.PaneState);
        }

        private void OnMediaPipelineError(object sender, MediaManagerEventArgs e)
        {
            // e.Result is reported as its integer value, so clients can compare it with the codes
            // returned by the forwarding methods above.
            RaiseMediaPipelineErrorEvent(e.PaneId, (int)e.Result);
        }
        #endregion
    }
}
