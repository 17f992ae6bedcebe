/*
 * Declares the COM-visible dual interface that native hosts use to embed and drive the video
 * playback control: parenting it into a window, laying out and configuring panes, controlling
 * recorded playback, and controlling audio. Apart from the first three members, every member
 * returns a 64-bit status code rather than throwing.
 */
using System;
using System.Windows.Media.Effects;
using System.Runtime.InteropServices;

namespace MediaRendererControlInterop
{
    /// <summary>
    /// Dual means callers may bind early through the vtable or late through IDispatch. Late-bound
    /// callers use the DispId numbers below, so changing a number or the Guid breaks existing
    /// clients.
    /// </summary>
    [ComVisible(true)]
    [Guid("1BB9A709-BE16-4a44-B39A-D1AA1B69AE70")]
    [InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    public interface IMediaPlaybackControl
    {
        [DispId(1)]
        void ShowParented(IntPtr Hwnd, int width, int height);

        [DispId(2)]
        void FreeVideoControl();

        [DispId(3)]
        void SetSize(int width, int height);

        /// <summary>
        /// Only this parameter is marshalled as a null-terminated UTF-16 pointer; the other string
        /// parameters use the default COM string marshalling.
        /// </summary>
        [DispId(4)]
        long SetPaneLayout([MarshalAs(UnmanagedType.LPWStr)] string paneLayout);

        [DispId(5)]
        long SetPanePermissions(Int32 paneId, Int64 panePermissions);

        [DispId(50)]
        long GetPlaybackStatus(out Int32 speed, out Int32 offsetSeconds, out DateTime dateTimeUTC, out DateTime dateTimeLocal, out bool isPaused);

        [DispId(51)]
        long MediaStreamPlayback(Int32 paneId, Int32 streamId, string clipLocation);

        [DispId(52)]
        long PlaybackExecute(Int64 action);

        [DispId(53)]
        long PlaybackFrameStep(Int32 speed);

        [DispId(54)]
        long PlaybackStartFrom(DateTime startTime);

        [DispId(55)]
        long PlaybackStartFromOffset(Int32 offsetSeconds);

        [DispId(56)]
        long PlaybackStop();

        [DispId(57)]
        long MediaStreamPlaybackAll(string clipLocation);

        [DispId(18)]
        long SetOverlayProperties(Int64 overlayOptions);

        [DispId(19)]
        long SetOverlayDateTimeType(Int64 overlayDateTimeType);

        [DispId(20)]
        long SetPaneOverlayProperties(Int32 paneId, Int64 overlayOptions);

        [DispId(21)]
        long GetPaneIdFromPoint(Int64 x, Int64 y, out Int32 paneId);

        [DispId(22)]
        long SetPaneMonitorId(Int32 paneId, Int32 monitorId);

        [DispId(23)]
        long SetPaneAlarmEvent(Int32 paneId, Int64 alarmType);

        [DispId(24)]
        long AudioStreamStart(Int32 paneId);

        [DispId(25)]
        long AudioStreamStop();

        [DispId(26)]
        long AudioStreamPause();

        [DispId(27)]
        long AudioStreamPlay();

        [DispId(28)]
        long AudioStreamVolume(Int32 volume);
    }
}
