/*
 * Holds a sequencer program as an XML-serializable list of steps. Each step gives the four
 * channels' output mode, voltage and digital state, plus a duration, a trigger wait, a name and a
 * repeat jump. Static helpers map modes and digital states to images and names and back again.
 * Restart followed by repeated NextStep calls walks the program, following repeat jumps with
 * per-step countdowns, and ProgramRunTime uses that walk to total the durations. ProgramValid
 * fills each step's error list, which is left out of serialization along with the countdown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;
using QuadSequencer.Properties;

namespace QuadSequencer
{
  [Serializable]
  public class QHVS
  {
    public enum IO
    {
      HighOpen = 0, LowClosed = 1
    }

    public enum Mode
    {
      Float = 0, Ground = 1, MeasureV = 2, ApplyV = 3
    }

    public static Bitmap ImageFor(Mode mode, bool large)
    {
      switch (mode)
      {
        case Mode.Float: return large ? Resources.disconnected_large : Resources.Disconnected;
        case Mode.Ground: return large ? Resources.Ground_large : Resources.Ground;
        case Mode.MeasureV: return large ? Resources.VoltMeter_large : Resources.VoltMeter;
        case Mode.ApplyV: return large ? Resources.Lightning_large : Resources.Lightning;
        default: return large ? Resources.alert_large : Resources.Alert;
      }
    }

    public static Bitmap ImageFor(bool digitalTTL, IO mode)
    {
      switch (mode)
      {
        case IO.HighOpen: return (digitalTTL ? Resources.TTL_High : Resources.CC_Open);
        case IO.LowClosed: return (digitalTTL ? Resources.TTL_Low : Resources.CC_Closed);
        default: return Resources.Alert;
      }
    }

    public static string ModeName(Mode m)
    {
      switch (m)
      {
        case Mode.Float: return "Float";
        case Mode.Ground: return "Ground";
        case Mode.MeasureV: return "MeasureV";
        case Mode.ApplyV: return "ApplyV";
        default: throw new ArgumentOutOfRangeException("unknown mode");
      }
    }

    /// <summary>
    /// "Float", "MeasureV" and "Ground" give that mode at 0 volts, and an integer such as "250"
    /// gives ApplyV at 250; anything else, including "ApplyV" itself, gives Float at 0.
    /// </summary>
    public static Mode ModeAndVoltageFor(string name, out int vret)
    {
      foreach (var m in new [] {Mode.Float, Mode.MeasureV, Mode.Ground})
      {
        if (name == ModeName(m))
        {
          vret = 0;
          return m;
        }
      }

      if (int.TryParse(name, out var v))
      {
        vret = v;
        return Mode.ApplyV;
      }
      
      vret = 0;
      return Mode.Float;
    }

    public static string[] DigitalNames(bool ttl)
    {
      // Index 0 names HighOpen and index 1 names LowClosed, matching the enum values.
      return (new[] {ttl ? "High" : "Open", ttl ? "Low" : "Closed"});
    }

    public static IO IOFor(string name)
    {
      switch (name)
      {
        case "Low":
        case "Closed":
          return IO.LowClosed;

        case "High":
        case "Open":
          return IO.HighOpen;
      }

      // default: anything else (though should not happen)
      return IO.HighOpen;
    }

    /// <summary>
    /// Each array has four items, indexed by zero-based channel.
    /// </summary>
    public class State
    {
      public Mode[] Output = new Mode[4];
      public int[] Voltage = new int[4];
      public IO[] Digital = new IO[4];

      public State()
      {
        for (int i = 0; i < 4; i++)
        {
          Output[i] = QHVS.Mode.Float;
          Voltage[i] = 0;
          Digital[i] = IO.HighOpen;
        }
      }

      /// <summary>
      /// Each source array needs at least four items; the values are copied, not the arrays.
      /// </summary>
      public State(Mode[] output, int[] voltage, IO[] digital)
      {
        for (var i = 0; i < 4; i++)
        {
          Output[i] = output[i];
          Voltage[i] = voltage[i];
          Digital[i] = digital[i];
        }
      }
      
      public State(State O)
      {
        for (var i = 0; i < 4; i++)
        {
          Output[i] = O.Output[i];
          Digital[i] = O.Digital[i];
          Voltage[i] = O.Voltage[i];
        }
      }

      public bool SameAs(State O)
      {
        for (var i = 0; i < 4; i++)
        {
          if (Output[i] != O.Output[i]) return false;
          if (Digital[i] != O.Digital[i]) return false;
          if (Voltage[i] != O.Voltage[i]) return false;
        }

        return true;
      }
    }

    public class ProgramStep
    {
      public bool WaitForTrigger;
      public double Duration;
      public State State = new State();
      public string Name;
      public string RepeatTargetName;
      public int RepeatCount;
      
      [XmlIgnore]
      public int RepeatCountdown;
      
      [XmlIgnore] 
      public List<ErrorItem> Errors = new List<ErrorItem>();

      public class ErrorItem
      {
        public enum Column
        {
          Name, Duration, Target, Count
        }

        public string Description;
        public Column ErrorColumn;

        public ErrorItem(string description, Column col)
        {
          Description = description;
          ErrorColumn = col;
        }
      }

      public ProgramStep()
      {
      }

      public ProgramStep(ProgramStep o)
      {
        WaitForTrigger = o.WaitForTrigger;
        Duration = o.Duration;
        Name = o.Name;
        RepeatTargetName = o.RepeatTargetName;
        RepeatCount = o.RepeatCount;
        State = new State(o.State);
      }
    }

    public int Version = 1;
    public List<ProgramStep> Program = new List<ProgramStep>();

    /// <summary>
    /// This walk position is shared by NextStep, Restart and ProgramRunTime, so computing the run
    /// time also resets any walk in progress.
    /// </summary>
    int CurStep = 0;

    public int StepNumForName(string name)
    {
      // Returns -1 when no step has the name, and the first match when several do.
      return Program.FindIndex(x => x.Name == name);
    }

    public void ResetRepeatCounts()
    {
      foreach (var ps in Program)
      {
        ps.RepeatCountdown = ps.RepeatCount;
      }
    }
    
    /// <summary>
    /// For example, step A of 1 s and step B of 2 s repeating to A twice walk as A, B, A, B, A, B,
    /// for a total of 9 s.
    /// </summary>
    public double ProgramRunTime()
    {
      double t = 0;
      Restart();
      ProgramStep ps;
      int stepN;
      while ((ps = NextStep(out stepN)) != null)
      {
        t += ps.Duration;
      }
      return t;
    }

    public bool CheckStep(ProgramStep ps)
    {
      ps.Errors.Clear();

      // A duration of zero or less counts as unset.
      if (ps.Duration <= 0)
        ps.Errors.Add(new ProgramStep.ErrorItem("Duration not set",
          ProgramStep.ErrorItem.Column.Duration));

      if (!string.IsNullOrEmpty(ps.RepeatTargetName) && ps.RepeatCount < 1)
        ps.Errors.Add(new ProgramStep.ErrorItem("Repeat count not set",
          ProgramStep.ErrorItem.Column.Count));

      if (ps.RepeatCount > 0 && string.IsNullOrEmpty(ps.RepeatTargetName))
        ps.Errors.Add(new ProgramStep.ErrorItem("Repeat target not set",
          ProgramStep.ErrorItem.Column.Target));
      
      return ps.Errors.Count == 0;
    }

    public bool ProgramValid()
    {
      var ok = true;
      var names = new List<string>();

      for (var i = 0; i < Program.Count; i++)
      {
        var ps = Program[i];

        if (!CheckStep(ps)) ok = false;
        
        // these errors can only be found when all steps are available
        if (!string.IsNullOrEmpty(ps.RepeatTargetName))
        {
          var targetN = StepNumForName(ps.RepeatTargetName);
          if (targetN == -1)
          {
            ok = false;
            ps.Errors.Add(new ProgramStep.ErrorItem("Unknown jump label", 
              ProgramStep.ErrorItem.Column.Target));
          }

          // A target at the step's own index is allowed and repeats that step alone.
          if (targetN > i)
          {
            ok = false;
            ps.Errors.Add(new ProgramStep.ErrorItem("Can't jump forwards",
              ProgramStep.ErrorItem.Column.Target));
          }
        }

        if (!string.IsNullOrEmpty(ps.Name))
        {
          // The first step keeps a name; each later step with the same name gets the error.
          if (names.Contains(ps.Name))
          {
            ok = false;
            ps.Errors.Add(new ProgramStep.ErrorItem("Duplicate step name", 
              ProgramStep.ErrorItem.Column.Name));
          }
          else
          {
            names.Add(ps.Name);
          }
        }
      }

      return ok;
    }

    public void Restart()
    {
      CurStep = 0;
      ResetRepeatCounts();
    }
    
    public ProgramStep NextStep(out int stepN)
    {
      stepN = CurStep;
      
      if (CurStep >= Program.Count)
        return null;

      var ps = Program[CurStep];
      
      // After being returned, a step with countdown left jumps back: its countdown drops by one
      // and steps from the target up to just before it get full counts again, so inner loops
      // rerun. Its own count is not reset, so it eventually falls through.
      if (ps.RepeatCountdown > 0)
      {
        var target = StepNumForName(ps.RepeatTargetName);
        if (target != -1)
        {
          ps.RepeatCountdown--;
          
          // find step number again to be safe
          var repeatTarget = StepNumForName(ps.RepeatTargetName);
          
          // reset any intermediate repeat counts
          for (var s = CurStep - 1; s >= repeatTarget; s--)
          {
            Program[s].RepeatCountdown = Program[s].RepeatCount;
          }
          
          CurStep = repeatTarget;
        }
        else
        {
          // A repeat whose target name is not found is walked as a plain step.
          CurStep++;
        }
      }
      else
      {
        CurStep++;
      }

      // Returns the step just visited, with stepN as its index, even when the walk then jumps
      // elsewhere.
      return ps;
    }
  }
}
