namespace QuadSequencer.Forms {
	partial class CrossPlate {
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.SuspendLayout();
			// 
			// CrossPlate
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "CrossPlate";
			this.Size = new System.Drawing.Size(253, 149);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.CrossPlate_Paint);
			this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.CrossPlate_MouseClick);
			this.Resize += new System.EventHandler(this.CrossPlate_Resize);
			this.ResumeLayout(false);
		}
	}
}
