namespace QuadSequencer.Forms
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.recentFilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sampleFilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addRowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.insertRowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteRowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.duplicateRowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.executeNowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.moveRowUpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.moveRowDownToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.checkSequenceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.hardwareToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.disarmToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pauseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.runToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.windowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.chartToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.simulatedER430ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tbImmediate = new System.Windows.Forms.TabPage();
            this.pnlImmediate = new System.Windows.Forms.Panel();
            this.bnFloatNow = new System.Windows.Forms.Button();
            this.bnRestore = new System.Windows.Forms.Button();
            this.bnApply = new System.Windows.Forms.Button();
            this.stateEditor1 = new QuadSequencer.Forms.StateEditor();
            this.tbSequence = new System.Windows.Forms.TabPage();
            this.programEditor = new QuadSequencer.Forms.ProgramEditor();
            this.cbCompact = new System.Windows.Forms.CheckBox();
            this.bnCheck = new System.Windows.Forms.Button();
            this.bnProgDelete = new System.Windows.Forms.Button();
            this.bnProgAdd = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.tsTotalRunTime = new QuadSequencer.TSProgressText();
            this.tsCurrentStep = new QuadSequencer.TSProgressText();
            this.tsTriggerPause = new System.Windows.Forms.ToolStripStatusLabel();
            this.crossPlate1 = new QuadSequencer.Forms.CrossPlate();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.openDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tmrDeviceTick = new System.Windows.Forms.Timer(this.components);
            this.menuStrip1.SuspendLayout();
            this.tbImmediate.SuspendLayout();
            this.pnlImmediate.SuspendLayout();
            this.tbSequence.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.setupToolStripMenuItem,
            this.disarmToolStripMenuItem,
            this.stopToolStripMenuItem,
            this.pauseToolStripMenuItem,
            this.runToolStripMenuItem,
            this.windowToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.ShowItemToolTips = true;
            this.menuStrip1.Size = new System.Drawing.Size(985, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripMenuItem,
            this.openToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.toolStripSeparator3,
            this.recentFilesToolStripMenuItem,
            this.sampleFilesToolStripMenuItem,
            this.toolStripSeparator2,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // newToolStripMenuItem
            // 
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            this.newToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.N | System.Windows.Forms.Keys.Control;
            this.newToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
            this.newToolStripMenuItem.Text = "&New";
            this.newToolStripMenuItem.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.O | System.Windows.Forms.Keys.Control;
            this.openToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
            this.openToolStripMenuItem.Text = "&Open...";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.S | System.Windows.Forms.Keys.Control;
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
            this.saveToolStripMenuItem.Text = "&Save";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
            this.saveAsToolStripMenuItem.Text = "Save &As...";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(152, 6);
            // 
            // recentFilesToolStripMenuItem
            // 
            this.recentFilesToolStripMenuItem.Name = "recentFilesToolStripMenuItem";
            this.recentFilesToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
            this.recentFilesToolStripMenuItem.Text = "&Recent Files";
            // 
            // sampleFilesToolStripMenuItem
            // 
            this.sampleFilesToolStripMenuItem.Name = "sampleFilesToolStripMenuItem";
            this.sampleFilesToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
            this.sampleFilesToolStripMenuItem.Text = "Sa&mple Files";
            this.sampleFilesToolStripMenuItem.Visible = false;
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(152, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F4 | System.Windows.Forms.Keys.Alt;
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addRowToolStripMenuItem,
            this.insertRowToolStripMenuItem,
            this.deleteRowToolStripMenuItem,
            this.duplicateRowToolStripMenuItem,
            this.executeNowToolStripMenuItem,
            this.toolStripSeparator1,
            this.moveRowUpToolStripMenuItem,
            this.moveRowDownToolStripMenuItem,
            this.toolStripSeparator4,
            this.checkSequenceToolStripMenuItem});
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(39, 20);
            this.editToolStripMenuItem.Text = "&Edit";
            // 
            // addRowToolStripMenuItem
            // 
            this.addRowToolStripMenuItem.Name = "addRowToolStripMenuItem";
            this.addRowToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.A | System.Windows.Forms.Keys.Control;
            this.addRowToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            this.addRowToolStripMenuItem.Text = "&Add Row";
            this.addRowToolStripMenuItem.Click += new System.EventHandler(this.addRowToolStripMenuItem_Click);
            // 
            // insertRowToolStripMenuItem
            // 
            this.insertRowToolStripMenuItem.Name = "insertRowToolStripMenuItem";
            this.insertRowToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.I | System.Windows.Forms.Keys.Control;
            this.insertRowToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            this.insertRowToolStripMenuItem.Text = "&Insert Row";
            this.insertRowToolStripMenuItem.Click += new System.EventHandler(this.insertRowToolStripMenuItem_Click);
            // 
            // deleteRowToolStripMenuItem
            // 
            this.deleteRowToolStripMenuItem.Name = "deleteRowToolStripMenuItem";
            this.deleteRowToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.X | System.Windows.Forms.Keys.Control;
            this.deleteRowToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            this.deleteRowToolStripMenuItem.Text = "D&elete Row";
            this.deleteRowToolStripMenuItem.Click += new System.EventHandler(this.deleteRowToolStripMenuItem1_Click);
            // 
            // duplicateRowToolStripMenuItem
            // 
            this.duplicateRowToolStripMenuItem.Name = "duplicateRowToolStripMenuItem";
            this.duplicateRowToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.D | System.Windows.Forms.Keys.Control;
            this.duplicateRowToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            this.duplicateRowToolStripMenuItem.Text = "Duplicate &Row";
            this.duplicateRowToolStripMenuItem.Click += new System.EventHandler(this.duplicateRowToolStripMenuItem1_Click);
            // 
            // executeNowToolStripMenuItem
            // 
            this.executeNowToolStripMenuItem.Name = "executeNowToolStripMenuItem";
            this.executeNowToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.E | System.Windows.Forms.Keys.Control;
            this.executeNowToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            this.executeNowToolStripMenuItem.Text = "E&xecute Row Now";
            this.executeNowToolStripMenuItem.Click += new System.EventHandler(this.executeNowToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(226, 6);
            // 
            // moveRowUpToolStripMenuItem
            // 
            this.moveRowUpToolStripMenuItem.Name = "moveRowUpToolStripMenuItem";
            this.moveRowUpToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((((System.Windows.Forms.Keys.RButton | System.Windows.Forms.Keys.MButton)
            | System.Windows.Forms.Keys.Space)
            | System.Windows.Forms.Keys.Control)));
            this.moveRowUpToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            this.moveRowUpToolStripMenuItem.Text = "Move Row &Up";
            this.moveRowUpToolStripMenuItem.Click += new System.EventHandler(this.moveRowUpToolStripMenuItem_Click);
            // 
            // moveRowDownToolStripMenuItem
            // 
            this.moveRowDownToolStripMenuItem.Name = "moveRowDownToolStripMenuItem";
            this.moveRowDownToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Back | System.Windows.Forms.Keys.Space)
            | System.Windows.Forms.Keys.Control)));
            this.moveRowDownToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            this.moveRowDownToolStripMenuItem.Text = "Move Row &Down";
            this.moveRowDownToolStripMenuItem.Click += new System.EventHandler(this.moveRowDownToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(226, 6);
            // 
            // checkSequenceToolStripMenuItem
            // 
            this.checkSequenceToolStripMenuItem.Name = "checkSequenceToolStripMenuItem";
            this.checkSequenceToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.K | System.Windows.Forms.Keys.Control;
            this.checkSequenceToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            this.checkSequenceToolStripMenuItem.Text = "&Check Sequence";
            this.checkSequenceToolStripMenuItem.Click += new System.EventHandler(this.checkSequenceToolStripMenuItem_Click);
            // 
            // setupToolStripMenuItem
            // 
            this.setupToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.hardwareToolStripMenuItem});
            this.setupToolStripMenuItem.Name = "setupToolStripMenuItem";
            this.setupToolStripMenuItem.Size = new System.Drawing.Size(49, 20);
            this.setupToolStripMenuItem.Text = "Set&up";
            // 
            // hardwareToolStripMenuItem
            // 
            this.hardwareToolStripMenuItem.Name = "hardwareToolStripMenuItem";
            this.hardwareToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.H | System.Windows.Forms.Keys.Control;
            this.hardwareToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            this.hardwareToolStripMenuItem.Text = "&Hardware";
            this.hardwareToolStripMenuItem.Click += new System.EventHandler(this.hardwareToolStripMenuItem_Click);
            // 
            // disarmToolStripMenuItem
            // 
            this.disarmToolStripMenuItem.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.disarmToolStripMenuItem.AutoSize = false;
            this.disarmToolStripMenuItem.Enabled = false;
            this.disarmToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("disarmToolStripMenuItem.Image")));
            this.disarmToolStripMenuItem.Name = "disarmToolStripMenuItem";
            this.disarmToolStripMenuItem.Size = new System.Drawing.Size(80, 20);
            this.disarmToolStripMenuItem.Text = "&Disarm";
            this.disarmToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.disarmToolStripMenuItem.Click += new System.EventHandler(this.disarmToolStripMenuItem_Click);
            // 
            // stopToolStripMenuItem
            // 
            this.stopToolStripMenuItem.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.stopToolStripMenuItem.AutoSize = false;
            this.stopToolStripMenuItem.Enabled = false;
            this.stopToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("stopToolStripMenuItem.Image")));
            this.stopToolStripMenuItem.Name = "stopToolStripMenuItem";
            this.stopToolStripMenuItem.Size = new System.Drawing.Size(80, 20);
            this.stopToolStripMenuItem.Text = "&Stop";
            this.stopToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.stopToolStripMenuItem.Click += new System.EventHandler(this.stopToolStripMenuItem_Click);
            // 
            // pauseToolStripMenuItem
            // 
            this.pauseToolStripMenuItem.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.pauseToolStripMenuItem.AutoSize = false;
            this.pauseToolStripMenuItem.Enabled = false;
            this.pauseToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("pauseToolStripMenuItem.Image")));
            this.pauseToolStripMenuItem.Name = "pauseToolStripMenuItem";
            this.pauseToolStripMenuItem.Size = new System.Drawing.Size(80, 20);
            this.pauseToolStripMenuItem.Text = "&Pause";
            this.pauseToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.pauseToolStripMenuItem.Click += new System.EventHandler(this.pauseToolStripMenuItem_Click);
            // 
            // runToolStripMenuItem
            // 
            this.runToolStripMenuItem.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.runToolStripMenuItem.AutoSize = false;
            this.runToolStripMenuItem.Enabled = false;
            this.runToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("runToolStripMenuItem.Image")));
            this.runToolStripMenuItem.Name = "runToolStripMenuItem";
            this.runToolStripMenuItem.Size = new System.Drawing.Size(80, 20);
            this.runToolStripMenuItem.Text = "&Run";
            this.runToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.runToolStripMenuItem.Click += new System.EventHandler(this.runToolStripMenuItem_Click);
            // 
            // windowToolStripMenuItem
            // 
            this.windowToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.chartToolStripMenuItem,
            this.simulatedER430ToolStripMenuItem});
            this.windowToolStripMenuItem.Name = "windowToolStripMenuItem";
            this.windowToolStripMenuItem.Size = new System.Drawing.Size(63, 20);
            this.windowToolStripMenuItem.Text = "&Window";
            // 
            // chartToolStripMenuItem
            // 
            this.chartToolStripMenuItem.Name = "chartToolStripMenuItem";
            this.chartToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F2;
            this.chartToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.chartToolStripMenuItem.Text = "&Charts";
            this.chartToolStripMenuItem.Click += new System.EventHandler(this.chartToolStripMenuItem_Click);
            // 
            // simulatedER430ToolStripMenuItem
            // 
            this.simulatedER430ToolStripMenuItem.Name = "simulatedER430ToolStripMenuItem";
            this.simulatedER430ToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F3;
            this.simulatedER430ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.simulatedER430ToolStripMenuItem.Text = "&Simulated ER430";
            this.simulatedER430ToolStripMenuItem.Click += new System.EventHandler(this.simulatedER430ToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.helpToolStripMenuItem.Text = "&Help";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F1;
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(126, 22);
            this.aboutToolStripMenuItem.Text = "&About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // tbImmediate
            // 
            this.tbImmediate.Controls.Add(this.pnlImmediate);
            this.tbImmediate.Location = new System.Drawing.Point(4, 22);
            this.tbImmediate.Name = "tbImmediate";
            this.tbImmediate.Padding = new System.Windows.Forms.Padding(3);
            this.tbImmediate.Size = new System.Drawing.Size(977, 390);
            this.tbImmediate.TabIndex = 1;
            this.tbImmediate.Text = "Immediate";
            this.tbImmediate.UseVisualStyleBackColor = true;
            // 
            // pnlImmediate
            // 
            this.pnlImmediate.Controls.Add(this.bnFloatNow);
            this.pnlImmediate.Controls.Add(this.bnRestore);
            this.pnlImmediate.Controls.Add(this.bnApply);
            this.pnlImmediate.Controls.Add(this.stateEditor1);
            this.pnlImmediate.Location = new System.Drawing.Point(0, 0);
            this.pnlImmediate.Name = "pnlImmediate";
            this.pnlImmediate.Size = new System.Drawing.Size(392, 248);
            this.pnlImmediate.TabIndex = 0;
            // 
            // bnFloatNow
            // 
            this.bnFloatNow.Location = new System.Drawing.Point(168, 6);
            this.bnFloatNow.Name = "bnFloatNow";
            this.bnFloatNow.Size = new System.Drawing.Size(94, 48);
            this.bnFloatNow.TabIndex = 1;
            this.bnFloatNow.Text = "Fl&oat Now";
            this.bnFloatNow.UseVisualStyleBackColor = true;
            this.bnFloatNow.Click += new System.EventHandler(this.bnFloatNow_Click);
            // 
            // bnRestore
            // 
            this.bnRestore.Enabled = false;
            this.bnRestore.Location = new System.Drawing.Point(268, 6);
            this.bnRestore.Name = "bnRestore";
            this.bnRestore.Size = new System.Drawing.Size(94, 49);
            this.bnRestore.TabIndex = 2;
            this.bnRestore.Text = "Res&tore";
            this.bnRestore.UseVisualStyleBackColor = true;
            this.bnRestore.Click += new System.EventHandler(this.bnRestore_Click);
            // 
            // bnApply
            // 
            this.bnApply.Location = new System.Drawing.Point(168, 60);
            this.bnApply.Name = "bnApply";
            this.bnApply.Size = new System.Drawing.Size(94, 49);
            this.bnApply.TabIndex = 3;
            this.bnApply.Text = "&Apply";
            this.bnApply.UseVisualStyleBackColor = true;
            this.bnApply.Click += new System.EventHandler(this.bnApply_Click);
            // 
            // stateEditor1
            // 
            this.stateEditor1.AutoSize = true;
            this.stateEditor1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.stateEditor1.Location = new System.Drawing.Point(6, 6);
            this.stateEditor1.Name = "stateEditor1";
            this.stateEditor1.Size = new System.Drawing.Size(156, 125);
            this.stateEditor1.TabIndex = 0;
            // 
            // tbSequence
            // 
            this.tbSequence.Controls.Add(this.programEditor);
            this.tbSequence.Controls.Add(this.cbCompact);
            this.tbSequence.Controls.Add(this.bnCheck);
            this.tbSequence.Controls.Add(this.bnProgDelete);
            this.tbSequence.Controls.Add(this.bnProgAdd);
            this.tbSequence.Location = new System.Drawing.Point(4, 22);
            this.tbSequence.Name = "tbSequence";
            this.tbSequence.Size = new System.Drawing.Size(977, 390);
            this.tbSequence.TabIndex = 0;
            this.tbSequence.Text = "Sequence";
            this.tbSequence.UseVisualStyleBackColor = true;
            // 
            // programEditor
            // 
            this.programEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.programEditor.CrossMode = false;
            this.programEditor.CurrentFilename = null;
            this.programEditor.Dirty = false;
            this.programEditor.Location = new System.Drawing.Point(0, 0);
            this.programEditor.Margin = new System.Windows.Forms.Padding(0);
            this.programEditor.Name = "programEditor";
            this.programEditor.Size = new System.Drawing.Size(977, 361);
            this.programEditor.TabIndex = 0;
            // 
            // cbCompact
            // 
            this.cbCompact.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cbCompact.AutoSize = true;
            this.cbCompact.Location = new System.Drawing.Point(243, 368);
            this.cbCompact.Name = "cbCompact";
            this.cbCompact.Size = new System.Drawing.Size(94, 17);
            this.cbCompact.TabIndex = 3;
            this.cbCompact.Text = "Compact &View";
            this.cbCompact.UseVisualStyleBackColor = true;
            this.cbCompact.CheckedChanged += new System.EventHandler(this.cbCompact_CheckedChanged);
            // 
            // bnCheck
            // 
            this.bnCheck.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.bnCheck.Location = new System.Drawing.Point(162, 364);
            this.bnCheck.Name = "bnCheck";
            this.bnCheck.Size = new System.Drawing.Size(75, 23);
            this.bnCheck.TabIndex = 2;
            this.bnCheck.Text = "&Check";
            this.bnCheck.UseVisualStyleBackColor = true;
            this.bnCheck.Click += new System.EventHandler(this.bnCheck_Click);
            // 
            // bnProgDelete
            // 
            this.bnProgDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.bnProgDelete.Location = new System.Drawing.Point(81, 364);
            this.bnProgDelete.Name = "bnProgDelete";
            this.bnProgDelete.Size = new System.Drawing.Size(75, 23);
            this.bnProgDelete.TabIndex = 1;
            this.bnProgDelete.Text = "Dele&te";
            this.bnProgDelete.UseVisualStyleBackColor = true;
            this.bnProgDelete.Click += new System.EventHandler(this.bnProgDelete_Click);
            // 
            // bnProgAdd
            // 
            this.bnProgAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.bnProgAdd.Location = new System.Drawing.Point(0, 364);
            this.bnProgAdd.Name = "bnProgAdd";
            this.bnProgAdd.Size = new System.Drawing.Size(75, 23);
            this.bnProgAdd.TabIndex = 0;
            this.bnProgAdd.Text = "&Add";
            this.bnProgAdd.UseVisualStyleBackColor = true;
            this.bnProgAdd.Click += new System.EventHandler(this.bnProgAdd_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tbSequence);
            this.tabControl1.Controls.Add(this.tbImmediate);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.ItemSize = new System.Drawing.Size(100, 18);
            this.tabControl1.Location = new System.Drawing.Point(0, 124);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(985, 416);
            this.tabControl1.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.tabControl1.TabIndex = 2;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsTotalRunTime,
            this.tsCurrentStep,
            this.tsTriggerPause});
            this.statusStrip1.Location = new System.Drawing.Point(0, 540);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(985, 22);
            this.statusStrip1.TabIndex = 3;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // tsTotalRunTime
            // 
            this.tsTotalRunTime.AutoSize = false;
            this.tsTotalRunTime.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.tsTotalRunTime.Name = "tsTotalRunTime";
            this.tsTotalRunTime.Size = new System.Drawing.Size(150, 17);
            this.tsTotalRunTime.Text = "Run time: mm:ss";
            this.tsTotalRunTime.Value = 0;
            // 
            // tsCurrentStep
            // 
            this.tsCurrentStep.AutoSize = false;
            this.tsCurrentStep.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.tsCurrentStep.Name = "tsCurrentStep";
            this.tsCurrentStep.Size = new System.Drawing.Size(150, 17);
            this.tsCurrentStep.Text = "<Current Step>";
            this.tsCurrentStep.Value = 0;
            // 
            // tsTriggerPause
            // 
            this.tsTriggerPause.AutoSize = false;
            this.tsTriggerPause.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.tsTriggerPause.Name = "tsTriggerPause";
            this.tsTriggerPause.Size = new System.Drawing.Size(150, 17);
            this.tsTriggerPause.Text = "<Trigger/Pause>";
            // 
            // openDialog
            // 
            this.openDialog.Filter = "QuadSequencer File (*.qseq)|*.qseq";
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.Filter = "QuadSequencer File (*.qseq)|*.qseq";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.crossPlate1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 24);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(985, 100);
            this.panel1.TabIndex = 1;
            // 
            // crossPlate1
            // 
            this.crossPlate1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.crossPlate1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.crossPlate1.Linear = false;
            this.crossPlate1.Location = new System.Drawing.Point(0, 0);
            this.crossPlate1.Name = "crossPlate1";
            this.crossPlate1.Size = new System.Drawing.Size(985, 100);
            this.crossPlate1.TabIndex = 1;
            // 
            // tmrDeviceTick
            // 
            this.tmrDeviceTick.Interval = 500;
            this.tmrDeviceTick.Tick += new System.EventHandler(this.tmrDeviceTick_Tick);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(985, 562);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.MinimumSize = new System.Drawing.Size(100, 100);
            this.Name = "Form1";
            this.Text = "QuadSequencer";
            this.Shown += new System.EventHandler(this.Form1_Shown);
            this.MouseLeave += new System.EventHandler(this.Form1_MouseLeave);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Form1_MouseMove);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.tbImmediate.ResumeLayout(false);
            this.pnlImmediate.ResumeLayout(false);
            this.pnlImmediate.PerformLayout();
            this.tbSequence.ResumeLayout(false);
            this.tbSequence.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setupToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem hardwareToolStripMenuItem;
        private System.Windows.Forms.TabPage tbImmediate;
        private StateEditor stateEditor1;
        private System.Windows.Forms.ToolStripMenuItem disarmToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem stopToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pauseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem runToolStripMenuItem;
        private System.Windows.Forms.Button bnApply;
        private System.Windows.Forms.ToolStripMenuItem deleteRowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem duplicateRowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem executeNowToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem moveRowUpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem moveRowDownToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem windowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem chartToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem insertRowToolStripMenuItem;
        private System.Windows.Forms.TabPage tbSequence;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.Button bnProgDelete;
        private System.Windows.Forms.Button bnProgAdd;
        private System.Windows.Forms.CheckBox cbCompact;
        private CrossPlate crossPlate1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private TSProgressText tsTotalRunTime;
        private TSProgressText tsCurrentStep;
        private System.Windows.Forms.ToolStripStatusLabel tsTriggerPause;
        private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
        private ProgramEditor programEditor;
        private System.Windows.Forms.ToolStripMenuItem addRowToolStripMenuItem;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.OpenFileDialog openDialog;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.ToolStripMenuItem recentFilesToolStripMenuItem;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolStripMenuItem simulatedER430ToolStripMenuItem;
        private System.Windows.Forms.Button bnCheck;
        private System.Windows.Forms.Timer tmrDeviceTick;
        private System.Windows.Forms.Panel pnlImmediate;
        private System.Windows.Forms.ToolStripMenuItem sampleFilesToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem checkSequenceToolStripMenuItem;
        private System.Windows.Forms.Button bnFloatNow;
        private System.Windows.Forms.Button bnRestore;
    }
}
