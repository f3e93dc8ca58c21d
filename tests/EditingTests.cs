/*
 * Exercises the sequence editor of a main window on the simulated unit: row commands, normalising
 * of typed cells, column visibility, clicks on the plate, the sequence check, and the run order of
 * repeats. Every test gets a fresh window in SetUp after Reset and closes it in TearDown. Edits go
 * through the harness's EditCell, which sets a cell and then calls the grid's end-edit handler, so
 * the editor's checks run as they do when a user types. Several tests compare the grid with
 * Data.Program to see that both stay in step.
 */
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using NUnit.Framework;
using QuadSequencer.Forms;
using static QuadSequencer.Tests.Harness;

namespace QuadSequencer.Tests
{
  [TestFixture]
  public class EditingTests
  {
    Form1 form;

    [SetUp]
    public void SetUp()
    {
      Reset();
      form = StartPreparation();
    }

    [TearDown]
    public void TearDown() { Close(form); }

    string[] Names()
    {
      // The cast uses as, so a cell value that is not a string gives null instead of throwing.
      return Enumerable.Range(0, Grid(form).RowCount).Select(r => Cell(form, "colName", r) as string).ToArray();
    }

    void SelectRow(int row)
    {
      // Column 0 selects the row; DoEvents lets the grid's selection handlers run before the next
      // menu command reads the current row.
      Grid(form).CurrentCell = Grid(form)[0, row];
      Application.DoEvents();
    }

    [Test]
    public void RowCommandsAddInsertDeleteDuplicateAndMove()
    {
      // The button and the menu item each append a row, giving two rows.
      Click(form, "bnProgAdd");
      Click(form, "addRowToolStripMenuItem");
      EditCell(form, "colName", 0, "A");
      EditCell(form, "colName", 1, "B");

      SelectRow(1);
      // Insert puts an empty row above the selected B.
      Click(form, "insertRowToolStripMenuItem");
      CollectionAssert.AreEqual(new[] { "A", "", "B" }, Names());

      // The inserted row is now current, so it is the one deleted.
      Click(form, "deleteRowToolStripMenuItem");
      CollectionAssert.AreEqual(new[] { "A", "B" }, Names());

      SelectRow(1);
      // Moving B up swaps it with A; moving it down again restores the order.
      Click(form, "moveRowUpToolStripMenuItem");
      CollectionAssert.AreEqual(new[] { "B", "A" }, Names());
      Click(form, "moveRowDownToolStripMenuItem");
      CollectionAssert.AreEqual(new[] { "A", "B" }, Names());

      SelectRow(0);
      Click(form, "duplicateRowToolStripMenuItem");
      // Duplicate places the copy right after its source and gives it a " 2" suffix, since names
      // must be unique.
      CollectionAssert.AreEqual(new[] { "A", "A 2", "B" }, Names());
      // The data model holds the same three steps as the grid.
      Assert.AreEqual(3, Editor(form).Data.Program.Count);
    }

    [Test]
    public void CellEditsAreNormalised()
    {
      Click(form, "bnProgAdd");
      Click(form, "bnProgAdd");
      EditCell(form, "colDuration", 0, "5");
      // Durations are shown with one decimal place.
      Assert.AreEqual("5.0", Cell(form, "colDuration", 0));
      EditCell(form, "colDuration", 1, "0.05");
      // The test expects 0.05 to be rejected, leaving the cell empty.
      Assert.AreEqual("", Cell(form, "colDuration", 1));

      // A repeated name is renamed.
      EditCell(form, "colName", 0, "Hold");
      EditCell(form, "colName", 1, "Hold");
      Assert.AreEqual("Hold 2", Cell(form, "colName", 1));

      // A Jump To choice goes when its target is renamed.
      EditCell(form, "colRepeatTarget", 1, "Hold");
      // A repeat count of 0 is cleared like an unset one.
      EditCell(form, "colRepeatCount", 1, "0");
      Assert.AreEqual("", Cell(form, "colRepeatCount", 1));
      EditCell(form, "colName", 0, "Ramp");
      // Renaming step 0 drops row 1's jump to the old name, and the jump list offers the new name
      // instead.
      Assert.IsNull(Cell(form, "colRepeatTarget", 1));
      var targets = Get<DataGridViewComboBoxColumn>(Editor(form), "colRepeatTarget").Items.Cast<object>();
      CollectionAssert.DoesNotContain(targets, "Hold");
      CollectionAssert.Contains(targets, "Ramp");
    }

