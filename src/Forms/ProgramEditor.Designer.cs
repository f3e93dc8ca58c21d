namespace QuadSequencer.Forms {
    partial class ProgramEditor {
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.dgvGrid = new QuadSequencer.DblBuffDataGridView();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDuration = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colWait = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colMode1 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colMode2 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colMode3 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colMode4 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colD1 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colD2 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colD3 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colD4 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colRepeatTarget = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colRepeatCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvGrid
            // 
            this.dgvGrid.AllowUserToAddRows = false;
            this.dgvGrid.AllowUserToDeleteRows = false;
            this.dgvGrid.AllowUserToResizeRows = false;
            this.dgvGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colName,
            this.colDuration,
            this.colWait,
            this.colMode1,
            this.colMode2,
            this.colMode3,
            this.colMode4,
            this.colD1,
            this.colD2,
            this.colD3,
            this.colD4,
            this.colRepeatTarget,
            this.colRepeatCount});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvGrid.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgvGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvGrid.Location = new System.Drawing.Point(0, 0);
            this.dgvGrid.MultiSelect = false;
            this.dgvGrid.Name = "dgvGrid";
            this.dgvGrid.RowHeadersVisible = false;
            this.dgvGrid.ShowCellToolTips = false;
            this.dgvGrid.Size = new System.Drawing.Size(968, 287);
            this.dgvGrid.TabIndex = 2;
            this.dgvGrid.CellLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvGrid_CellLeave);
            this.dgvGrid.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvGrid_CellEndEdit);
            this.dgvGrid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellClick);
            this.dgvGrid.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgv_NumberOnlyCheck);
            this.dgvGrid.CurrentCellDirtyStateChanged += new System.EventHandler(this.dgv_CurrentCellDirtyStateChanged);
            this.dgvGrid.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgv_DataError);
            this.dgvGrid.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvGrid_CellEnter);
            // 
            // colName
            // 
            this.colName.Frozen = true;
            this.colName.HeaderText = "Name";
            this.colName.Name = "colName";
            this.colName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colName.Width = 70;
            // 
            // colDuration
            // 
            this.colDuration.Frozen = true;
            this.colDuration.HeaderText = "Duration";
            this.colDuration.Name = "colDuration";
            this.colDuration.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colDuration.Width = 70;
            // 
            // colWait
            // 
            this.colWait.DividerWidth = 2;
            this.colWait.Frozen = true;
            this.colWait.HeaderText = "Wait";
            this.colWait.Name = "colWait";
            this.colWait.Width = 40;
            // 
            // colMode1
            // 
            this.colMode1.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            this.colMode1.Frozen = true;
            this.colMode1.HeaderText = "Output 1";
            this.colMode1.Name = "colMode1";
            this.colMode1.Width = 70;
            // 
            // colMode2
            // 
            this.colMode2.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            this.colMode2.Frozen = true;
            this.colMode2.HeaderText = "Output 2";
            this.colMode2.Name = "colMode2";
            this.colMode2.Width = 70;
            // 
            // colMode3
            // 
            this.colMode3.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            this.colMode3.Frozen = true;
            this.colMode3.HeaderText = "Output 3";
            this.colMode3.Name = "colMode3";
            this.colMode3.Width = 70;
            // 
            // colMode4
            // 
            this.colMode4.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            this.colMode4.DividerWidth = 2;
            this.colMode4.Frozen = true;
            this.colMode4.HeaderText = "Output 4";
            this.colMode4.Name = "colMode4";
            this.colMode4.Width = 70;
            // 
            // colD1
            // 
            this.colD1.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            this.colD1.HeaderText = "Control 1";
            this.colD1.Name = "colD1";
            this.colD1.Width = 70;
            // 
            // colD2
            // 
            this.colD2.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            this.colD2.HeaderText = "Control 2";
            this.colD2.Name = "colD2";
            this.colD2.Width = 70;
            // 
            // colD3
            // 
            this.colD3.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            this.colD3.HeaderText = "Control 3";
            this.colD3.Name = "colD3";
            this.colD3.Width = 70;
            // 
            // colD4
            // 
            this.colD4.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            this.colD4.DividerWidth = 2;
            this.colD4.HeaderText = "Control 4";
            this.colD4.Name = "colD4";
            this.colD4.Width = 70;
            // 
            // colRepeatTarget
            // 
            this.colRepeatTarget.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            this.colRepeatTarget.HeaderText = "Jump To";
            this.colRepeatTarget.Name = "colRepeatTarget";
            this.colRepeatTarget.Width = 70;
            // 
            // colRepeatCount
            // 
            this.colRepeatCount.HeaderText = "Count";
            this.colRepeatCount.Name = "colRepeatCount";
            this.colRepeatCount.Width = 70;
            // 
            // ProgramEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dgvGrid);
            this.Name = "ProgramEditor";
            this.Size = new System.Drawing.Size(968, 287);
            ((System.ComponentModel.ISupportInitialize)(this.dgvGrid)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private DblBuffDataGridView dgvGrid;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDuration;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colWait;
        private System.Windows.Forms.DataGridViewComboBoxColumn colMode1;
        private System.Windows.Forms.DataGridViewComboBoxColumn colMode2;
        private System.Windows.Forms.DataGridViewComboBoxColumn colMode3;
        private System.Windows.Forms.DataGridViewComboBoxColumn colMode4;
        private System.Windows.Forms.DataGridViewComboBoxColumn colD1;
        private System.Windows.Forms.DataGridViewComboBoxColumn colD2;
        private System.Windows.Forms.DataGridViewComboBoxColumn colD3;
        private System.Windows.Forms.DataGridViewComboBoxColumn colD4;
        private System.Windows.Forms.DataGridViewComboBoxColumn colRepeatTarget;
        private System.Windows.Forms.DataGridViewTextBoxColumn colRepeatCount;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
