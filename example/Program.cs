/*
 * Plays one argument: an existing file goes to MediaPlaybackWrapper, anything else is rendered as
 * a stream through MediaRendererWrapper. The form's Load handler builds the wrapper, parents it to
 * the form's window at the client size, hooks its four events to the console and prints the start
 * call's return code. Load also stores that wrapper's SetSize and FreeVideoControl in two shared
 * delegates, so Resize and FormClosed work the same for either wrapper.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MediaRendererControlInterop.Example
{
    /// <summary>
    /// A host in one window: it plays a clip file through MediaPlaybackWrapper, or renders a
    /// stream URI through MediaRendererWrapper, and prints the return code and every event.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // No argument, or more than one, prints the usage and exits before any window opens.
            if (args.Length != 1)
            {
                Console.WriteLine("usage: MediaRendererControlInterop.Example <clip file or stream URI>");
                return;
            }

            Form form = new Form { Text = args[0] };
            // Both delegates stay null until Load picks a wrapper, so the null-conditional calls
            // below make any earlier Resize do nothing.
            Action<int, int> setSize = null;
            Action freeVideoControl = null;

            form.Load += (sender, e) =>
            {
                int width = form.ClientSize.Width;
                int height = form.ClientSize.Height;
                // A URI or a path to a file that doesn't exist fails this test and takes the
                // renderer branch.
                if (File.Exists(args[0]))
                {
                    MediaPlaybackWrapper wrapper = new MediaPlaybackWrapper();
                    wrapper.InitialConnectSuccess += paneId => Print("InitialConnectSuccess", paneId);
                    wrapper.InitialConnectError += paneId => Print("InitialConnectError", paneId);
                    wrapper.MediaStateChanged += (paneId, newState) => Print("MediaStateChanged", paneId, newState);
                    wrapper.MediaPipelineError += (paneId, errorCode) => Print("MediaPipelineError", paneId, errorCode);

                    IMediaPlaybackControl playback = wrapper;
                    playback.ShowParented(form.Handle, width, height);
                    Console.WriteLine("MediaStreamPlaybackAll returned " + playback.MediaStreamPlaybackAll(args[0]));
                    setSize = playback.SetSize;
                    freeVideoControl = playback.FreeVideoControl;
                }
                else
                {
                    MediaRendererWrapper wrapper = new MediaRendererWrapper();
                    wrapper.InitialConnectSuccess += paneId => Print("InitialConnectSuccess", paneId);
                    wrapper.InitialConnectError += paneId => Print("InitialConnectError", paneId);
                    wrapper.MediaStateChanged += (paneId, newState) => Print("MediaStateChanged", paneId, newState);
                    wrapper.MediaPipelineError += (paneId, errorCode) => Print("MediaPipelineError", paneId, errorCode);

                    IMediaRendererControl live = wrapper;
                    live.ShowParented(form.Handle, width, height);
                    Console.WriteLine("MediaStreamRender returned " + live.MediaStreamRender(0, args[0]));
                    setSize = live.SetSize;
                    freeVideoControl = live.FreeVideoControl;
                }
            };
            // Keeps the video the size of the client area as the window changes.
            form.Resize += (sender, e) => setSize?.Invoke(form.ClientSize.Width, form.ClientSize.Height);
            form.FormClosed += (sender, e) => freeVideoControl?.Invoke();

            Application.Run(form);
        }

        /// <summary>
        /// Print("MediaStateChanged", 0, 1) writes MediaStateChanged(0, 1).
        /// </summary>
        static void Print(string eventName, params long[] values)
        {
            Console.WriteLine(eventName + "(" + string.Join(", ", values) + ")");
        }
    }
}
