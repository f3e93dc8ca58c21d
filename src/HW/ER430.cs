/*
 * Drives the four-channel unit over a serial line with text commands and text replies. Open first
 * sends an escape and a blank line, then asks for full info. After that, each timer tick polls
 * with "get readings", or with "get info" when a long poll is pending. Replies arrive on the
 * serial receive thread, are cut into newline-ended lines, stripped of the prompt and sent by
 * their first word into the shared state, readings, settings and trigger fields. A DONE line
 * raises the update event. Commands from any thread are kept apart by locking the port object.
 */
using System;
using System.Globalization;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;
using QuadSequencer.Forms;

namespace QuadSequencer.HW
{
  public class ER430 : I430
  {
    /// <summary>
    /// The port name is only applied to the port when Open runs, so changing it later takes effect
    /// on the next Open.
    /// </summary>
    public string COMPort;
    
    SerialPort SerialPort;
    /// <summary>
    /// Gates TimerTick; it stays false until Open has sent its first info request, and goes false
    /// again on Disconnect.
    /// </summary>
    bool TimerActive;
    /// <summary>
    /// When set, the next poll asks for full info instead of only readings; it is cleared once that
    /// poll has been written.
    /// </summary>
    bool NextGetInfoLong;
    
    public ER430(string comPort)
    {
      COMPort = comPort;
      SerialPort = new SerialPort {BaudRate = 115200, DataBits = 8, 
        StopBits = StopBits.One, Parity = Parity.None};
      // SerialPort raises DataReceived on a secondary thread, so Process and everything it sets
      // run off the UI thread.
      SerialPort.DataReceived += SerialPortOnDataReceived;
    }

    /// <summary>
    /// Keeps received text that has no newline yet, carried across DataReceived calls because a
    /// read can stop mid-line.
    /// </summary>
    string LineIn = "";
    
    void SerialPortOnDataReceived(object sender, 
      SerialDataReceivedEventArgs serialDataReceivedEventArgs)
    {
      if (!SerialPort.IsOpen) return;

      LineIn += SerialPort.ReadExisting();
      for (;;)
      {
        // Cuts off each complete line; for example, a buffer of "O1 VREQ 100\nO1 MO" yields "O1
        // VREQ 100" and keeps "O1 MO" for the next event.
        var index = LineIn.IndexOf("\n", StringComparison.Ordinal);
        if (index == -1) return;

        // Trim also removes a carriage return left before the newline.
        var line = LineIn.Substring(0, index).Trim();
        LineIn = LineIn.Remove(0, index + 1);

        Process(line);
      }
    }

    private void Process(string line)
    {
      // A reply can follow the prompt on the same line; for example, "ER430> O1 MODE Float"
      // becomes "O1 MODE Float".
      if (line.StartsWith(Prompt))
        line = line.Substring(Prompt.Length);

      // Words are split on single spaces, and the first word picks the handler; lines with an
      // unknown first word are ignored.
      var split = line.Split(' ');

      switch (split[0])
      {
        case "WARNING":
          ProcessWarningError(line, false);
          break;

        case "ERROR":
          ProcessWarningError(line, true);
          break;

        // O1 to O4 and D1 to D4 map to zero-based channels 0 to 3.
        case "O1":
          ProcessOutput(0, split);
          break;

        case "O2":
          ProcessOutput(1, split);
          break;

        case "O3":
          ProcessOutput(2, split);
          break;

        case "O4":
          ProcessOutput(3, split);
          break;

        case "D1":
          ProcessDigital(0, split);
          break;

        case "D2":
          ProcessDigital(1, split);
          break;

        case "D3":
          ProcessDigital(2, split);
          break;

        case "D4":
          ProcessDigital(3, split);
          break;

        case "TRIGGER":
          ProcessTrigger(split);
          break;

        case "INTERLOCK":
          // The interlock counts as closed only when the second word is exactly "Closed"; any
          // other word opens it.
          Interlock = (split[1] == "Closed");
          break;

        case "*": // arm/disarm
          ArmDisarm(split);
          break;

        case "ARMED":
          ProcessArmed(split);
          break;
        
        case "PULLUP":
          HWSettings.DigitalTTL = (split[1] == "On");
          break;
            
        case "LIGHTS":
          HWSettings.FrontPanelLights = (split[1] == "On");
          break;
            
        case "R1":
          ProcessRange(0, split[1]);
          break;
        
        case "R2":
          ProcessRange(1, split[1]);
          break;
        
        case "R3":
          ProcessRange(2, split[1]);
          break;
        
        case "R4":
          ProcessRange(3, split[1]);
          break;
        
        case "DONE":
          // Listeners receive the state and readings gathered from the lines before this one.
          OnUpdatedEvent?.Invoke(this, State, Readings);
          break;
      }
    }

