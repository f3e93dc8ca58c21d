/*
 * Drives the main window's dialogs through the harness. Each test starts a window on the simulated
 * unit, sets OnDialog to fill in and close the next modal dialog, then checks the window and the
 * device. Settings that must outlive a session are checked this way: close the window, call
 * NewStart so settings are read from file again, and open a fresh window. Each test closes its
 * window in finally, where the harness answers No to any save prompt.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using NUnit.Framework;
using QuadSequencer.Forms;
using static QuadSequencer.Tests.Harness;

namespace QuadSequencer.Tests
{
  [TestFixture]
  public class DialogTests
  {
    /// <summary>
    /// Reset removes stored settings and recent files, so each test starts from defaults.
    /// </summary>
    [SetUp]
    public void SetUp() { Reset(); }

    [Test]
    public void HardwareSetupChangesThePlateAndControlLinesAndIsKept()
    {
      var form = StartPreparation();
      try
      {
        OnDialog = d =>
        {
          // The plate starts non-linear after Reset, so the true reading checked later can only
          // come from this dialog.
          Assert.IsFalse(Get<CheckBox>(d, "cbLinearPlate").Checked);
          Get<CheckBox>(d, "cbLinearPlate").Checked = true;
          Get<CheckBox>(d, "cbDigitalTTL").Checked = true;
          // Index 2 of output 1's range list is the "25" entry, which HardwareSettings.RangeNames
          // confirms below.
          Get<ComboBox[]>(d, "cbRange")[0].SelectedIndex = 2;
          Get<Button>(d, "bnOK").PerformClick();
        };
        Click(form, "hardwareToolStripMenuItem");
        Assert.IsTrue(Get<CrossPlate>(form, "crossPlate1").Linear);
        Assert.AreEqual("25", HardwareSettings.RangeNames[Device(form).HWSettings.CurrentRangeIndex[0]]);
        // With TTL control lines, the D1 column offers High and Low.
        CollectionAssert.AreEqual(new[] { "High", "Low" }, Get<DataGridViewComboBoxColumn>(Editor(form), "colD1").Items);
        // The asterisk shows that the change marked the document unsaved.
        StringAssert.StartsWith("Untitled*", form.Text);
        Close(form);

        // Close answered No to saving, so the linear plate and TTL lines seen in the new window
        // come from the stored settings, not from a document.
        NewStart();
        form = StartPreparation();
        Assert.IsTrue(Get<CrossPlate>(form, "crossPlate1").Linear);
        CollectionAssert.AreEqual(new[] { "High", "Low" }, Get<DataGridViewComboBoxColumn>(Editor(form), "colD1").Items);

        // Cancel changes nothing.
        OnDialog = d =>
        {
          // The watcher clears OnDialog after one use, so a handler is set again for this dialog;
          // it unchecks the box and then cancels.
          Get<CheckBox>(d, "cbLinearPlate").Checked = false;
          Get<Button>(d, "bnCancel").PerformClick();
        };
        Click(form, "hardwareToolStripMenuItem");
        // Both the device's settings and the plate keep the linear setting.
        Assert.IsTrue(Device(form).HWSettings.LinearPlate);
        Assert.IsTrue(Get<CrossPlate>(form, "crossPlate1").Linear);
      }
      finally
      {
        Close(form);
      }
    }

    [Test]
    public void ChartFollowsTheReadingsAndComesBackAtTheNextStart()
    {
      var form = StartPreparation();
      try
      {
        var fake = Arm(form);
        Get<TabControl>(form, "tabControl1").SelectedTab = Get<TabPage>(form, "tbImmediate");
        TypeOutputs(form, "500", "Float", "MeasureV");
        Click(form, "bnApply");
        // Output 3 is in MeasureV, so the simulated unit reports the outside voltage of 120 set
        // here.
        Get<NumericUpDown[]>(fake, "nudV")[2].Value = 120;

        Click(form, "chartToolStripMenuItem");
        var chart = Get<Chart>(form, "ChartWindow");
        // One timer tick takes a reading; the wait lets queued events run before the history is
        // read.
        Device(form).TimerTick();
        Wait(100);
        var history = Get<IList>(chart, "History");
        var voltages = Get<double[]>(history[history.Count - 1], "Voltage");
        // Output 1 applies 500, output 2 floats and reads 0, output 3 measures the 120 set on the
        // unit, and output 4 was not typed and reads 0.
        Assert.AreEqual(new double[] { 500, 0, 120, 0 }, voltages);

        chart.Close();
        // Closing the chart clears the main window's reference, so the menu item creates a new
        // chart.
        Assert.IsNull(Get<Chart>(form, "ChartWindow"));
        Click(form, "chartToolStripMenuItem");
        chart = Get<Chart>(form, "ChartWindow");
        chart.Location = new Point(40, 50);
        chart.Size = new Size(500, 300);
        // The wait lets the move and resize be handled before the window closes.
        Wait(50);
        Close(form);

        NewStart();
        form = StartPreparation();
        // After the restart, the chart opens by itself at the place and size it last had.
        chart = Get<Chart>(form, "ChartWindow");
        Assert.IsNotNull(chart);
        Assert.AreEqual(new Rectangle(40, 50, 500, 300), new Rectangle(chart.Location, chart.Size));
      }
      finally
      {
        Close(form);
      }
    }

    [Test]
    public void AboutShowsTheVersionOfTheTitle()
    {
      var form = StartPreparation();
      try
      {
        string version = null;
        OnDialog = d =>
        {
          Assert.IsInstanceOf<About>(d);
          version = Get<Label>(d, "lbVersion").Text;
          Get<Button>(d, "bnOK").PerformClick();
        };
        Click(form, "aboutToolStripMenuItem");
        // VerString is read from Program by reflection; its text must appear both in the dialog's
        // version label and in the window title.
        var ver = (string)Call(Program, "VerString");
        StringAssert.Contains(ver, version);
        StringAssert.Contains(ver, form.Text);
      }
      finally
      {
        Close(form);
      }
    }

    [Test]
    public void SampleFileLoadsUntitled()
    {
      var form = StartPreparation();
      try
      {
        // The sample as the build places it, chosen as File → Sample Files offers it.
        var sample = Path.Combine(RepoDir, "src/bin/Debug/Sample Files/Charge and Repeat.qseq");
        // The menu item carries the file path in Tag, and the handler is called directly with it.
        var item = new ToolStripMenuItem("Charge and Repeat.qseq") { Tag = sample };
        Call(form, "SampleFileClicked", item, EventArgs.Empty);
        Assert.AreEqual(4, Grid(form).RowCount);
        Assert.AreEqual("Charge", Cell(form, "colName", 0));
        // Row 2 jumps back to row 0, so the loaded repeat target must match a loaded name.
        Assert.AreEqual("Charge", Cell(form, "colRepeatTarget", 2));
        // The sample opens as Untitled, not under its file name.
        StringAssert.StartsWith("Untitled - ", form.Text);
        Assert.IsTrue(Editor(form).Data.ProgramValid());

        // With unsaved changes it asks first.
        EditCell(form, "colName", 3, "Pause");
        // The save prompt is answered Cancel, so the sample must not load and the edited name
        // stays.
        Answer = DialogResult.Cancel;
        Call(form, "SampleFileClicked", item, EventArgs.Empty);
        StringAssert.StartsWith("Do you want to save changes to Untitled", Messages[Messages.Count - 1]);
        Assert.AreEqual("Pause", Cell(form, "colName", 3));
      }
      finally
      {
        Close(form);
      }
    }
  }
}
