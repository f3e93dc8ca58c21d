/*
 * Presents hardware settings as five check boxes and four current-range lists, one for each
 * output. The constructor copies each value from the given HardwareSettings into its control. OK
 * copies every control back into that same object, sets DialogResult to OK and closes. Cancel only
 * closes with DialogResult.Cancel.
 */
using System;
using System.Windows.Forms;

namespace QuadSequencer.Forms
{
    /// <summary>
    /// Edits the hardware settings it is given. OK writes the edited values back into that same
    /// object; Cancel leaves it as it was.
    /// </summary>
    public class HardwareSetup : Form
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
            this.cbDigitalTTL = new System.Windows.Forms.CheckBox();
            this.cbFrontPanelLights = new System.Windows.Forms.CheckBox();
            this.cbDisarmAtEnd = new System.Windows.Forms.CheckBox();
            this.cbFloatAndOpenAtEnd = new System.Windows.Forms.CheckBox();
            this.cbLinearPlate = new System.Windows.Forms.CheckBox();
            this.lbRanges = new System.Windows.Forms.Label();
            this.bnOK = new System.Windows.Forms.Button();
            this.bnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // cbDigitalTTL
            // 
            this.cbDigitalTTL.AutoSize = true;
            this.cbDigitalTTL.Location = new System.Drawing.Point(12, 12);
            this.cbDigitalTTL.Name = "cbDigitalTTL";
            this.cbDigitalTTL.TabIndex = 0;
            this.cbDigitalTTL.Text = "Control lines are &TTL levels with pull-ups (High/Low)";
            // 
            // cbFrontPanelLights
            // 
            this.cbFrontPanelLights.AutoSize = true;
            this.cbFrontPanelLights.Location = new System.Drawing.Point(12, 35);
            this.cbFrontPanelLights.Name = "cbFrontPanelLights";
            this.cbFrontPanelLights.TabIndex = 1;
            this.cbFrontPanelLights.Text = "&Front panel lights";
            // 
            // cbDisarmAtEnd
            // 
            this.cbDisarmAtEnd.AutoSize = true;
            this.cbDisarmAtEnd.Location = new System.Drawing.Point(12, 58);
            this.cbDisarmAtEnd.Name = "cbDisarmAtEnd";
            this.cbDisarmAtEnd.TabIndex = 2;
            this.cbDisarmAtEnd.Text = "&Disarm at end of run";
            // 
            // cbFloatAndOpenAtEnd
            // 
            this.cbFloatAndOpenAtEnd.AutoSize = true;
            this.cbFloatAndOpenAtEnd.Location = new System.Drawing.Point(12, 81);
            this.cbFloatAndOpenAtEnd.Name = "cbFloatAndOpenAtEnd";
            this.cbFloatAndOpenAtEnd.TabIndex = 3;
            this.cbFloatAndOpenAtEnd.Text = "Float outputs and &open control lines at end of run";
            // 
            // cbLinearPlate
            // 
            this.cbLinearPlate.AutoSize = true;
            this.cbLinearPlate.Location = new System.Drawing.Point(12, 104);
            this.cbLinearPlate.Name = "cbLinearPlate";
            this.cbLinearPlate.TabIndex = 4;
            this.cbLinearPlate.Text = "&Linear plate";
            // 
            // lbRanges
            // 
            this.lbRanges.AutoSize = true;
            this.lbRanges.Location = new System.Drawing.Point(12, 132);
            this.lbRanges.Name = "lbRanges";
            this.lbRanges.Text = "Current range (µA) of outputs 1 to 4";
            // 
            // Current range combos, one for each output
            // 
            for (int i = 0; i < 4; i++)
            {
                this.cbRange[i] = new System.Windows.Forms.ComboBox { DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList,
                                                                    Location = new System.Drawing.Point(12 + i * 70, 150), Size = new System.Drawing.Size(64, 21),
                                                                    Name = "cbRange" + (i + 1), TabIndex = 5 + i };
                this.cbRange[i].Items.AddRange(HardwareSettings.RangeNames);
                this.Controls.Add(this.cbRange[i]);
            }
            // 
            // bnOK
            // 
            this.bnOK.Location = new System.Drawing.Point(136, 186);
            this.bnOK.Name = "bnOK";
            this.bnOK.Size = new System.Drawing.Size(75, 23);
            this.bnOK.TabIndex = 9;
            this.bnOK.Text = "OK";
            this.bnOK.Click += new System.EventHandler(this.bnOK_Click);
            // 
            // bnCancel
            // 
            this.bnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bnCancel.Location = new System.Drawing.Point(217, 186);
            this.bnCancel.Name = "bnCancel";
            this.bnCancel.Size = new System.Drawing.Size(75, 23);
            this.bnCancel.TabIndex = 10;
            this.bnCancel.Text = "Cancel";
            // 
            // HardwareSetup
            // 
            this.AcceptButton = this.bnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bnCancel;
            this.ClientSize = new System.Drawing.Size(304, 221);
            this.Controls.Add(this.cbDigitalTTL);
            this.Controls.Add(this.cbFrontPanelLights);
            this.Controls.Add(this.cbDisarmAtEnd);
            this.Controls.Add(this.cbFloatAndOpenAtEnd);
            this.Controls.Add(this.cbLinearPlate);
            this.Controls.Add(this.lbRanges);
            this.Controls.Add(this.bnOK);
            this.Controls.Add(this.bnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HardwareSetup";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Hardware Setup";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private CheckBox cbDigitalTTL;
        private CheckBox cbFrontPanelLights;
        private CheckBox cbDisarmAtEnd;
        private CheckBox cbFloatAndOpenAtEnd;
        private CheckBox cbLinearPlate;
        private Label lbRanges;
        /// <summary>
        /// All four lists are filled from HardwareSettings.RangeNames, so a range index is a
        /// position in that list.
        /// </summary>
        private readonly ComboBox[] cbRange = new ComboBox[4];
        private Button bnOK;
        private Button bnCancel;

        #endregion

        private readonly HardwareSettings Settings;

        public HardwareSetup(HardwareSettings settings)
        {
            InitializeComponent();
            Settings = settings;

            cbDigitalTTL.Checked = settings.DigitalTTL;
            cbFrontPanelLights.Checked = settings.FrontPanelLights;
            cbDisarmAtEnd.Checked = settings.DisarmAtEnd;
            cbFloatAndOpenAtEnd.Checked = settings.FloatAndOpenAtEnd;
            cbLinearPlate.Checked = settings.LinearPlate;
            for (int i = 0; i < 4; i++)
            {
                // A stored index below -1 or beyond the RangeNames count makes this assignment
                // throw.
                cbRange[i].SelectedIndex = settings.CurrentRangeIndex[i];
            }
        }

        private void bnOK_Click(object sender, EventArgs e)
        {
            Settings.DigitalTTL = cbDigitalTTL.Checked;
            Settings.FrontPanelLights = cbFrontPanelLights.Checked;
            Settings.DisarmAtEnd = cbDisarmAtEnd.Checked;
            Settings.FloatAndOpenAtEnd = cbFloatAndOpenAtEnd.Checked;
            Settings.LinearPlate = cbLinearPlate.Checked;
            for (int i = 0; i < 4; i++)
            {
                // A list with no selection writes -1 back.
                Settings.CurrentRangeIndex[i] = cbRange[i].SelectedIndex;
            }
            // bnOK carries no DialogResult of its own, so the result is set here, after the values
            // are written.
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