    /// <summary>
    /// An unknown range name falls back to index 0.
    /// </summary>
    void ProcessRange(int chan, string rname)
    {
      var ri = Array.IndexOf(HardwareSettings.RangeNames, rname);
      if (ri == -1) ri = 0;
      HWSettings.CurrentRangeIndex[chan] = ri;
    }

    void ArmDisarm(string[] split)
    {
      if (split[1] == "Armed")
      {
        UpdateArmed(true);
      }
      else if (split[1] == "Disarmed")
      {
        UpdateArmed(false);
      }
    }

    /// <summary>
    /// Acts only on a change: it raises OnArmedChanged and asks for full info, so repeated armed
    /// reports cause no extra info polls.
    /// </summary>
    void UpdateArmed(bool newArmed)
    {
      if (newArmed == Armed)
        return;
      
      Armed = newArmed;
      OnArmedChanged?.Invoke(Armed);
      GetInfoLong();
    }

    void ProcessArmed(string[] split)
    {
      UpdateArmed(split[1] == "Yes");
    }
    
    void ProcessWarningError(string text, bool isError)
    {
      OnErrorWarningEvent?.Invoke(text, isError);
    }

    /// <summary>
    /// A high/open trigger also sets TriggerLatch, which this method never clears, so the latch
    /// survives a later low/closed report; any other word leaves Trigger as it was.
    /// </summary>
    void ProcessTrigger(string[] split)
    {
      switch (split[1])
      {
        case "Low/Closed":
          Trigger = QHVS.IO.LowClosed;
          return;

        case "High/Open":
          Trigger = QHVS.IO.HighOpen;
          TriggerLatch = true;
          break;
      }
    }

    void ProcessDigital(int ch0, string[] split)
    {
      switch (split[1])
      {
        case "Low/Closed":
          State.Digital[ch0] = QHVS.IO.LowClosed;
          break;

        case "High/Open":
          State.Digital[ch0] = QHVS.IO.HighOpen;
          break;
      }
    }

    void ProcessOutput(int ch0, string[] split)
    {
      // A line needs a channel, a field name and a value.
      if (split.Length < 3) return;

      switch (split[1])
      {
        case "MODE":
          ProcessMode(ch0, split[2]);
          break;

        case "VREQ":
          // A value that fails to parse stores 0, because TryParse sets its out argument to zero
          // on failure.
          int.TryParse(split[2], out State.Voltage[ch0]);
          break;

        case "READV":
          int.TryParse(split[2], out Readings[ch0].Voltage);
          break;

        case "READI":
          // The unit writes a dot as decimal point, whatever the culture of this machine.
          double.TryParse(split[2], NumberStyles.Float, CultureInfo.InvariantCulture, out Readings[ch0].Current);
          break;
      }
    }

    void ProcessMode(int ch0, string s)
    {
      switch (s)
      {
        case "Float":
          State.Output[ch0] = QHVS.Mode.Float;
          break;

        case "Ground":
          State.Output[ch0] = QHVS.Mode.Ground;
          break;

        case "MeasureV":
          State.Output[ch0] = QHVS.Mode.MeasureV;
          break;

        case "ApplyV":
          State.Output[ch0] = QHVS.Mode.ApplyV;
          break;
      }
    }
    
    const string Prompt = "ER430> ";

    /// <summary>
    /// If the port can't be opened, a message box is shown and false returned; otherwise the unit
    /// is primed and polling starts.
    /// </summary>
    public override bool Open()
    {
      SerialPort.PortName = COMPort;
      try
      {
        SerialPort.Open();
      }
      catch (Exception x)
      {
        MessageBox.Show("Error opening serial port.\n\n" + x.Message, "QuadSequencer",
          MessageBoxButtons.OK, MessageBoxIcon.Error);
        return false;
      }

      const byte esc = (byte) '\x1B';
      byte[] b = {esc};
      
      // clear any prompt
      SerialPort.Write(b, 0, b.Length);
      // The 50 ms pauses give the unit time to handle each write before the next one arrives.
      Thread.Sleep(50);
      
      // send excess \n to clear any outstanding prompt
      SerialPort.WriteLine("");
      Thread.Sleep(50);
      
      // Full info is requested before TimerActive is set, so the timer's first short poll can't
      // start ahead of it.
      GetInfoLong();
      TimerActive = true;
      
      return true;
    }
    
