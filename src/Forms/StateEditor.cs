/*
 * Edits one state of four outputs, each with a mode-or-voltage combo box and a digital-line check
 * box, and publishes it as a QHVS.State. LoadFrom pushes a state into the controls while
 * Initialising suppresses change handling. User edits then flow through ComboChanged or
 * DigitalChanged into UpdateResult, which rebuilds Result from all four control pairs and raises
 * OnResultChanged. Key presses and validation turn the combo text into a mode name or a voltage
 * within the hardware limits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace QuadSequencer.Forms
{
    public class StateEditor : UserControl
    {
        /// <summary>
        /// Pairs the controls of one output; the ControlSet index 0 to 3 matches the output index
        /// in the QHVS.State arrays.
        /// </summary>
        private class ControlGroup
        {
            public ComboBox Mode;
            public CheckBox Digital;

            public ControlGroup(ComboBox comboBox, CheckBox checkBox)
            {
                Mode = comboBox;
                Digital = checkBox;
            }
        }

        #region Component Designer generated code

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

        private void InitializeComponent()
        {
            this.cbd4 = new System.Windows.Forms.CheckBox();
            this.cbd3 = new System.Windows.Forms.CheckBox();
            this.cbd2 = new System.Windows.Forms.CheckBox();
            this.cbd1 = new System.Windows.Forms.CheckBox();
            this.labelC3 = new System.Windows.Forms.Label();
            this.labelC4 = new System.Windows.Forms.Label();
            this.labelC1 = new System.Windows.Forms.Label();
            this.labelC2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.cbC3 = new System.Windows.Forms.ComboBox();
            this.cbC2 = new System.Windows.Forms.ComboBox();
            this.cbC4 = new System.Windows.Forms.ComboBox();
            this.cbC1 = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // cbd4
            // 
            this.cbd4.AutoSize = true;
            this.cbd4.Location = new System.Drawing.Point(117, 108);
            this.cbd4.Name = "cbd4";
            this.cbd4.Size = new System.Drawing.Size(15, 14);
            this.cbd4.TabIndex = 57;
            this.cbd4.UseVisualStyleBackColor = true;
            this.cbd4.CheckedChanged += new System.EventHandler(this.DigitalChanged);
            // 
            // cbd3
            // 
            this.cbd3.AutoSize = true;
            this.cbd3.Location = new System.Drawing.Point(96, 108);
            this.cbd3.Name = "cbd3";
            this.cbd3.Size = new System.Drawing.Size(15, 14);
            this.cbd3.TabIndex = 56;
            this.cbd3.UseVisualStyleBackColor = true;
            this.cbd3.CheckedChanged += new System.EventHandler(this.DigitalChanged);
            // 
            // cbd2
            // 
            this.cbd2.AutoSize = true;
            this.cbd2.Location = new System.Drawing.Point(75, 108);
            this.cbd2.Name = "cbd2";
            this.cbd2.Size = new System.Drawing.Size(15, 14);
            this.cbd2.TabIndex = 59;
            this.cbd2.UseVisualStyleBackColor = true;
            this.cbd2.CheckedChanged += new System.EventHandler(this.DigitalChanged);
            // 
            // cbd1
            // 
            this.cbd1.AutoSize = true;
            this.cbd1.Location = new System.Drawing.Point(54, 108);
            this.cbd1.Name = "cbd1";
            this.cbd1.Size = new System.Drawing.Size(15, 14);
            this.cbd1.TabIndex = 58;
            this.cbd1.UseVisualStyleBackColor = true;
            this.cbd1.CheckedChanged += new System.EventHandler(this.DigitalChanged);
            // 
            // labelC3
            // 
            this.labelC3.AutoSize = true;
            this.labelC3.Location = new System.Drawing.Point(-3, 57);
            this.labelC3.Name = "labelC3";
            this.labelC3.Size = new System.Drawing.Size(48, 13);
            this.labelC3.TabIndex = 48;
            this.labelC3.Text = "Output 3";
            // 
            // labelC4
            // 
            this.labelC4.AutoSize = true;
            this.labelC4.Location = new System.Drawing.Point(-3, 84);
            this.labelC4.Name = "labelC4";
            this.labelC4.Size = new System.Drawing.Size(48, 13);
            this.labelC4.TabIndex = 53;
            this.labelC4.Text = "Output 4";
            // 
            // labelC1
            // 
            this.labelC1.AutoSize = true;
            this.labelC1.Location = new System.Drawing.Point(-3, 3);
            this.labelC1.Name = "labelC1";
            this.labelC1.Size = new System.Drawing.Size(48, 13);
            this.labelC1.TabIndex = 44;
            this.labelC1.Text = "Output 1";
            // 
            // labelC2
            // 
            this.labelC2.AutoSize = true;
            this.labelC2.Location = new System.Drawing.Point(-3, 30);
            this.labelC2.Name = "labelC2";
            this.labelC2.Size = new System.Drawing.Size(48, 13);
            this.labelC2.TabIndex = 46;
            this.labelC2.Text = "Output 2";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(-3, 108);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(36, 13);
            this.label4.TabIndex = 43;
            this.label4.Text = "Digital";
            // 
            // cbC3
            // 
            this.cbC3.FormattingEnabled = true;
            this.cbC3.Location = new System.Drawing.Point(54, 54);
            this.cbC3.Name = "cbC3";
            this.cbC3.Size = new System.Drawing.Size(99, 21);
            this.cbC3.TabIndex = 49;
            this.cbC3.Validating += new System.ComponentModel.CancelEventHandler(this.ComboValidating);
            this.cbC3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ComboKeyPress);
            this.cbC3.TextChanged += new System.EventHandler(this.ComboChanged);
            // 
            // cbC2
            // 
            this.cbC2.FormattingEnabled = true;
            this.cbC2.Location = new System.Drawing.Point(54, 27);
            this.cbC2.Name = "cbC2";
            this.cbC2.Size = new System.Drawing.Size(99, 21);
            this.cbC2.TabIndex = 47;
            this.cbC2.Validating += new System.ComponentModel.CancelEventHandler(this.ComboValidating);
            this.cbC2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ComboKeyPress);
            this.cbC2.TextChanged += new System.EventHandler(this.ComboChanged);
            // 
            // cbC4
            // 
            this.cbC4.FormattingEnabled = true;
            this.cbC4.Location = new System.Drawing.Point(54, 81);
            this.cbC4.Name = "cbC4";
            this.cbC4.Size = new System.Drawing.Size(99, 21);
            this.cbC4.TabIndex = 54;
            this.cbC4.Validating += new System.ComponentModel.CancelEventHandler(this.ComboValidating);
            this.cbC4.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ComboKeyPress);
            this.cbC4.TextChanged += new System.EventHandler(this.ComboChanged);
            // 
            // cbC1
            // 
            this.cbC1.FormattingEnabled = true;
            this.cbC1.Location = new System.Drawing.Point(54, 0);
            this.cbC1.Name = "cbC1";
            this.cbC1.Size = new System.Drawing.Size(99, 21);
            this.cbC1.TabIndex = 45;
            this.cbC1.Validating += new System.ComponentModel.CancelEventHandler(this.ComboValidating);
            this.cbC1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ComboKeyPress);
            this.cbC1.TextChanged += new System.EventHandler(this.ComboChanged);
            // 
            // StateEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.cbd4);
            this.Controls.Add(this.cbd3);
            this.Controls.Add(this.cbd2);
            this.Controls.Add(this.cbd1);
            this.Controls.Add(this.labelC3);
            this.Controls.Add(this.labelC4);
            this.Controls.Add(this.labelC1);
            this.Controls.Add(this.labelC2);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cbC3);
            this.Controls.Add(this.cbC2);
            this.Controls.Add(this.cbC4);
            this.Controls.Add(this.cbC1);
            this.Name = "StateEditor";
            this.Size = new System.Drawing.Size(156, 125);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private CheckBox cbd4;
        private CheckBox cbd3;
        private CheckBox cbd2;
        private CheckBox cbd1;
        private Label labelC3;
        private Label labelC4;
        private Label labelC1;
        private Label labelC2;
        private Label label4;
        private ComboBox cbC3;
        private ComboBox cbC2;
        private ComboBox cbC4;
        private ComboBox cbC1;

        #endregion

        public delegate void ResultChanged(StateEditor sender, QHVS.State result);
        /// <summary>
        /// Raised at the end of every UpdateResult and passed the Result field itself.
        /// </summary>
        public ResultChanged OnResultChanged;

        /// <summary>
        /// Replaced by LoadFrom. UpdateResult writes into its arrays in place, so it must be set
        /// before any change event is handled; the constructor's final LoadFrom call ensures this.
        /// </summary>
        public QHVS.State Result;

        /// <summary>
        /// True while controls are set from code, so ComboChanged and DigitalChanged skip
        /// UpdateResult and OnResultChanged does not fire.
        /// </summary>
        private bool Initialising;

        private readonly ControlGroup[] ControlSet;
        /// <summary>
        /// Indexed by the combo's SelectedIndex: item 0, "&lt;Enter V&gt;", maps to ApplyV, and
        /// items 1 to 3 are named from the modes at the same positions.
        /// </summary>
        private readonly QHVS.Mode[] ComboModes = new[] { QHVS.Mode.ApplyV,
                                                          QHVS.Mode.Float,
                                                          QHVS.Mode.Ground,
                                                          QHVS.Mode.MeasureV };

        public StateEditor()
        {
            InitializeComponent();

            ControlSet = new[] { new ControlGroup(cbC1, cbd1),
                                 new ControlGroup(cbC2, cbd2),
                                 new ControlGroup(cbC3, cbd3),
                                 new ControlGroup(cbC4, cbd4) };

            Initialising = true;

            foreach (var c in ControlSet)
            {
                c.Mode.Items.AddRange(new object[] {
                        "<Enter V>",
                        QHVS.ModeName(ComboModes[1]),
                        QHVS.ModeName(ComboModes[2]),
                        QHVS.ModeName(ComboModes[3])});
                c.Mode.Text = QHVS.ModeName(QHVS.Mode.Float);
            }

            Initialising = false;

            LoadFrom(new QHVS.State());
        }

        private void ComboChanged(object sender, EventArgs e)
        {
            if (Initialising)
                return;

            if (!(sender is ComboBox))
                return;

            ComboBox c = sender as ComboBox;

            var s = c.Text;

            // A single letter is swapped for the full mode name. Setting Text raises TextChanged
            // again and that second pass reaches UpdateResult, so returning here avoids a
            // duplicate update.
            if (s == "g" || s == "G")
            {
                c.Text = QHVS.ModeName(QHVS.Mode.Ground);
                return;
            }
            if (s == "f" || s == "F")
            {
                c.Text = QHVS.ModeName(QHVS.Mode.Float);
                return;
            }
            if (s == "m" || s == "M")
            {
                c.Text = QHVS.ModeName(QHVS.Mode.MeasureV);
                return;
            }

            UpdateResult();
        }

        private void DigitalChanged(object sender, EventArgs e)
        {
            if (Initialising)
                return;

            UpdateResult();
        }

        private void UpdateResult()
        {
            for (int c = 0; c < 4; c++)
            {
                Result.Digital[c] = ControlSet[c].Digital.Checked ? QHVS.IO.LowClosed : QHVS.IO.HighOpen;

                // A value of -1 means typed text rather than a list item.
                int i = ControlSet[c].Mode.SelectedIndex;

                if (i == -1)
                {
                    int v;

                    // Typed integer text becomes ApplyV with that voltage, e.g. "250" gives ApplyV
                    // and 250; any other text gives Float at 0.
                    if (int.TryParse(ControlSet[c].Mode.Text, out v))
                    {
                        Result.Output[c] = QHVS.Mode.ApplyV;
                        Result.Voltage[c] = v;
                    }
                    else
                    {
                        Result.Voltage[c] = 0;
                        Result.Output[c] = QHVS.Mode.Float;
                    }

                }
                else
                {
                    // A picked list item always gets voltage 0, so choosing "<Enter V>" yields
                    // ApplyV at 0 until a number is typed.
                    Result.Output[c] = ComboModes[i];
                    Result.Voltage[c] = 0;
                }
            }

            if (OnResultChanged != null)
                OnResultChanged(this, Result);
        }

        public void LoadFrom(QHVS.State from)
        {
            Initialising = true;

            for (int c = 0; c < 4; c++)
            {
                // A checked box means LowClosed, the reverse of UpdateResult's mapping.
                ControlSet[c].Digital.Checked = (from.Digital[c] == QHVS.IO.LowClosed);

                if (from.Output[c] == QHVS.Mode.ApplyV)
                {
                    // A voltage is no list item. Under Mono, setting Text keeps the item selected
                    // before, which UpdateResult would read first, so the selection is cleared.
                    ControlSet[c].Mode.SelectedIndex = -1;
                    ControlSet[c].Mode.Text = from.Voltage[c].ToString();
                }
                else
                    ControlSet[c].Mode.Text = QHVS.ModeName(from.Output[c]);
            }

            // Result is built from the given state, not read back from the controls.
            Result = new QHVS.State(from);

            Initialising = false;
        }

        /// <summary>
        /// Runs when focus leaves a box. Text that is neither an integer nor the Ground, Float or
        /// MeasureV name, including "&lt;Enter V&gt;", becomes Float.
        /// </summary>
        private void ComboValidating(object sender, CancelEventArgs e)
        {
            ComboBox c = sender as ComboBox;

            if (c == null)
                return;

            var s = c.Text;

            int v;
            bool isInt = int.TryParse(s, out v);

            if (isInt)
            {
                // Zero becomes Ground. Magnitudes above MaxVoltage are cut to MaxVoltage with
                // their sign, and nonzero magnitudes below MinVoltage are raised to MinVoltage
                // with their sign.
                if (v == 0)
                    c.Text = QHVS.ModeName(QHVS.Mode.Ground);
                else
                if (v > HW.I430.MaxVoltage)
                    c.Text = HW.I430.MaxVoltage.ToString();
                else
                if (v < -HW.I430.MaxVoltage)
                    c.Text = (-HW.I430.MaxVoltage).ToString();
                else
                if (v < 0 && v > -HW.I430.MinVoltage)
                    c.Text = (-HW.I430.MinVoltage).ToString();
                else
                if (v > 0 && v < HW.I430.MinVoltage)
                    c.Text = HW.I430.MinVoltage.ToString();
            }
            else
            if (s != QHVS.ModeName(QHVS.Mode.Ground) &&
                s != QHVS.ModeName(QHVS.Mode.Float) &&
                s != QHVS.ModeName(QHVS.Mode.MeasureV))
                c.Text = QHVS.ModeName(QHVS.Mode.Float);
        }

        /// <summary>
        /// Handling these letters before the box sees them replaces the whole text with the mode
        /// name instead of inserting the letter; other keys pass through.
        /// </summary>
        private void ComboKeyPress(object sender, KeyPressEventArgs e)
        {
            if (!(sender is ComboBox))
                return;

            ComboBox c = sender as ComboBox;
            var ch = e.KeyChar;

            switch (ch)
            {
                case 'f':
                case 'F':
                    c.Text = QHVS.ModeName(QHVS.Mode.Float);
                    e.Handled = true;
                    break;
                case 'g':
                case 'G':
                    c.Text = QHVS.ModeName(QHVS.Mode.Ground);
                    e.Handled = true;
                    break;
                case 'm':
                case 'M':
                    c.Text = QHVS.ModeName(QHVS.Mode.MeasureV);
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// outputNumber is 0-based, 0 to 3; other values throw from the array access.
        /// </summary>
        public void SelectCombo(int outputNumber)
        {
            ControlSet[outputNumber].Mode.Select();
        }

        public void SelectIO(int number)
        {
            ControlSet[number].Digital.Select();
        }

        /// <summary>
        /// Outside Initialising, each text change goes through ComboChanged, so OnResultChanged can
        /// fire once per box that changes.
        /// </summary>
        public void AllFloat()
        {
            foreach (var cbx in new[] { cbC1, cbC2, cbC3, cbC4 })
            {
                cbx.Text = QHVS.ModeName(QHVS.Mode.Float);
            }
        }
    }
}
