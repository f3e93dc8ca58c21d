/*
 * Edits a step program held in Data as a grid in which each row is one step: name, duration, wait
 * flag, four output settings, four digital settings, a jump target and a repeat count. Edits flow
 * from grid to program through CellEndEdit and PostEditActions, which rebuilds Data.Program from
 * every row. Changes flow the other way through FillGridFromProgram, which the row operations call
 * after changing Data.Program directly. Combo setup and the grid fill do nothing until SetDevice
 * supplies a device. Hosts listen through the delegate fields, and the Updating flag keeps
 * RowChanged quiet while the grid is refilled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using QuadSequencer.HW;

namespace QuadSequencer.Forms {
    public partial class ProgramEditor: UserControl {
        /// <summary>
        /// Null until SetDevice. While it is null, SetupDGVFixedCombos, SetGridComboOptions and
        /// FillGridFromProgram return at once, so the calls in the constructor leave the grid
        /// empty. NewRow, LoadFrom and SaveTo dereference it without a check.
        /// </summary>
        private I430 Device;

        public delegate void ProgramUpdatedEventHandler();
        /// <summary>
        /// Raised by NewData and by PostProgramUpdate, so it fires each time Data.Program has been
        /// rebuilt from the grid.
        /// </summary>
        public ProgramUpdatedEventHandler ProgramUpdated;

        public delegate void DirtyStateChangedEventHandler();
        public DirtyStateChangedEventHandler DirtyStateChanged;

        public delegate void FilenameChangedEventHandler();
        public FilenameChangedEventHandler FilenameChanged;

        /// <summary>
        /// n is the current row index, or -1 when there is no current cell or no rows; only that -1
        /// case sets emptyProgram. For example, with three rows and row 2 current the call is (2,
        /// false, true, false).
        /// </summary>
        public delegate void RowChangedEventHandler(int n, bool first, bool last, bool emptyProgram);
        public RowChangedEventHandler RowChanged;

        /// <summary>
        /// Null under the designer and a fresh QHVS otherwise. NewData replaces it as a whole.
        /// </summary>
        public QHVS Data;

        /// <summary>
        /// Index q in both arrays is output or digital channel q. StepForRow, GotoOutput and
        /// GotoDigital rely on that order.
        /// </summary>
        private DataGridViewComboBoxColumn[] OutputColumns;
        private DataGridViewComboBoxColumn[] IOColumns;
        /// <summary>
        /// True only inside FillGridFromProgram, where Rows.Clear and Rows.Add move the current
        /// cell. CellChanged ignores those moves.
        /// </summary>
        private bool Updating = false;
        private bool _CrossMode = false;

        private string _CurrentFilename = null;
        private bool _Dirty;
        private bool Running;
        private bool CompactMode;

        /// <summary>
        /// Setting it repaints the output headers at once.
        /// </summary>
        public bool CrossMode {
            get {
                return _CrossMode;
            }

            set {
                _CrossMode = value;
                SetCellHeaderColours();
            }
        }

        /// <summary>
        /// Every set raises FilenameChanged, even when the value is the same.
        /// </summary>
        public string CurrentFilename {
            get {
                return _CurrentFilename;
            }

            set {
                _CurrentFilename = value;
                if (FilenameChanged != null) FilenameChanged();
            }
        }

        /// <summary>
        /// Every assignment raises DirtyStateChanged, whether or not the value changed.
        /// </summary>
        public bool Dirty {
            get {
                return _Dirty;
            }

            set {
                _Dirty = value;
                if (DirtyStateChanged != null) DirtyStateChanged();
            }
        }

        #region Generic
        /// <summary>
        /// The column arrays can only be built after InitializeComponent has created the columns,
        /// and SetCellHeaderColours needs OutputColumns. Device is still null here, so the last two
        /// calls return without work.
        /// </summary>
        public ProgramEditor() {
            // In Visual Studio designer?
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime) {
                Data = null;
            } else {
                Data = new QHVS();
            }

            this.InitializeComponent();

            // Need to keep track of things happening in the table
            dgvGrid.CurrentCellChanged += CellChanged;

            OutputColumns = new DataGridViewComboBoxColumn[] { colMode1, colMode2, colMode3, colMode4, };
            IOColumns = new DataGridViewComboBoxColumn[] { colD1, colD2, colD3, colD4, };

            // All the rest need the device to be present
            SetCellHeaderColours();
            SetupDGVFixedCombos();
            FillGridFromProgram();
        }

        private void SetCellHeaderColours() {
            // Custom header BackColor only shows when EnableHeadersVisualStyles is false, so the
            // flag is switched together with the colours.
            if (CrossMode && LicenseManager.UsageMode != LicenseUsageMode.Designtime) {
                dgvGrid.EnableHeadersVisualStyles = false;
                OutputColumns[0].HeaderCell.Style.BackColor = Color.LightBlue;
                OutputColumns[1].HeaderCell.Style.BackColor = Color.LightCoral;
                OutputColumns[2].HeaderCell.Style.BackColor = Color.LightGoldenrodYellow;
                OutputColumns[3].HeaderCell.Style.BackColor = Color.DarkGray;
            } else {
                dgvGrid.EnableHeadersVisualStyles = true;
                OutputColumns[0].HeaderCell.Style.BackColor = SystemColors.Control;
                OutputColumns[1].HeaderCell.Style.BackColor = SystemColors.Control;
                OutputColumns[2].HeaderCell.Style.BackColor = SystemColors.Control;
                OutputColumns[3].HeaderCell.Style.BackColor = SystemColors.Control;
            }
        }

        public void CellChanged(object sender, EventArgs e) {
            // Returns during refills, or when no host has attached a handler.
            if (Updating || RowChanged == null) return;

            if (dgvGrid.CurrentCell == null || dgvGrid.RowCount == 0) {
                // The empty-grid case reports row -1 with first, last and emptyProgram all set.
                RowChanged(-1, true, true, true);
                return;
            }

            int n = dgvGrid.CurrentCell.RowIndex;

            bool first = n == 0;
            bool last = n == dgvGrid.RowCount - 1;

            RowChanged(n, first, last, false);
        }

        public void EndEditing() {
            dgvGrid.EndEdit();
        }

        /// <summary>
        /// A negative n only clears the selection.
        /// </summary>
        public void SelectRow(int n) {
            dgvGrid.ClearSelection();
            if (n < 0) return;
            dgvGrid.Rows[n].Selected = true;
        }

        /// <summary>
        /// The grid is filled before hosts are told. The filename is then cleared and Dirty set
        /// false, and finally the current row is reported through CellChanged.
        /// </summary>
        public void NewData(QHVS newData) {
            Data = newData;
            FillGridFromProgram();
            if (ProgramUpdated != null) ProgramUpdated();
            CurrentFilename = null;
            Dirty = false;
            CellChanged(null, null);
        }
        #endregion

        #region DataGridView Related
        private void dgv_DataError(object sender, DataGridViewDataErrorEventArgs e) {
            // Stops in an attached debugger. The handler neither rethrows nor sets ThrowException.
            System.Diagnostics.Debugger.Break();
        }

        /// <summary>
        /// Committing on every dirty change writes a combo pick or a checkbox toggle into the cell
        /// value straight away, not only when the cell is left.
        /// </summary>
        private void dgv_CurrentCellDirtyStateChanged(object sender, EventArgs e) {
            DataGridView view = sender as DataGridView;
            if (view.IsCurrentCellDirty)
                view.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        /// <summary>
        /// The grid reuses its editing controls across cells, so the handlers are detached first.
        /// Without that, handlers would pile up or apply to the wrong column. Duration then accepts
        /// decimal keys, Count accepts integer keys, and the output columns accept typed text.
        /// </summary>
        private void dgv_NumberOnlyCheck(object sender, DataGridViewEditingControlShowingEventArgs e) {
            DataGridView view = sender as DataGridView;
            DataGridViewColumn column = view.CurrentCell.OwningColumn;

            TextBox tb = e.Control as TextBox;
            if (tb != null) {
                tb.KeyPress -= KeypressIntOnly;
                tb.KeyPress -= KeypressDoubleOnly;
            }

            DataGridViewComboBoxEditingControl cb = e.Control as DataGridViewComboBoxEditingControl;
            if (cb != null) {
                cb.Validating -= cbo_ValidateOutputVoltage;
                cb.KeyPress -= cbo_KeyPress;
            }

            if (column == colDuration) {
                if (tb != null) tb.KeyPress += KeypressDoubleOnly;
            } else if (column == colRepeatCount) {
                if (tb != null) tb.KeyPress += KeypressIntOnly;
            } else if (IsModeColumn(view.CurrentCell.ColumnIndex)) {
                if (cb != null) {
                    // The grid's default combo editor takes no free text. DropDown style lets a
                    // voltage be typed in.
                    cb.DropDownStyle = ComboBoxStyle.DropDown;
                    cb.Validating += cbo_ValidateOutputVoltage;
                    cb.KeyPress += cbo_KeyPress;
                }
            }
        }

        /// <summary>
        /// Any key closes the open list. A digit or '-' also turns off auto-complete, so a typed
        /// number is not completed from the item list.
        /// </summary>
        private void cbo_KeyPress(object sender, KeyPressEventArgs e) {
            DataGridViewComboBoxEditingControl cc = sender as DataGridViewComboBoxEditingControl;
            if (cc == null) return;

            cc.DroppedDown = false;
            if ((e.KeyChar >= '0' && e.KeyChar <= '9') || e.KeyChar == '-') {
                cc.AutoCompleteMode = AutoCompleteMode.None;
            }
        }

        /// <summary>
        /// Clicks on the header row (index -1) are ignored. On a combo cell, a single click makes
        /// it current, enters edit and opens the list.
        /// </summary>
        private void dgv_CellClick(object sender, DataGridViewCellEventArgs e) {
            DataGridView view = sender as DataGridView;
            if (e.RowIndex == -1) return;

            DataGridViewColumn hoverOver = view.Columns[e.ColumnIndex];
            if (!(hoverOver is DataGridViewComboBoxColumn)) return;

            DataGridViewComboBoxCell comboCell = (DataGridViewComboBoxCell)view[e.ColumnIndex, e.RowIndex];
            view.CurrentCell = comboCell;
            view.BeginEdit(true);

            DataGridViewComboBoxEditingControl cc = view.EditingControl as DataGridViewComboBoxEditingControl;
            if (cc != null) cc.DroppedDown = true;
        }

        /// <summary>
        /// Clears the error mark left by FillGridFromProgram, then normalises the edited cell.
        /// Duration "3" becomes "3.0", while "0.05" or unparsable text becomes empty. Count "007"
        /// becomes "7", while "0" or "-2" becomes empty. Output cells go through SetOutputVoltage.
        /// </summary>
        private void dgvGrid_CellEndEdit(object sender, DataGridViewCellEventArgs e) {
            Dirty = true;
            ShowCellToolTip(false);

            DataGridViewCell cell = dgvGrid[e.ColumnIndex, e.RowIndex];
            cell.Tag = null;
            cell.Style.BackColor = dgvGrid.DefaultCellStyle.BackColor;

            if (e.ColumnIndex == colRepeatTarget.Index) {
                EnableDisableRepeatCountColumn(e.RowIndex);
            } else if (e.ColumnIndex == colDuration.Index) {
                double d;
                string value = cell.Value as string;
                if (!String.IsNullOrEmpty(value) && Double.TryParse(value, out d) && d >= 0.1) {
                    cell.Value = d.ToString("F1");
                } else {
                    cell.Value = "";
                }
            } else if (e.ColumnIndex == colRepeatCount.Index) {
                int num;
                string value = cell.Value as string;
                if (!String.IsNullOrEmpty(value) && Int32.TryParse(value, out num) && num >= 1) {
                    cell.Value = num.ToString();
                } else {
                    cell.Value = "";
                }
            } else if (IsModeColumn(e.ColumnIndex)) {
                string value = cell.Value as string;
                int v;
                // Text that is no voltage shows the mode it is read as: a mode name, else Float.
                if (!SetOutputVoltage(cell, value)) cell.Value = QHVS.ModeName(QHVS.ModeAndVoltageFor(value, out v));
            }

            // Runs for every column, so an edited row whose jump target is empty keeps an empty,
            // read-only count cell.
            EnableDisableRepeatCountColumn(e.RowIndex);
            PostEditActions();
        }

        /// <summary>
        /// Names are made unique before the targets are checked, so targets are compared against
        /// the final names. SetGridComboOptions reads Data.Program, so it must follow
        /// UpdateProgramFromGrid.
        /// </summary>
        private void PostEditActions() {
            CheckUniqueStepNames();
            CheckRepeatTargets();
            UpdateProgramFromGrid();
            SetGridComboOptions();
        }

        /// <summary>
        /// Builds a new step from the cell values alone. An empty, non-string or unparsable
        /// duration gives 0.0, an unset Wait gives false, and the repeat count is 0 whenever no
        /// target is set.
        /// </summary>
        private QHVS.ProgramStep StepForRow(DataGridViewRow row) {
            var ps = new QHVS.ProgramStep();

            object o = row.Cells[colDuration.Index].Value;
            double d = 0;
            // A value that is not a string becomes null through 'as', so TryParse fails and the
            // duration stays 0.
            bool dCan = o != null && Double.TryParse(o as string, out d);
            ps.Duration = (dCan) ? d : 0.0;

            ps.Name = row.Cells[colName.Index].Value as string;
            o = row.Cells[colWait.Index].Value;
            ps.WaitForTrigger = o != null && (bool)o;
            ps.RepeatTargetName = row.Cells[colRepeatTarget.Index].Value as string;
            ps.RepeatCount = String.IsNullOrEmpty(ps.RepeatTargetName) ? 0 : RepeatCountForRow(row);

            // state refers to ps.State, so the writes in the loop below fill the returned step.
            QHVS.State state = ps.State;
            for (int q = 0; q < 4; q++) {
                state.Digital[q] = QHVS.IOFor(row.Cells[IOColumns[q].Index].Value as string);
                state.Output[q] = QHVS.ModeAndVoltageFor(row.Cells[OutputColumns[q].Index].Value as string, out state.Voltage[q]);
            }

            return ps;
        }

        /// <summary>
        /// Discards every step and adds a fresh one per row, so earlier step objects and their
        /// Errors are dropped. Each row's Tag is pointed at its new step.
        /// </summary>
        private void UpdateProgramFromGrid() {
            Data.Program.Clear();

            QHVS.ProgramStep ps;
            foreach (DataGridViewRow row in dgvGrid.Rows) {
                ps = StepForRow(row);
                Data.Program.Add(ps);
                row.Tag = ps;
            }

            PostProgramUpdate();
        }

        /// <summary>
        /// Tells hosts and marks the program as unsaved.
        /// </summary>
        private void PostProgramUpdate() {
            if (ProgramUpdated != null) ProgramUpdated();
            Dirty = true;
        }

        /// <summary>
        /// Checks the typed text against the grid's current cell through SetOutputVoltage. When the
        /// text is no integer, validation is cancelled.
        /// </summary>
        private void cbo_ValidateOutputVoltage(object sender, CancelEventArgs e) {
            DataGridViewComboBoxEditingControl cc = sender as DataGridViewComboBoxEditingControl;
            if (cc == null) return;

            if (!SetOutputVoltage(cc.EditingControlDataGridView.CurrentCell, cc.Text)) e.Cancel = true;
        }

        /// <summary>
        /// Applies a typed voltage to an output cell; false when the text is no integer. It runs
        /// from the editing combo's Validating and again from CellEndEdit, because under Mono the
        /// combo is validated only when it has the focus, and only after the edit has ended.
        /// </summary>
        private bool SetOutputVoltage(DataGridViewCell cell, string text) {
            int v;
            if (!Int32.TryParse(text, out v)) return false;

            // A typed 0 is stored as the Ground mode rather than as a voltage.
            if (v == 0) {
                cell.Value = QHVS.ModeName(QHVS.Mode.Ground);
            } else {
                // Clamps the magnitude into the range from MinVoltage to MaxVoltage and keeps the
                // sign. A value above MaxVoltage becomes MaxVoltage, and a small nonzero value is
                // raised to MinVoltage or -MinVoltage.
                if (v > I430.MaxVoltage) v = I430.MaxVoltage; else if (v < -I430.MaxVoltage) v = -I430.MaxVoltage;
                if (v >= 0 && v < I430.MinVoltage) v = I430.MinVoltage; else if (v < 0 && v > -I430.MinVoltage) v = -I430.MinVoltage;
                // While the cell is still in edit mode, the typed voltage is added to every output
                // column's item list before it is assigned. A combo cell whose value is not in its
                // Items raises DataError, so this order matters. Once the edit has ended,
                // PostEditActions rebuilds the lists.
                if (dgvGrid.IsCurrentCellInEditMode) SetGridComboOptions(v);
                cell.Value = v.ToString();
            }
            return true;
        }

        /// <summary>
        /// Lets digits, '.' and control keys such as Backspace through, so no minus sign can be
        /// typed. Text like "1.2.3" still gets in and is emptied at CellEndEdit.
        /// </summary>
        private void KeypressDoubleOnly(object sender, KeyPressEventArgs e) {
            if (!Char.IsControl(e.KeyChar) && !Char.IsDigit(e.KeyChar) && e.KeyChar != '.') {
                e.Handled = true;
            }
        }

        /// <summary>
        /// '-' is allowed as a key, but CellEndEdit empties any count below 1.
        /// </summary>
        private void KeypressIntOnly(object sender, KeyPressEventArgs e) {
            if (!Char.IsControl(e.KeyChar) && !Char.IsDigit(e.KeyChar) && e.KeyChar != '-') {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Compares grid column indices, not column objects.
        /// </summary>
        private bool IsModeColumn(int n) {
            return Array.FindIndex(OutputColumns, (x) => x.Index == n) != -1;
        }

        /// <summary>
        /// An empty, non-string, unparsable or negative value all give 0.
        /// </summary>
        private int RepeatCountForRow(DataGridViewRow row) {
            Object o = row.Cells[colRepeatCount.Index].Value;
            if (o == null) return 0;
            int v;
            if (!Int32.TryParse(o as String, out v) || v < 0) return 0;
            return v;
        }

        // The user may have changed any step names, so need to check
        // that the Repeat Target combos are still valid
        private void CheckRepeatTargets() {
            // For example, with steps named A and B, a row whose target is "C" loses its target,
            // and its count cell becomes empty and read-only.
            var stepNames = new List<string>();
            string s;

            // Compile a list of step names
            foreach (DataGridViewRow row in dgvGrid.Rows) {
                s = row.Cells[colName.Index].Value as string;
                if (!String.IsNullOrEmpty(s)) stepNames.Add(s);
            }

            // Remove incorrect repeat targets
            foreach(DataGridViewRow row in dgvGrid.Rows) {
                s = row.Cells[colRepeatTarget.Index].Value as string;
                if (!String.IsNullOrEmpty(s) && !stepNames.Contains(s)) {
                    row.Cells[colRepeatTarget.Index].Value = null;
                    EnableDisableRepeatCountColumn(row.Index);
                }
            }
        }
        #endregion

        #region Columns

        /// <summary>
        /// The output lists come from SetGridComboOptions. Every digital column gets the same list,
        /// taken from DigitalNames for the device's DigitalTTL setting, with empty names skipped.
        /// </summary>
        private void SetupDGVFixedCombos() {
            if (Data == null || Device == null) return;
            foreach (DataGridViewComboBoxColumn col in OutputColumns) {
                col.Items.Clear();
            }
            SetGridComboOptions();

            foreach (DataGridViewComboBoxColumn col in IOColumns) {
                col.Items.Clear();
            }
            foreach (string n in QHVS.DigitalNames(Device.HWSettings.DigitalTTL)) {
                if (String.IsNullOrEmpty(n)) continue;
                foreach (DataGridViewComboBoxColumn col in IOColumns) {
                    col.Items.Add(n);
                }
            }
        }

        /// <summary>
        /// Moves to output column n, which must be 0 to 3, in the row of the first selected cell,
        /// or in row 0 when nothing is selected.
        /// </summary>
        public void GotoOutput(int n) {
            if (dgvGrid.Rows.Count == 0) return;
            EndEditing();

            int row = (dgvGrid.SelectedCells.Count == 0) ? 0 : dgvGrid.SelectedCells[0].RowIndex;
            dgvGrid.CurrentCell = dgvGrid[OutputColumns[n].Index, row];
        }

        public void GotoDigital(int n) {
            // The digital columns are hidden in compact mode, so this does nothing then.
            if (dgvGrid.Rows.Count == 0 || CompactMode) return;
            EndEditing();

            int row = (dgvGrid.SelectedCells.Count == 0) ? 0 : dgvGrid.SelectedCells[0].RowIndex;
            dgvGrid.CurrentCell = dgvGrid[IOColumns[n].Index, row];
        }

        /// <summary>
        /// Read-only cells are greyed out. With forceEmptyIfRO their value is also cleared.
        /// </summary>
        private void CellReadonly(DataGridViewCell cell, bool ro, bool forceEmptyIfRO) {
            cell.ReadOnly = ro;
            cell.Style.BackColor = ro ? Color.LightGray : dgvGrid.DefaultCellStyle.BackColor;
            if (ro && forceEmptyIfRO) cell.Value = null;
        }

        /// <summary>
        /// Scans the rows top-down, and the first holder of a name keeps it. Names "A", "A", "A"
        /// become "A", "A 2", "A 3", and "A", "A 2", "A" gives the third row "A 3". Empty names are
        /// skipped and may repeat.
        /// </summary>
        private void CheckUniqueStepNames() {
            var presentNames = new List<string>();
            bool changes = false;

            foreach (DataGridViewRow row in dgvGrid.Rows) {
                string s = row.Cells[colName.Index].Value as string;

                if (!String.IsNullOrEmpty(s)) {
                    int addOn = 2;
                    var originalS = s;
                    var didChange = false;
                    while (true) {
                        if (!presentNames.Contains(s)) {
                            if (didChange) {
                                row.Cells[colName.Index].Value = s;
                                changes = true;
                            }
                            presentNames.Add(s);
                            break;
                        }
                        s = originalS + " " + addOn++;
                        didChange = true;
                    }
                }
            }
            if (changes) UpdateProgramFromGrid();
        }
        #endregion

        #region Combos
        private void SetGridComboOptions() {
            SetGridComboOptions(false, 0);
        }

        private void SetGridComboOptions(int alsoAdd) {
            SetGridComboOptions(true, alsoAdd);
        }

        /// <summary>
        /// Reads Data.Program, not the grid, so the program must be current. Each output list
        /// starts with "&lt;Enter V&gt;", Float, Ground and MeasureV, followed by the distinct
        /// ApplyV voltages in ascending order. With steps at 5 and -3 plus an extra 10, the
        /// voltages are "-3", "5", "10".
        /// </summary>
        private void SetGridComboOptions(bool extravalue, int alsoAddV) {
            var outVs = new List<int>();
            var stepNames = new List<string>();

            if (Data == null || Device == null) return;

            // Collect all the output mode voltages from the program
            // and all the step names.
            int v;
            foreach (QHVS.ProgramStep ps in Data.Program) {
                for (int col = 0; col < 4; col++) {
                    if (!String.IsNullOrEmpty(ps.Name) && !stepNames.Contains(ps.Name)) stepNames.Add(ps.Name);
                    if (ps.State.Output[col] == QHVS.Mode.ApplyV) {
                        v = ps.State.Voltage[col];
                        if (!outVs.Contains(v)) outVs.Add(v);
                    }
                }
            }

            // Adds the voltage being typed, so the cell can hold it while edit mode is still open.
            if (extravalue && !outVs.Contains(alsoAddV)) outVs.Add(alsoAddV);
            outVs.Sort();

            // Compose the required list of options for the output columns
            foreach (DataGridViewComboBoxColumn col in OutputColumns) {
                col.Items.Clear();
                col.Items.AddRange(new object[] {
                    "<Enter V>",
                    QHVS.ModeName(QHVS.Mode.Float),
                    QHVS.ModeName(QHVS.Mode.Ground),
                    QHVS.ModeName(QHVS.Mode.MeasureV)
                });
                foreach (int q in outVs) col.Items.Add(q.ToString());
            }

            // And the list for jump targets
            colRepeatTarget.Items.Clear();
            // The empty first item lets a row have no jump target. Step names follow in program
            // order, without duplicates.
            colRepeatTarget.Items.Add("");
            colRepeatTarget.Items.AddRange(stepNames.ToArray());
        }
        #endregion

        #region Program Operation
        /// <summary>
        /// The combo lists are rebuilt from the program before any row is added, so every voltage
        /// and target written into a row is already in its combo's items. After the refill, the
        /// saved current cell is restored.
        /// </summary>
        public void FillGridFromProgram() {
            if (dgvGrid == null || Data == null || Device == null) return;
            Updating = true;
            int savedCol = (dgvGrid.CurrentCell != null) ? dgvGrid.CurrentCell.ColumnIndex : 0;
            int savedRow = (dgvGrid.CurrentCell != null) ? dgvGrid.CurrentCell.RowIndex : 0;

            SetGridComboOptions();
            string[] ios = QHVS.DigitalNames(Device.HWSettings.DigitalTTL);
            dgvGrid.Rows.Clear();
            for (int i = 0; i < Data.Program.Count; i++) {
                QHVS.ProgramStep ps = Data.Program[i];
                QHVS.State st = ps.State;

                // Durations below 0.1 show blank. ApplyV outputs show their voltage and other
                // modes show their name. Digital values index DigitalNames by enum value, and a
                // count of 0 shows blank.
                int rowNum = dgvGrid.Rows.Add(
                    ps.Name ?? "",
                    (ps.Duration < 0.1) ? "" : ps.Duration.ToString(),
                    ps.WaitForTrigger,
                    (st.Output[0] == QHVS.Mode.ApplyV) ? st.Voltage[0].ToString() : QHVS.ModeName(st.Output[0]),
                    (st.Output[1] == QHVS.Mode.ApplyV) ? st.Voltage[1].ToString() : QHVS.ModeName(st.Output[1]),
                    (st.Output[2] == QHVS.Mode.ApplyV) ? st.Voltage[2].ToString() : QHVS.ModeName(st.Output[2]),
                    (st.Output[3] == QHVS.Mode.ApplyV) ? st.Voltage[3].ToString() : QHVS.ModeName(st.Output[3]),
                    ios[(int)st.Digital[0]],
                    ios[(int)st.Digital[1]],
                    ios[(int)st.Digital[2]],
                    ios[(int)st.Digital[3]],
                    ps.RepeatTargetName ?? "",
                    (ps.RepeatCount > 0) ? ps.RepeatCount.ToString() : ""
                );

                DataGridViewRow dgvRow = dgvGrid.Rows[rowNum];
                dgvRow.Tag = ps;
                EnableDisableRepeatCountColumn(rowNum);

                // Each error turns one cell salmon and stores its description in the cell Tag for
                // the tooltip. Unlisted columns fall back to the Name cell.
                if (ps.Errors.Count > 0) {
                    DataGridViewCell gridCell;
                    foreach (QHVS.ProgramStep.ErrorItem ei in ps.Errors) {
                        switch (ei.ErrorColumn) {
                        case QHVS.ProgramStep.ErrorItem.Column.Name:
                        default:
                            gridCell = dgvRow.Cells[colName.Index];
                            break;
                        case QHVS.ProgramStep.ErrorItem.Column.Duration:
                            gridCell = dgvRow.Cells[colDuration.Index];
                            break;
                        case QHVS.ProgramStep.ErrorItem.Column.Target:
                            gridCell = dgvRow.Cells[colRepeatTarget.Index];
                            break;
                        case QHVS.ProgramStep.ErrorItem.Column.Count:
                            gridCell = dgvRow.Cells[colRepeatCount.Index];
                            break;
                        }
                        gridCell.Style.BackColor = Color.Salmon;
                        gridCell.Tag = ei.Description;
                    }
                }
            }
            Updating = false;

            // The saved row is clamped to the last row. For example, row 5 becomes row 2 when
            // three rows remain. With no rows it becomes -1 and no cell is made current. Updating
            // is already false, so the host hears of the restored row.
            if (savedRow >= dgvGrid.RowCount) savedRow = dgvGrid.RowCount - 1;
            if (savedRow >= 0) dgvGrid.CurrentCell = dgvGrid[savedCol, savedRow];
        }

        // Only want repeat count to be able to be enterred when there is a repeat target
        private void EnableDisableRepeatCountColumn(int rowNum) {
            DataGridViewRow dgvRow = dgvGrid.Rows[rowNum];
            bool enableCount = !String.IsNullOrEmpty(dgvRow.Cells[colRepeatTarget.Index].Value as string);
            if (!enableCount) dgvRow.Cells[colRepeatCount.Index].Value = null;
            CellReadonly(dgvRow.Cells[colRepeatCount.Index], !enableCount, true);
        }

        /// <summary>
        /// The first point at which the combos and the grid get filled.
        /// </summary>
        public void SetDevice(I430 dev) {
            Device = dev;
            HWSettingsChanged();
        }

        public void HWSettingsChanged() {
            SetupDGVFixedCombos();
            FillGridFromProgram();
        }

        /// <summary>
        /// The whole grid is read-only while running, and the count cells switch format.
        /// </summary>
        public void Runmode(bool running) {
            this.Running = running;
            dgvGrid.ReadOnly = running;
            UpdateCounts();
        }

        /// <summary>
        /// Row n is assumed to show Data.Program[n]. While running, a step with RepeatCount 5 and
        /// RepeatCountdown 2 shows "3 of 5". Steps with a count of 0 are left as they are.
        /// </summary>
        public void UpdateCounts() {
            int n = 0;
            foreach (QHVS.ProgramStep ps in Data.Program) {
                if (ps.RepeatCount > 0) dgvGrid[colRepeatCount.Index, n].Value = Running ? (ps.RepeatCount - ps.RepeatCountdown) + " of " + ps.RepeatCount : ps.RepeatCount.ToString();
                n++;
            }
        }

        /// <summary>
        /// Hides the digital, wait, jump and count columns, and moves the thick divider from Output
        /// 4 to Duration.
        /// </summary>
        public void CompactView(bool compact) {
            CompactMode = compact;
            bool vis = !compact;
            foreach (var col in IOColumns) col.Visible = vis;
            colRepeatCount.Visible = vis;
            colRepeatTarget.Visible = vis;
            colWait.Visible = vis;
            colMode4.DividerWidth = (compact) ? 0 : 2;
            colDuration.DividerWidth = (compact) ? 2 : 0;
        }

        /// <summary>
        /// Values follow the designer's column order: Float outputs, the first digital name, and an
        /// empty target and count.
        /// </summary>
        private object [] NewRow() {
            var ios = QHVS.DigitalNames(Device.HWSettings.DigitalTTL);
            return new object[] {
                    "",
                    "",
                    false,
                    QHVS.ModeName(QHVS.Mode.Float),
                    QHVS.ModeName(QHVS.Mode.Float),
                    QHVS.ModeName(QHVS.Mode.Float),
                    QHVS.ModeName(QHVS.Mode.Float),
                    ios[0],
                    ios[0],
                    ios[0],
                    ios[0],
                    "",
                    ""
                };
        }

        /// <summary>
        /// Keeps the current column and appends the new row, whose count cell stays read-only
        /// because it has no target.
        /// </summary>
        public int AddBlankRow() {
            EndEditing();
            int col = (dgvGrid.CurrentCell != null) ? dgvGrid.CurrentCell.ColumnIndex : colName.Index;
            int rowNum = dgvGrid.Rows.Add(NewRow());
            EnableDisableRepeatCountColumn(rowNum);

            dgvGrid.CurrentCell = dgvGrid[col, rowNum];
            UpdateProgramFromGrid();
            PostProgramUpdate();
            return rowNum;
        }

        /// <summary>
        /// Inserts at the current row index, so the new row sits above the old current row, which
        /// moves down one.
        /// </summary>
        public int InsertBlankRow() {
            EndEditing();
            if (dgvGrid.Rows.Count == 0 || dgvGrid.CurrentCell == null) {
                return AddBlankRow();
            }

            int n = dgvGrid.CurrentCell.RowIndex;
            int col = (dgvGrid.CurrentCell != null) ? dgvGrid.CurrentCell.ColumnIndex : colName.Index;
            dgvGrid.Rows.Insert(n, NewRow());
            EnableDisableRepeatCountColumn(n);

            dgvGrid.CurrentCell = dgvGrid[col, n];
            UpdateProgramFromGrid();
            PostProgramUpdate();
            return n;
        }

        /// <summary>
        /// Removes only the row of the first selected cell. PostEditActions then clears any jump
        /// targets that named the deleted step.
        /// </summary>
        public void DeleteSelectedRows() {
            EndEditing();
            if (dgvGrid.SelectedCells.Count == 0) return;

            int n = dgvGrid.SelectedCells[0].RowIndex;
            dgvGrid.Rows.RemoveAt(n);
            UpdateProgramFromGrid();

            PostEditActions();
        }

        /// <summary>
        /// Syncs the program first so the copy includes grid edits. The copy goes below the
        /// original, so CheckUniqueStepNames renames the copy: a copy of "A" becomes "A 2".
        /// </summary>
        public void DuplicateRow() {
            EndEditing();
            if (dgvGrid.CurrentCell == null) return;

            int n = dgvGrid.CurrentCell.RowIndex;
            if (n < 0 || n > dgvGrid.RowCount) return;

            UpdateProgramFromGrid();
            Data.Program.Insert(n + 1, new QHVS.ProgramStep(Data.Program[n]));
            FillGridFromProgram();

            CheckUniqueStepNames();
            PostProgramUpdate();
        }

        /// <summary>
        /// The current cell is moved to n-1 before the refill, so FillGridFromProgram restores the
        /// cursor onto the moved step.
        /// </summary>
        public void MoveRowUp() {
            EndEditing();
            if (dgvGrid.CurrentCell == null) return;

            int n = dgvGrid.CurrentCell.RowIndex;
            if (n < 1 || n > dgvGrid.RowCount) return;

            UpdateProgramFromGrid();
            QHVS.ProgramStep ps = Data.Program[n - 1];
            Data.Program[n - 1] = Data.Program[n];
            Data.Program[n] = ps;
            dgvGrid.CurrentCell = dgvGrid[dgvGrid.CurrentCell.ColumnIndex, n - 1];
            FillGridFromProgram();
            PostProgramUpdate();
        }

        /// <summary>
        /// The last row (index RowCount-1) cannot move down.
        /// </summary>
        public void MoveRowDown() {
            EndEditing();
            if (dgvGrid.CurrentCell == null) return;

            int n = dgvGrid.CurrentCell.RowIndex;
            if (n < 0 || n > dgvGrid.RowCount - 2) return;

            UpdateProgramFromGrid();
            QHVS.ProgramStep ps = Data.Program[n + 1];
            Data.Program[n + 1] = Data.Program[n];
            Data.Program[n] = ps;
            dgvGrid.CurrentCell = dgvGrid[dgvGrid.CurrentCell.ColumnIndex, n + 1];
            FillGridFromProgram();
            PostProgramUpdate();
        }

        /// <summary>
        /// Built from the current row's cells rather than Data.Program, so it includes edits not
        /// yet synced. Returns null when there is no current cell.
        /// </summary>
        public QHVS.State StateForCurrentRow() {
            EndEditing();
            if (dgvGrid.CurrentCell == null) return null;

            var row = dgvGrid.Rows[dgvGrid.CurrentCell.RowIndex];
            var ps = StepForRow(row);
            return ps == null ? null : ps.State;
        }
        #endregion

        #region File Operations
        public void NewEmptyProgram() {
            NewData(new QHVS());
        }

        /// <summary>
        /// A missing file is ignored without notice. CurrentFilename is set to the file only when
        /// setCurrentFilename is true, and otherwise stays null.
        /// </summary>
        public void LoadFrom(string filename, bool setCurrentFilename) {
            if (!File.Exists(filename)) return;

            QSeqFile loaded = QSeqFile.LoadFrom(filename);

            NewData(loaded.QHVS);
            Device.HWSettings = loaded.HWSettings;

            CurrentFilename = setCurrentFilename ? filename : null;
            Dirty = false;
        }

        /// <summary>
        /// Syncs the grid into Data first so that recent edits are written. Dirty is cleared only
        /// after UpdateProgramFromGrid has set it true.
        /// </summary>
        public void SaveTo(string filename) {
            UpdateProgramFromGrid();
            QSeqFile toSave = new QSeqFile {
                QHVS = Data,
                HWSettings = Device.HWSettings
            };

            toSave.SaveTo(filename);
            CurrentFilename = filename;
            Dirty = false;
        }
        #endregion

        #region ToolTip Errors
        private void dgvGrid_CellEnter(object sender, DataGridViewCellEventArgs e) {
            ShowCellToolTip(true);
        }

        /// <summary>
        /// Shows the error text that FillGridFromProgram stored in the current cell's Tag. Cells
        /// without such text show nothing, and CellEndEdit clears the Tag.
        /// </summary>
        public void ShowCellToolTip(bool show) {
            DataGridViewCell cell = dgvGrid.CurrentCell;
            if (!show || cell == null) {
                toolTip1.Hide(dgvGrid);
                return;
            }

            string s = cell.Tag as string;
            if (String.IsNullOrEmpty(s)) return;

            Rectangle rect = dgvGrid.GetCellDisplayRectangle(cell.ColumnIndex, cell.RowIndex, false);

            // Placed one pixel to the right of the cell and one pixel above its top.
            toolTip1.Show(s, dgvGrid, rect.X + cell.Size.Width + 1, rect.Y - 1);
        }

        private void dgvGrid_CellLeave(object sender, DataGridViewCellEventArgs e) {
            ShowCellToolTip(false);
        }
        #endregion
    }
}
