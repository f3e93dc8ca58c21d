/*
 * Lets the user pick which attached serial device to use, or go on without a port. PortListFill
 * matches devices found by a hardware ID against the current port names. It either takes the only
 * match outright or fills the combo box for a choice. The constructor runs it once, so
 * NeedToShowDialog and SelectedPort are set before the form is shown. While the form is shown, a
 * timer polls the port names every 500 ms and reruns PortListFill when they change, and the dialog
 * closes by itself if exactly one match appears.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using eDAQ.Devices;


namespace QuadSequencer.Forms
{
    class DeviceSelect : Form
    {
        /// <summary>
        /// Set false only when exactly one matching port was found; SelectedPort then already holds
        /// that port.
        /// </summary>
        public bool NeedToShowDialog;
        /// <summary>
        /// Null after Preparation is chosen; otherwise the chosen or sole matching port name.
        /// </summary>
        public string SelectedPort;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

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

        #region Designer generated code
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.label14 = new System.Windows.Forms.Label();
            this.cbPort = new System.Windows.Forms.ComboBox();
            this.pnlMultiSelect = new System.Windows.Forms.Panel();
            this.bnOK = new System.Windows.Forms.Button();
            this.bnPreparation = new System.Windows.Forms.Button();
            this.bnExit = new System.Windows.Forms.Button();
            this.tmrCheck = new System.Windows.Forms.Timer(this.components);
            this.lbInstructions = new System.Windows.Forms.Label();
            this.pnlMultiSelect.SuspendLayout();
            this.SuspendLayout();
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(0, 2);
            this.label14.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(26, 13);
            this.label14.TabIndex = 0;
            this.label14.Text = "&Port";
            // 
            // cbPort
            // 
            this.cbPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPort.FormattingEnabled = true;
            this.cbPort.Location = new System.Drawing.Point(56, 0);
            this.cbPort.Margin = new System.Windows.Forms.Padding(2);
            this.cbPort.Name = "cbPort";
            this.cbPort.Size = new System.Drawing.Size(81, 21);
            this.cbPort.TabIndex = 1;
            this.cbPort.DropDown += new System.EventHandler(this.cbPort_DropDown);
            // 
            // pnlMultiSelect
            // 
            this.pnlMultiSelect.AutoSize = true;
            this.pnlMultiSelect.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlMultiSelect.Controls.Add(this.label14);
            this.pnlMultiSelect.Controls.Add(this.cbPort);
            this.pnlMultiSelect.Location = new System.Drawing.Point(8, 40);
            this.pnlMultiSelect.Margin = new System.Windows.Forms.Padding(2);
            this.pnlMultiSelect.Name = "pnlMultiSelect";
            this.pnlMultiSelect.Size = new System.Drawing.Size(139, 23);
            this.pnlMultiSelect.TabIndex = 1;
            this.pnlMultiSelect.Visible = false;
            // 
            // bnOK
            // 
            this.bnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.bnOK.Location = new System.Drawing.Point(7, 69);
            this.bnOK.Margin = new System.Windows.Forms.Padding(2);
            this.bnOK.Name = "bnOK";
            this.bnOK.Size = new System.Drawing.Size(75, 23);
            this.bnOK.TabIndex = 2;
            this.bnOK.Text = "OK";
            this.bnOK.UseVisualStyleBackColor = true;
            this.bnOK.Click += new System.EventHandler(this.bnOK_Click);
            // 
            // bnPreparation
            // 
            this.bnPreparation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.bnPreparation.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bnPreparation.Location = new System.Drawing.Point(86, 69);
            this.bnPreparation.Margin = new System.Windows.Forms.Padding(2);
            this.bnPreparation.Name = "bnPreparation";
            this.bnPreparation.Size = new System.Drawing.Size(75, 23);
            this.bnPreparation.TabIndex = 3;
            this.bnPreparation.Text = "&Preparation";
            this.bnPreparation.UseVisualStyleBackColor = true;
            this.bnPreparation.Click += new System.EventHandler(this.bnPreparation_Click);
            // 
            // bnExit
            // 
            this.bnExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.bnExit.Location = new System.Drawing.Point(165, 69);
            this.bnExit.Margin = new System.Windows.Forms.Padding(2);
            this.bnExit.Name = "bnExit";
            this.bnExit.Size = new System.Drawing.Size(75, 23);
            this.bnExit.TabIndex = 4;
            this.bnExit.Text = "E&xit";
            this.bnExit.UseVisualStyleBackColor = true;
            this.bnExit.Click += new System.EventHandler(this.bnExit_Click);
            // 
            // tmrCheck
            // 
            this.tmrCheck.Interval = 500;
            this.tmrCheck.Tick += new System.EventHandler(this.tmrCheck_Tick);
            // 
            // lbInstructions
            // 
            this.lbInstructions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbInstructions.Location = new System.Drawing.Point(8, 7);
            this.lbInstructions.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbInstructions.Name = "lbInstructions";
            this.lbInstructions.Size = new System.Drawing.Size(228, 32);
            this.lbInstructions.TabIndex = 0;
            this.lbInstructions.Text = "<<< Instructions Instructions Instructions Instructions Instructions Instructions >" +
    ">>";
            // 
            // DeviceSelect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bnPreparation;
            this.ClientSize = new System.Drawing.Size(247, 103);
            this.Controls.Add(this.lbInstructions);
            this.Controls.Add(this.bnExit);
            this.Controls.Add(this.bnPreparation);
            this.Controls.Add(this.bnOK);
            this.Controls.Add(this.pnlMultiSelect);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DeviceSelect";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Device Selection";
            this.Shown += new System.EventHandler(this.DeviceSelect_Shown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DeviceSelect_FormClosing);
            this.pnlMultiSelect.ResumeLayout(false);
            this.pnlMultiSelect.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        Label label14;
        ComboBox cbPort;
        Panel pnlMultiSelect;
        Button bnOK;
        Button bnPreparation;
        Button bnExit;
        System.Windows.Forms.Timer tmrCheck;
        Label lbInstructions;
        #endregion

        public DeviceSelect() {
            InitializeComponent();
            this.Icon = Properties.Resources.app;


            PortListFill(false);
        }

        /// <summary>
        /// Port names from the latest PortListFill, which the timer compares with the current names
        /// to detect ports added or removed.
        /// </summary>
        private string[] LastPortList;


        private void cbPort_DropDown(object sender, EventArgs e) {
            PortListFill(false);
        }

        private void PortListFill(bool closeIfFound) {
            List<Serial.FoundDevice> devices = Serial.FindSerialDevices(@"VID_230E&PID_0302");

            var ports = Serial.usbser.GetPortNames();

            LastPortList = ports;

            // Read before Clear empties the text, so the user's choice can be restored afterwards.
            var selPort = cbPort.Text;

            cbPort.Items.Clear();

            var foundPorts = new List<string>();

            // A device counts only if its port is also in the current port-name list.
            foreach (var dev in devices) {
                if (Array.IndexOf(ports, dev.PortName) > -1) {

                    foundPorts.Add(dev.PortName);
                }
            }

            // With exactly one match no choice is needed and the combo box stays empty. When
            // called from the timer, the dialog also closes with OK.
            if (foundPorts.Count == 1) {
                NeedToShowDialog = false;
                SelectedPort = foundPorts[0];
                if (closeIfFound)
                    Done(DialogResult.OK);
                return;
            }

            NeedToShowDialog = true;


            foundPorts.Sort();
            cbPort.Items.AddRange(foundPorts.ToArray());

            // Keeps the user's choice across a refresh while its unit is still listed.
            if (!string.IsNullOrEmpty(selPort) && cbPort.Items.Contains(selPort))
                cbPort.Text = selPort;
            else {
                if (cbPort.Items.Count > 0) {
                    // Select previously selected port when opening 'connect to...' dialog
                    if (!string.IsNullOrEmpty(SelectedPort) && cbPort.Items.Contains(SelectedPort))
                        cbPort.Text = SelectedPort;
                    else
                        cbPort.SelectedIndex = 0;
                }
            }
            // The port chooser appears only with two or more matches. With none, OK is disabled
            // and only Preparation or Exit remain.
            pnlMultiSelect.Visible = (foundPorts.Count > 1);


            if (foundPorts.Count == 0) {
                lbInstructions.Text = "Unable to detect any ER430 HV Sequencer units.  Attach one, or select preparation mode.";
            } else {
                lbInstructions.Text = "Please select which ER430 HV Sequencer you would like to use.";
            }

            bnOK.Enabled = (foundPorts.Count > 0);
        }

        /// <summary>
        /// The timer stops first so a pending tick cannot refill the list or call Close again while
        /// the form closes.
        /// </summary>
        private void Done(DialogResult res) {
            tmrCheck.Stop();
            DialogResult = res;
            this.Close();
        }

        /// <summary>
        /// Escape also presses this button, since it is the form's CancelButton. This handler
        /// overrides the button's Cancel result with OK, so the caller gets OK with a null port.
        /// </summary>
        private void bnPreparation_Click(object sender, EventArgs e) {
            SelectedPort = null;
            Done(DialogResult.OK);
        }

        private void bnOK_Click(object sender, EventArgs e) {
            SelectedPort = cbPort.Text;
            Done(DialogResult.OK);
        }

        private void bnExit_Click(object sender, EventArgs e) {
            Done(DialogResult.Cancel);
        }

        private void tmrCheck_Tick(object sender, EventArgs e) {
            // find out if new or removed port

            if (LastPortList != null) {
                var bChan = false;
                var ports = System.IO.Ports.SerialPort.GetPortNames();

                // A different count means a change. With equal counts, one current name missing
                // from the old list is enough, e.g. old COM3, COM4 and new COM3, COM5.
                if (LastPortList.Length != ports.Length) bChan = true;
                else {
                    foreach (var p in ports) {
                        if (Array.IndexOf<string>(LastPortList, p) == -1) {
                            bChan = true;
                            break;
                        }
                    }
                }
                if (bChan)
                    PortListFill(true);
            }
        }

        private void DeviceSelect_Shown(object sender, EventArgs e) {
            tmrCheck.Start();
        }

        private void DeviceSelect_FormClosing(object sender, FormClosingEventArgs e) {
            tmrCheck.Stop();
        }
    }


}
