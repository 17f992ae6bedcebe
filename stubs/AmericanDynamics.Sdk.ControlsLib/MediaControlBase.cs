// Stand-in for the SDK controls library: what its live and playback video controls share. It
// decodes, draws and connects nothing. It keeps the pane layout and the values it is given, reads
// the stream headers of local AVI files, and raises the events that a control raises when a
// stream in a pane starts or stops.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

using AmericanDynamics.Sdk.ControlsLib.Common;

namespace AmericanDynamics.Sdk.ControlsLib
{
    public abstract class MediaControlBase : UserControl, IDisposable
    {
        private static readonly XNamespace LayoutNamespace = "urn:VideoLayoutSchema";

        private Dictionary<int, Pane> panes = new Dictionary<int, Pane>();
        private int rows;
        private int columns;
        private int speed = 1;
        private bool isPaused;
        private DateTime startTimeUtc;

        // Kept as given; nothing here draws overlays or plays sound.
        protected OverlayOptions overlayOptions;
        protected OverlayDateTimeType overlayDateTimeType;
        protected int? audioPaneId;
        protected bool audioPaused;
        protected int audioVolume;

        public event EventHandler<MediaManagerEventArgs> MediaConnectSuccess;
        public event EventHandler<MediaManagerEventArgs> MediaConnectError;
        public event EventHandler<MediaManagerEventArgs> MediaPipelineErrorEvent;
        public event EventHandler<MediaStateChangeEventArgs> MediaStateChangeEvent;

        protected class Pane
        {
            public int Id, Row, Column, RowSpan, ColumnSpan, MonitorId;
            public PanePermissions Permissions;
            public OverlayOptions Overlay;
            public AlarmType Alarm;
            public string Source;
            public bool Streaming;
        }

        protected IEnumerable<Pane> Panes => panes.Values;

        /// <summary>
        /// Reads a Layout of the urn:VideoLayoutSchema namespace. XML that cannot be read, or a
        /// layout with no pane, leaves the old layout in place.
        /// </summary>
        public MediaResultCode SetPaneLayout(string paneLayout)
        {
            Dictionary<int, Pane> newPanes = new Dictionary<int, Pane>();
            XElement layout;
            int newRows, newColumns;
            try
            {
                layout = XDocument.Parse(paneLayout).Root;
                newRows = (int)layout.Attribute("Rows");
                newColumns = (int)layout.Attribute("Columns");
                foreach (XElement pane in layout.Elements(LayoutNamespace + "Pane"))
                {
                    int id = (int)pane.Attribute("Id");
                    newPanes.Add(id, new Pane
                    {
                        Id = id,
                        Row = (int)pane.Attribute("RowNumber"),
                        Column = (int)pane.Attribute("ColumnNumber"),
                        RowSpan = (int)pane.Attribute("RowSpan"),
                        ColumnSpan = (int)pane.Attribute("ColumnSpan")
                    });
                }
            }
            catch (Exception)
            {
                return MediaResultCode.UNKNOWN_ERROR;
            }
            if (layout.Name != LayoutNamespace + "Layout" || newPanes.Count == 0)
                return MediaResultCode.UNKNOWN_ERROR;

            panes = newPanes;
            rows = newRows;
            columns = newColumns;
            return MediaResultCode.OPERATION_ACCEPTED;
        }

        public MediaResultCode SetPanePermissions(int paneId, PanePermissions panePermissions) =>
            WithPane(paneId, pane => pane.Permissions = panePermissions);

        public MediaResultCode SetOverlayProperties(OverlayOptions overlayOptions) =>
            Accept(() => this.overlayOptions = overlayOptions);

        public MediaResultCode SetOverlayDateTimeType(OverlayDateTimeType overlayDateTimeType) =>
            Accept(() => this.overlayDateTimeType = overlayDateTimeType);

        public MediaResultCode SetPaneOverlayProperties(int paneId, OverlayOptions overlayOptions) =>
            WithPane(paneId, pane => pane.Overlay = overlayOptions);

        public MediaResultCode SetPaneMonitorId(int paneId, int monitorId) =>
            WithPane(paneId, pane => pane.MonitorId = monitorId);

        public MediaResultCode SetPaneAlarmEvent(int paneId, AlarmType alarmType) =>
            WithPane(paneId, pane => pane.Alarm = alarmType);

        /// <summary>
        /// The control's Width and Height are split into the layout's Rows x Columns cells; the
        /// pane whose cells hold the point is the answer.
        /// </summary>
        public MediaResultCode GetPaneIdFromPoint(Point point, out int paneId)
        {
            int row = (int)Math.Floor(point.Y * rows / Height);
            int column = (int)Math.Floor(point.X * columns / Width);
            foreach (Pane pane in Panes)
            {
                if (row >= pane.Row && row < pane.Row + pane.RowSpan &&
                    column >= pane.Column && column < pane.Column + pane.ColumnSpan)
                {
                    paneId = pane.Id;
                    return MediaResultCode.OPERATION_ACCEPTED;
                }
            }
            paneId = int.MinValue;
            return MediaResultCode.UNKNOWN_ERROR;
        }

        public MediaResultCode AudioStreamStart(int paneId) =>
            WithPane(paneId, pane => { audioPaneId = pane.Id; audioPaused = false; });

        public MediaResultCode AudioStreamStop() => Accept(() => audioPaneId = null);

