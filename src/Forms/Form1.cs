/*
 * Runs the main window of the sequencer. Form1_Shown chooses a real or simulated device, and
 * device events feed UpdateCurrentState, which posts to the UI thread to refresh menus, buttons,
 * the plate view and the chart. Files are loaded and saved through programEditor, and a DirtyCheck
 * runs before any action that would replace the current program. RunProgram starts a background
 * thread that walks the program's steps, waits for triggers, pauses and step durations, and
 * prepares the next step while the current one is waiting. That thread and the UI share AbortRun,
 * PauseRun and programEditor.Data, and StopRun joins the thread before another run or file load
 * begins.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace QuadSequencer.Forms
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Stays null until Form1_Shown calls New430, which is why the constructor path and the
        /// timer tick check it for null.
        /// </summary>
        private HW.I430 Device;    // The hardware device (an HW.ER430) or Sim430, depending on what was chosen.

        /// <summary>
        /// Backs the Recent Files submenu; FillRecentFiles rebuilds that menu from its List after
        /// every Add.
        /// </summary>
        private readonly RecentFiles RecentFiles = new RecentFiles();
        
        /// <summary>
        /// Guards against re-entry while the save prompt is open: a nested DirtyCheck returns
        /// false, as if the user had chosen Cancel.
        /// </summary>
        static bool DoingDirtyCheck = false;

        /// <summary>
        /// Captured in the constructor from the designer's Text before SetTitle overwrites Text; it
        /// is used as the caption of message boxes and as the application part of the title.
        /// </summary>
        private readonly string OriginalTitle;

        /// <summary>
        /// Holds the chart window while it is open; ChartClosing sets it back to null, so the next
        /// OpenChartWindow creates a fresh window.
        /// </summary>
        private Chart ChartWindow;

        /// <summary>
        /// Not reset after a run ends; StopRun still joins it, and joining a thread that has
        /// already finished returns at once.
        /// </summary>
        private Thread RunThread;   // The running thread, when a sequence is running
        private bool AbortRun;  // The running thread sets this to true when it is supposed to end

        /// <summary>
        /// Only RunControls writes this; UpdateCurrentState reads it to decide which edit commands
        /// to enable.
        /// </summary>
        private bool Running;   // GUI is in Runmode (even if idle in sequence)

        /// <summary>
        /// Disarm writes this field directly, which sets pause without touching the menu item.
        /// </summary>
        private bool _PauseRun; // Used by running thread 
        /// <summary>
        /// The setter changes a menu item, so set it only from the UI thread; the run thread only
        /// reads it.
        /// </summary>
        private bool PauseRun   
        { 
            get { return _PauseRun; }  
            set { 
                _PauseRun = value;
                // While paused, the item turns light coral and reads Resume.
                pauseToolStripMenuItem.BackColor = (_PauseRun) ? Color.LightCoral : SystemColors.Control;
                pauseToolStripMenuItem.Text = (_PauseRun) ? "Resu&me" : "&Pause";
            } 
        }
        
        /// <summary>
        /// A copy of the device state from before Float Now, kept only when some output was not
        /// floating; DiscardSavedState clears it.
        /// </summary>
        private QHVS.State SaveState; // Used by bnRestore
        /// <summary>
        /// Allows only one pending device message box; any warnings that arrive while one is queued
        /// or open are dropped.
        /// </summary>
        private bool ShowingMessage;

        public Form1()
        {
            // Must run first, because every later line uses controls that it creates.
            InitializeComponent();

            // Locate mouse moves for both
            pnlImmediate.MouseMove += Form1_MouseMove;
            pnlImmediate.MouseLeave += Form1_MouseLeave;

            // Only fills a menu, so it is safe to run before any device exists.
            FillSampleFiles();
            
            crossPlate1.ClickedNear += ClickedNear;
            
            stateEditor1.OnResultChanged += OnResultChanged;

            // Device is still null here, so the plate starts in cross mode; Form1_Shown calls this
            // again once the device is open.
            SetPlateType();

            Icon = Properties.Resources.app;

            // Must come before SetTitle, which replaces Text with the file-based title.
            OriginalTitle = Text;

            SetTitle();

            FillRecentFiles();
            
            // Disable any color from the tab controls
            foreach (TabPage tp in tabControl1.TabPages)
            {
                tp.UseVisualStyleBackColor = false;
            }

            // Puts the run controls and status labels into their idle state; passing false keeps
            // it from touching Device, which is still null.
            RunDoneOrAborted(false);

            programEditor.ProgramUpdated += ProgramUpdated;
            programEditor.DirtyStateChanged += DirtyStateChanged;
            programEditor.RowChanged += ProgramEditorRowChanged;
            programEditor.FilenameChanged += FilenameChanged;
            // Row -1 on an empty program disables every row command until the editor reports a
            // real row.
            ProgramEditorRowChanged(-1, false, false, true);


            // A saved maximized state wins; a saved rectangle is used only if it is still on a
            // screen, and otherwise the default start position stays.
            if ( Program.Settings.LocationAndSizeValid ) 
            {
                if ( Program.Settings.WindowState == FormWindowState.Maximized)
                {
                    this.WindowState = FormWindowState.Maximized;
                }
                else if ( OnScreen.IsOnScreen( new Rectangle( Program.Settings.WindowLocation, Program.Settings.WindowSize ) ) )
                {
                    // Location is only honoured when StartPosition is Manual.
                    this.StartPosition = FormStartPosition.Manual;
                    this.Location = Program.Settings.WindowLocation;
                    this.Size = Program.Settings.WindowSize;
                }
            }

            if ( Program.Settings.ChartWindowOpen )
            {
                OpenChartWindow();
            }


            // Every 500 ms tick is passed on to Device.TimerTick once a device exists.
            tmrDeviceTick.Start();
            // Fills the total run time label for the program that is loaded at start.
            ProgramUpdated();

        }

        /// <summary>
        /// Adds one menu item per .qseq file in the sample directory, with the full path kept in
        /// Tag. The designer leaves the menu hidden, and it becomes visible whenever the directory
        /// exists, even if the directory holds no such files.
        /// </summary>
        private void FillSampleFiles()
        {
            string dir = Program.SampleDirectory();
            if ( !Directory.Exists( dir ) ) {
                return;
            }

            foreach (string fn in Directory.GetFiles(dir, "*.qseq"))
            {
                ToolStripMenuItem tsmi = new ToolStripMenuItem(Path.GetFileName(fn));
                tsmi.Tag = fn;
                tsmi.Click += SampleFileClicked;
                sampleFilesToolStripMenuItem.DropDownItems.Add(tsmi);
            }
            sampleFilesToolStripMenuItem.Visible = true;
        }

        private void SampleFileClicked(object sender, EventArgs e)
        {
            programEditor.EndEditing();

            ToolStripMenuItem tsmi = sender as ToolStripMenuItem;
            if ( tsmi == null ) {
                return;
            }

            string fn = tsmi.Tag as string;
            if ( string.IsNullOrEmpty( fn ) ) {
                return;
            }

            if (!DirtyCheck())
            {
                return;
            }

            // Passing false keeps the sample out of the recent files list, and LoadFrom receives
            // it as setCurrentFilename.
            OpenFileNow( fn, false);
        }

        /// <summary>
        /// The plate is linear only when a device exists and its settings say so; the editor's
        /// CrossMode is always the opposite, and the panel is 120 pixels high for a linear plate
        /// and 200 for a cross plate.
        /// </summary>
        private void SetPlateType()
        {
            bool linear = ((Device != null) && Device.HWSettings.LinearPlate);
            crossPlate1.Linear = linear;
            programEditor.CrossMode = !linear;

            panel1.Height = (linear) ? 120 : 200;
        }

        /// <summary>
        /// Called by the editor on every row change, with n set to -1 when no row is current. For
        /// example, n=0, first=true, last=false on a non-empty program disables Move Up and enables
        /// Move Down, Delete and Duplicate.
        /// </summary>
        private void ProgramEditorRowChanged(int n, bool first, bool last, bool emptyprogram )
        {
            bool valid = !emptyprogram && (n != -1);

            moveRowUpToolStripMenuItem.Enabled =  (first) ? false : valid;
            moveRowDownToolStripMenuItem.Enabled = (last) ? false : valid;
            deleteRowToolStripMenuItem.Enabled = valid;
            bnProgDelete.Enabled = valid;
            duplicateRowToolStripMenuItem.Enabled = valid;
            // Execute Now also needs an armed device.
            executeNowToolStripMenuItem.Enabled = ((Device != null) && Device.Armed)
                                                    ? valid
                                                    : false;
        }

        /// <summary>
        /// Runs once the window is visible. Cancelling the device dialog closes the form, and if no
        /// dialog is needed, the selection that DeviceSelect already holds is used as it is.
        /// </summary>
        private void Form1_Shown(object sender, EventArgs e)
        {
            // Show device selection dialog
            DeviceSelect ds = new DeviceSelect();
            if (ds.NeedToShowDialog)
            {
                if (ds.ShowDialog() != DialogResult.OK)
                {
                    Close();
                    return;
                }
            }

            // A null port, whether chosen in the dialog or preset, selects the simulator.
            if (ds.SelectedPort == null)
            {
                // Use the 430 Simulator...
                New430(new HW.Sim430(this));
                this.Focus();   // so it gets the F3 key if it was shown
            }
            else
            {
                // Use the 430...
                New430(new HW.ER430(ds.SelectedPort));
            }

            if (Device != null)
            {
                // Open must come before Apply, and SetPlateType then rereads HWSettings now that
                // Device is set.
                Device.Open();
                Device.Apply(Device.HWSettings);
                SetPlateType();
            }

            // args[0] is the program path, so args[1] is the first user argument; the file is
            // opened after the device is ready, so the HWSettingsChanged call in OpenFileNow
            // reaches it.
            string[] args = Environment.GetCommandLineArgs();
            if ( args.Length > 1 ) 
            {
                OpenFileNow( args[1], true );
            }
        }

        /// <summary>
        /// Gives the device to the editor and subscribes the form's handlers. The Simulated ER430
        /// window item stays in the Window menu only for a Sim430; the Contains check avoids adding
        /// it twice.
        /// </summary>
        private void New430(HW.I430 dev)
        {
            Device = dev;
            programEditor.SetDevice(Device);

            Device.OnUpdatedEvent += OnUpdated;
            Device.OnErrorWarningEvent += OnErrorWarning;
            Device.OnArmedChanged += OnArmedChanged;
            
            // Setup simulator window
            if ( Device is HW.Sim430 )
            {
                if ( !windowToolStripMenuItem.DropDownItems.Contains( simulatedER430ToolStripMenuItem ) ) {
                    windowToolStripMenuItem.DropDownItems.Add( simulatedER430ToolStripMenuItem );
                }
            }
            else
            {
                //  real device
                windowToolStripMenuItem.DropDownItems.Remove( simulatedER430ToolStripMenuItem );
            }
        }

        /// <summary>
        /// Only losing the armed state matters: it stops any run in progress.
        /// </summary>
        private void OnArmedChanged( bool newArmed )
        {
            if ( newArmed ) {
                return;
            }
            StopRun();
        }

        /// <summary>
        /// The message box is posted with BeginInvoke, so the caller does not wait for the user;
        /// ShowingMessage is cleared only after the box has been closed.
        /// </summary>
        private void OnErrorWarning(string text, bool isError)
        {
            if ( ShowingMessage ) {
                return;
            }
            ShowingMessage = true;
            this.BeginInvoke( new MethodInvoker( 
                ()=> 
                {
                    MessageBox.Show(text, "QuadSequencer", MessageBoxButtons.OK, (isError) ? MessageBoxIcon.Error : MessageBoxIcon.Warning);
                    ShowingMessage = false;
                }
            ) );
        }

        /// <summary>
        /// Ignores the state and readings it receives and rereads everything from Device in
        /// UpdateCurrentState.
        /// </summary>
        private void OnUpdated(HW.I430 sender, QHVS.State state, HW.I430.Reading[] readings)
        {
            UpdateCurrentState();
        }

        /// <summary>
        /// Posts to the UI thread on every device update. Run and Execute Now need an armed device
        /// and no run in progress, and all row edit commands are disabled while running.
        /// </summary>
        private void UpdateCurrentState()
        {
            this.BeginInvoke(new MethodInvoker(
                () =>
                {
                    disarmToolStripMenuItem.Enabled = Device.Armed;
                    runToolStripMenuItem.Enabled = !Running && Device.Armed;
                    executeNowToolStripMenuItem.Enabled = !Running && Device.Armed;

                    bnCheck.Enabled = ! Running;
                    bnProgAdd.Enabled = !Running;
                    bnProgDelete.Enabled = !Running;

                    addRowToolStripMenuItem.Enabled = !Running;
                    insertRowToolStripMenuItem.Enabled = !Running;
                    deleteRowToolStripMenuItem.Enabled = !Running;
                    duplicateRowToolStripMenuItem.Enabled = !Running;
                    moveRowDownToolStripMenuItem.Enabled = !Running;
                    moveRowUpToolStripMenuItem.Enabled = !Running;
                    // When idle, the row commands then follow the current row again.
                    if (!Running) programEditor.CellChanged(null, null);

                    // Empty when armed, "Device is not armed" when Interlock is true, and
                    // "Interlock is open" when it is false. Form1_MouseMove shows these tips on
                    // disabled controls.
                    string tooltip =  Device.Armed ? "" : Device.Interlock ? "Device is not armed" : "Interlock is open";
                    disarmToolStripMenuItem.ToolTipText = tooltip;
                    runToolStripMenuItem.ToolTipText = tooltip;
                    
                    foreach ( Control c in pnlImmediate.Controls ) {
                        toolTip1.SetToolTip( c, tooltip );
                    }

                    stateEditor1.Enabled = Device.Armed;
                    // Rechecks whether Apply is needed against the fresh device state.
                    OnResultChanged(null, null);
                    bnFloatNow.Enabled = Device.Armed;
                    // The plate, and the chart if it is open, both redraw from the same device
                    // status.
                    crossPlate1.NewStatus(Device);
                    if (ChartWindow != null)
                    {
                        ChartWindow.NewStatus(Device);
                    }

                }));
        }

        private void ProgramUpdated()
        {
            // One decimal place, so a program run time of 12.34 s shows as "Run Time: 12.3 s".
            tsTotalRunTime.Text = "Run Time: " + programEditor.Data.ProgramRunTime().ToString("F1") + " s";
        }

        /// <summary>
        /// The only place that sets Running; it also switches the editor's run mode and disables
        /// the whole Immediate panel during a run.
        /// </summary>
        private void RunControls(bool running)
        {
            Running = running;
            programEditor.Runmode(running);

            runToolStripMenuItem.Enabled = !running;
            stopToolStripMenuItem.Enabled = running;
            pauseToolStripMenuItem.Enabled = running;
            pnlImmediate.Enabled = !running;
        }

        private void Disarm()
        {
            // A run in progress then holds in its pause waits; StopRun later clears pause through
            // the property.
            _PauseRun = true;
            Device.Disarm();
        }

        /// <summary>
        /// Prepare hands a state to Device.Prepare, and Do calls Device.Do with no state, so Do
        /// acts on whatever was prepared last.
        /// </summary>
        enum StateChangeOption
        {
            Prepare,
            Do,
            PrepareAndDo
        }
        private void ApplyStateChange(QHVS.State state, StateChangeOption how)
        {
            if (how == StateChangeOption.Prepare || how == StateChangeOption.PrepareAndDo)
            {
                Device.Prepare(state);
            }
            if (how == StateChangeOption.Do || how == StateChangeOption.PrepareAndDo)
            {
                Device.Do();
            }
        }


        #region Event handlers

        private void chartToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenChartWindow();
        }

        /// <summary>
        /// Creates the window only when none is open; in either case it is brought to the front.
        /// </summary>
        private void OpenChartWindow()
        {
            if (ChartWindow == null)
            {
                ChartWindow = new Chart();
                ChartWindow.Show();
                ChartWindow.Closing += ChartClosing;
            }
            ChartWindow.BringToFront();
        }

        /// <summary>
        /// Clearing the setting here means a window the user closed is not reopened at the next
        /// start.
        /// </summary>
        private void ChartClosing(object sender, CancelEventArgs e)
        {
            ChartWindow = null;
            Program.Settings.ChartWindowOpen = false;
        }

        private void addRowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            programEditor.AddBlankRow();
        }

        private void insertRowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            programEditor.InsertBlankRow();
        }

        private void deleteRowToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            programEditor.DeleteSelectedRows();
        }

        private void newToolStripMenuItem_Click(object sender, EventArgs e)
        {
            programEditor.EndEditing();
            if (!DirtyCheck())
            {
                return;
            }
            // Stops any run before replacing the program that the run thread reads from.
            StopRun();
            programEditor.NewEmptyProgram();
        }


        /// <summary>
        /// Sends a click near an output or digital I/O on the plate to whichever tab is showing;
        /// with any other tab the click is ignored, and an unknown kind throws.
        /// </summary>
        private void ClickedNear(CrossPlate.NearWhat what, int number)
        {
            switch (what)
            {
                case CrossPlate.NearWhat.Output:
                    if (tabControl1.SelectedTab == tbImmediate)
                    {
                        stateEditor1.SelectCombo(number);
                    }
                    else if (tabControl1.SelectedTab == tbSequence)
                    {
                        programEditor.GotoOutput(number);
                    }
                    break;
                case CrossPlate.NearWhat.DigitalIO:
                    if (tabControl1.SelectedTab == tbImmediate)
                    {
                        stateEditor1.SelectIO(number);
                    }
                    else if (tabControl1.SelectedTab == tbSequence)
                    {
                        programEditor.GotoDigital(number);
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException("what");
            }
        }

        private void bnProgAdd_Click(object sender, EventArgs e)
        {
            programEditor.AddBlankRow();
        }

        private void bnProgDelete_Click(object sender, EventArgs e)
        {
            programEditor.DeleteSelectedRows();
        }

        private void bnApply_Click(object sender, EventArgs e)
        {
            ApplyStateChange(stateEditor1.Result, StateChangeOption.PrepareAndDo);
            // Once a new state is applied, Restore no longer has anything to undo.
            DiscardSavedState();
        }

        private void DiscardSavedState()
        {
            SaveState = null;
            bnRestore.Enabled = false;
        }

        /// <summary>
        /// Apply is enabled only when the device is armed and the editor's state differs from the
        /// device's; the parameters are not used.
        /// </summary>
        private void OnResultChanged(StateEditor sender, QHVS.State result)
        {
            bnApply.Enabled = (Device.Armed) ? !Device.State.SameAs(stateEditor1.Result) : false; 
        }

        private void bnFloatNow_Click(object sender, EventArgs e)
        {
            // The copy must be taken before AllFloat changes what the editor reports.
            QHVS.State current = new QHVS.State(Device.State);
            stateEditor1.AllFloat();
            ApplyStateChange(stateEditor1.Result, StateChangeOption.PrepareAndDo);
            // If every output was already floating there is nothing to undo, and Restore stays as
            // it was.
            if (!Array.TrueForAll(current.Output, x => x == QHVS.Mode.Float))
            {
                // Save state for undo
                SaveState = current;
                bnRestore.Enabled = true;
            }
        }

        private void bnRestore_Click(object sender, EventArgs e)
        {
            // Can get here with SaveState == null, if Restore was clicked right as a cycle was finishing
            // and before controls get disabled.
            if (SaveState != null)
            {
                // The first four digital entries are copied from the editor, so Restore brings
                // back only the outputs and keeps the digital I/O as it is now.
                for (int i = 0; i < 4; i++)
                {
                    SaveState.Digital[i] = stateEditor1.Result.Digital[i];
                }
                stateEditor1.LoadFrom(SaveState);
                ApplyStateChange(stateEditor1.Result, StateChangeOption.PrepareAndDo);
            }
            DiscardSavedState();
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Close raises FormClosing, which checks again; after an answer of No the dirty flag
            // is already cleared, so the second check passes without a prompt.
            if (!DirtyCheck())
            {
                return;
            }
            Close();
        }


        private void hardwareToolStripMenuItem_Click(object sender, EventArgs e)
        {
            programEditor.EndEditing();
            // Only OK applies changes; HWSettingsChanged reads Device.HWSettings, the same object
            // given to the dialog.
            HardwareSetup hw = new HardwareSetup(Device.HWSettings);
            if (hw.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            HWSettingsChanged();
            // A changed hardware setup marks the program as modified.
            programEditor.Dirty = true;
        }

        /// <summary>
        /// Sends the settings to the device, copies them into the saved program settings and writes
        /// them, then refreshes the plate and the editor. It also runs after every successful file
        /// load.
        /// </summary>
        private void HWSettingsChanged()
        {
            Device.Apply(Device.HWSettings); // Send new hardware items to device
            Program.Settings.UpdateFrom( Device.HWSettings );
            Program.Settings.Save();
            SetPlateType();
            programEditor.HWSettingsChanged();
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new About().ShowDialog();
        }


        private void disarmToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Disarm();
        }

        private void bnDisarm_Click(object sender, EventArgs e)
        {
            Disarm();
        }

        private void stopToolStripMenuItem_Click(object sender, EventArgs e)
        {
            StopRun();
        }

        private void cbCompact_CheckedChanged(object sender, EventArgs e)
        {
            programEditor.CompactView(cbCompact.Checked);
        }

        private void runToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RunProgram();
        }

        private void pauseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The setter updates the menu item, and the run thread sees the new value on its next
            // poll.
            PauseRun = !PauseRun;
        }
        /// <summary>
        /// A cancelled save prompt keeps the window open; otherwise the device is disarmed and
        /// disconnected before the window placement is stored.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            programEditor.EndEditing();
            if (!DirtyCheck())
            {
                e.Cancel = true;
                return;
            }
            if ( Device != null )
            {
                Disarm();
                Device.Disconnect();
            }

            SaveLocAndSize();
            e.Cancel = false;
        }

        #endregion

        /// <summary>
        /// Returns true when the caller may go on: at once if nothing is dirty, the save result on
        /// Yes (false if Save As is cancelled or fails), true after clearing the flag on No, and
        /// false on Cancel or when called while already prompting.
        /// </summary>
        public bool DirtyCheck()
        {
            bool success = false;
            if ( DoingDirtyCheck )
            {
                return false;
            }
            if ( !programEditor.Dirty ) {
                return true;
            }
            DoingDirtyCheck = true;
            // Only the file name is shown, or "Untitled" for a program that has never been saved.
            string fn = ( programEditor.CurrentFilename == null ) ? "Untitled" : new FileInfo( programEditor.CurrentFilename ).Name;
            switch (MessageBox.Show("Do you want to save changes to " + fn + "?", "QuadSequencer", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation))
            {
                case DialogResult.Yes:
                    success = DoSave();
                    break;
                case DialogResult.No:
                    programEditor.Dirty = false;
                    success = true;
                    break;
                case DialogResult.Cancel:
                    success = false;
                    break;
            }
            DoingDirtyCheck = false;
            return success;
        }


        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!DirtyCheck())
            {
                return;
            }
            // Cleared so the dialog does not offer the previous name.
            openDialog.FileName = "";
            if (DialogResult.OK != openDialog.ShowDialog())
            {
                return;
            }
            OpenFileNow(openDialog.FileName, true);
        }

        /// <summary>
        /// Stops any run before loading. A load error is reported and returns before the recent
        /// files list or the hardware settings are touched, and only loads that set the current
        /// filename go into the recent files list.
        /// </summary>
        private void OpenFileNow(string filename, bool setCurrentFilename)
        {
            StopRun();
            try
            {
                programEditor.LoadFrom(filename, setCurrentFilename);
            }
            catch (Exception x)
            {
                MessageBox.Show("Error loading file\n" + x.Message, OriginalTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (setCurrentFilename)
            {
                RecentFiles.Add(filename);
                FillRecentFiles();
            }
            // Pushes the hardware settings that are now in effect to the device after every
            // successful load.
            HWSettingsChanged();
        }

        private void DirtyStateChanged()
        {
            SetTitle();
        }

        /// <summary>
        /// With a dirty file run1.qseq this gives "run1.qseq* - QuadSequencer" followed by a space
        /// and the version string.
        /// </summary>
        private void SetTitle()
        {
            string fn = String.IsNullOrEmpty(programEditor.CurrentFilename) ? "Untitled" : new FileInfo(programEditor.CurrentFilename).Name;

            string star = (programEditor.Dirty) ? "*" : "";

            Text = fn + star + " - " + OriginalTitle + " " + Program.VerString();
        }

        private void FilenameChanged()
        {
            SetTitle();
        }

        /// <summary>
        /// Tag holds the FileInfo set by FillRecentFiles; its full path goes through the same
        /// checks as any other open.
        /// </summary>
        private void OpenRecentFile(object sender, EventArgs e)
        {
            ToolStripItem tsi = sender as ToolStripItem;
            if (sender == null)
            {
                return;
            }
            FileInfo fi = tsi.Tag as FileInfo;
            if (fi == null)
            {
                return;
            }
            DirtyCheckThenOpen( fi.FullName );
        }

        /// <summary>
        /// A path that does not exist is ignored silently; editing ends before the dirty check so
        /// that the prompt reflects the last edit.
        /// </summary>
        public void DirtyCheckThenOpen(string file)
        {
            if ( !File.Exists(file) ) { 
                return;
            }
            programEditor.EndEditing();
            if (! DirtyCheck() ) {
                return;
            }
            OpenFileNow(file, true);
        }

        /// <summary>
        /// Rebuilds the submenu, skipping files that no longer exist and numbering only the ones
        /// that are kept; with a list a, b, c where b is missing, the items are "&amp;1 a.qseq" and
        /// "&amp;2 c.qseq". The submenu is disabled when it is left empty.
        /// </summary>
        private void FillRecentFiles()
        {
            recentFilesToolStripMenuItem.DropDownItems.Clear();

            int i = 1;
            foreach (string fn in RecentFiles.List)
            {
                FileInfo fi = new FileInfo(fn);
                if (!fi.Exists)
                {
                    continue;
                }

                ToolStripItem tsmi = new ToolStripMenuItem("&" + (i++) + " " + fi.Name);
                tsmi.Tag = fi;
                tsmi.Click += OpenRecentFile;

                recentFilesToolStripMenuItem.DropDownItems.Add(tsmi);
            }
            recentFilesToolStripMenuItem.Enabled = (recentFilesToolStripMenuItem.DropDownItems.Count > 0);
        }

        /// <summary>
        /// A successful save also adds the file to the recent files list; an exception is reported
        /// and returns false, which DirtyCheck passes on as a cancel.
        /// </summary>
        private bool SaveToFile(string filename)
        {
            try
            {
                programEditor.SaveTo(filename);
                RecentFiles.Add(filename);
                FillRecentFiles();
                return true;
            }
            catch (Exception x)
            {
                string text = "Error saving\n" + x.Message;
                MessageBox.Show(text, OriginalTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        private bool DoSaveAs()
        {
            // Cleared so each Save As starts with an empty name; cancelling the dialog returns
            // false.
            saveFileDialog.FileName = "";
            if ( DialogResult.OK != saveFileDialog.ShowDialog() ) {
                return false;
            }
            return SaveToFile( saveFileDialog.FileName );
        }

        private bool DoSave()
        {
            // A program with a known filename is saved there without asking; otherwise the user is
            // asked for a name.
            if (!String.IsNullOrEmpty(programEditor.CurrentFilename))
            {
                return SaveToFile(programEditor.CurrentFilename);
            }
            else
            {
                return DoSaveAs();
            }
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoSave();
        }

        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoSaveAs();
        }

        private void executeNowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A null state, for example when there is no usable current row, does nothing.
            QHVS.State state = programEditor.StateForCurrentRow();
            if ( state != null )
            {
                ApplyStateChange(state, StateChangeOption.PrepareAndDo);
            }
        }

        private void duplicateRowToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            programEditor.DuplicateRow();
        }

        private void moveRowUpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            programEditor.MoveRowUp();
        }

        private void moveRowDownToolStripMenuItem_Click(object sender, EventArgs e)
        {
            programEditor.MoveRowDown();
        }

        private void RunProgram()
        {
            programEditor.EndEditing();
            // Switches to the Sequence tab, where the run thread highlights the current row.
            tabControl1.SelectedTab = tbSequence;

            if (!CheckProgram())
            {
                return;
            }
            // Restore is dropped once a run begins.
            DiscardSavedState();
            RunControls(true);

            // Both flags are reset before Start, so the new thread never sees a Stop or a pause
            // left over from the last run.
            AbortRun = false;
            PauseRun = false;

            RunThread = new Thread(new ThreadStart(RunThreadFunc));
            RunThread.Name = "Run Thread";
            // Runs above normal priority because it times each step by polling the clock.
            RunThread.Priority = ThreadPriority.AboveNormal;
            RunThread.Start();
        }

        /// <summary>
        /// On an invalid program it refills the grid, lists every error as "Step #3 : Name -
        /// description", picks the singular or plural heading from the error count, and turns on
        /// the cell tooltips; only a valid program returns true.
        /// </summary>
        private bool CheckProgram()
        {
            if (!programEditor.Data.ProgramValid())
            {
                programEditor.FillGridFromProgram();
                StringBuilder sb = new StringBuilder();
                int stepnum = 0;
                int errcount = 0;
                foreach (QHVS.ProgramStep ps in programEditor.Data.Program)
                {
                    stepnum++;
                    foreach (QHVS.ProgramStep.ErrorItem err in ps.Errors)
                    {
                        sb.Append("Step #");
                        sb.Append(stepnum);
                        if (!string.IsNullOrEmpty(ps.Name))
                        {
                            sb.Append(" : ");
                            sb.Append(ps.Name);
                        }
                        sb.Append(" - ");
                        sb.AppendLine(err.Description);
                        errcount++;
                    }
                }
                string text = (errcount == 1) ? "Error" : "Errors";
                text += " in sequence, please fix before running.\n\n";
                MessageBox.Show( text + sb.ToString(), OriginalTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                programEditor.ShowCellToolTip(true);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The first true flag wins: waiting, then paused, then running, else blank; for example
        /// (false, true, true) shows "Paused". Every change is posted, so the run thread can call
        /// this.
        /// </summary>
        private void SetTSTriggerPause( bool waitingTrigger, bool paused, bool running )
        {
            if (waitingTrigger)
            {
                this.BeginInvoke(new MethodInvoker(() => { tsTriggerPause.Text = "Waiting for Trigger"; }));
            }
            else if (paused)
            {
                this.BeginInvoke(new MethodInvoker(() => { tsTriggerPause.Text = "Paused"; }));
            }
            else if (running)
            {
                this.BeginInvoke(new MethodInvoker(() => { tsTriggerPause.Text = "Running"; }));
            }
            else
            {
                this.BeginInvoke(new MethodInvoker(() => { tsTriggerPause.Text = ""; }));
            }
        }

        /// <summary>
        /// The body of the run thread. For each step it shows the step, waits for any trigger, has
        /// the UI thread apply the state, then waits out the duration while reporting progress and
        /// preparing the next step. It ends on the last step or on AbortRun, and then posts the
        /// idle reset.
        /// </summary>
        private void RunThreadFunc()
        {
            QHVS.State state;
            bool prepDone = false;
            QuadSequencer.QHVS hvs = programEditor.Data;
            QHVS.ProgramStep step;
            QHVS.ProgramStep nextStep = null;
            int n = 0;

            double Tsofar = 0.0;
            double TotalT = hvs.ProgramRunTime();   // not exactly correct due to 'trigger on' vs loop count
            // Rewinds the program so that NextStep starts from the first step; the editor's counts
            // are refreshed here and again after every finished step.
            hvs.Restart();
            programEditor.UpdateCounts();

            // Use the step already prepared during the previous step, if any
            while ( (step = nextStep ?? hvs.NextStep(out n)) != null && !AbortRun)
            {
                // Taken, so a step too short for the wait loop to prepare the next one is not run
                // again.
                nextStep = null;
                // Step numbers are shown from 1, for example "#3 : Ramp".
                string stepName = "#" + (n + 1);
                if (!string.IsNullOrEmpty(step.Name))
                {
                    stepName += " : " + step.Name;
                }
                // The lambda captures this copy, because n changes when the wait loop fetches the
                // next step, which can happen before the UI thread runs the delegate.
                int n1 = n;
                this.BeginInvoke( new MethodInvoker( ()=> { 
                                                            this.tsCurrentStep.Text = "Current step: " + stepName;
                                                            this.tsCurrentStep.Value = 0;
                                                            programEditor.SelectRow(n1); } ) );

                // Check if Trigger
                if (step.WaitForTrigger)
                {
                    // Polls TriggerLatch every 50 ms; a pause inside the wait holds in 100 ms
                    // sleeps until it is released or stopped.
                    SetTSTriggerPause(true, false, true);
                    while (!Device.TriggerLatch && ! AbortRun )
                    {
                        if ( PauseRun ) {
                            SetTSTriggerPause(true, true, true);
                            while (PauseRun && !AbortRun)
                            {
                                // wait until button is released...
                                Thread.Sleep(100);
                            }
                            SetTSTriggerPause(true, false, true);
                        }
                        Thread.Sleep(50);
                    }
                }
                // Past any trigger, the status goes back to Running.
                SetTSTriggerPause(false, false, true);

                // If Stop was clicked right while waiting for Trigger, we need to stop and not doing anything else
                if (AbortRun)
                {
                    break;
                }

                // This is cleared inside the step's apply below. That stops the wait loop
                // from sending the next step's Prepare before this step's Do has run.
                bool doingStep = true;  // allow prepare of next step

                state = step.State;
                // If the previous step's wait already prepared this one, only Do is sent; the
                // first step, and any step that followed a wait too short to prepare it, uses
                // PrepareAndDo.
                StateChangeOption how = (prepDone) ? StateChangeOption.Do : StateChangeOption.PrepareAndDo;
                // The run thread waits until the state has been applied on the UI thread, so the
                // step's timed wait starts only after that. It stops waiting on Stop, as StopRun
                // holds the UI thread in Join until this thread ends.
                IAsyncResult applied = this.BeginInvoke(new MethodInvoker(() =>
                {
                    // Runs on the UI thread; clearing prepDone here lets the wait loop prepare the
                    // following step.
                    ApplyStateChange(state, how);
                    doingStep = false;
                    prepDone = false;
                }));
                // Waits in 50 ms slices until the UI thread has applied the state, and gives up on
                // Stop.
                while (!applied.AsyncWaitHandle.WaitOne(50) && !AbortRun) { }

                // Show status while waiting for next
                long stepLenms = (long)(step.Duration * 1000);
                long ms_to_trigger = PerformanceCounter.Milliseconds() + stepLenms;
                bool showed_t = false;
                // A pause keeps the loop going even after the deadline has passed.
                while ((PauseRun) || (PerformanceCounter.Milliseconds() < ms_to_trigger))
                {
                    if (AbortRun)
                    {
                        break;
                    }

                    // Prepares the next step once per step, and only after this step's Do has run;
                    // prepDone is set even when no step is left, and the main loop takes the
                    // fetched step next.
                    if (!prepDone && !doingStep)
                    {
                        nextStep = hvs.NextStep(out n);
                        if (nextStep != null)
                        {
                            ApplyStateChange(nextStep.State, StateChangeOption.Prepare);
                        }
                        prepDone = true;
                    }

                    if (PauseRun)
                    {
                        if (!showed_t)
                        {
                            // The Paused status is posted once per pause, not on every 100 ms
                            // pass.
                            SetTSTriggerPause(false, true, true);
                            showed_t = true;
                        }
                        Thread.Sleep(100);
                        ms_to_trigger += 100; // bump forward so it does not get 'double' extra time
                        continue;
                    }
                    else if (showed_t)
                    {
                        SetTSTriggerPause(false, false, true);
                        showed_t = false;
                    }

                    // In the last 200 ms the loop neither reports progress nor sleeps, so it polls
                    // the clock until the deadline.
                    double t = ms_to_trigger - PerformanceCounter.Milliseconds();
                    if (t > 200)  // don't bother reporting last 200ms or so
                    {
                        // For a 2000 ms step with t=500, 1500 ms have passed, giving Limit(75.5) =
                        // 75%; with 10 s done before this step and a total of 20 s, the total bar
                        // shows Limit(58.0) = 58%.
                        double msElapsed = stepLenms - t;
                        double TsoFar1 = Tsofar + 0.001 * msElapsed;
                        this.BeginInvoke(new MethodInvoker(() =>
                        {
                            this.tsCurrentStep.Value = Limit(100.0 * msElapsed / stepLenms + 0.5, 0, 100);
                            this.tsTotalRunTime.Value = Limit(100.0 * TsoFar1 / TotalT + 0.5, 0, 100);
                        }));

                        Thread.Sleep(50);   // only check value in here every 1/20 sec
                    }
                }
                // Adds the planned duration, not the time actually spent paused; tmp is a stable
                // copy for the lambda.
                Tsofar += step.Duration;
                double tmp = Tsofar;
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    this.tsCurrentStep.Value = 100;
                    this.tsTotalRunTime.Value = Limit(100.0 * tmp / TotalT + 0.5, 0, 100);
                }));
                if (AbortRun)
                {
                    break;
                }
                programEditor.UpdateCounts();
            }

            // Posts true on both a normal end and a Stop, so the end-of-run float and disarm
            // settings apply whenever the device is still armed.
            this.BeginInvoke( new MethodInvoker(()=>
                                    {
                                        programEditor.SelectRow(-1);
                                        RunDoneOrAborted(true);
                                    } ) );
        }

        /// <summary>
        /// Casting truncates toward zero before the clamp, so callers add 0.5 to round; 100.7 gives
        /// 100 and -3.2 gives -3, which clamps to 0.
        /// </summary>
        private static int Limit(double v, int lower, int upper)
        {
            int n = (int)(v);
            if (n < lower)
            {
                return lower;
            }
            else if (n > upper)
            {
                return upper;
            }
            return n;
        }

        /// <param name="safeDevice">True if interlock closed or Running was clicked again.  Not true if it is Abort triggered.</param>
        private void RunDoneOrAborted(bool safeDevice)
        {
            // End-of-run actions happen only for a safe end while the device is still armed; after
            // that the run controls and status labels always return to idle.
            if (safeDevice)
            {
                if (Device.Armed)
                {
                    // Do stuff after successful run
                    if (Device.HWSettings.FloatAndOpenAtEnd)
                    {
                        // A default State, which the line's comment says is float/open.
                        QHVS.State state = new QHVS.State();  // float/open
                        ApplyStateChange(state, StateChangeOption.PrepareAndDo);
                    }
                    if (Device.HWSettings.DisarmAtEnd)
                    {
                        Disarm();
                    }
                }
            }

            RunControls(false);

            tsTotalRunTime.Value = 0;
            tsCurrentStep.Value = 0;
            tsCurrentStep.Text = "Not Running";
            tsTriggerPause.Text = "";
        }


        /// <summary>
        /// Blocks the UI thread in Join until the run thread exits; every wait in that thread
        /// checks AbortRun, including the wait for its posted apply, which cannot run while the UI
        /// thread is blocked here. The thread's final posted idle reset runs after this returns.
        /// </summary>
        private void StopRun()
        {
            if (RunThread != null)
            {
                AbortRun = true;
                RunThread.Join();
                // Clears a pause left by Disarm or by the user, through the setter so that the
                // menu item is reset too.
                PauseRun = false;
            }
        }

        private void simulatedER430ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Only the simulator has a window to show.
            if (!(Device is HW.Sim430))
            {
                return;
            }
            (Device as HW.Sim430).ShowDialog();
        }


        private void SaveLocAndSize() 
        {
            // Location and Size are stored even when the window is maximized; the state is saved
            // separately, and the constructor restores Maximized first.
            Program.Settings.WindowLocation = Location;
            Program.Settings.WindowSize = Size;
            Program.Settings.WindowState = WindowState;
            Program.Settings.LocationAndSizeValid = true;
            if (ChartWindow != null)
            {
                ChartWindow.SaveLocAndSize();
            }
            // Recorded so the constructor can reopen the chart at the next start.
            Program.Settings.ChartWindowOpen = (ChartWindow != null);
            Program.Settings.Save();
        }

        private void bnCheck_Click(object sender, EventArgs e)
        {
            programEditor.EndEditing();
            DoProgramCheck();
        }

        private void DoProgramCheck()
        {
            if (CheckProgram())
            {
                MessageBox.Show("Sequence is OK.", OriginalTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Gives the device a regular call on the UI thread every 500 ms.
        /// </summary>
        private void tmrDeviceTick_Tick(object sender, EventArgs e)
        {
            if ( Device != null )
            {
                Device.TimerTick();
            }
        }

        private void checkSequenceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            programEditor.EndEditing();
            DoProgramCheck();
        }

        /// <summary>
        /// Disabled controls get no mouse events of their own, so the parent, either the form or
        /// the Immediate panel, finds the disabled child under the cursor and shows that child's
        /// tooltip at its centre. Moving over an enabled control or an empty area hides it.
        /// </summary>
        private void Form1_MouseMove(object sender, MouseEventArgs e)
        {
            Control control = sender as Control;
            if (control == null)
            {
                return;
            }
            Control child = control.GetChildAtPoint(e.Location);
            if (child != null && !child.Enabled)
            {
                // toolTip1.Tag holds the control whose tip is showing. The tip is shown once
                // rather than on every move, and CloseToolTip knows what to hide.
                if (child.Visible && (toolTip1.Tag == null))
                {
                    string text = toolTip1.GetToolTip(child);
                    toolTip1.Show(text, child, child.Width/2, child.Height/2);
                    toolTip1.Tag = child;
                }
            }
            else
            {
                CloseToolTip();
            }
        }

        /// <summary>
        /// Hides only the tip recorded in Tag and clears Tag, so the next hover over a disabled
        /// control can show its tip again.
        /// </summary>
        private void CloseToolTip()
        {
            Control control = toolTip1.Tag as Control;
            if (control != null)
            {
                toolTip1.Hide(control);
                toolTip1.Tag = null;
            }
        }

        /// <summary>
        /// Leaving the form or the Immediate panel hides any tip that is showing.
        /// </summary>
        private void Form1_MouseLeave(object sender, EventArgs e)
        {
            CloseToolTip();
        }

    }
}
