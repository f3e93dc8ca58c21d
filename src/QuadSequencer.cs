using System;
using System.Linq;
using System.Text;
using Microsoft.VisualBasic.ApplicationServices;
using System.Windows.Forms;
using QuadSequencer.Forms;
using System.IO;
using System.Reflection;
using System.Globalization;


namespace QuadSequencer
{
    static class Program
    {
        /// <summary>
        /// Null until the Settings property is first read; after that every caller gets this same
        /// instance until the process ends.
        /// </summary>
        private static Settings _Settings;
        /// <summary>
        /// Returns application settings, which are loaded (if neet be) from file
        /// </summary>
        public static Settings Settings
        {
            get
            {
                if (_Settings == null)
                    _Settings = Settings.LoadOrNew();
                return _Settings;
            }
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Element 0 is the executable path, so any file argument starts at index 1.
            String[] s = Environment.GetCommandLineArgs();

            // This class will determine whether we need to open a new instance
            // for this file
            var singleInstance = new SingleInstanceController();
            // Run blocks while the main form is open. If an instance is already running, the base
            // class hands these arguments to that instance and this process ends without creating
            // a form.
            singleInstance.Run(s);

        }

        /// <summary>
        /// Returns the application version number as a string, prefixed with a 'v'
        /// </summary>
        /// <returns></returns>
        public static string VerString()
        {
            StringBuilder Result = new StringBuilder();
            Result.Append('v');
            Version Ver = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            Result.Append(Ver.Major.ToString(CultureInfo.InvariantCulture));
            Result.Append('.');
            Result.Append(Ver.Minor.ToString(CultureInfo.InvariantCulture));
            Result.Append('.');
            Result.Append(Ver.Build.ToString(CultureInfo.InvariantCulture));

            if (Ver.Revision != 0)
            {
                Result.Append('.');
                Result.Append(Ver.Revision.ToString(CultureInfo.InvariantCulture));
            }

            return Result.ToString();
        }

        public static string SampleDirectory()
        {
            return Path.Combine(Path.GetDirectoryName(Application.ExecutablePath),
                                                      "Sample Files");
        }

        public static string SettingsDirectory()
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            return Path.Combine(path, @"ExampleVendor\Quad Sequencer");
        }
    }
}

namespace QuadSequencer {
    /// <summary>
    /// This class checks to make sure that only one instance of 
    /// this application is running at a time.
    /// </summary>
    /// <remarks>
    /// Note: this class should be used with some caution, because it does no
    /// security checking. For example, if one instance of an app that uses this class
    /// is running as Administrator, any other instance, even if it is not
    /// running as Administrator, can activate it with command line arguments.
    /// For most apps, this will not be much of an issue.
    /// </remarks>
    class SingleInstanceController : WindowsFormsApplicationBase {
        public SingleInstanceController() {
            IsSingleInstance = true;
            StartupNextInstance += this_StartupNextInstance;
        }

        /// <summary>
        /// Runs in the first instance each time a later copy is started. MainForm is null, or not a
        /// Form1, only before OnCreateMainForm has run.
        /// </summary>
        void this_StartupNextInstance(object sender, StartupNextInstanceEventArgs e) {
            Form1 form = MainForm as Form1;
            if (form == null)
                return;

                //Restore the form appropriately
                if (form.WindowState == FormWindowState.Minimized)
                    form.WindowState = FormWindowState.Normal;
                form.BringToFront();
                // Setting TopMost on and then off raises the window above other applications'
                // windows and then restores normal stacking, which BringToFront alone may not do.
                form.TopMost = true;
                form.TopMost = false;

                // Only the second entry is opened as a file; any further entries are ignored.
                if (e.CommandLine.Count > 1) {
                    form.DirtyCheckThenOpen(e.CommandLine[1]);
                }

            
        }
        /// <summary>
        /// The base class calls this once, and only in the first instance.
        /// </summary>
        protected override void OnCreateMainForm() {
            MainForm = new Form1();
        }
    }
}
