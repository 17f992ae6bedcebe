/*
 * Declares the dual COM contract through which a host drives a media renderer control: attaching
 * it to a parent window, sizing it, laying out panes, and starting or stopping per-pane video,
 * timeline streaming and audio. Because the interface is dual, clients may bind through the vtable
 * in declaration order or by DispId through IDispatch, so reordering members or renumbering
 * DispIds changes the contract that existing clients see. Most calls return a 64-bit long status
 * whose values are not interpreted here.
 */
using System;
using System.Runtime.InteropServices;

namespace MediaRendererControlInterop
{
    // COM-visible interface for media renderer control
    [Guid("24A7A63B-4509-48b6-8AA2-A5C8A72D5DD3")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisibleAttribute(true)]
    public interface IMediaRendererControl
    {
        [DispId(1)]
        void ShowParented(IntPtr Hwnd, int width, int height);

        [DispId(2)]
        void FreeVideoControl();

        [DispId(3)]
        void SetSize(int width, int height);

        /// <summary>
        /// The layout string is marshalled as a pointer to a null-terminated UTF-16 string rather
        /// than as a BSTR.
        /// </summary>
        [DispId(4)]
        long SetPaneLayout([MarshalAs(UnmanagedType.LPWStr)]string paneLayout);

        [DispId(5)]
        long SetPanePermissions(int paneId, long panePermissions);

        [DispId(6)]
        long MediaStreamRender(int paneId, [MarshalAs(UnmanagedType.LPWStr)]string mediaUri);

        [DispId(7)]
        long MediaStreamRenderEx(int paneId, [MarshalAs(UnmanagedType.LPWStr)]string mediaUri, int adminPort);

        [DispId(8)]
        long MediaStreamStop(int paneId);

        [DispId(9)]
        long StreamingAddPane(int paneId);

        [DispId(10)]
        long StreamingAddAllPanes();

        [DispId(11)]
        long StreamingRemovePane(int paneId);

        [DispId(12)]
        long StreamingRemoveAllPanes();

        [DispId(13)]
        long StreamingStartFrom(DateTime startTime);

        [DispId(14)]
        long StreamingStop();

        [DispId(15)]
        long StreamingExecute(Int64 action);

        [DispId(16)]
        long StreamingFrameStep(Int32 speed);

        /// <summary>
        /// Reports the speed, the current position as both a UTC and a local time, and the pause
        /// state through out parameters, alongside the returned status.
        /// </summary>
        [DispId(17)]
        long GetStreamingStatus(out Int32 speed, out DateTime dateTimeUTC, out DateTime dateTimeLocal, out bool isPaused);

        [DispId(18)]
        long SetOverlayProperties(long overlayOptions);

        [DispId(19)]
        long SetOverlayDateTimeType(long overlayDateTimeType);

        [DispId(20)]
        long SetPaneOverlayProperties(int paneId, long overlayOptions);

        [DispId(21)]
        long GetPaneIdFromPoint(Int64 x, Int64 y, out int paneId);

        [DispId(22)]
        long SetPaneMonitorId(int paneId, int monitorId);

        [DispId(23)]
        long SetPaneAlarmEvent(int paneId, long alarmType);

        [DispId(24)]
        long AudioStreamStart(int paneId);

        [DispId(25)]
        long AudioStreamStop();

        [DispId(26)]
        long AudioStreamPause();

        [DispId(27)]
        long AudioStreamPlay();

        [DispId(28)]
        long AudioStreamVolume(int volume);
    }
}
