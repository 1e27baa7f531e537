/*
 * Drives Form1 end to end in a fresh temporary working directory seeded with two PNG images,
 * feeding the headset and the tracker through files or named pipes whose paths go into
 * THINKGEAR_PORT and EYETRIBE_GAZE. Each test builds and shows a form, then pumps the message loop
 * through WaitFor until the status text, a control or a file shows the expected effect. Packet
 * builds framed ThinkGear packets, and gaze samples are either written to the tracker's pipe or
 * handed straight to OnGazeUpdate. The constructor and Dispose reset the directory, the variables
 * and the shared gaze manager around every test.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using mindeye;
using TETCSharpClient.Data;
using Xunit;

// Form1 writes to the current directory and the devices are read through process-wide
// environment variables, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace mindeye.Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so the constructor and Dispose wrap every test.
    /// </summary>
    public class Form1Tests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the directory from
        /// before the switch to the temporary folder.
        /// </summary>
        readonly string previousDirectory = Directory.GetCurrentDirectory();

        public Form1Tests()
        {
            // A new folder per test keeps the files one form writes away from every other test.
            string folder = Path.Combine(Path.GetTempPath(), "mindeye-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Directory.SetCurrentDirectory(folder);
            // Two blank 32 by 24 images; StartIndexesImagesAndConnectsDevices expects images.txt
            // to list exactly these two.
            foreach (string name in new[] { "A.PNG", "B.PNG" })
                using (Bitmap image = new Bitmap(32, 24))
                    image.Save(name, ImageFormat.Png);
            // With both variables cleared, the tracker stays inactive and opening the headset
            // stream fails, so a test feeds a device only by setting its variable.
            Environment.SetEnvironmentVariable("EYETRIBE_GAZE", null);
            Environment.SetEnvironmentVariable("THINKGEAR_PORT", null);
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(previousDirectory);
            // Form1 adds itself to the tracker even when it is not activated; a new test starts
            // with no form of an earlier test listening.
            TETCSharpClient.GazeManager.Instance.Deactivate();
        }

        /// <summary>A ThinkGear packet with poor signal, attention, meditation and the eight EEG powers.</summary>
        static byte[] Packet(int poorSignal, int attention, bool wrongChecksum = false)
        {
            // Payload worked through: 0x02 poor signal, 0x04 attention, 0x05 meditation 50, then
            // 0x83 with length 24 and eight triples 0, 1, v, each read as 256 + v, so the powers
            // are 257 to 264; 8 + 24 = 32 bytes in all.
            byte[] payload = new byte[] { 0x02, (byte)poorSignal, 0x04, (byte)attention, 0x05, 50, 0x83, 24 }
                .Concat(Enumerable.Range(1, 8).SelectMany(v => new byte[] { 0, 1, (byte)v })).ToArray();
            // Ones' complement of the payload sum's low byte, as ReadPacket checks; flipping the
            // lowest bit gives a checksum it rejects.
            int checksum = ~payload.Sum(b => b) & 0xFF;
            // Framing: two sync bytes, the payload length, the payload, then the checksum.
            return new byte[] { 0xAA, 0xAA, (byte)payload.Length }.Concat(payload)
                .Concat(new[] { (byte)(wrongChecksum ? checksum ^ 1 : checksum) }).ToArray();
        }

        /// <summary>
        /// Needs the mkfifo command of a Unix system; a pipe lets a test send data step by step
        /// while the reader stays open.
        /// </summary>
        static string MakeFifo(string name)
        {
            Process.Start("mkfifo", name).WaitForExit();
            return name;
        }

        /// <summary>
        /// Flushing pushes the bytes into the pipe at once instead of leaving them in the stream's
        /// buffer.
        /// </summary>
        static void Send(Stream stream, byte[] packet)
        {
            stream.Write(packet, 0, packet.Length);
            stream.Flush();
        }

        /// <summary>
        /// Searches nested controls too; a name that is not found throws on the [0] index.
        /// </summary>
        static string Text(Form1 form, string control)
        {
            return form.Controls.Find(control, true)[0].Text;
        }

        static void Click(Form1 form, string button)
        {
            ((Button)form.Controls.Find(button, true)[0]).PerformClick();
        }

        /// <summary>
        /// Application.DoEvents handles messages queued to the form's thread while waiting, so
        /// updates the devices' threads hand to the form get shown; the test fails after 10
        /// seconds.
        /// </summary>
        static void WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < 10000, "timed out");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// FileShare.ReadWrite lets the file be read while another stream still has it open for
        /// writing.
        /// </summary>
        static string Shared(string path)
        {
            using (StreamReader reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return reader.ReadToEnd();
        }

        /// <summary>
        /// The caption is "session " followed by the base name that prefixes all of the form's
        /// files.
        /// </summary>
        static string Base(Form1 form)
        {
            return form.Text.Substring("session ".Length);
        }

        /// <summary>
        /// The fed case gives the tracker an existing empty gaze file and the headset one valid
        /// packet; the other case leaves both variables cleared.
        /// </summary>
        [Theory]
        [InlineData(true, "eyetribe activated", "MINDWAVE Device found on: COM40")]
        [InlineData(false, "eyetribe not activated", "No MINDWAVE devices found! :(")]
        public void StartIndexesImagesAndConnectsDevices(bool fed, string eyetribe, string mindwave)
        {
            if (fed)
            {
                // The file only has to exist for the tracker to activate; its reader meets the end
                // at once.
                File.WriteAllText("gaze.txt", "");
                // A single valid packet makes the stub raise DeviceConnected before its stream
                // ends.
                File.WriteAllBytes("eeg.bin", Packet(0, 50));
                Environment.SetEnvironmentVariable("EYETRIBE_GAZE", "gaze.txt");
                Environment.SetEnvironmentVariable("THINKGEAR_PORT", "eeg.bin");
            }
            Form1 form = new Form1();
            form.Show();
            string name = Base(form);
            // The headset's thread logs its event just after handing the status line to the form.
            WaitFor(() => Text(form, "textBox1").Contains(mindwave) && Shared(name + "_log.txt").Contains(mindwave));
            Assert.Contains(eyetribe, Text(form, "textBox1"));
            string[] index = File.ReadAllLines(name + "images.txt");
            Assert.Equal(2, index.Length);
            Assert.Contains(index, line => line.EndsWith("A.PNG"));
            Assert.Contains(index, line => line.EndsWith("B.PNG"));

            // The log is read after Close so that the disconnect entries are in it too.
            form.Close();
            string log = File.ReadAllText(name + "_log.txt");
            foreach (string entry in new[] { eyetribe, "MINDWAVE Validating", mindwave, "Disconnect MINDWAVE", "Disconnect EYEtribe" })
                Assert.Contains(entry, log);
        }

        [Fact]
        public void HeadsetPacketsSetTheSignalQuality()
        {
            // The headset stays connected on the pipe, so each packet can be checked before the
            // next is sent.
            Environment.SetEnvironmentVariable("THINKGEAR_PORT", MakeFifo("eeg.fifo"));
            Form1 form = new Form1();
            form.Show();
            // Packets come on the headset's thread; the form handles them on its own thread.
            int handledOn = 0;
            form.Controls.Find("textBoxSignal", true)[0].TextChanged += (sender, e) => handledOn = Thread.CurrentThread.ManagedThreadId;
            using (FileStream headset = new FileStream("eeg.fifo", FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
            {
                // Poor signal values 0, 30 and 150 are expected to show VERY GOOD, MEDIUM and VERY
                // POOR.
                foreach (var step in new[] { Tuple.Create(0, "VERY GOOD"), Tuple.Create(30, "MEDIUM"), Tuple.Create(150, "VERY POOR") })
                {
                    Send(headset, Packet(step.Item1, 50));
                    WaitFor(() => Text(form, "textBoxSignal") == step.Item2);
                }
            }
            // The last TextChanged ran on the test's thread, the one that created and shows the
            // form.
            Assert.Equal(Thread.CurrentThread.ManagedThreadId, handledOn);
            form.Close();
        }

        [Fact]
        public void PacketWithWrongChecksumChangesNothing()
        {
            // The only packet is dropped for its checksum, so the stream ends with no device: the
            // connect-fail message appears and the signal box stays empty.
            File.WriteAllBytes("eeg.bin", Packet(0, 50, wrongChecksum: true));
            Environment.SetEnvironmentVariable("THINKGEAR_PORT", "eeg.bin");
            Form1 form = new Form1();
            form.Show();
            WaitFor(() => Text(form, "textBox1").Contains("No MINDWAVE devices found! :("));
            Assert.Equal("", Text(form, "textBoxSignal"));
            form.Close();
        }

        static GazeData Gaze(long time, double x, double y, bool fixated)
        {
            return new GazeData { TimeStamp = time, SmoothedCoordinates = new Point2D { X = x, Y = y }, IsFixated = fixated };
        }

        [Fact]
        public void RecordingSessionWritesImageAndSessionFiles()
        {
            Environment.SetEnvironmentVariable("THINKGEAR_PORT", MakeFifo("eeg.fifo"));
            Form1 form = new Form1();
            form.Show();
            string name = Base(form);
            ((NumericUpDown)form.Controls.Find("numericUpDownTimeInterval", true)[0]).Value = 1;
            using (FileStream headset = new FileStream("eeg.fifo", FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
            {
                // Attention 10 comes before START and is missing from the expected _attention.txt,
                // so only packets during recording count.
                Send(headset, Packet(0, 10));
                WaitFor(() => Text(form, "textBoxSignal") == "VERY GOOD");
                form.OnGazeUpdate(Gaze(500, 90, 190, true));
                Click(form, "buttonSTART");

                // By the expected files, the packet after this gaze adds to img0eeg_gaze a line
                // with this gaze, meditation 50, attention 40, powers 257 to 264 and signal 30;
                // gazes between images go to _gaze.txt, led by the image index.
                form.OnGazeUpdate(Gaze(1000, 100, 200, true)); // first image
                Send(headset, Packet(30, 40));
                WaitFor(() => Text(form, "textBox1").Split('\n').Count(l => l.StartsWith("Target size")) == 1);
                form.OnGazeUpdate(Gaze(1500, 110, 210, false));
                form.OnGazeUpdate(Gaze(2000, 130, 230, false)); // second image
                Send(headset, Packet(150, 60));
                WaitFor(() => Text(form, "textBox1").Split('\n').Count(l => l.StartsWith("Target size")) == 2);
                form.OnGazeUpdate(Gaze(2500, 120, 220, true));
                form.OnGazeUpdate(Gaze(3000, 120, 220, true)); // past the last image
            }

            // The gaze past the last image closes the form itself, so this test has no Close call.
            Assert.True(form.IsDisposed);
            Assert.Equal(new[] { "0 1500 110 210 0", "1 2500 120 220 1" }, File.ReadAllLines(name + "_gaze.txt"));
            Assert.Equal(new[] { "1000 100 200 1 50 40 257 258 259 260 261 262 263 264 30 " }, File.ReadAllLines(name + "img0eeg_gaze.txt"));
            Assert.Equal(new[] { "2000 130 230 0 50 60 257 258 259 260 261 262 263 264 150 " }, File.ReadAllLines(name + "img1eeg_gaze.txt"));
            // Worked: the mean of 40 and 60 is 50, and each is 10 away, which gives a deviation of
            // 10 when divided by the count of 2.
            Assert.Equal(new[] { "40", "60" }, File.ReadAllLines(name + "_attention.txt"));
            Assert.Equal("Attention Mean:50 Std:10", File.ReadAllLines(name + "_statistics.txt")[0]);
        }

        [Fact]
        public void TrackerGazeShowsTheImageOnTheFormThread()
        {
            // The stub reads "100000 100 200 1" as time 100000 ms, point (100, 200), fixated.
            Environment.SetEnvironmentVariable("EYETRIBE_GAZE", MakeFifo("gaze.fifo"));
            Form1 form = new Form1();
            form.Show();
            Control picture = form.Controls.Find("pictureBox1", true)[0];
            int shownOn = 0;
            picture.VisibleChanged += (sender, e) => shownOn = Thread.CurrentThread.ManagedThreadId;
            Click(form, "buttonSTART");
            // Opening a pipe for writing waits until the tracker's reader thread has it open for
            // reading.
            using (StreamWriter tracker = new StreamWriter("gaze.fifo"))
            {
                tracker.WriteLine("100000 100 200 1");
                tracker.Flush();
                WaitFor(() => picture.Visible);
            }
            // The picture was shown on the test's thread, though the gaze came on the tracker's
            // reader thread.
            Assert.Equal(Thread.CurrentThread.ManagedThreadId, shownOn);
            form.Close();
        }

        [Fact]
        public void StartButtonTogglesRecording()
        {
            Form1 form = new Form1();
            form.Show();
            Click(form, "buttonSTART");
            Assert.Equal("STOP", Text(form, "buttonSTART"));
            Click(form, "buttonSTART");
            Assert.Equal("START", Text(form, "buttonSTART"));
            form.Close();
        }

        [Fact]
        public void CalibrateShowsTheResultAndRestoresRecording()
        {
            Form1 form = new Form1();
            form.Show();
            Click(form, "buttonSTART");
            string message = null;
            // The message box blocks the click in its own modal loop, where a Windows Forms timer
            // still ticks, so the timer closes every open form other than the test's form.
            System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 100 };
            closer.Tick += (sender, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
                {
                    // The box's text is read from its private field msgbox_text by reflection,
                    // which depends on the Windows Forms implementation that runs the tests.
                    message = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
                    box.Close();
                }
            };
            closer.Start();
            Click(form, "buttonCalibrate");
            closer.Stop();

            // The stub's calibration runner aborts at once with this reason.
            Assert.Equal("The calibration was aborted. Reason: the calibration window is not available in this build", message);
            Assert.True(form.Controls.Find("buttonSTART", true)[0].Enabled);
            // Recording is still on: START now stops it.
            Click(form, "buttonSTART");
            Assert.Equal("START", Text(form, "buttonSTART"));
            form.Close();
        }
    }
}
