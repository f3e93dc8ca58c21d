using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;
using QuadSequencer.Forms;
using QuadSequencer.HW;

namespace QuadSequencer.Tests
{
  /// <summary>
  /// Starts the program's main window as Program does, answers its dialogs and message boxes, and
  /// reaches the private members the user works through.
  /// </summary>
  static class Harness
  {
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    /// <summary>The texts of the message boxes shown, oldest first.</summary>
    public static readonly List<string> Messages = new List<string>();
    /// <summary>How the next message boxes are answered.</summary>
    public static DialogResult Answer = DialogResult.OK;
    /// <summary>Called once for a modal dialog other than Device Selection and message boxes.</summary>
    public static Action<Form> OnDialog;

    static System.Windows.Forms.Timer Watcher;

    /// <summary>The program's internal Program class (settings, version, folders).</summary>
    public static readonly Type Program = typeof(Form1).Assembly.GetType("QuadSequencer.Program");

    public static Settings Settings { get { return Get<Settings>(Program, "Settings"); } }

    public static string RepoDir
    {
      get { return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(Harness).Assembly.Location), "../../..")); }
    }

    /// <summary>
    /// A fresh start: no stored settings or recent files, and the settings read anew.
    /// </summary>
    public static void Reset()
    {
      string dir = (string)Call(Program, "SettingsDirectory");
      if (Directory.Exists(dir)) Directory.Delete(dir, true);
      NewStart();
      Messages.Clear();
      Answer = DialogResult.OK;
      OnDialog = null;
    }

    /// <summary>As the next start of the program: settings are read from file again.</summary>
    public static void NewStart()
    {
      Program.GetField("_Settings", Any).SetValue(null, null);
    }

    /// <summary>
    /// Opens the main window and picks Preparation in Device Selection, so it runs on the
    /// simulated unit.
    /// </summary>
    public static Form1 StartPreparation()
    {
      if (Watcher == null)
      {
        Watcher = new System.Windows.Forms.Timer { Interval = 50 };
        Watcher.Tick += WatchDialogs;
        Watcher.Start();
      }
      var form = new Form1();
      form.Show();
      Pump(() => Device(form) != null);
      return form;
    }

    static void WatchDialogs(object sender, EventArgs e)
    {
      foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
      {
        if (!f.Visible || !f.Modal) continue;
        if (f.GetType().Name == "DeviceSelect")
        {
          Get<Button>(f, "bnPreparation").PerformClick();
        }
        else if (f.GetType().Name == "MessageBoxForm")
        {
          Messages.Add(Get<string>(f, "msgbox_text"));
          f.DialogResult = Answer;
        }
        else if (OnDialog != null)
        {
          var handle = OnDialog;
          OnDialog = null;
          handle(f);
        }
      }
    }

    /// <summary>Arms the simulated unit as a user would on its dialog.</summary>
    public static Fake430 Arm(Form1 form)
    {
      var fake = Fake(form);
      fake.Interlock = true;
      fake.Armed = true;
      Device(form).TimerTick();
      Pump(() => Device(form).Armed);
      Wait(50);
      return fake;
    }

    public static void Close(Form1 form)
    {
      Answer = DialogResult.No;
      form.Close();
      Pump(() => !form.Visible);
      form.Dispose();
      Application.DoEvents();
    }

    public static I430 Device(Form1 form) { return Get<I430>(form, "Device"); }
    public static Fake430 Fake(Form1 form) { return Get<Fake430>(Device(form), "Dlg"); }
    public static ProgramEditor Editor(Form1 form) { return Get<ProgramEditor>(form, "programEditor"); }
    public static DataGridView Grid(Form1 form) { return Get<DataGridView>(Editor(form), "dgvGrid"); }

    /// <summary>Clicks a menu item or button of the main window by its name.</summary>
    public static void Click(Form1 form, string name)
    {
      object item = Get<object>(form, name);
      if (item is ToolStripItem) ((ToolStripItem)item).PerformClick();
      else ((Button)item).PerformClick();
      Application.DoEvents();
    }

    /// <summary>Types text into a grid cell and ends the edit, as the grid does.</summary>
    public static void EditCell(Form1 form, string column, int row, object value)
    {
      var editor = Editor(form);
      var col = Get<DataGridViewColumn>(editor, column);
      Grid(form)[col.Index, row].Value = value;
      Call(editor, "dgvGrid_CellEndEdit", Grid(form), new DataGridViewCellEventArgs(col.Index, row));
    }

    public static object Cell(Form1 form, string column, int row)
    {
      return Grid(form)[Get<DataGridViewColumn>(Editor(form), column).Index, row].Value;
    }

    public static T Get<T>(object o, string name)
    {
      Type t = (o as Type) ?? o.GetType();
      for (; t != null; t = t.BaseType)
      {
        var f = t.GetField(name, Any);
        if (f != null) return (T)f.GetValue(o is Type ? null : o);
        var p = t.GetProperty(name, Any);
        if (p != null) return (T)p.GetValue(o is Type ? null : o, null);
      }
      throw new MissingMemberException(o.GetType().Name, name);
    }

    public static object Call(object o, string name, params object[] args)
    {
      var m = ((o as Type) ?? o.GetType()).GetMethods(Any).First(x => x.Name == name && x.GetParameters().Length == args.Length);
      try
      {
        return m.Invoke(o is Type ? null : o, args);
      }
      catch (TargetInvocationException x)
      {
        throw x.InnerException;
      }
    }

    /// <summary>Runs the message loop until the condition holds, failing after the timeout.</summary>
    public static void Pump(Func<bool> until, int timeoutMs = 10000)
    {
      var end = DateTime.Now.AddMilliseconds(timeoutMs);
      while (!until())
      {
        if (DateTime.Now > end) Assert.Fail("Timed out waiting");
        Application.DoEvents();
        Thread.Sleep(10);
      }
    }

    /// <summary>Runs the message loop for a while.</summary>
    public static void Wait(int ms)
    {
      var end = DateTime.Now.AddMilliseconds(ms);
      while (DateTime.Now < end)
      {
        Application.DoEvents();
        Thread.Sleep(10);
      }
    }

    /// <summary>Types each output's mode or voltage into the Immediate tab's editor.</summary>
    public static void TypeOutputs(Form1 form, params string[] outputs)
    {
      var editor = Get<StateEditor>(form, "stateEditor1");
      for (int i = 0; i < outputs.Length; i++)
      {
        var combo = Get<ComboBox>(editor, "cbC" + (i + 1));
        // Typed text is no list item; Mono keeps the old item selected when Text is set in code.
        if (!combo.Items.Contains(outputs[i])) combo.SelectedIndex = -1;
        combo.Text = outputs[i];
      }
      Application.DoEvents();
    }

    public static QHVS.State State(params string[] outputs)
    {
      var state = new QHVS.State();
      for (int i = 0; i < outputs.Length; i++)
      {
        state.Output[i] = QHVS.ModeAndVoltageFor(outputs[i], out state.Voltage[i]);
      }
      return state;
    }
  }
}
