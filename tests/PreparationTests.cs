/*
 * Checks Preparation mode, where the main window drives a Sim430 whose Fake430 dialog stands in
 * for the unit, and the rules that simulated unit keeps. Labels gathers the text of the dialog's
 * labels so tests can look for what it shows.
 */
using System.Windows.Forms;
using NUnit.Framework;
using QuadSequencer.Forms;
using QuadSequencer.HW;
using static QuadSequencer.Tests.Harness;

namespace QuadSequencer.Tests
{
  [TestFixture]
  public class PreparationTests
  {
    [SetUp]
    public void SetUp() { Reset(); }

    [Test]
    public void PreparationRunsOnTheSimulatedUnit()
    {
      var form = StartPreparation();
      try
      {
        Assert.IsInstanceOf<Sim430>(Device(form));
        var fake = Fake(form);
        // The simulated unit's dialog is shown from the start.
        Assert.IsTrue(fake.Visible);

        Arm(form);
        // Run is enabled once the unit is armed.
        Assert.IsTrue(Get<ToolStripMenuItem>(form, "runToolStripMenuItem").Enabled);

        // Immediate tab: output 1 at 500 V, output 2 grounded.
        Get<TabControl>(form, "tabControl1").SelectedTab = Get<TabPage>(form, "tbImmediate");
        TypeOutputs(form, "500", "Ground");
        Click(form, "bnApply");
        // The unit shows output 1 as ApplyV 500 V and output 2 as Ground, and the device's reading
        // follows.
        StringAssert.Contains("ApplyV 500 V", Labels(fake));
        StringAssert.Contains("Ground", Labels(fake));
        Assert.AreEqual(500, Device(form).Readings[0].Voltage);

        Click(form, "disarmToolStripMenuItem");
        Assert.IsFalse(fake.Armed);

        // Closing the dialog hides it, and the menu item shows the same dialog again.
        fake.Close();
        Assert.IsFalse(fake.Visible);
        Click(form, "simulatedER430ToolStripMenuItem");
        Assert.IsTrue(fake.Visible);
      }
      finally
      {
        Close(form);
      }
    }

    [Test]
    public void SimulatedUnitRules()
    {
      var form = StartPreparation();
      try
      {
        var fake = Fake(form);
        // Arming needs the interlock closed, and opening it disarms.
        Assert.IsFalse(Get<CheckBox>(fake, "cbArmed").Enabled);
        fake.Interlock = true;
        Assert.IsTrue(Get<CheckBox>(fake, "cbArmed").Enabled);
        fake.Armed = true;
        fake.Interlock = false;
        Assert.IsFalse(fake.Armed);

        // One press of Trigger is collected once.
        Get<Button>(fake, "bnTrigger").PerformClick();
        // The first read returns the press and clears the latch.
        Assert.IsTrue(fake.TriggerLatch);
        Assert.IsFalse(fake.TriggerLatch);

        // A MeasureV output keeps the outside voltage the user set; Float and Ground read 0.
        var nudV = Get<NumericUpDown[]>(fake, "nudV");
        nudV[0].Value = 120;
        nudV[1].Value = 300;
        nudV[2].Value = 400;
        fake.Apply(State("MeasureV", "Ground", "250"));
        // Output 1 reads the 120 set by hand, output 2 reads 0 despite the 300, output 3 reads the
        // applied 250 instead of the 400, and output 4, never set, reads 0.
        Assert.AreEqual(new[] { 120, 0, 250, 0 }, new[] { fake.GetV(0), fake.GetV(1), fake.GetV(2), fake.GetV(3) });

        // Control lines are named as the settings say.
        var hws = new HardwareSettings { DigitalTTL = true };
        fake.Apply(hws);
        // With DigitalTTL, the first control line is labelled High.
        StringAssert.Contains("Control 1: High", Labels(fake));
      }
      finally
      {
        Close(form);
      }
    }

    static string Labels(Form f)
    {
      string all = "";
      // Only labels placed directly on the form are read, not those inside containers.
      foreach (Control c in f.Controls) if (c is Label) all += c.Text + "\n";
      return all;
    }
  }
}
