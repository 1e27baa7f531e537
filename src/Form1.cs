/*
 * Runs a timed image-viewing session that records eye-tracker gaze and EEG headset readings, then
 * writes the data to text files named after the session start time. The constructor lists the
 * images in the current directory, opens the log and gaze files, and connects both devices. The
 * tracker then pushes samples to OnGazeUpdate and the headset pushes packets to OnDataReceived,
 * and both move onto the form's thread before touching shared state. Once START sets the record
 * flag, OnGazeUpdate paces the show on the tracker's clock: it saves and clears the per-image
 * lists, shows the next image full screen, and after the last image writes the session files and
 * closes the form. OnDataReceived fills the per-image lists, each row paired with the latest gaze
 * sample, and while recording also fills the session lists that SaveData turns into per-band files
 * and statistics.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using NeuroSky.ThinkGear;
using TETCSharpClient;
using TETCSharpClient.Data;

namespace mindeye
{
	/// <summary>
	/// Implements IGazeListener so that, once ConnectEyetribe registers the form, the GazeManager
	/// delivers each tracker sample to OnGazeUpdate.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form,IGazeListener
	{

        //Mindwave 
        Connector mindwaveconnector;
        
        /// <summary>
        /// Set true only after a successful activation or a headset DeviceConnected event; the
        /// Disconnect methods check them so Deactivate and Close run only for a device that was
        /// connected.
        /// </summary>
        private bool connected_eyetribe;
        private bool connected_mindwave;
        //Recording ON/OFF
        private bool record;
        //Target hitted
        private bool target_locked;
        //distance from target
        private double mindist;
        
        //mmanual position of the target
        private double targetX;
        private double targetY;
        /// <summary>
        /// Holds the radio-button target while free-position mode is on, so unchecking the box can
        /// restore it.
        /// </summary>
        private double targetX_radio;
        private double targetY_radio;
        
        //screen res
        private int wscreen;
        private int hscreen;

        //eyetrace info
        private double lastgX;
        /// <summary>
        /// lastgX and lastgY keep the most recent smoothed gaze point; OnDataReceived copies them
        /// into each EEG row, so every row carries the gaze seen just before its packet was
        /// handled.
        /// </summary>
        private double lastgY;

        /// <summary>
        /// Timestamp of the latest gaze sample; it is the clock for image timing and the time
        /// column of the per-image rows.
        /// </summary>
        private long Timegaze;
        /// <summary>
        /// Tracker time at which the current image was shown; it is 0 before the first image, so
        /// the first check measures elapsed time from zero.
        /// </summary>
        private long Timelastshow;
        /// <summary>
        /// How long each image stays up, in the same units as the tracker timestamps; the interval
        /// box stores seconds multiplied by 1000, so 10 gives 10000.
        /// </summary>
        private long Timedelayshow;
        /// <summary>
        /// 1 when the latest sample is fixated, else 0; kept as a number so it can go straight into
        /// the double lists and the output lines.
        /// </summary>
        private long Fix;
        //imageread
        private int Imagesnumber;
        /// <summary>
        /// Number of images shown so far in this run, which is one more than the index of the image
        /// on screen; 0 means none shown yet, and the output labels rows with nSelectedFile - 1.
        /// </summary>
        private int nSelectedFile;
        /// <summary>
        /// Full paths of the images found by ProcessDirectory, in pattern order and without
        /// repeats; an index here is the number written in images.txt.
        /// </summary>
        ArrayList FileArray;
        ArrayList FileTypes;
        public string szCurrentDirectory;
        Bitmap MyBitmap;
       
        /// <summary>
        /// The lists from listAttention to listTime fill only while record is true and are never
        /// cleared, so they cover the whole recorded session; SaveData writes them one value per
        /// line, and Mean and StandardDeviation read them.
        /// </summary>
        private List<double> listAttention = new List<double>();
        private List<double> listMeditation = new List<double>();
        private List<double> listDelta = new List<double>();
        private List<double> listTetha = new List<double>();
        private List<double> listLowAlpha = new List<double>();
        private List<double> listHighAlpha = new List<double>();
        private List<double> listLowBeta = new List<double>();
        private List<double> listHighBeta = new List<double>();
        private List<double> listLowGamma = new List<double>();
        private List<double> listHighGamma = new List<double>();
        private List<double> listPoorSignal = new List<double>();
        private List<double> listTime = new List<double>();

        /// <summary>
        /// The listfull lists fill on every headset packet, recording or not, and are cleared at
        /// each image change, so they hold the data for the image on screen; each band list grows
        /// only when its own key appears in a row.
        /// </summary>
        private List<double> listfullAttention = new List<double>();
        
        private List<double> listfullMeditation = new List<double>();
        private List<double> listfullDelta = new List<double>();
        private List<double> listfullTetha = new List<double>();
        private List<double> listfullLowAlpha = new List<double>();
        private List<double> listfullHighAlpha = new List<double>();
        private List<double> listfullLowBeta = new List<double>();
        private List<double> listfullHighBeta = new List<double>();
        private List<double> listfullLowGamma = new List<double>();
        private List<double> listfullHighGamma = new List<double>();
        private List<double> listfullPoorSignal = new List<double>();
        private List<double> listfullTime = new List<double>();



        /// <summary>
        /// Gaze columns for the listfull rows, added in step with listfullPoorSignal and
        /// listfullTime.
        /// </summary>
        private List<double> listfullGazeX = new List<double>();
        private List<double> listfullGazeY = new List<double>();
        private List<double> listfullGazeFix = new List<double>();

        private List<double> listGazeX = new List<double>();
        private List<double> listGazeY = new List<double>();
        private List<double> listGazeFix = new List<double>();
       
        private List<double> listGazeTime = new List<double>();
       
        
        
        // output
        StreamWriter logw;
        /// <summary>
        /// Receives one line per gaze sample while an image is shown; opened in the constructor and
        /// closed in Dispose.
        /// </summary>
        StreamWriter gazew;
        StreamWriter attw;
        StreamWriter medw;
        StreamWriter deltaw;
        StreamWriter tethaw;
        StreamWriter lalphaw;
        StreamWriter halphaw;
        StreamWriter lbeta;
        StreamWriter hbeta;
        StreamWriter lgamma;
        StreamWriter hgamma;
        StreamWriter poorsigw;
        StreamWriter timew;
        StreamWriter statw;
        StreamWriter alldataw;

        /// <summary>
        /// Prefix of every output file name, built from the start time in the constructor.
        /// </summary>
        private string filenamebase;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton radioButtonBL;
        private System.Windows.Forms.RadioButton radioButtonTL;
        private System.Windows.Forms.RadioButton radioButtonC;
        private System.Windows.Forms.RadioButton radioButtonBR;
        private System.Windows.Forms.RadioButton radioButtonTR;
        private System.Windows.Forms.Button buttonSTART;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown numericUpDownSize;
        private System.Windows.Forms.CheckBox checkBoxFreePos;
        private System.Windows.Forms.NumericUpDown numericUpDownX;
        private System.Windows.Forms.NumericUpDown numericUpDownY;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxSignal;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private TETControls.TrackBox.TrackBoxStatus trackBoxStatus1;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button buttonCalibrate;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label labelImageFolde;
        private System.Windows.Forms.NumericUpDown numericUpDownTimeInterval;
        private System.Windows.Forms.Label labelTimeInterval;
        private System.Windows.Forms.Label label5;
        
		

		/// <summary>
		/// Order matters here: InitializeComponent must run first because the defaults read and set
		/// control values, and logw must be open before ConnectEyetribe and ConnectMindwave, which
		/// log through it.
		/// </summary>
		public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            connected_eyetribe = false;//eyetracker connection status
            connected_mindwave = false;
        
            //defaults
            mindist = (double)this.numericUpDownSize.Value;
            // Starts at (1, 1), the same point the TopLeft radio button sets, since that button is
            // checked by default.
            targetX = 1;
            targetY = 1;
            target_locked = false;
            this.record = false;

            //init screen res
            this.wscreen = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            // Screen size from the primary screen bounds, used for the corner targets and as the
            // upper limits of the coordinate and size boxes.
            this.hscreen = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            
            Timegaze = 0 ;
            Timelastshow = 0;
            // 5 seconds times 1000; the interval box is then set to 5, and its ValueChanged
            // handler recomputes the same 5000.
            Timedelayshow = 5 * 1000;
            nSelectedFile = 0;

            FileTypes = new ArrayList();
            // Patterns are tried one at a time by ProcessDirectory, so images are grouped by
            // extension in this order.
            FileTypes.Add("*.JPG");
            FileTypes.Add("*.JPEG");
            FileTypes.Add("*.GIF");
            FileTypes.Add("*.BMP");
            FileTypes.Add("*.PNG");
            FileTypes.Add("*.TIF");
            FileTypes.Add("*.TIFF");
            // Images are read from the process's current directory, and the label shows which
            // folder that is.
            this.labelImageFolde.Text = "IMAGE FOLDER: " + Directory.GetCurrentDirectory();
            this.numericUpDownTimeInterval.Value = this.Timedelayshow/1000;
            //setup max values
            this.numericUpDownSize.Maximum = this.hscreen;
            // Raising the maxima to the screen size lets the coordinate boxes reach the far edge
            // and lets the target size go up to the screen height instead of the designer's 500.
            this.numericUpDownX.Maximum = this.wscreen;
            this.numericUpDownY.Maximum = this.hscreen;

          
            

            
            

            listAttention = new List<double>();
            listMeditation = new List<double>(); ;
            listDelta = new List<double>(); ;
            listTetha = new List<double>(); ;
            listLowAlpha = new List<double>(); ;
            listHighAlpha = new List<double>(); ;
            listLowBeta = new List<double>(); ;
            listHighBeta = new List<double>(); ;
            listLowGamma = new List<double>(); ;
            listHighGamma = new List<double>(); ;
            listPoorSignal = new List<double>(); ;
            listTime = new List<double>(); ;

            listfullAttention = new List<double>();
            listfullMeditation = new List<double>(); ;
            listfullDelta = new List<double>(); ;
            listfullTetha = new List<double>(); ;
            listfullLowAlpha = new List<double>(); ;
            listfullHighAlpha = new List<double>(); ;
            listfullLowBeta = new List<double>(); ;
            listfullHighBeta = new List<double>(); ;
            listfullLowGamma = new List<double>(); ;
            listfullHighGamma = new List<double>(); ;
            listfullPoorSignal = new List<double>(); ;
            listfullTime = new List<double>(); ;

            listfullGazeX = new List<double>();
            listfullGazeY = new List<double>();
            listfullGazeFix = new List<double>();

            listGazeX = new List<double>();
            listGazeY = new List<double>();
            listGazeFix = new List<double>();
            listGazeTime = new List<double>();

           
            //init log
            this.filenamebase = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString() + DateTime.Now.Hour.ToString() +
                DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString();
            // The base name joins year, month, day, hour, minute and second with no padding or
            // separators; AppendText creates each file, or appends to one that already has that
            // name.
            logw = System.IO.File.AppendText(this.filenamebase + "_log.txt");
            gazew = System.IO.File.AppendText(this.filenamebase + "_gaze.txt");
            
            // The window title shows the same base name, so the user can tell which files belong
            // to this run.
            this.Text = "session " + this.filenamebase;
            
            // Images are listed before the devices connect, so the list stays fixed for the whole
            // run.
            ProcessDirectory();
            
            // Each connect call only starts the device link: the tracker's state is checked at
            // once, while the headset reports later through its events.
            ConnectEyetribe();

            ConnectMindwave();
            

           
            
		}
        /// <summary>
        /// Builds FileArray from the current directory and writes an index file with one "index
        /// path" line per image, so output files tagged imgN can be traced back to a picture.
        /// </summary>
        private void ProcessDirectory()
        {
            StreamWriter imagelog = System.IO.File.AppendText(this.filenamebase +"images.txt");
            
            FileArray = new ArrayList();
            foreach( string sFileType in FileTypes ) {
                // Within one pattern, the order is whatever Directory.GetFiles returns.
                string[] fileEntries = Directory.GetFiles(Directory.GetCurrentDirectory(), sFileType);
                // On Windows "*.TIF" also matches .TIFF files, so files already listed are skipped.
                if( fileEntries.Length > 0 )
                    FileArray.AddRange( fileEntries.Except( FileArray.Cast<string>() ).ToArray() );
                
            }
            // Imagesnumber is fixed here, and OnGazeUpdate compares nSelectedFile with it to
            // decide when the session ends; with no images, the first elapsed interval after START
            // ends the session at once.
            this.Imagesnumber = this.FileArray.Count;
            for (int i = 0; i < this.FileArray.Count; i++)
            {
                imagelog.WriteLine(i.ToString() + " " + this.FileArray[i]);
            }
            imagelog.Close();


        }
        /// <summary>
        /// Returns the path at index nSelectedFile, first resetting an index beyond the count to 0;
        /// the slideshow calls it only while nSelectedFile is below Imagesnumber, which equals
        /// FileArray.Count.
        /// </summary>
        private string GetFilePath() {
        
            if (this.nSelectedFile > this.FileArray.Count)
            {
               
                nSelectedFile = 0;
            }
           
			return FileArray[nSelectedFile].ToString();
        }
		/// <summary>
		/// The previous image is released first. Load errors are swallowed, so MyBitmap is null if
		/// the new file cannot be opened, and no image is shown for it.
		/// </summary>
		private void SetPicture()
		{
           
			try
			{
				if (MyBitmap != null)
					MyBitmap.Dispose();
				MyBitmap = new Bitmap(GetFilePath());
				// Invalidate requests a repaint of the form; the picture box receives the new
				// bitmap separately in imageshowfullscreen.
				this.Invalidate();
               
			}
			catch(Exception)
			{
				MyBitmap = null;
			}
		}
		/// <summary>
		/// Fits the form to MyBitmap, which must be non-null. When the bitmap is at least as wide
		/// as the form or taller than it, the scroll area becomes the bitmap size. A bitmap above
		/// 640 by 480 also shrinks the form to 640 by 480, so a 1024 by 768 image gives a 640 by
		/// 480 window scrolling over 1024 by 768.
		/// </summary>
		private void SetSize()
		{
            
			if(MyBitmap.Width >= this.Width || MyBitmap.Height > this.Height)
			{
				if(MyBitmap.Width > 640 || MyBitmap.Height > 480)
				{
					this.Width = 640;
					this.Height = 480;
                    this.AutoScrollMinSize = MyBitmap.Size;
				}
                
				else	
					this.AutoScrollMinSize = MyBitmap.Size;
			}
		}

        

        /// <summary>
        /// Writes a block with the time, the date, the message and a separator line, then flushes
        /// so the entry reaches the file at once; write errors are swallowed so logging never stops
        /// the caller.
        /// </summary>
        public static void Log(string logMessage, TextWriter w)
        {
            try
            {
                w.Write("\r\nLog Entry : ");
                w.WriteLine("{0} {1}", DateTime.Now.ToLongTimeString(),
                    DateTime.Now.ToLongDateString());
                w.WriteLine("  :");
                w.WriteLine("  :{0}", logMessage);
                w.WriteLine("-------------------------------");

                // Update the underlying file.
                w.Flush();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Writes the message as one bare line and flushes; the gaze file uses it so each sample is
        /// one parsable line. Errors are swallowed.
        /// </summary>
        public static void WriteData(string logMessage, TextWriter w)
        {
            try
            {
                w.WriteLine(logMessage);

                // Update the underlying file.
                w.Flush();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Same block format and error handling as Log, for any writer passed in.
        /// </summary>
        public static void WriteGaze(string logMessage, TextWriter w)
        {

            try
            {
                w.Write("\r\nLog Entry : ");
                w.WriteLine("{0} {1}", DateTime.Now.ToLongTimeString(),
                    DateTime.Now.ToLongDateString());
                w.WriteLine("  :");
                w.WriteLine("  :{0}", logMessage);
                w.WriteLine("-------------------------------");

                // Update the underlying file.
                w.Flush();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes the table for the image just shown. nSelectedFile was already raised when that
        /// image appeared, so nSelectedFile - 1 is its index: after the third image nSelectedFile
        /// is 3 and the file name ends in img2eeg_gaze.txt.
        /// </summary>
        private void SaveDataImage()
        {
            StreamWriter fulldataw = System.IO.File.AppendText(this.filenamebase + "img" + (this.nSelectedFile - 1).ToString() + "eeg_gaze.txt");
            // Rows pair the lists by position, and the row count follows listfullAttention, so
            // every other listfull list must hold at least that many entries. Row i holds time, x,
            // y, fixation flag, meditation, attention, the eight bands and poor signal, separated
            // by spaces.
            for (int i = 0; i < this.listfullAttention.Count; i++)
            {
                fulldataw.Write("{0} ", this.listfullTime[i].ToString());
                fulldataw.Write("{0} ", this.listfullGazeX[i].ToString());
                fulldataw.Write("{0} ", this.listfullGazeY[i].ToString());
                fulldataw.Write("{0} ", this.listfullGazeFix[i].ToString());

                fulldataw.Write("{0} ", this.listfullMeditation[i].ToString());
                fulldataw.Write("{0} ", this.listfullAttention[i].ToString());
                fulldataw.Write("{0} ", this.listfullDelta[i].ToString());
                fulldataw.Write("{0} ", this.listfullTetha[i].ToString());
                fulldataw.Write("{0} ", this.listfullLowAlpha[i].ToString());
                fulldataw.Write("{0} ", this.listfullHighAlpha[i].ToString());
                fulldataw.Write("{0} ", this.listfullLowBeta[i].ToString());
                fulldataw.Write("{0} ", this.listfullHighBeta[i].ToString());
                fulldataw.Write("{0} ", this.listfullLowGamma[i].ToString());
                fulldataw.Write("{0} ", this.listfullHighGamma[i].ToString());
                fulldataw.Write("{0} ", this.listfullPoorSignal[i].ToString());
                fulldataw.Write(fulldataw.NewLine);
            }
            fulldataw.Close();

        }
        /// <summary>
        /// Writes the session results when the slideshow ends: sample counts to the log, one file
        /// per recorded list with one value per line, a statistics file with each band's mean and
        /// standard deviation, and an all-data table from the listfull lists.
        /// </summary>
        private void SaveData()
        {
            //Log data
            Log("saving data", logw);
            Log("samples attention: " + this.listAttention.Count.ToString(), logw);
            Log("samples meditation: " + this.listMeditation.Count.ToString(), logw);
            Log("samples delta: " + this.listDelta.Count.ToString(), logw);
            Log("samples tetha: " + this.listTetha.Count.ToString(), logw);
            Log("samples lowalpha: " + this.listLowAlpha.Count.ToString(), logw);
            Log("samples highalpha: " + this.listHighAlpha.Count.ToString(), logw);
            Log("samples lowbeta: " + this.listLowBeta.Count.ToString(), logw);
            Log("samples highbeta: " + this.listHighBeta.Count.ToString(), logw);
            Log("samples lowgamma: " + this.listLowGamma.Count.ToString(), logw);
            Log("samples highgamma: " + this.listHighGamma.Count.ToString(), logw);
            Log("samples poor signal: " + this.listPoorSignal.Count.ToString(), logw);
            Log("samples time: " + this.listTime.Count.ToString(), logw);
        

            attw = System.IO.File.AppendText(this.filenamebase + "_attention.txt");
            medw = System.IO.File.AppendText(this.filenamebase + "_meditation.txt");
            deltaw = System.IO.File.AppendText(this.filenamebase + "_delta.txt");
            tethaw = System.IO.File.AppendText(this.filenamebase + "_tetha.txt");
            lalphaw = System.IO.File.AppendText(this.filenamebase + "_lowalpha.txt");
            halphaw = System.IO.File.AppendText(this.filenamebase + "_highalpha.txt");
            lbeta = System.IO.File.AppendText(this.filenamebase + "_lowbeta.txt");
            hbeta = System.IO.File.AppendText(this.filenamebase + "_highbeta.txt");
            lgamma = System.IO.File.AppendText(this.filenamebase + "_logamma.txt");
            hgamma = System.IO.File.AppendText(this.filenamebase + "_highgamma.txt");
            poorsigw = System.IO.File.AppendText(this.filenamebase + "_poorsignal.txt");
            timew = System.IO.File.AppendText(this.filenamebase + "_time.txt");
            statw = System.IO.File.AppendText(this.filenamebase + "_statistics.txt");

            alldataw = System.IO.File.AppendText(this.filenamebase + "_alldata.txt");

            
            
            //write eeg
            for (int i = 0; i < listAttention.Count; i++)
            {
                // The loop runs to listAttention.Count and uses the same i for every other
                // recorded list, so each of them must hold at least that many values.
                attw.WriteLine("{0}", listAttention[i].ToString());
                medw.WriteLine("{0}", listMeditation[i].ToString());
                deltaw.WriteLine("{0}", listDelta[i].ToString());
                tethaw.WriteLine("{0}", listTetha[i].ToString());
                lalphaw.WriteLine("{0}", listLowAlpha[i].ToString());
                halphaw.WriteLine("{0}", listHighAlpha[i].ToString());
                lbeta.WriteLine("{0}", listLowBeta[i].ToString());
                hbeta.WriteLine("{0}", listHighBeta[i].ToString());
                lgamma.WriteLine("{0}", listLowGamma[i].ToString());
                hgamma.WriteLine("{0}", listHighGamma[i].ToString());
                poorsigw.WriteLine("{0}", listPoorSignal[i].ToString());
                timew.WriteLine("{0}", listTime[i].ToString());
            }
            // Mean runs once for the printed value and again as the argument to the deviation;
            // both read the same unchanged list, so they agree.
            statw.WriteLine("Attention Mean:{0} Std:{1}", Mean(DataType.Att).ToString(), StandardDeviation(DataType.Att, Mean(DataType.Att)).ToString());
            statw.WriteLine("Meditation Mean:{0} Std:{1}", Mean(DataType.Med).ToString(), StandardDeviation(DataType.Med, Mean(DataType.Med)).ToString());
            statw.WriteLine("Delta Mean:{0} Std:{1}", Mean(DataType.Delta).ToString(), StandardDeviation(DataType.Delta, Mean(DataType.Delta)).ToString());
            statw.WriteLine("Tetha Mean:{0} Std:{1}", Mean(DataType.Tetha).ToString(), StandardDeviation(DataType.Tetha, Mean(DataType.Tetha)).ToString());
            statw.WriteLine("Low Alpha Mean:{0} Std:{1}", Mean(DataType.LAlpha).ToString(), StandardDeviation(DataType.LAlpha, Mean(DataType.LAlpha)).ToString());
            statw.WriteLine("High Halfa Mean:{0} Std:{1}", Mean(DataType.HAlpha).ToString(), StandardDeviation(DataType.HAlpha, Mean(DataType.HAlpha)).ToString());
            statw.WriteLine("Low Beta Mean:{0} Std:{1}", Mean(DataType.LBeta).ToString(), StandardDeviation(DataType.LBeta, Mean(DataType.LBeta)).ToString());
            statw.WriteLine("High Beta Mean:{0} Std:{1}", Mean(DataType.HBeta).ToString(), StandardDeviation(DataType.HBeta, Mean(DataType.HBeta)).ToString());
            statw.WriteLine("Low Gamma Mean:{0} Std:{1}", Mean(DataType.LGamma).ToString(), StandardDeviation(DataType.LGamma, Mean(DataType.LGamma)).ToString());
            statw.WriteLine("High Gamma Mean:{0} Std:{1}", Mean(DataType.HGamma).ToString(), StandardDeviation(DataType.HGamma, Mean(DataType.HGamma)).ToString());

            Log("all samples attention: " + this.listfullAttention.Count.ToString(), logw);
            Log("all samples meditation: " + this.listfullMeditation.Count.ToString(), logw);
            Log("all samples delta: " + this.listfullDelta.Count.ToString(), logw);
            Log("all samples tetha: " + this.listfullTetha.Count.ToString(), logw);
            Log("all samples lowalpha: " + this.listfullLowAlpha.Count.ToString(), logw);
            Log("all samples highalpha: " + this.listfullHighAlpha.Count.ToString(), logw);
            Log("all samples lowbeta: " + this.listfullLowBeta.Count.ToString(), logw);
            Log("all samples highbeta: " + this.listfullHighBeta.Count.ToString(), logw);
            Log("all samples lowgamma: " + this.listfullLowGamma.Count.ToString(), logw);
            Log("all samples highgamma: " + this.listfullHighGamma.Count.ToString(), logw);
            Log("all samples poor signal: " + this.listfullPoorSignal.Count.ToString(), logw);
            Log("all samples time: " + this.listfullTime.Count.ToString(), logw);

            Log("all samples x: " + this.listfullPoorSignal.Count.ToString(), logw);
            Log("all samples y: " + this.listfullTime.Count.ToString(), logw);

            // Same column layout as SaveDataImage without the fixation flag; the row count again
            // follows listfullAttention.
            for (int i = 0; i < this.listfullAttention.Count; i++)
            {
                alldataw.Write("{0} ", this.listfullTime[i].ToString());
                alldataw.Write("{0} ", this.listfullGazeX[i].ToString());
                alldataw.Write("{0} ", this.listfullGazeY[i].ToString());

                alldataw.Write("{0} ", this.listfullMeditation[i].ToString());
                alldataw.Write("{0} ", this.listfullAttention[i].ToString());
                alldataw.Write("{0} ", this.listfullDelta[i].ToString());
                alldataw.Write("{0} ", this.listfullTetha[i].ToString());
                alldataw.Write("{0} ", this.listfullLowAlpha[i].ToString());
                alldataw.Write("{0} ", this.listfullHighAlpha[i].ToString());
                alldataw.Write("{0} ", this.listfullLowBeta[i].ToString());
                alldataw.Write("{0} ", this.listfullHighBeta[i].ToString());
                alldataw.Write("{0} ", this.listfullLowGamma[i].ToString());
                alldataw.Write("{0} ", this.listfullHighGamma[i].ToString());
                alldataw.Write("{0} ", this.listfullPoorSignal[i].ToString());
                alldataw.Write(alldataw.NewLine);
            }
            // Closing flushes whatever each writer still buffers and releases the files.
            attw.Close();
            medw.Close();
            deltaw.Close();
            tethaw.Close();
            lalphaw.Close();
            halphaw.Close();
            lbeta.Close();
            hbeta.Close();
            lgamma.Close();
            hgamma.Close();
            poorsigw.Close();
            timew.Close();
            statw.Close();
            alldataw.Close();
            
            
        }
        /// <summary>
        /// Appends a line to the status box, on the form's thread, and repaints it at once. Errors
        /// are ignored.
        /// </summary>
        private void write_textbox(string s)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action<string>(write_textbox), s);
                return;
            }
            try
            {
                textBox1.Text += s + "\r\n";
                this.textBox1.Update();

            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Returns the mean of the recorded data of the given type
        /// </summary>
        /// <param name="type">data type to determine the mean of</param>
        /// <returns></returns>
        public double Mean(DataType type)
        {
            // DataType selects one of the recorded session lists; any value not listed falls back
            // to attention.
            List<double> data;
            switch (type)
            {
                case DataType.Att:
                    data = this.listAttention;
                    break;
                case DataType.Delta:
                    data = this.listDelta;
                    break;
                case DataType.HAlpha:
                    data = this.listHighAlpha;
                    break;
                case DataType.HBeta:
                    data = this.listHighBeta;
                    break;
                case DataType.HGamma:
                    data = this.listHighGamma;
                    break;
                case DataType.LAlpha:
                    data = this.listLowAlpha;
                    break;
                case DataType.LBeta:
                    data = this.listLowBeta;
                    break;
                case DataType.LGamma:
                    data = this.listLowGamma;
                    break;
                case DataType.Med:
                    data = this.listMeditation;
                    break;
                case DataType.Tetha:
                    data = this.listTetha;
                    break;
                default:
                    data = this.listAttention;
                    break;
            }

            // Arithmetic mean of the list, or 0 when it is empty: the values 2, 4 and 9 sum to 15
            // and give 5.
            double retVal = 0;
            int count = data.Count();

            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    retVal += data[i];
                }

                return retVal / count;
            }
            else
                return 0;
        }

        /// <summary>
        /// Returns the standard deviation of the recorded data of the given type
        /// </summary>
        /// <param name="type">data type to determine standard deviation of</param>
        /// <param name="mean">mean of the data</param>
        /// <returns></returns>
        public double StandardDeviation(DataType type, double mean)
        {
            // Uses the same list choice as Mean, so passing Mean's result for the same type gives
            // the deviation around that list's own mean.
            List<double> data;
            switch (type)
            {
                case DataType.Att:
                    data = this.listAttention;
                    break;
                case DataType.Delta:
                    data = this.listDelta;
                    break;
                case DataType.HAlpha:
                    data = this.listHighAlpha;
                    break;
                case DataType.HBeta:
                    data = this.listHighBeta;
                    break;
                case DataType.HGamma:
                    data = this.listHighGamma;
                    break;
                case DataType.LAlpha:
                    data = this.listLowAlpha;
                    break;
                case DataType.LBeta:
                    data = this.listLowBeta;
                    break;
                case DataType.LGamma:
                    data = this.listLowGamma;
                    break;
                case DataType.Med:
                    data = this.listMeditation;
                    break;
                case DataType.Tetha:
                    data = this.listTetha;
                    break;
                default:
                    data = this.listAttention;
                    break;
            }
            // Population deviation, dividing the squared distances by the count rather than by
            // count minus one. For 2, 4 and 9 with mean 5: (9 + 1 + 16) / 3 = 8.67, whose root is
            // 2.94. An empty list gives 0.
            double variance = 0;
            int count = data.Count();

            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    variance += Math.Pow(data[i] - mean, 2);
                }

                variance = variance / count;

                return Math.Sqrt(variance);
            }

            return 0;
        }
        /// <summary>
        /// Each tracker sample updates the latest gaze state, adds a gaze line while an image is
        /// up, advances the slideshow when the interval has passed, and updates the target-lock
        /// flag.
        /// </summary>
        public void OnGazeUpdate(GazeData gazedata)
		{
            // Samples come on the tracker's thread; the form and the lists are changed on the
            // form's own thread only.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action<GazeData>(OnGazeUpdate), gazedata);
                return;
            }

            // Smoothed coordinates are used for everything below, so the stored gaze is the
            // tracker's filtered point.
            double gX = gazedata.SmoothedCoordinates.X;
            double gY = gazedata.SmoothedCoordinates.Y;
            // The tracker timestamp is the session clock: image timing compares these values, not
            // the PC's time.
            Timegaze = gazedata.TimeStamp;
            if (gazedata.IsFixated == true)
            {
                Fix = 1;
            }
            else
            {
                Fix = 0;
            }
            lastgX = gX;
            lastgY = gY;
            // Elapsed time since the current image appeared. With a 5000 interval and an image
            // shown at 100000, a sample at 103200 gives 3200 and is logged for that image, while
            // one at 105000 gives 5000 and changes the image.
            long elapsed = Timegaze - Timelastshow;
            // nSelectedFile > 0 keeps samples taken before the first image out of the gaze file;
            // each line holds image index, timestamp, x, y and fixation flag.
            if (this.record == true && elapsed < Timedelayshow && nSelectedFile > 0)
            {
                string line = (this.nSelectedFile - 1).ToString() + " " + Timegaze.ToString() + " " + lastgX.ToString() + " " + lastgY.ToString() + " " + Fix.ToString();
                WriteData(line, gazew);   
            }
         
            //change image
            
            if (this.record == true && elapsed >= Timedelayshow)
            {

                // Before the first image there is nothing to save, so per-image files start with
                // image 0. The lists are cleared at every change, the first one too, so each
                // per-image file holds only the rows gathered while that image was shown.
                if (nSelectedFile > 0)
                    SaveDataImage();
                listfullTime.Clear();
                listfullGazeX.Clear();
                listfullGazeY.Clear();
                listfullGazeFix.Clear();

                listfullMeditation.Clear();
                listfullAttention.Clear();
                listfullDelta.Clear();
                listfullTetha.Clear();
                listfullLowAlpha.Clear();
                listfullHighAlpha.Clear();
                listfullLowBeta.Clear();
                listfullHighBeta.Clear();
                listfullLowGamma.Clear();
                listfullHighGamma.Clear();
                listfullPoorSignal.Clear();

                listGazeFix.Clear();
                listGazeX.Clear();
                listGazeY.Clear();
                listGazeTime.Clear();
                // While images remain, the next one is shown and its start time is taken from this
                // sample; nSelectedFile is raised after the show, so during display it is one past
                // the image's index.
                if (nSelectedFile < this.Imagesnumber)
                {
                    Timelastshow = Timegaze;    
                    this.imageshowfullscreen();
                    nSelectedFile++;

                }
                
                else
                {

                    // After the last image's interval, or at once when there are no images, the
                    // form returns to the panels, recording stops, the session files are written,
                    // and the form closes, which runs Dispose.
                    this.formshow();
                    
                    Timelastshow = 0;
                    nSelectedFile = 0;
                    this.record = false;
                    this.buttonSTART.Text = "START";
                    nSelectedFile = 0;
                    SaveData();
                    this.Close();

                }
                
            }//if record
           
            //distance from target
            if (gX > 0 || gY > 0)
            {
                // Euclidean distance in pixels to the target, where locked means strictly closer
                // than mindist. With the default target (1, 1) and size 100, gaze at (61, 81)
                // gives sqrt(3600 + 6400) = 100, which is not below 100, so the gaze is not
                // locked. Samples with both coordinates at zero or below skip this test and leave
                // the flag unchanged.
                double targetdist = Math.Sqrt((gX - targetX) * (gX - targetX) + (gY - targetY) * (gY - targetY));
                //locked on target
                if (targetdist < mindist)
                {
                    this.target_locked = true;
                    
                }
                else
                {
                    this.target_locked = false;
               
                }

            }//if correct data

		} 
        
     
        //disconnect eyetribe
        private void DisconnectEyetribe()
        {
            // Deactivate runs only when activation succeeded, and the flag is cleared either way;
            // both Disconnect methods log first, so they need logw still open.
            Log("Disconnect EYEtribe", logw);
            if (connected_eyetribe == true)
            {
                GazeManager.Instance.Deactivate();
            }
            connected_eyetribe = false;
        }
        private void DisconnectMindwave()
        {
            Log("Disconnect MINDWAVE", logw);
            if (connected_mindwave == true)
            {
                mindwaveconnector.Close();
            }
            connected_mindwave = false;
        }
       
        //connect eyetribe
        private void ConnectEyetribe()
        {
            if (connected_eyetribe == false)
            {
                // Push mode makes the tracker call OnGazeUpdate for each sample. The listener is
                // added whether or not activation succeeds, and IsActivated decides the flag and
                // the status message.
                GazeManager.Instance.Activate(GazeManager.ApiVersion.VERSION_1_0, GazeManager.ClientMode.Push);
                GazeManager.Instance.AddGazeListener(this);

                if (GazeManager.Instance.IsActivated == false)
                {
                    write_textbox("eyetribe not activated");
                    Log("eyetribe not activated",logw);
                    connected_eyetribe = false;
                }
                else
                {
                    write_textbox("eyetribe activated");
                    Log("eyetribe activated",logw);
                    connected_eyetribe = true;
                }
            }
        }
        private void ConnectMindwave()
        {
            if (connected_mindwave == false)
            {
                // A new Connector is made on each attempt while not connected; the scan result
                // arrives later through these events, and connected_mindwave becomes true only in
                // OnDeviceConnected.
                mindwaveconnector = new Connector();

                //Device Event Handler +++++++++++++++++++++++++++++++++++++++++
                mindwaveconnector.DeviceConnected += new EventHandler(OnDeviceConnected);         // Device connected event
                mindwaveconnector.DeviceConnectFail += new EventHandler(OnDeviceFail);            // No Dongle, USB issues
                mindwaveconnector.DeviceValidating += new EventHandler(OnDeviceValidating);       // Using this device
                //++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++

                mindwaveconnector.ConnectScan("COM40");
                mindwaveconnector.setBlinkDetectionEnabled(false);
            }
        }

        void OnDeviceConnected(object sender, EventArgs e)
        {

            // The connected event carries DeviceEventArgs, which gives the port name and the
            // device whose DataReceived is subscribed here; no headset data arrives until this
            // subscription.
            Connector.DeviceEventArgs de = (Connector.DeviceEventArgs)e;
            write_textbox("MINDWAVE Device found on: " + de.Device.PortName);
            Log("MINDWAVE Device found on: " + de.Device.PortName, logw);
            connected_mindwave = true;
            de.Device.DataReceived += new EventHandler(OnDataReceived);    // Data from Mindset is here!

        }//OnDeviceConnected

        /// <summary>
        /// Only clears the flag; no retry is made here, and the constructor is the only caller of
        /// ConnectMindwave.
        /// </summary>
        void OnDeviceFail(object sender, EventArgs e)
        {

            write_textbox("No MINDWAVE devices found! :(");
            Log("No MINDWAVE devices found! :(", logw);
            connected_mindwave = false;
        }//OnDeviceFail

        void OnDeviceValidating(object sender, EventArgs e)
        {

            write_textbox("MINDWAVE Validating");
            Log("MINDWAVE Validating", logw);
        }//OnDeviceValidating

        /// <summary>
        /// Each packet is parsed into rows of named values; every row goes to the per-image lists,
        /// and while recording also to the session lists.
        /// </summary>
        void OnDataReceived(object sender, EventArgs e)
        {
            // Packets come on the headset's thread; they are handled on the form's thread, where
            // image changes save and clear the lists.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(OnDataReceived), sender, e);
                return;
            }



            NeuroSky.ThinkGear.Device.DataEventArgs de = (NeuroSky.ThinkGear.Device.DataEventArgs)e;

            // A new parser for each packet, so ParsedData holds only this packet's rows.
            TGParser tgParser = new TGParser();

            tgParser.Read(de.DataRowArray);
            // The gaze values are read once per packet, so all rows in it share the same latest
            // gaze point and fixation flag.
            double gX = this.lastgX;
            double gY = this.lastgY;
            double fix = this.Fix;
            for (int i = 0; i < tgParser.ParsedData.Length; i++)
            {
                if (tgParser.ParsedData[i].ContainsKey("PoorSignal"))
                {
                    // The poor-signal value is cast to a byte and banded: 0 is VERY GOOD, 1 to 20
                    // GOOD, 21 to 50 MEDIUM, 51 to 100 POOR, and above 100 VERY POOR, so 35 shows
                    // MEDIUM.
                    byte psval = (byte)tgParser.ParsedData[i]["PoorSignal"];
                    //Determine the Poor Signal quality
                    string poorSig = "";
                    if (psval == 0)
                    {
                        poorSig = "VERY GOOD";

                    }
                    if (psval > 0 && psval <= 20)
                    {
                        poorSig = "GOOD";

                    }
                    if (psval > 20 && psval <= 50)
                    {
                        poorSig = "MEDIUM";


                    }
                    if (psval > 50 && psval <= 100)
                    {
                        poorSig = "POOR";


                    }
                    if (psval > 100)
                    {
                        poorSig = "VERY POOR";


                    }

                    // This runs on the form's thread because of the BeginInvoke above, so the text
                    // box can be set directly.
                    this.textBoxSignal.Text = poorSig;
                    // A poor-signal row anchors a per-image row: it adds the signal, the tracker
                    // timestamp and the gaze values together, so these five lists stay the same
                    // length.
                    this.listfullPoorSignal.Add(tgParser.ParsedData[i]["PoorSignal"]);
                    this.listfullTime.Add(this.Timegaze);
                    this.listfullGazeX.Add(gX);
                    this.listfullGazeY.Add(gY);
                    this.listfullGazeFix.Add(fix);
                }
                // Meter and band values are added only when their key is in the row, so these
                // lists can grow at a different rate from the poor-signal lists.
                if (tgParser.ParsedData[i].ContainsKey("Attention"))
                {
                    this.listfullAttention.Add(tgParser.ParsedData[i]["Attention"]);

                }
                if (tgParser.ParsedData[i].ContainsKey("Meditation"))
                {
                    this.listfullMeditation.Add(tgParser.ParsedData[i]["Meditation"]);
                }

                //EEG Delta
                if (tgParser.ParsedData[i].ContainsKey("EegPowerDelta"))
                {
                    this.listfullDelta.Add(tgParser.ParsedData[i]["EegPowerDelta"]);
                }
                //EEG Theta
                if (tgParser.ParsedData[i].ContainsKey("EegPowerTheta"))
                {
                    this.listfullTetha.Add(tgParser.ParsedData[i]["EegPowerTheta"]);

                }
                //EEG Lo-Alpha
                if (tgParser.ParsedData[i].ContainsKey("EegPowerAlpha1"))
                {
                    this.listfullLowAlpha.Add(tgParser.ParsedData[i]["EegPowerAlpha1"]);

                }
                //EEG Hi-Alpha
                if (tgParser.ParsedData[i].ContainsKey("EegPowerAlpha2"))
                {
                    this.listfullHighAlpha.Add(tgParser.ParsedData[i]["EegPowerAlpha2"]);


                }
                //EEG Lo-Beta
                if (tgParser.ParsedData[i].ContainsKey("EegPowerBeta1"))
                {
                    this.listfullLowBeta.Add(tgParser.ParsedData[i]["EegPowerBeta1"]);

                }
                //EEG Hi-Beta
                if (tgParser.ParsedData[i].ContainsKey("EegPowerBeta2"))
                {
                    this.listfullHighBeta.Add(tgParser.ParsedData[i]["EegPowerBeta2"]);


                }
                //EEG Lo-Gamma
                if (tgParser.ParsedData[i].ContainsKey("EegPowerGamma1"))
                {
                    this.listfullLowGamma.Add(tgParser.ParsedData[i]["EegPowerGamma1"]);

                }
                //EEG Hi-Gamma
                if (tgParser.ParsedData[i].ContainsKey("EegPowerGamma2"))
                {
                    this.listfullHighGamma.Add(tgParser.ParsedData[i]["EegPowerGamma2"]);

                }

            }//for attp data parsed


           

                




            
           
    
            // The session lists take the same keys but only while recording; their time comes from
            // the row's own Time value, not from the tracker timestamp.
            if (this.record == true)
            {
                for (int i = 0; i < tgParser.ParsedData.Length; i++)
                {
                  
                    
                    

                 
                    if (tgParser.ParsedData[i].ContainsKey("PoorSignal")) {
                        
                        this.listPoorSignal.Add(tgParser.ParsedData[i]["PoorSignal"]);
                        // Expects each row with PoorSignal to also carry a Time value.
                        this.listTime.Add(tgParser.ParsedData[i]["Time"]);
                    }
                    if (tgParser.ParsedData[i].ContainsKey("Attention")) {
                        this.listAttention.Add(tgParser.ParsedData[i]["Attention"]);
                               
                    }
                    if (tgParser.ParsedData[i].ContainsKey("Meditation")) {
                        this.listMeditation.Add(tgParser.ParsedData[i]["Meditation"]);
                }
                
                    //EEG Delta
                    if (tgParser.ParsedData[i].ContainsKey("EegPowerDelta"))
                    {   
                        // Each delta value also posts two status lines to the text box: the value
                        // and the current target settings.
                        write_textbox("Delta: " + tgParser.ParsedData[i]["EegPowerDelta"]);
                        write_textbox("Target size: " + this.mindist.ToString() + " target x: " + this.targetX.ToString() + " target y: " + this.targetY.ToString());
                        this.listDelta.Add(tgParser.ParsedData[i]["EegPowerDelta"]);
                    }
                    //EEG Theta
                    if (tgParser.ParsedData[i].ContainsKey("EegPowerTheta"))
                    {
                        this.listTetha.Add(tgParser.ParsedData[i]["EegPowerTheta"]);

                    }
                    //EEG Lo-Alpha
                    if (tgParser.ParsedData[i].ContainsKey("EegPowerAlpha1"))
                    {
                        this.listLowAlpha.Add(tgParser.ParsedData[i]["EegPowerAlpha1"]);

                    }
                    //EEG Hi-Alpha
                    if (tgParser.ParsedData[i].ContainsKey("EegPowerAlpha2"))
                    {
                        this.listHighAlpha.Add(tgParser.ParsedData[i]["EegPowerAlpha2"]);

                    }
                    //EEG Lo-Beta
                    if (tgParser.ParsedData[i].ContainsKey("EegPowerBeta1"))
                    {
                        this.listLowBeta.Add(tgParser.ParsedData[i]["EegPowerBeta1"]);

                    }
                    //EEG Hi-Beta
                    if (tgParser.ParsedData[i].ContainsKey("EegPowerBeta2"))
                    {
                        this.listHighBeta.Add(tgParser.ParsedData[i]["EegPowerBeta2"]);


                    }
                    //EEG Lo-Gamma
                    if (tgParser.ParsedData[i].ContainsKey("EegPowerGamma1"))
                    {
                        this.listLowGamma.Add(tgParser.ParsedData[i]["EegPowerGamma1"]);

                    }
                    //EEG Hi-Gamma
                    if (tgParser.ParsedData[i].ContainsKey("EegPowerGamma2"))
                    {
                        this.listHighGamma.Add(tgParser.ParsedData[i]["EegPowerGamma2"]);

                    }
                }
               
                

            }//if recording

        }//OnDataReceived



        //++++++++++++++++++++++++++++++++++++++++++++++++
        // buttons


        private void buttonCalibrate_Click(object sender, EventArgs e)
        {
            // The record flag is saved and cleared, and START is disabled, while the calibration
            // runner starts; both are restored as soon as Start returns.
            bool before = this.record;
                buttonSTART.Enabled = false;
                if (this.record == true)
                {
                    this.record = false;
                   
                    
                }


                var calRunner = new TETControls.Calibration.CalibrationRunner();
                calRunner.OnResult += calRunner_OnResult;
                calRunner.Start();
                this.record = before;
                buttonSTART.Enabled = true;

           
          
        }
        /// <summary>
        /// Shows one message box per outcome: success reports the average error in degrees from the
        /// calibration result, and the other outcomes show the runner's message.
        /// </summary>
        private void calRunner_OnResult(
            object sender,
            TETControls.Calibration.CalibrationRunnerEventArgs e)
        {
          

            switch (e.Result)
            {
                case TETControls.Calibration.CalibrationRunnerResult.Success:
                    MessageBox.Show(this, "Calibration success "+e.CalibrationResult.AverageErrorDegree);
                    break;

                case TETControls.Calibration.CalibrationRunnerResult.Failure:
                    MessageBox.Show(this, "Calibration failed. Reason: " + e.Message);
                    break;

                case TETControls.Calibration.CalibrationRunnerResult.Abort:
                    MessageBox.Show(this, "The calibration was aborted. Reason: " + e.Message);
                    break;

                case TETControls.Calibration.CalibrationRunnerResult.Error:
                    MessageBox.Show(this, "An error occured during calibration. Reason: " + e.Message);
                    break;

                case TETControls.Calibration.CalibrationRunnerResult.Unknown:
                    MessageBox.Show(this, "Calibration exited with unknown state. Reason: " + e.Message);
                    break;

                default:
                    break;
            }
        }
        
        /// <summary>
        /// Toggles recording. Stopping leaves nSelectedFile and Timelastshow as they were, so a
        /// later START resumes the slideshow; if the pause lasted longer than the interval, the
        /// next gaze sample changes the image at once.
        /// </summary>
        private void buttonSTART_Click(object sender, EventArgs e)
        {
            if (this.record == true)
            {
                this.record = false;
                this.buttonSTART.Text = "START";
            }
            else
            {
                this.record = true;
                this.buttonSTART.Text = "STOP";
                
            }
        }
        /// <summary>
        /// Switches the form to a borderless, maximised, topmost view with both panels hidden, and
        /// shows the image at index nSelectedFile at its own size from the top-left, unscaled. If
        /// loading failed, MyBitmap is null and the picture box shows nothing at its previous size.
        /// </summary>
        private void imageshowfullscreen()
        {
           
            this.WindowState = FormWindowState.Maximized;
            this.FormBorderStyle = FormBorderStyle.None;
            this.Left = 1;
            this.Top = 1;
            this.TopMost = true;
            this.panel1.Visible = false;
            this.panel1.Hide();
            this.panel2.Visible = false;
            this.SetPicture();
            this.pictureBox1.Image = MyBitmap;
            this.pictureBox1.Visible = true;
            if (MyBitmap != null)
                this.pictureBox1.Size = new Size(MyBitmap.Size.Width, MyBitmap.Size.Height);
            this.pictureBox1.Refresh();
            this.pictureBox1.Show();
            this.Show();
           
            return;
        }

        /// <summary>
        /// Undoes imageshowfullscreen: sizable border, not topmost, picture hidden, and both panels
        /// visible again.
        /// </summary>
        private void formshow()
        {

            this.WindowState = FormWindowState.Maximized;
            this.FormBorderStyle = FormBorderStyle.Sizable;
            this.Left = 1;
            this.Top = 1;
            this.TopMost = false;
            this.pictureBox1.Visible = false;
            this.panel1.Visible = true;
            this.panel2.Visible = true;
            this.Show();

            return;
        }
        /// <summary>
        /// The radio handlers run when a button is checked and also when it is unchecked, and none
        /// of them reads Checked, so the target is the point set by whichever handler runs last.
        /// Corners use 1 and the screen width or height.
        /// </summary>
        private void radioButtonTR_CheckedChanged(object sender, EventArgs e)
        {
            this.targetX = this.wscreen;
            this.targetY = 1;
           
        }
        private void radioButtonC_CheckedChanged(object sender, EventArgs e)
        {
            // Integer halves of the screen size: a 1366 by 768 screen gives (683, 384), and an odd
            // width of 1365 gives 682.
            this.targetX = this.wscreen / 2;
            this.targetY = this.hscreen / 2;
          
        }

        private void radioButtonBL_CheckedChanged(object sender, EventArgs e)
        {
            this.targetX = 1;
            this.targetY = this.hscreen;
           
        }

        private void radioButtonBR_CheckedChanged(object sender, EventArgs e)
        {
            this.targetX = this.wscreen;
            this.targetY = this.hscreen;
            
            
        }

        private void radioButtonTL_CheckedChanged(object sender, EventArgs e)
        {
            this.targetX = 1;
            this.targetY = 1;
            
            
        }



        private void toolTip1_Popup(object sender, PopupEventArgs e)
        {

        }

        private void label2_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Entering free mode stores the radio target, disables the radio group and takes the
        /// target from the X and Y boxes; leaving it restores the stored point. The radio buttons
        /// cannot change the stored point meanwhile, since their group is disabled.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxFreePos.Checked == true)
            {
                groupBox1.Enabled = false;
                this.targetX_radio = this.targetX;
                this.targetY_radio = this.targetY;
                this.targetX = (double)this.numericUpDownX.Value;
                this.targetY = (double)this.numericUpDownY.Value;
                this.numericUpDownX.Enabled = true;
                this.numericUpDownY.Enabled = true;

            }
            else
            {
                groupBox1.Enabled = true;

                this.targetX = this.targetX_radio;
                this.targetY = this.targetY_radio;
                this.numericUpDownX.Enabled = false;
                this.numericUpDownY.Enabled = false;
            }
        }

        private void Form1_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Target radius in pixels for the lock test in OnGazeUpdate; the box's limit is the screen
        /// height.
        /// </summary>
        private void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            this.mindist =(double) this.numericUpDownSize.Value;
        }

        private void groupBox1_Enter(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Both coordinates are re-read on every edit, so after a change to either box the target
        /// matches the pair shown.
        /// </summary>
        private void numericUpDownX_ValueChanged(object sender, EventArgs e)
        {
            this.targetX = (double)this.numericUpDownX.Value;
            this.targetY = (double)this.numericUpDownY.Value;
        }

        private void numericUpDownY_ValueChanged(object sender, EventArgs e)
        {
            this.targetX = (double)this.numericUpDownX.Value;
            this.targetY = (double)this.numericUpDownY.Value;
        }

        private void numericUpDownTimeInterval_ValueChanged(object sender, EventArgs e)
        {
            // Seconds times 1000: 10 becomes 10000. The new value applies at once, also to the
            // image on screen, because every sample compares its elapsed time against it.
            this.Timedelayshow = (long)this.numericUpDownTimeInterval.Value * 1000;
        }

        private void labelTimeInterval_Click(object sender, EventArgs e)
        {

        }

        private void labelImageFolde_Click(object sender, EventArgs e)
        {

        }
        
		protected override void Dispose( bool disposing )
		{
            // The disconnect methods write to logw, so they run before the two writers are closed.
            this.DisconnectMindwave();
            this.DisconnectEyetribe();
            this.logw.Close();
            this.gazew.Close();
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioButtonC = new System.Windows.Forms.RadioButton();
            this.radioButtonBR = new System.Windows.Forms.RadioButton();
            this.radioButtonTR = new System.Windows.Forms.RadioButton();
            this.radioButtonBL = new System.Windows.Forms.RadioButton();
            this.radioButtonTL = new System.Windows.Forms.RadioButton();
            this.buttonSTART = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.numericUpDownSize = new System.Windows.Forms.NumericUpDown();
            this.checkBoxFreePos = new System.Windows.Forms.CheckBox();
            this.numericUpDownX = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownY = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.labelTimeInterval = new System.Windows.Forms.Label();
            this.numericUpDownTimeInterval = new System.Windows.Forms.NumericUpDown();
            this.labelImageFolde = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxSignal = new System.Windows.Forms.TextBox();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.trackBoxStatus1 = new TETControls.TrackBox.TrackBoxStatus();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.buttonCalibrate = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTimeInterval)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radioButtonC);
            this.groupBox1.Controls.Add(this.radioButtonBR);
            this.groupBox1.Controls.Add(this.radioButtonTR);
            this.groupBox1.Controls.Add(this.radioButtonBL);
            this.groupBox1.Controls.Add(this.radioButtonTL);
            this.groupBox1.Location = new System.Drawing.Point(17, 10);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(301, 210);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "TARGET POSITION";
            this.groupBox1.Enter += new System.EventHandler(this.groupBox1_Enter);
            // 
            // radioButtonC
            // 
            this.radioButtonC.AutoSize = true;
            this.radioButtonC.Location = new System.Drawing.Point(135, 106);
            this.radioButtonC.Name = "radioButtonC";
            this.radioButtonC.Size = new System.Drawing.Size(56, 17);
            this.radioButtonC.TabIndex = 4;
            this.radioButtonC.TabStop = true;
            this.radioButtonC.Text = "Center";
            this.radioButtonC.UseVisualStyleBackColor = true;
            this.radioButtonC.CheckedChanged += new System.EventHandler(this.radioButtonC_CheckedChanged);
            // 
            // radioButtonBR
            // 
            this.radioButtonBR.AutoSize = true;
            this.radioButtonBR.Location = new System.Drawing.Point(212, 187);
            this.radioButtonBR.Name = "radioButtonBR";
            this.radioButtonBR.Size = new System.Drawing.Size(83, 17);
            this.radioButtonBR.TabIndex = 3;
            this.radioButtonBR.TabStop = true;
            this.radioButtonBR.Text = "BottomRight";
            this.radioButtonBR.UseVisualStyleBackColor = true;
            this.radioButtonBR.CheckedChanged += new System.EventHandler(this.radioButtonBR_CheckedChanged);
            // 
            // radioButtonTR
            // 
            this.radioButtonTR.AutoSize = true;
            this.radioButtonTR.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioButtonTR.Location = new System.Drawing.Point(212, 30);
            this.radioButtonTR.Name = "radioButtonTR";
            this.radioButtonTR.Size = new System.Drawing.Size(69, 17);
            this.radioButtonTR.TabIndex = 2;
            this.radioButtonTR.TabStop = true;
            this.radioButtonTR.Text = "TopRight";
            this.radioButtonTR.UseVisualStyleBackColor = true;
            this.radioButtonTR.CheckedChanged += new System.EventHandler(this.radioButtonTR_CheckedChanged);
            // 
            // radioButtonBL
            // 
            this.radioButtonBL.AutoSize = true;
            this.radioButtonBL.Location = new System.Drawing.Point(6, 187);
            this.radioButtonBL.Name = "radioButtonBL";
            this.radioButtonBL.Size = new System.Drawing.Size(76, 17);
            this.radioButtonBL.TabIndex = 1;
            this.radioButtonBL.Text = "BottomLeft";
            this.radioButtonBL.UseVisualStyleBackColor = true;
            this.radioButtonBL.CheckedChanged += new System.EventHandler(this.radioButtonBL_CheckedChanged);
            // 
            // radioButtonTL
            // 
            this.radioButtonTL.AutoSize = true;
            this.radioButtonTL.Checked = true;
            this.radioButtonTL.Location = new System.Drawing.Point(6, 30);
            this.radioButtonTL.Name = "radioButtonTL";
            this.radioButtonTL.Size = new System.Drawing.Size(62, 17);
            this.radioButtonTL.TabIndex = 0;
            this.radioButtonTL.TabStop = true;
            this.radioButtonTL.Text = "TopLeft";
            this.radioButtonTL.UseVisualStyleBackColor = true;
            this.radioButtonTL.CheckedChanged += new System.EventHandler(this.radioButtonTL_CheckedChanged);
            // 
            // buttonSTART
            // 
            this.buttonSTART.Location = new System.Drawing.Point(17, 116);
            this.buttonSTART.Name = "buttonSTART";
            this.buttonSTART.Size = new System.Drawing.Size(75, 39);
            this.buttonSTART.TabIndex = 6;
            this.buttonSTART.Text = "START";
            this.buttonSTART.UseVisualStyleBackColor = true;
            this.buttonSTART.Click += new System.EventHandler(this.buttonSTART_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(41, 228);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(130, 13);
            this.label2.TabIndex = 9;
            this.label2.Text = "TARGET SIZE   (PIXELS)";
            this.label2.Click += new System.EventHandler(this.label2_Click);
            // 
            // numericUpDownSize
            // 
            this.numericUpDownSize.Location = new System.Drawing.Point(178, 226);
            this.numericUpDownSize.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.numericUpDownSize.Name = "numericUpDownSize";
            this.numericUpDownSize.Size = new System.Drawing.Size(55, 20);
            this.numericUpDownSize.TabIndex = 11;
            this.numericUpDownSize.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numericUpDownSize.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
            // 
            // checkBoxFreePos
            // 
            this.checkBoxFreePos.AutoSize = true;
            this.checkBoxFreePos.Location = new System.Drawing.Point(17, 252);
            this.checkBoxFreePos.Name = "checkBoxFreePos";
            this.checkBoxFreePos.Size = new System.Drawing.Size(111, 17);
            this.checkBoxFreePos.TabIndex = 12;
            this.checkBoxFreePos.Text = "FREE POSITION ";
            this.checkBoxFreePos.UseVisualStyleBackColor = true;
            this.checkBoxFreePos.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // numericUpDownX
            // 
            this.numericUpDownX.Enabled = false;
            this.numericUpDownX.Location = new System.Drawing.Point(177, 249);
            this.numericUpDownX.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownX.Name = "numericUpDownX";
            this.numericUpDownX.Size = new System.Drawing.Size(56, 20);
            this.numericUpDownX.TabIndex = 13;
            this.numericUpDownX.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownX.ValueChanged += new System.EventHandler(this.numericUpDownX_ValueChanged);
            // 
            // numericUpDownY
            // 
            this.numericUpDownY.Enabled = false;
            this.numericUpDownY.Location = new System.Drawing.Point(261, 249);
            this.numericUpDownY.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownY.Name = "numericUpDownY";
            this.numericUpDownY.Size = new System.Drawing.Size(57, 20);
            this.numericUpDownY.TabIndex = 14;
            this.numericUpDownY.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownY.ValueChanged += new System.EventHandler(this.numericUpDownY_ValueChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(157, 256);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(14, 13);
            this.label3.TabIndex = 15;
            this.label3.Text = "X";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(241, 256);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(14, 13);
            this.label4.TabIndex = 16;
            this.label4.Text = "Y";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(1, 1);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(100, 50);
            this.pictureBox1.TabIndex = 17;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.label4);
            this.panel2.Controls.Add(this.groupBox1);
            this.panel2.Controls.Add(this.label3);
            this.panel2.Controls.Add(this.numericUpDownSize);
            this.panel2.Controls.Add(this.numericUpDownY);
            this.panel2.Controls.Add(this.checkBoxFreePos);
            this.panel2.Controls.Add(this.numericUpDownX);
            this.panel2.Enabled = false;
            this.panel2.Location = new System.Drawing.Point(289, 1);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(391, 270);
            this.panel2.TabIndex = 19;
            this.panel2.Visible = false;
            // 
            // labelTimeInterval
            // 
            this.labelTimeInterval.AutoSize = true;
            this.labelTimeInterval.Location = new System.Drawing.Point(3, 372);
            this.labelTimeInterval.Name = "labelTimeInterval";
            this.labelTimeInterval.Size = new System.Drawing.Size(91, 13);
            this.labelTimeInterval.TabIndex = 22;
            this.labelTimeInterval.Text = "Time Interval sec.";
            this.labelTimeInterval.Click += new System.EventHandler(this.labelTimeInterval_Click);
            // 
            // numericUpDownTimeInterval
            // 
            this.numericUpDownTimeInterval.Location = new System.Drawing.Point(101, 370);
            this.numericUpDownTimeInterval.Name = "numericUpDownTimeInterval";
            this.numericUpDownTimeInterval.Size = new System.Drawing.Size(51, 20);
            this.numericUpDownTimeInterval.TabIndex = 21;
            this.numericUpDownTimeInterval.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownTimeInterval.ValueChanged += new System.EventHandler(this.numericUpDownTimeInterval_ValueChanged);
            // 
            // labelImageFolde
            // 
            this.labelImageFolde.AutoSize = true;
            this.labelImageFolde.Location = new System.Drawing.Point(3, 317);
            this.labelImageFolde.Name = "labelImageFolde";
            this.labelImageFolde.Size = new System.Drawing.Size(71, 13);
            this.labelImageFolde.TabIndex = 20;
            this.labelImageFolde.Text = "Image Folder ";
            this.labelImageFolde.Click += new System.EventHandler(this.labelImageFolde_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(180, 117);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 13);
            this.label1.TabIndex = 8;
            this.label1.Text = " MW SIGNAL";
            // 
            // textBoxSignal
            // 
            this.textBoxSignal.Location = new System.Drawing.Point(179, 136);
            this.textBoxSignal.Name = "textBoxSignal";
            this.textBoxSignal.Size = new System.Drawing.Size(74, 20);
            this.textBoxSignal.TabIndex = 7;
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(17, 11);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(237, 100);
            this.elementHost1.TabIndex = 0;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.trackBoxStatus1;
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(24, 162);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox1.Size = new System.Drawing.Size(237, 108);
            this.textBox1.TabIndex = 2;
            // 
            // buttonCalibrate
            // 
            this.buttonCalibrate.Location = new System.Drawing.Point(104, 117);
            this.buttonCalibrate.Name = "buttonCalibrate";
            this.buttonCalibrate.Size = new System.Drawing.Size(75, 39);
            this.buttonCalibrate.TabIndex = 4;
            this.buttonCalibrate.Text = "CALIBRATE";
            this.buttonCalibrate.UseVisualStyleBackColor = true;
            this.buttonCalibrate.Click += new System.EventHandler(this.buttonCalibrate_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.labelTimeInterval);
            this.panel1.Controls.Add(this.buttonCalibrate);
            this.panel1.Controls.Add(this.numericUpDownTimeInterval);
            this.panel1.Controls.Add(this.buttonSTART);
            this.panel1.Controls.Add(this.textBox1);
            this.panel1.Controls.Add(this.elementHost1);
            this.panel1.Controls.Add(this.labelImageFolde);
            this.panel1.Controls.Add(this.textBoxSignal);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Location = new System.Drawing.Point(12, 1);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(668, 421);
            this.panel1.TabIndex = 18;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(3, 290);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(205, 13);
            this.label5.TabIndex = 23;
            this.label5.Text = "PUT ALL THE IMAGES IN THE FOLDER";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(737, 471);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "Form1";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTimeInterval)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
