/*
 * Stands in for the unit with a Fake430 dialog. The dialog supplies interlock, armed, trigger
 * latch and per-channel voltage and current, and it receives the state and settings that would go
 * to hardware. Open only enables polling, and each timer tick copies the dialog's values and
 * raises the update event. Prepare stores a state that Do then copies, applies and reports at
 * once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuadSequencer.Forms;

namespace QuadSequencer.HW
{
  public class Sim430 : I430
  {
    Fake430 Dlg;
    readonly Control Parent;
    bool TimerActive;
    QHVS.State NextState;
    
    public Sim430(Control parent)
    {
      Parent = parent;
      ShowDialog();
    }

    public void ShowDialog()
    {
      if (Dlg == null)
      {
        Dlg = new Fake430();
        var height = Screen.FromControl(Dlg).Bounds.Height - Dlg.Height;
        // The dialog is placed at the parent's left edge, just below the parent, but moved up so
        // its bottom stays within the screen's height; for example, a 1080-pixel screen and a
        // 300-pixel dialog give a top of at most 780.
        Dlg.Location = new Point(Parent.Left, Math.Min(height, Parent.Bottom));
        Dlg.Show(Parent);
      }
      else
      {
        Dlg.Visible = true;
        Dlg.BringToFront();
      }
    }

    public override bool Open()
    {
      TimerActive = true;
      return true;
    }

    void GetInfo()
    {
      TimerActive = false;
      
      Interlock = Dlg.Interlock;

      if (Armed != Dlg.Armed)
      {
        Armed = Dlg.Armed;
        OnArmedChanged?.Invoke(Armed);
      }

      // The dialog's latch is copied only while the field is clear, so once the latch is set here
      // it stays set whatever the dialog shows later.
      if (!_TriggerLatch)
      {
        TriggerLatch = Dlg.TriggerLatch;
      }

      for (var i = 0; i < 4; i++)
      {
        Readings[i].Voltage = Dlg.GetV(i);
        Readings[i].Current = Dlg.GetI(i);
      }
      
      OnUpdatedEvent.Invoke(this, State, Dlg.Readings);
      
      TimerActive = true;
    }

    public override void TimerTick()
    {
      if (!TimerActive) return;
      GetInfo();
    }

    public override void Prepare(QHVS.State state)
    {
      NextState = state;
    }

    public override void Do()
    {
      // Copying keeps State from sharing arrays with the prepared object.
      State = new QHVS.State(NextState);
      Dlg.Apply(NextState);
      GetInfo();
    }

    public override void Apply(HardwareSettings hws)
    {
      Dlg.Apply(hws);
      HWSettings = new HardwareSettings(hws);
    }

    public override void Disarm()
    {
      Dlg.Disarm();
    }

    public override void Disconnect()
    {
      TimerActive = false;
    }
  }
}
