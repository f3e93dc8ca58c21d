/*
 * Builds a fixed-size dialog with the program's icon, its name, a version line and one OK button.
 * The constructor fills in the icon from the program's resources and the version from
 * Program.VerString().
 */
using System;
using System.Windows.Forms;

namespace QuadSequencer.Forms
{
    /// <summary>
    /// Shows the program's name, version and icon.
    /// </summary>
    public class About : Form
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
            this.pbIcon = new System.Windows.Forms.PictureBox();
            this.lbName = new System.Windows.Forms.Label();
            this.lbVersion = new System.Windows.Forms.Label();
            this.bnOK = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // pbIcon
            // 
            this.pbIcon.Location = new System.Drawing.Point(12, 12);
            this.pbIcon.Name = "pbIcon";
            this.pbIcon.Size = new System.Drawing.Size(32, 32);
            this.pbIcon.TabStop = false;
            // 
            // lbName
            // 
            this.lbName.AutoSize = true;
            this.lbName.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 12F, System.Drawing.FontStyle.Bold);
            this.lbName.Location = new System.Drawing.Point(56, 12);
            this.lbName.Name = "lbName";
            this.lbName.Text = "QuadSequencer";
            // 
            // lbVersion
            // 
            this.lbVersion.AutoSize = true;
            this.lbVersion.Location = new System.Drawing.Point(58, 36);
            this.lbVersion.Name = "lbVersion";
            // 
            // bnOK
            // 
            this.bnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bnOK.Location = new System.Drawing.Point(157, 64);
            this.bnOK.Name = "bnOK";
            this.bnOK.Size = new System.Drawing.Size(75, 23);
            this.bnOK.TabIndex = 0;
            this.bnOK.Text = "OK";
            // 
            // About
            // 
            this.AcceptButton = this.bnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bnOK;
            this.ClientSize = new System.Drawing.Size(244, 99);
            this.Controls.Add(this.pbIcon);
            this.Controls.Add(this.lbName);
            this.Controls.Add(this.lbVersion);
            this.Controls.Add(this.bnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "About";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "About QuadSequencer";
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// bnOK is both AcceptButton and CancelButton, so Enter and Escape each close the dialog
        /// with DialogResult.OK.
        /// </summary>
        private PictureBox pbIcon;
        private Label lbName;
        private Label lbVersion;
        private Button bnOK;

        #endregion

        public About()
        {
            InitializeComponent();
            Icon = Properties.Resources.app;
            // The picture box copies the form's Icon, so the Icon must be set on the line above
            // before this runs.
            pbIcon.Image = Icon.ToBitmap();
            lbVersion.Text = "Version " + Program.VerString();
        }
    }
}