        public MediaResultCode AudioStreamPause() => Accept(() => audioPaused = true);

        public MediaResultCode AudioStreamPlay() => Accept(() => audioPaused = false);

        public MediaResultCode AudioStreamVolume(int volume) => Accept(() => audioVolume = volume);

        public void Dispose()
        {
            StopPanes(pane => pane.Source != null);
        }

        protected static MediaResultCode Accept(Action change)
        {
            change();
            return MediaResultCode.OPERATION_ACCEPTED;
        }

        protected MediaResultCode WithPane(int paneId, Action<Pane> change)
        {
            Pane pane;
            if (!panes.TryGetValue(paneId, out pane))
                return MediaResultCode.UNKNOWN_ERROR;
            change(pane);
            return MediaResultCode.OPERATION_ACCEPTED;
        }

        /// <summary>
        /// Connects a pane to a clip or stream. A missing local file, or a string that is neither
        /// a path nor an absolute URI, fails to connect; a local file that is not an AVI, or has no
        /// video stream with the id asked (any, when null), fails in the pipeline. Other URIs name
        /// a video server, which is not reached here, so they count as connected.
        /// </summary>
        protected MediaResultCode StartStream(int paneId, string source, int? streamId)
        {
            return WithPane(paneId, pane =>
            {
                string path = LocalPath(source);
                if (path != null && !File.Exists(path))
                    Raise(MediaConnectError, paneId, MediaResultCode.UNKNOWN_ERROR);
                else if (path != null && !(ReadVideoStreams(path) ?? new List<int>()).Any(id => streamId == null || id == streamId))
                    Raise(MediaPipelineErrorEvent, paneId, MediaResultCode.UNKNOWN_ERROR);
                else
                {
                    pane.Source = source;
                    Raise(MediaConnectSuccess, paneId, MediaResultCode.OPERATION_ACCEPTED);
                    MediaStateChangeEvent?.Invoke(this, new MediaStateChangeEventArgs(paneId, PaneState.Playing));
                }
            });
        }

        protected MediaResultCode StopStream(int paneId) => WithPane(paneId, Stop);

        protected MediaResultCode StopPanes(Func<Pane, bool> which) => Accept(() =>
        {
            foreach (Pane pane in Panes.Where(which).ToList())
                Stop(pane);
        });

        protected MediaResultCode Execute(StreamingAction action)
        {
            switch (action)
            {
                case StreamingAction.Play: isPaused = false; break;
                case StreamingAction.Pause: isPaused = true; break;
                default: return MediaResultCode.UNKNOWN_ERROR;
            }
            return MediaResultCode.OPERATION_ACCEPTED;
        }

        protected MediaResultCode FrameStep(int speed) => Accept(() => this.speed = speed);

        protected MediaResultCode StartFrom(DateTime startTime) => Accept(() => startTimeUtc = startTime.ToUniversalTime());

        protected MediaResultCode GetStatus(out int speed, out DateTime dateTimeUTC, out DateTime dateTimeLocal, out bool isPaused)
        {
            speed = this.speed;
            dateTimeUTC = startTimeUtc;
            dateTimeLocal = startTimeUtc.ToLocalTime();
            isPaused = this.isPaused;
            return MediaResultCode.OPERATION_ACCEPTED;
        }

        /// <summary>
        /// The local file that a source names, or null when it names a video server.
        /// </summary>
        protected static string LocalPath(string source)
        {
            Uri uri;
            if (!Uri.TryCreate(source, UriKind.Absolute, out uri))
                return source ?? "";
            return uri.IsFile ? uri.LocalPath : null;
        }

        /// <summary>
        /// Walks the RIFF chunks of an AVI file and lists the numbers of its streams whose strh
        /// has fccType 'vids', streams being numbered by their strl lists in order. Answers null
        /// when the file is not an AVI.
        /// </summary>
        protected static List<int> ReadVideoStreams(string path)
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
            {
                Stream stream = reader.BaseStream;
                if (stream.Length < 12 || FourCC(reader) != "RIFF" || reader.ReadUInt32() < 4 || FourCC(reader) != "AVI ")
                    return null;

                List<int> videoStreams = new List<int>();
                int streamNumber = -1;
                while (stream.Position + 8 <= stream.Length)
                {
                    string id = FourCC(reader);
                    long size = reader.ReadUInt32();
                    long next = stream.Position + size + (size & 1);
                    if (id == "LIST" && size >= 4)
                    {
                        // The header lists are read into; every other list, the movie data among
                        // them, is skipped.
                        string type = FourCC(reader);
                        if (type == "strl")
                            streamNumber++;
                        if (type == "hdrl" || type == "strl")
                            continue;
                    }
                    else if (id == "strh" && size >= 4 && FourCC(reader) == "vids")
                    {
                        videoStreams.Add(streamNumber);
                    }
                    stream.Position = next;
                }
                return videoStreams;
            }
        }

        private static string FourCC(BinaryReader reader) => Encoding.ASCII.GetString(reader.ReadBytes(4));

        private void Stop(Pane pane)
        {
            pane.Source = null;
            MediaStateChangeEvent?.Invoke(this, new MediaStateChangeEventArgs(pane.Id, PaneState.Stopped));
        }

        private void Raise(EventHandler<MediaManagerEventArgs> handler, int paneId, MediaResultCode result)
        {
            handler?.Invoke(this, new MediaManagerEventArgs(paneId, result));
        }
    }
}