    void GetInfoLong()
    {
      // Monitor locks are reentrant, so GetInfo and Send can take this lock again on the same
      // thread.
      lock (SerialPort)
      {
        NextGetInfoLong = true;
        GetInfo();
      }
    }

    void GetInfo()
    {
      // TimerActive is cleared while the command is written so a timer tick does not start a
      // second poll at the same time. The lock keeps the timer's poll and the receive thread's
      // info request apart, so neither clears the other's flag.
      lock (SerialPort)
      {
        TimerActive = false;
        // For example, this sends "get info" when a long poll is pending and "get readings"
        // otherwise.
        Send("get " + (NextGetInfoLong ? "info" : "readings"));
        TimerActive = true;
        NextGetInfoLong = false;
      }
    }

    public override void TimerTick()
    {
      if (!TimerActive) return;
      GetInfo();
    }

    void Send(string line)
    {
      // While the port is closed, commands are dropped without any error.
      if (!SerialPort.IsOpen) return;
      // Commands come from the UI, run and receive threads; one is written whole at a time.
      lock (SerialPort) SerialPort.WriteLine(line);
    }

    /// <summary>
    /// An unknown mode falls through the default label to "float".
    /// </summary>
    protected static string DeviceNameFor(QHVS.Mode m)
    {
      switch (m)
      {
        default:
        case QHVS.Mode.Float: return "float";
        case QHVS.Mode.Ground: return "ground";
        case QHVS.Mode.MeasureV: return "measurev";
        case QHVS.Mode.ApplyV: return "applyv";
      }
    }
    
    /// <summary>
    /// The words depend on the pull-up setting: with TTL on, they are high and low, otherwise open
    /// and closed; unknown values send the high/open word.
    /// </summary>
    protected string DeviceNameFor(QHVS.IO io)
    {
      switch (io)
      {
        case QHVS.IO.LowClosed: return HWSettings.DigitalTTL ? "low" : "closed";
        case QHVS.IO.HighOpen: return HWSettings.DigitalTTL ? "high" : "open";
        default: return HWSettings.DigitalTTL ? "high" : "open";
      }
    }
    
    /// <summary>
    /// Voltage is sent only for ApplyV channels; for example, channel 0 in ApplyV at 500 with TTL
    /// on sends "set o1 applyv", "set d1 high" and "set v1 500".
    /// </summary>
    public override void Prepare(QHVS.State state)
    {
      for (var chan0 = 0; chan0 < 4; chan0++)
      {
        // Invariant culture keeps channel numbers and voltages free of culture-specific digit
        // formatting.
        var c = (chan0 + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
        Send("set o" + c + " " + DeviceNameFor(state.Output[chan0]));
        Send("set d" + c + " " + DeviceNameFor(state.Digital[chan0]));
        if (state.Output[chan0] == QHVS.Mode.ApplyV)
          Send("set v" + c + " " + state.Voltage[chan0].ToString(
            System.Globalization.CultureInfo.InvariantCulture));
      }
    }

    public override void Do()
    {
      Send("do");
      // Makes the next poll a full info request, so the state reported after "do" is complete.
      NextGetInfoLong = true;
    }

    /// <summary>
    /// HWSettings is not changed here; it is updated later from the unit's PULLUP, LIGHTS and R1 to
    /// R4 replies.
    /// </summary>
    public override void Apply(HardwareSettings hws)
    {
      Send("lights " + (hws.FrontPanelLights ? "on" : "off")); 
      Send("set pullup " + (hws.DigitalTTL ? "on" : "off"));

      // Each range index must be a valid position in RangeNames.
      Send("set r1 " + HardwareSettings.RangeNames[hws.CurrentRangeIndex[0]]);
      Send("set r2 " + HardwareSettings.RangeNames[hws.CurrentRangeIndex[1]]);
      Send("set r3 " + HardwareSettings.RangeNames[hws.CurrentRangeIndex[2]]);
      Send("set r4 " + HardwareSettings.RangeNames[hws.CurrentRangeIndex[3]]);
    }
    
    public override void Disarm()
    {
      Send("disarm");
      GetInfoLong();
    }

    public override void Disconnect()
    {
      // Polling stops before the port closes, so a tick can't start a poll on a port that is
      // closing.
      TimerActive = false;
      if (SerialPort.IsOpen)
      {
        SerialPort.DiscardInBuffer();
        SerialPort.Close();
      }
    }
  }
}
