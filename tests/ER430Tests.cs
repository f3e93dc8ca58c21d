/*
 * Feeds reply lines to an ER430 bound to /dev/null through its private Process method, then checks
 * the state, readings, settings and events it keeps. SetUp records every armed, error or warning,
 * and updated event as text, so tests can compare both the order and the count of events.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using NUnit.Framework;
using QuadSequencer.HW;
using static QuadSequencer.Tests.Harness;

namespace QuadSequencer.Tests
{
  /// <summary>
  /// The unit's replies, handed line by line to the parser as the serial port would.
  /// </summary>
  [TestFixture]
  public class ER430Tests
  {
    ER430 unit;
    List<string> events;

    [SetUp]
    public void SetUp()
    {
      unit = new ER430("/dev/null");
      events = new List<string>();
      unit.OnArmedChanged += armed => events.Add("armed " + armed);
      unit.OnErrorWarningEvent += (text, isError) => events.Add((isError ? "error " : "warning ") + text);
      unit.OnUpdatedEvent += (sender, state, readings) => events.Add("updated");
    }

    void Reply(params string[] lines)
    {
      foreach (var line in lines) Call(unit, "Process", line);
    }

    [Test]
    public void RepliesUpdateTheUnitsState()
    {
      // The unit writes a decimal point, also where the culture here has a decimal comma.
      var culture = Thread.CurrentThread.CurrentCulture;
      // Under de-DE a culture-bound parse would not read "12.5" as twelve and a half; the test
      // expects 12.5.
      Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
      try
      {
        // A line with a leading "ER430> " prompt is still parsed, as the O3 check shows. The whole
        // batch raises a single updated event.
        Reply("O1 MODE ApplyV", "O1 VREQ 500", "O1 READV 498", "O1 READI 12.5", "ER430> O3 MODE MeasureV",
              "D2 Low/Closed", "INTERLOCK Closed", "R3 25", "R4 999", "PULLUP On", "DONE");
      }
      finally
      {
        Thread.CurrentThread.CurrentCulture = culture;
      }
      Assert.AreEqual(QHVS.Mode.ApplyV, unit.State.Output[0]);
      Assert.AreEqual(500, unit.State.Voltage[0]);
      Assert.AreEqual(498, unit.Readings[0].Voltage);
      Assert.AreEqual(12.5, unit.Readings[0].Current);
      Assert.AreEqual(QHVS.Mode.MeasureV, unit.State.Output[2]);
      Assert.AreEqual(QHVS.IO.LowClosed, unit.State.Digital[1]);
      Assert.IsTrue(unit.Interlock);
      // "R3 25" gives output 3 range index 2, the "25" entry; output 4 ends at index 0 after "R4
      // 999".
      Assert.AreEqual(new[] { 1, 1, 2, 0 }, unit.HWSettings.CurrentRangeIndex);
      Assert.IsTrue(unit.HWSettings.DigitalTTL);
      CollectionAssert.AreEqual(new[] { "updated" }, events);
    }

    [Test]
    public void ArmingTriggerAndMessagesRaiseTheirEvents()
    {
      // "ARMED Yes" while already armed raises no event, so only two changes are recorded.
      Reply("* Armed", "ARMED Yes", "ER430> * Disarmed");
      CollectionAssert.AreEqual(new[] { "armed True", "armed False" }, events);
      Assert.IsFalse(unit.Armed);

      Reply("TRIGGER Low/Closed");
      Assert.IsFalse(unit.TriggerLatch);
      // Only a High/Open trigger sets the latch, and reading the latch clears it, so the second
      // read is false.
      Reply("TRIGGER High/Open");
      Assert.IsTrue(unit.TriggerLatch);
      Assert.IsFalse(unit.TriggerLatch);

      events.Clear();
      // Error and warning events carry the whole line. A VREQ with no value and an unknown keyword
      // raise nothing.
      Reply("WARNING Output 1 over range", "ERROR Unknown command", "O2 VREQ", "BOGUS 1");
      CollectionAssert.AreEqual(new[] { "warning WARNING Output 1 over range", "error ERROR Unknown command" }, events);
    }
  }
}
