// Stand-in for the eye tracker's client library (TETCSharpClient), which no registry serves.
// The tracker is a device: its samples come as lines "timestamp x y fixated" from the FIFO or
// file that the environment variable EYETRIBE_GAZE names, read on a background thread.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using TETCSharpClient.Data;

namespace TETCSharpClient.Data
{
    public class Point2D
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    public class GazeData
    {
        public Point2D SmoothedCoordinates { get; set; }
        /// <summary>Milliseconds.</summary>
        public long TimeStamp { get; set; }
        public bool IsFixated { get; set; }
    }

    public class CalibrationResult
    {
        public double AverageErrorDegree { get; set; }
    }
}

namespace TETCSharpClient
{
    public interface IGazeListener
    {
        void OnGazeUpdate(GazeData gazeData);
    }

    public class GazeManager
    {
        public enum ApiVersion { VERSION_1_0 }
        public enum ClientMode { Push }

        public static GazeManager Instance { get; } = new GazeManager();

        private readonly List<IGazeListener> listeners = new List<IGazeListener>();
        // Each activation reads with its own token; Deactivate drops it so that reader stops.
        private object activation;

        public bool IsActivated { get { return activation != null; } }

        public void Activate(ApiVersion version, ClientMode mode)
        {
            string path = Environment.GetEnvironmentVariable("EYETRIBE_GAZE");
            // Unlike the real client, which connects to the tracker's server over a socket,
            // activation here needs an existing file named by EYETRIBE_GAZE and otherwise stays
            // inactive without any error.
            if (IsActivated || path == null || !File.Exists(path))
                return;
            object token = new object();
            activation = token;
            Thread reader = new Thread(() => Read(path, token));
            reader.IsBackground = true;
            reader.Start();
        }

        public void AddGazeListener(IGazeListener listener)
        {
            lock (listeners)
                listeners.Add(listener);
        }

        public void Deactivate()
        {
            activation = null;
            lock (listeners)
                listeners.Clear();
        }

        private void Read(string path, object token)
        {
            using (StreamReader lines = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                string line;
                while (activation == token && (line = lines.ReadLine()) != null)
                {
                    string[] f = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                    long time;
                    double x, y;
                    if (f.Length != 4 || !long.TryParse(f[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out time)
                        || !double.TryParse(f[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                        || !double.TryParse(f[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y)
                        || (f[3] != "1" && f[3] != "0"))
                        continue;
                    GazeData gaze = new GazeData { SmoothedCoordinates = new Point2D { X = x, Y = y }, TimeStamp = time, IsFixated = f[3] == "1" };
                    IGazeListener[] current;
                    lock (listeners)
                        current = listeners.ToArray();
                    foreach (IGazeListener listener in current)
                        if (activation == token)
                            listener.OnGazeUpdate(gaze);
                }
            }
        }
    }
}
