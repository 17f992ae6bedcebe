/*
 * Declares the IDispatch-only event interface a COM client sinks to learn of per-pane connection
 * results, media state changes and pipeline errors; DispIds 40 to 43 identify each callback when
 * it is invoked through dispatch.
 */
using System;
using System.Runtime.InteropServices;

namespace MediaRendererControlInterop
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("9D3F3CFF-5823-47cc-9E1A-C6EEC4F5B833")]
    public interface IMediaRendererControlEvents
    {
        [DispId(40)]
        void InitialConnectSuccess(Int64 paneId);

        [DispId(41)]
        void InitialConnectError(Int64 paneId);

        [DispId(42)]
        void MediaStateChanged(Int64 paneId, Int64 newState);

        [DispId(43)]
        void MediaPipelineError(Int64 paneId, Int64 errorCode);
    }
}