    [Test]
    public void TypedOutputVoltageIsClampedWhetherTheComboOrTheGridHasTheFocus()
    {
      Click(form, "bnProgAdd");
      var grid = Grid(form);
      int col = Get<DataGridViewColumn>(Editor(form), "colMode1").Index;
      foreach (var typed in new[] {
        new { Text = "40", Combo = true, Shows = "100", Mode = QHVS.Mode.ApplyV, Volts = 100 },
        new { Text = "5000", Combo = false, Shows = "3000", Mode = QHVS.Mode.ApplyV, Volts = 3000 },
        new { Text = "abc", Combo = false, Shows = "Float", Mode = QHVS.Mode.Float, Volts = 0 } })
      {
        // Each pass edits the same cell: 40 is raised to 100, 5000 is cut to 3000, and text that
        // is not a number falls back to Float at 0 V.
        grid.CurrentCell = grid[col, 0];
        grid.BeginEdit(true);
        var combo = (ComboBox)grid.EditingControl;
        combo.SelectedIndex = 2;
        // Typed text is no list item; Mono keeps the old item selected when Text is set in code.
        combo.SelectedIndex = -1;
        combo.Text = typed.Text;
        // Ending the edit while the combo has focus or while the grid has it must give the same
        // result; the assertion confirms the focus went where intended.
        if (typed.Combo) combo.Focus(); else grid.Focus();
        Assert.AreEqual(typed.Combo, combo.Focused);
        // DoEvents after EndEdit lets the grid's handlers write the value into the step before it
        // is read.
        grid.EndEdit();
        Application.DoEvents();

        var state = Editor(form).Data.Program[0].State;
        Assert.AreEqual(typed.Shows, grid[col, 0].Value, "typed " + typed.Text);
        Assert.AreEqual(typed.Mode, state.Output[0], "typed " + typed.Text);
        Assert.AreEqual(typed.Volts, state.Voltage[0], "typed " + typed.Text);
        // The test expects the shown value to appear in output 4's column list as well.
        CollectionAssert.Contains(Get<DataGridViewComboBoxColumn>(Editor(form), "colMode4").Items, typed.Shows);
      }
    }

    [Test]
    public void CompactViewHidesControlAndRepeatColumns()
    {
      // Compact hides the control-line and repeat columns but keeps the output mode columns;
      // unchecking brings them back.
      Get<CheckBox>(form, "cbCompact").Checked = true;
      var editor = Editor(form);
      Assert.IsFalse(Get<DataGridViewColumn>(editor, "colD1").Visible);
      Assert.IsFalse(Get<DataGridViewColumn>(editor, "colRepeatTarget").Visible);
      Assert.IsFalse(Get<DataGridViewColumn>(editor, "colRepeatCount").Visible);
      Assert.IsTrue(Get<DataGridViewColumn>(editor, "colMode1").Visible);
      Get<CheckBox>(form, "cbCompact").Checked = false;
      Assert.IsTrue(Get<DataGridViewColumn>(editor, "colD1").Visible);
    }

    [Test]
    public void ClickOnThePlateGoesToThatColumn()
    {
      Arm(form);
      Click(form, "bnProgAdd");
      var plate = Get<CrossPlate>(form, "crossPlate1");
      // Refresh redraws the plate before its arm and indicator points are read.
      plate.Refresh();

      // Output 2 is the left arm; control line 3 the third indicator.
      var arm = Get<Point>(((IList)Get<object>(plate, "Position"))[1], "ArmEnd");
      // The private click handler is called with a single left click at the arm's end.
      Call(plate, "CrossPlate_MouseClick", plate, new MouseEventArgs(MouseButtons.Left, 1, arm.X, arm.Y, 0));
      Assert.AreEqual(Get<DataGridViewColumn>(Editor(form), "colMode2").Index, Grid(form).CurrentCell.ColumnIndex);

      var io = Get<Point[]>(plate, "IOPos")[2];
      Call(plate, "CrossPlate_MouseClick", plate, new MouseEventArgs(MouseButtons.Left, 1, io.X, io.Y, 0));
      Assert.AreEqual(Get<DataGridViewColumn>(Editor(form), "colD3").Index, Grid(form).CurrentCell.ColumnIndex);
    }

