using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuadSequencer.Forms
{
    /// <summary>
    /// The simulated unit's front panel, driven by HW.Sim430 in Preparation mode. The user sets the
    /// interlock, arming, the trigger and the readings the unit reports; applied states show here
    /// as the unit's outputs would take them.
    /// </summary>
    public class Fake430 : Form
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.cbInterlock = new System.Windows.Forms.CheckBox();
            this.cbArmed = new System.Windows.Forms.CheckBox();
            this.bnTrigger = new System.Windows.Forms.Button();
            this.lbReadV = new System.Windows.Forms.Label();
            this.lbReadI = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // cbInterlock
            // 
            this.cbInterlock.AutoSize = true;
            this.cbInterlock.Location = new System.Drawing.Point(8, 8);
            this.cbInterlock.Name = "cbInterlock";
            this.cbInterlock.TabIndex = 0;
            this.cbInterlock.Text = "&Interlock Closed";
            this.cbInterlock.CheckedChanged += new System.EventHandler(this.cbInterlock_CheckedChanged);
            // 
            // cbArmed
            // 
            this.cbArmed.AutoSize = true;
            this.cbArmed.Enabled = false;
            this.cbArmed.Location = new System.Drawing.Point(140, 8);
            this.cbArmed.Name = "cbArmed";
            this.cbArmed.TabIndex = 1;
            this.cbArmed.Text = "&Armed";
            // 
            // bnTrigger
            // 
            this.bnTrigger.Location = new System.Drawing.Point(230, 4);
            this.bnTrigger.Name = "bnTrigger";
            this.bnTrigger.Size = new System.Drawing.Size(75, 23);
            this.bnTrigger.TabIndex = 2;
            this.bnTrigger.Text = "&Trigger";
            this.bnTrigger.Click += new System.EventHandler(this.bnTrigger_Click);
            // 
            // lbReadV
            // 
            this.lbReadV.AutoSize = true;
            this.lbReadV.Location = new System.Drawing.Point(180, 36);
            this.lbReadV.Name = "lbReadV";
            this.lbReadV.Text = "Reading V";
            // 
            // lbReadI
            // 
            this.lbReadI.AutoSize = true;
            this.lbReadI.Location = new System.Drawing.Point(260, 36);
            this.lbReadI.Name = "lbReadI";
            this.lbReadI.Text = "Reading µA";
            // 
            // Output rows: mode, voltage reading, current reading and control line
            // 
            for (int i = 0; i < 4; i++)
            {
                int y = 56 + i * 26;
                this.lbMode[i] = new System.Windows.Forms.Label { AutoSize = true, Location = new System.Drawing.Point(8, y + 3) };
                this.nudV[i] = new System.Windows.Forms.NumericUpDown { Location = new System.Drawing.Point(180, y), Size = new System.Drawing.Size(70, 20),
                                                                       Minimum = -HW.I430.MaxVoltage, Maximum = HW.I430.MaxVoltage, Increment = 10 };
                this.nudI[i] = new System.Windows.Forms.NumericUpDown { Location = new System.Drawing.Point(260, y), Size = new System.Drawing.Size(70, 20),
                                                                       Minimum = -2500, Maximum = 2500, DecimalPlaces = 2 };
                this.lbDigital[i] = new System.Windows.Forms.Label { AutoSize = true, Location = new System.Drawing.Point(340, y + 3) };
                this.Controls.AddRange(new Control[] { this.lbMode[i], this.nudV[i], this.nudI[i], this.lbDigital[i] });
            }
            // 
            // Fake430
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(420, 164);
            this.Controls.Add(this.cbInterlock);
            this.Controls.Add(this.cbArmed);
            this.Controls.Add(this.bnTrigger);
            this.Controls.Add(this.lbReadV);
            this.Controls.Add(this.lbReadI);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "Fake430";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Simulated ER430";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Fake430_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private CheckBox cbInterlock;
        private CheckBox cbArmed;
        private Button bnTrigger;
        private Label lbReadV;
        private Label lbReadI;
        private readonly Label[] lbMode = new Label[4];
        private readonly NumericUpDown[] nudV = new NumericUpDown[4];
        private readonly NumericUpDown[] nudI = new NumericUpDown[4];
        private readonly Label[] lbDigital = new Label[4];

        #endregion

        QHVS.State OutputState = new QHVS.State();
        bool DigitalTTL = Program.Settings.DigitalTTL;
        bool _TriggerLatch;

        public Fake430()
        {
            InitializeComponent();
            ShowState();
        }

        /// <summary>
        /// The interlock: true when closed.
        /// </summary>
        public bool Interlock
        {
            get { return cbInterlock.Checked; }
            set { cbInterlock.Checked = value; }
        }

        /// <summary>
        /// Arming needs the interlock closed, so the box is enabled only then.
        /// </summary>
        public bool Armed
        {
            get { return cbArmed.Checked; }
            set { cbArmed.Checked = value; }
        }

        /// <summary>
        /// Set by the Trigger button. Reading it clears it, so one press releases one wait.
        /// </summary>
        public bool TriggerLatch
        {
            get
            {
                bool r = _TriggerLatch;
                _TriggerLatch = false;
                return r;
            }
        }

        /// <summary>
        /// The readings the unit reports, one for each output.
        /// </summary>
        public HW.I430.Reading[] Readings
        {
            get
            {
                var readings = new HW.I430.Reading[4];
                for (int i = 0; i < 4; i++)
                {
                    readings[i] = new HW.I430.Reading { Voltage = GetV(i), Current = GetI(i) };
                }
                return readings;
            }
        }

        public int GetV(int output)
        {
            return (int)nudV[output].Value;
        }

        public double GetI(int output)
        {
            return (double)nudI[output].Value;
        }

        /// <summary>
        /// The outputs take the state. An applied voltage is read back as set, a floating or
        /// grounded output reads 0, and a MeasureV output keeps the outside voltage the user set.
        /// </summary>
        public void Apply(QHVS.State state)
        {
            OutputState = new QHVS.State(state);
            for (int i = 0; i < 4; i++)
            {
                if (state.Output[i] == QHVS.Mode.ApplyV)
                {
                    nudV[i].Value = state.Voltage[i];
                }
                else if (state.Output[i] != QHVS.Mode.MeasureV)
                {
                    nudV[i].Value = 0;
                }
            }
            ShowState();
        }

        /// <summary>
        /// Only the control-line naming shows on this panel.
        /// </summary>
        public void Apply(HardwareSettings hws)
        {
            DigitalTTL = hws.DigitalTTL;
            ShowState();
        }

        public void Disarm()
        {
            Armed = false;
        }

        private void ShowState()
        {
            string[] names = QHVS.DigitalNames(DigitalTTL);
            for (int i = 0; i < 4; i++)
            {
                string mode = QHVS.ModeName(OutputState.Output[i]);
                if (OutputState.Output[i] == QHVS.Mode.ApplyV)
                {
                    mode += " " + OutputState.Voltage[i] + " V";
                }
                lbMode[i].Text = "Output " + (i + 1) + ": " + mode;
                lbDigital[i].Text = "Control " + (i + 1) + ": " + names[(int)OutputState.Digital[i]];
            }
        }

        private void cbInterlock_CheckedChanged(object sender, EventArgs e)
        {
            // Opening the interlock disarms the unit.
            cbArmed.Enabled = cbInterlock.Checked;
            if (!cbInterlock.Checked)
            {
                cbArmed.Checked = false;
            }
        }

        private void bnTrigger_Click(object sender, EventArgs e)
        {
            _TriggerLatch = true;
        }

        private void Fake430_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closed by the user, the panel only hides; Window → Simulated ER430 shows it again.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }
    }
}
