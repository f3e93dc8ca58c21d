/*
 * NUnit tests drive the sequencer form through running, pausing, stopping, disarming, immediate
 * apply and the state editor, with a fake unit armed in its place. SetUp builds the form, arms it
 * and subscribes to device updates, recording each state as "output 1/output 2". Tests load a
 * program through the editor, click menu items by name, then wait or pump until a condition holds
 * and compare the recorded states. Private controls and handlers are reached by name through the
 * Harness helpers Get and Call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;
using QuadSequencer.Forms;
using static QuadSequencer.Tests.Harness;

namespace QuadSequencer.Tests
{
  [TestFixture]
  public class RunTests
  {
    Form1 form;
    Fake430 fake;
    List<string> applied;

    [SetUp]
    public void SetUp()
    {
      Reset();
      form = StartPreparation();
      fake = Arm(form);
      // Each state the unit takes, as "output 1/output 2" mode and voltage.
      applied = new List<string>();
      Device(form).OnUpdatedEvent += (sender, state, readings) =>
      {
        string s = Describe(state);
        // Only a repeat of the last entry is dropped, so repeated polls of one state record it
        // once while a return to an earlier state records it again: 500, 500, 300, 500 gives 500,
        // 300, 500.
        if (applied.Count == 0 || applied.Last() != s) applied.Add(s);
      };
    }

    [TearDown]
    public void TearDown() { Close(form); }

    /// <summary>
    /// Outputs in ApplyV show their voltage and other outputs show their mode name, so Output
    /// {ApplyV, Ground} with Voltage[0] = 500 gives "500/Ground". Only outputs 0 and 1 are read.
    /// </summary>
    static string Describe(QHVS.State state)
    {
      return string.Join("/", Enumerable.Range(0, 2).Select(i =>
        state.Output[i] == QHVS.Mode.ApplyV ? state.Voltage[i].ToString() : QHVS.ModeName(state.Output[i])));
    }

    /// <summary>
    /// Output 2 is always Ground. The target and count default to null and 0 unless a repeat is
    /// given.
    /// </summary>
    static QHVS.ProgramStep Step(string name, double duration, string output1, string target = null, int count = 0)
    {
      return new QHVS.ProgramStep { Name = name, Duration = duration, State = State(output1, "Ground"),
                                    RepeatTargetName = target, RepeatCount = count };
    }

    /// <summary>
    /// Each call wraps the steps in a new QHVS and passes it to the editor through NewData.
    /// </summary>
    void Load(params QHVS.ProgramStep[] steps)
    {
      var q = new QHVS();
      q.Program.AddRange(steps);
      Editor(form).NewData(q);
    }

    /// <summary>
    /// Both properties read private form members by name each time they are used.
    /// </summary>
    bool Running { get { return Get<bool>(form, "Running"); } }
    string Status { get { return Get<ToolStripStatusLabel>(form, "tsTriggerPause").Text; } }

    [Test]
    public void RunAppliesEachStepWithRepeatsThenFloats()
    {
      // A step shorter than a millisecond, as a file can hold, is applied once and the run goes on.
      Load(Step("One", 0.2, "500"), Step("Blink", 0.0004, "300"), Step("Two", 0.2, "Ground", "One", 1));
      Click(form, "runToolStripMenuItem");
      Assert.IsTrue(Running);
      Pump(() => !Running);
      // A status poll may report the floating outputs before the first step is applied.
      CollectionAssert.AreEqual(new[] { "500/Ground", "300/Ground", "Ground/Ground", "500/Ground", "300/Ground", "Ground/Ground", "Float/Float" },
                                applied.SkipWhile(s => s == "Float/Float"));
      Assert.IsTrue(fake.Armed);
      Assert.AreEqual("Not Running", Get<ToolStripStatusLabel>(form, "tsCurrentStep").Text);
      Assert.AreEqual(0, Get<TSProgressText>(form, "tsTotalRunTime").Value);
    }

    [Test]
    public void RunShowsProgressWhileRunning()
    {
      Load(Step("One", 1.5, "500"));
      Click(form, "runToolStripMenuItem");
      Wait(900);
      var step = Get<TSProgressText>(form, "tsCurrentStep");
      StringAssert.StartsWith("Current step: #1 : One", step.Text);
      // At 900 ms into a 1.5 s step the expected value is about 60. The 30 to 90 range leaves room
      // for timing. With only one step, the total run time should show the same progress.
      Assert.That(step.Value, Is.InRange(30, 90));
      Assert.That(Get<TSProgressText>(form, "tsTotalRunTime").Value, Is.InRange(30, 90));
      Pump(() => !Running);
    }

    [Test]
    public void RunWaitsForTriggerAndHoldsWhilePaused()
    {
      var wait = Step("Wait", 0.1, "100");
      wait.WaitForTrigger = true;
      Load(wait, Step("Next", 0.3, "200"));
      Click(form, "runToolStripMenuItem");
      Wait(700);
      // The trigger step has not been applied yet, so the outputs are still floating.
      Assert.AreEqual("Waiting for Trigger", Status);
      Assert.AreEqual("Float/Float", applied.Last());

      // Clicking the fake unit's trigger button releases the waiting step.
      Get<Button>(fake, "bnTrigger").PerformClick();
      Pump(() => applied.Contains("200/Ground"));
      Click(form, "pauseToolStripMenuItem");
      Wait(700);
      Assert.IsTrue(Running);
      Assert.AreEqual("Paused", Status);
      // A second click on Pause resumes the run.
      Click(form, "pauseToolStripMenuItem");
      Pump(() => !Running);
      // The whole list is compared here, so the leading floating state must appear exactly once.
      CollectionAssert.AreEqual(new[] { "Float/Float", "100/Ground", "200/Ground", "Float/Float" }, applied);
    }

    [Test]
    public void StopEndsTheRunAndDisarmAtEndDisarms()
    {
      Device(form).HWSettings.DisarmAtEnd = true;
      Load(Step("Short", 0.3, "500"), Step("Long", 30, "200"));
      Click(form, "runToolStripMenuItem");
      Pump(() => applied.Contains("500/Ground"));
      // Stop while the UI thread is still busy as the run thread hands it the next step. Should
      // Stop wait on that hand-over, the run thread is aborted after 5 s and the run never ends.
      Thread.Sleep(800);
      // The timer fires once, after 5000 ms. Disposing it when Stop returns cancels the pending
      // abort, so the abort happens only if Stop blocks for that long.
      using (new System.Threading.Timer(_ => Get<Thread>(form, "RunThread").Abort(), null, 5000, Timeout.Infinite))
      {
        Click(form, "stopToolStripMenuItem");
      }
      Pump(() => !Running, 2000);
      Assert.AreEqual("Float/Float", applied.Last());
      Assert.IsFalse(fake.Armed);
    }

    [Test]
    public void DisarmStopsARunningSequence()
    {
      Load(Step("Long", 30, "500"));
      Click(form, "runToolStripMenuItem");
      Pump(() => applied.Contains("500/Ground"));
      Click(form, "disarmToolStripMenuItem");
      Assert.IsFalse(fake.Armed);
      Pump(() => !Running, 3000);
      // Besides the fake, the device on the form must also end up disarmed.
      Assert.IsFalse(Device(form).Armed);
    }

    [Test]
    public void ExecuteRowNowAppliesTheCurrentRow()
    {
      Load(Step("One", 1, "700"), Step("Two", 1, "300"));
      // Column 0 of row 1 selects the second step, "Two", so executing it should apply 300 V.
      Grid(form).CurrentCell = Grid(form)[0, 1];
      Device(form).TimerTick();
      Wait(50);
      Click(form, "executeNowToolStripMenuItem");
      Assert.AreEqual("300/Ground", Describe(Device(form).State));
    }

    [Test]
    public void FloatNowAndRestoreKeepTheControlLines()
    {
      Get<TabControl>(form, "tabControl1").SelectedTab = Get<TabPage>(form, "tbImmediate");
      TypeOutputs(form, "500", "Ground");
      Click(form, "bnApply");
      Click(form, "bnFloatNow");
      Assert.AreEqual("Float/Float", Describe(Device(form).State));
      Assert.IsTrue(Get<Button>(form, "bnRestore").Enabled);

      Get<CheckBox>(Get<StateEditor>(form, "stateEditor1"), "cbd1").Checked = true;
      Click(form, "bnRestore");
      Assert.AreEqual("500/Ground", Describe(Device(form).State));
      Assert.AreEqual(QHVS.IO.LowClosed, Device(form).State.Digital[0]);
      Assert.IsFalse(Get<Button>(form, "bnRestore").Enabled);

      // The next edit keeps the restored voltage.
      Get<CheckBox>(Get<StateEditor>(form, "stateEditor1"), "cbd2").Checked = true;
      Click(form, "bnApply");
      Assert.AreEqual("500/Ground", Describe(Device(form).State));
    }

    [Test]
    public void StateEditorClampsVoltagesAndTakesModeLetters()
    {
      var editor = Get<StateEditor>(form, "stateEditor1");
      var combo = Get<ComboBox>(editor, "cbC1");
      // Typed values are clamped to ±3000 and small magnitudes are raised to ±100. For example,
      // "50" becomes "100" and "-5000" becomes "-3000". A zero becomes Ground and text that is not
      // a number becomes Float.
      var typed = new Dictionary<string, string> {
        { "0", "Ground" }, { "4000", "3000" }, { "50", "100" }, { "-20", "-100" }, { "-5000", "-3000" }, { "x", "Float" } };
      foreach (var t in typed)
      {
        combo.Text = t.Key;
        // The validating handler is invoked directly by name, so no change of focus is needed.
        Call(editor, "ComboValidating", combo, new System.ComponentModel.CancelEventArgs());
        Assert.AreEqual(t.Value, combo.Text, "typed " + t.Key);
      }
      // Both lower-case and upper-case letters are tried, and each key press must be marked
      // handled.
      var letters = new Dictionary<char, string> { { 'f', "Float" }, { 'g', "Ground" }, { 'M', "MeasureV" } };
      foreach (var l in letters)
      {
        var press = new KeyPressEventArgs(l.Key);
        Call(editor, "ComboKeyPress", combo, press);
        Assert.AreEqual(l.Value, combo.Text);
        Assert.IsTrue(press.Handled);
      }
      // The last letter, 'M', leaves the combo on MeasureV, so the editor's result reports output
      // 1 in that mode.
      Assert.AreEqual(QHVS.Mode.MeasureV, editor.Result.Output[0]);
    }
  }
}