    [Test]
    public void CheckSequenceShowsEachErrorAndMarksItsCell()
    {
      // Seven steps, the first six each breaking one rule: A has no duration, a second A repeats
      // the name, B has a target but no count, C has a count but no target, D aims at an unknown
      // label, and E jumps forward to F. F itself is valid.
      var q = new QHVS();
      q.Program.Add(new QHVS.ProgramStep { Name = "A" });
      q.Program.Add(new QHVS.ProgramStep { Name = "A", Duration = 1 });
      q.Program.Add(new QHVS.ProgramStep { Name = "B", Duration = 1, RepeatTargetName = "A" });
      q.Program.Add(new QHVS.ProgramStep { Name = "C", Duration = 1, RepeatCount = 2 });
      q.Program.Add(new QHVS.ProgramStep { Name = "D", Duration = 1, RepeatTargetName = "Z", RepeatCount = 1 });
      q.Program.Add(new QHVS.ProgramStep { Name = "E", Duration = 1, RepeatTargetName = "F", RepeatCount = 1 });
      q.Program.Add(new QHVS.ProgramStep { Name = "F", Duration = 1 });
      Editor(form).NewData(q);

      Click(form, "checkSequenceToolStripMenuItem");
      string text = Messages.Last();
      // All errors are reported in one message, with steps numbered from 1.
      StringAssert.StartsWith("Errors in sequence", text);
      foreach (var error in new[] { "Step #1 : A - Duration not set", "Step #2 : A - Duplicate step name",
                                    "Step #3 : B - Repeat count not set", "Step #4 : C - Repeat target not set",
                                    "Step #5 : D - Unknown jump label", "Step #6 : E - Can't jump forwards" })
      {
        StringAssert.Contains(error, text);
      }
      var duration = Grid(form)[Get<DataGridViewColumn>(Editor(form), "colDuration").Index, 0];
      // A faulty cell is coloured and its Tag holds the error text, as step 1's duration shows.
      Assert.AreEqual(Color.Salmon, duration.Style.BackColor);
      Assert.AreEqual("Duration not set", duration.Tag);

      q = new QHVS();
      q.Program.Add(new QHVS.ProgramStep { Name = "A", Duration = 1 });
      Editor(form).NewData(q);
      // The Check button runs the same check as the menu item.
      Click(form, "bnCheck");
      Assert.AreEqual("Sequence is OK.", Messages.Last());
    }

    [Test]
    public void RepeatsJumpBackAndRunTimeCountsEveryPass()
    {
      var q = new QHVS();
      q.Program.Add(new QHVS.ProgramStep { Name = "A", Duration = 1.5 });
      q.Program.Add(new QHVS.ProgramStep { Name = "B", Duration = 2, RepeatTargetName = "A", RepeatCount = 2 });
      // B jumps back to A twice more, so A and B run three times: 3 × (1.5 + 2) = 10.5 seconds.
      Assert.AreEqual(10.5, q.ProgramRunTime(), 1e-9);

      q.Program.Insert(0, new QHVS.ProgramStep { Name = "S", Duration = 1 });
      q.Program.Add(new QHVS.ProgramStep { Name = "C", Duration = 1, RepeatTargetName = "S", RepeatCount = 1 });
      // Restart resets the position before NextStep walks the steps. NextStep returns null at the
      // end and puts the step's index in n.
      q.Restart();
      var order = new System.Collections.Generic.List<int>();
      int n;
      while (q.NextStep(out n) != null) order.Add(n);
      // The inner repeat starts again on each outer pass.
      CollectionAssert.AreEqual(new[] { 0, 1, 2, 1, 2, 1, 2, 3, 0, 1, 2, 1, 2, 1, 2, 3 }, order);
    }
  }
}
