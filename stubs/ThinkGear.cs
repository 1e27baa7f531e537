// Stand-in for the headset's connector library (NeuroSky.ThinkGear), which no registry serves.
// It reads the ThinkGear serial packet stream from the device, FIFO or file that the environment
// variable THINKGEAR_PORT names, and raises the connector's and the device's events on its own
// background thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace NeuroSky.ThinkGear
{
    public class Connector
    {
        const int SYNC = 0xAA;
        const int EXCODE = 0x55;
        const int BLINK = 0x16;
        const int MAX_PLENGTH = 169;

        public event EventHandler DeviceConnected;
        public event EventHandler DeviceConnectFail;
        public event EventHandler DeviceValidating;

        private volatile bool closed;
        private volatile bool blinkDetection;

        public class DeviceEventArgs : EventArgs
        {
            public Device Device;
            public DeviceEventArgs(Device device) { Device = device; }
        }

        /// <summary>
        /// Returns at once; the stream is opened and read on a background thread.
        /// </summary>
        public void ConnectScan(string portName)
        {
            Thread reader = new Thread(() => Scan(portName));
            reader.IsBackground = true;
            reader.Start();
        }

        public void setBlinkDetectionEnabled(bool enabled)
        {
            blinkDetection = enabled;
        }

        public void Close()
        {
            closed = true;
        }

        private void Scan(string portName)
        {
            DeviceValidating?.Invoke(this, EventArgs.Empty);
            Device device = null;
            Stream stream = null;
            try
            {
                // The portName given to ConnectScan is only stored as the device's PortName and
                // never opened, whereas the real connector opens that serial port; a missing or
                // unreadable THINKGEAR_PORT ends in DeviceConnectFail.
                stream = new FileStream(Environment.GetEnvironmentVariable("THINKGEAR_PORT"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            }
            catch (Exception)
            {
            }
            if (stream != null)
            {
                using (stream)
                {
                    DataRow[] rows;
                    while (!closed && (rows = ReadPacket(stream)) != null)
                    {
                        if (device == null)
                        {
                            device = new Device(portName);
                            DeviceConnected?.Invoke(this, new DeviceEventArgs(device));
                        }
                        device.Receive(rows);
                    }
                }
            }
            if (device == null && !closed)
                DeviceConnectFail?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns the rows of the next valid packet, or null at the end of the stream. Packets
        /// with a wrong length or checksum are dropped.
        /// </summary>
        private DataRow[] ReadPacket(Stream stream)
        {
            while (true)
            {
                int b = stream.ReadByte();
                if (b < 0) return null;
                if (b != SYNC || stream.ReadByte() != SYNC) continue;
                int length = stream.ReadByte();
                while (length == SYNC) length = stream.ReadByte();
                if (length < 0) return null;
                if (length > MAX_PLENGTH) continue;
                byte[] payload = new byte[length];
                int read = 0;
                while (read < length)
                {
                    int n = stream.Read(payload, read, length - read);
                    if (n <= 0) return null;
                    read += n;
                }
                int checksum = stream.ReadByte();
                if (checksum < 0) return null;
                int sum = 0;
                foreach (byte p in payload) sum += p;
                if (((~sum) & 0xFF) != checksum) continue;
                DataRow[] rows = ParsePayload(payload);
                if (rows != null) return rows;
            }
        }

        private DataRow[] ParsePayload(byte[] payload)
        {
            double time = (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            List<DataRow> rows = new List<DataRow>();
            int i = 0;
            while (i < payload.Length)
            {
                while (i < payload.Length && payload[i] == EXCODE) i++;
                if (i >= payload.Length) break;
                int code = payload[i++];
                int length = 1;
                if (code >= 0x80)
                {
                    if (i >= payload.Length) return null;
                    length = payload[i++];
                }
                if (i + length > payload.Length) return null;
                byte[] value = new byte[length];
                Array.Copy(payload, i, value, 0, length);
                i += length;
                if (code != BLINK || blinkDetection)
                    rows.Add(new DataRow(code, value, time));
            }
            return rows.ToArray();
        }
    }

    public class Device
    {
        public string PortName { get; private set; }
        public event EventHandler DataReceived;

        public class DataEventArgs : EventArgs
        {
            public DataRow[] DataRowArray;
            public DataEventArgs(DataRow[] rows) { DataRowArray = rows; }
        }

        public Device(string portName)
        {
            PortName = portName;
        }

        internal void Receive(DataRow[] rows)
        {
            DataReceived?.Invoke(this, new DataEventArgs(rows));
        }
    }

    /// <summary>
    /// One row of a packet: its code, its value bytes and the time it arrived (seconds since
    /// 1970, UTC).
    /// </summary>
    public class DataRow
    {
        public int Type;
        public byte[] Data;
        public double Time;

        public DataRow(int type, byte[] data, double time)
        {
            Type = type;
            Data = data;
            Time = time;
        }
    }

    public class TGParser
    {
        static readonly string[] EegPowerNames = { "EegPowerDelta", "EegPowerTheta", "EegPowerAlpha1", "EegPowerAlpha2",
            "EegPowerBeta1", "EegPowerBeta2", "EegPowerGamma1", "EegPowerGamma2" };

        public Dictionary<string, double>[] ParsedData;

        public void Read(DataRow[] rows)
        {
            ParsedData = new Dictionary<string, double>[rows.Length];
            for (int i = 0; i < rows.Length; i++)
            {
                Dictionary<string, double> values = new Dictionary<string, double>();
                values["Time"] = rows[i].Time;
                byte[] data = rows[i].Data;
                // Only poor signal, attention, meditation and the EEG powers are decoded here;
                // rows of any other code, such as the raw wave or blink strength that the real
                // parser reports, get a dictionary holding just Time.
                switch (rows[i].Type)
                {
                    case 0x02:
                        values["PoorSignal"] = data[0];
                        break;
                    case 0x04:
                        values["Attention"] = data[0];
                        break;
                    case 0x05:
                        values["Meditation"] = data[0];
                        break;
                    case 0x83:
                        // Eight 3-byte big-endian unsigned values.
                        for (int k = 0; k < EegPowerNames.Length && 3 * k + 2 < data.Length; k++)
                            values[EegPowerNames[k]] = (data[3 * k] << 16) | (data[3 * k + 1] << 8) | data[3 * k + 2];
                        break;
                }
                ParsedData[i] = values;
            }
        }
    }
}
