/*
 * Checks saving and opening sequences, save prompts, recent files, the stored window place, and
 * handing a file to a running copy of the program. Each test gets its own temporary folder in
 * SetUp, which TearDown removes with its files. File writes a named file there and returns its
 * path. The last test starts the built program under mono as separate processes and watches their
 * windows with xdotool, so it needs an X display and both tools.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NUnit.Framework;
using QuadSequencer.Forms;
using static QuadSequencer.Tests.Harness;

namespace QuadSequencer.Tests
{
  [TestFixture]
  public class FileTests
  {
    string dir;

    [SetUp]
    public void SetUp()
    {
      Reset();
      // A GUID in the name keeps the folder unique for each test.
      dir = Path.Combine(Path.GetTempPath(), "qseq-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(dir);
    }

    [TearDown]
    public void TearDown() { Directory.Delete(dir, true); }

    string File(string name, string text = "")
    {
      string path = Path.Combine(dir, name);
      System.IO.File.WriteAllText(path, text);
      return path;
    }

    [Test]
    public void SaveAndOpenRoundTripTheSequenceAndSettings()
    {
      var form = StartPreparation();
      try
      {
        Click(form, "bnProgAdd");
        EditCell(form, "colName", 0, "Hold");
        EditCell(form, "colDuration", 0, "2.5");
        // DisarmAtEnd is a hardware setting, set here to see that it travels with the saved file.
        Device(form).HWSettings.DisarmAtEnd = true;
        StringAssert.StartsWith("Untitled* - ", form.Text);

        string path = Path.Combine(dir, "saved.qseq");
        // SaveToFile returns true on success, and the unsaved marker leaves the title.
        Assert.IsTrue((bool)Call(form, "SaveToFile", path));
        StringAssert.StartsWith("saved.qseq - ", form.Text);
        StringAssert.DoesNotContain("*", form.Text);

        Click(form, "newToolStripMenuItem");
        Assert.AreEqual(0, Grid(form).RowCount);
        // Cleared after New, so the value read back can only come from the file.
        Device(form).HWSettings.DisarmAtEnd = false;

        // DirtyCheckThenOpen asks about unsaved changes first; nothing is unsaved here.
        form.DirtyCheckThenOpen(path);
        Assert.AreEqual("Hold", Cell(form, "colName", 0));
        Assert.AreEqual(2.5, Editor(form).Data.Program[0].Duration);
        Assert.IsTrue(Device(form).HWSettings.DisarmAtEnd);
        StringAssert.StartsWith("saved.qseq - ", form.Text);
      }
      finally
      {
        Close(form);
      }
    }

    [Test]
    public void NewAndCloseAfterChangesAskAndUnreadableFileShowsAnError()
    {
      var form = StartPreparation();
      try
      {
        var fake = Arm(form);
        Click(form, "bnProgAdd");
        Answer = DialogResult.Cancel;
        // Adding a row marked the sequence unsaved, so New asks first; Cancel keeps the row.
        Click(form, "newToolStripMenuItem");
        Assert.AreEqual("Do you want to save changes to Untitled?", Messages.Last());
        Assert.AreEqual(1, Grid(form).RowCount);

        // Cancel keeps the window open, and the unit armed and connected.
        Messages.Clear();
        // Answer is still Cancel, so closing asks once, and the window stays open with the unit
        // armed and its timer running.
        form.Close();
        Assert.AreEqual(1, Messages.Count);
        Assert.IsTrue(form.Visible);
        Assert.IsTrue(fake.Armed);
        Assert.IsTrue(Get<bool>(Device(form), "TimerActive"));

        Answer = DialogResult.No;
        // Answer No skips saving the row; loading the unreadable text then reports an error.
        form.DirtyCheckThenOpen(File("bad.qseq", "not a sequence"));
        StringAssert.StartsWith("Error loading file", Messages.Last());
      }
      finally
      {
        Close(form);
      }
    }

    [Test]
    public void RecentFilesAreNewestFirstWithoutDuplicatesAndKept()
    {
      var type = typeof(Form1).Assembly.GetType("QuadSequencer.RecentFiles");
      // RecentFiles has a non-public constructor, hence the true argument.
      var recent = Activator.CreateInstance(type, true);
      var files = Enumerable.Range(0, 10).Select(i => File("f" + i + ".qseq")).ToList();
      foreach (var f in files) Call(recent, "Add", f);
      // Adding files[5] again moves it to the front rather than listing it twice.
      Call(recent, "Add", files[5]);

      // Only eight entries are kept, newest first: 5 leads, then 9 down to 2, with 0 and 1
      // dropped.
      var expected = new[] { 5, 9, 8, 7, 6, 4, 3, 2 }.Select(i => files[i]).ToList();
      CollectionAssert.AreEqual(expected, Get<List<string>>(recent, "List"));
      // A new instance reads the same list, so the list is stored between instances.
      CollectionAssert.AreEqual(expected, Get<List<string>>(Activator.CreateInstance(type, true), "List"));

      // The menu leaves out files that are gone.
      System.IO.File.Delete(files[9]);
      var form = StartPreparation();
      try
      {
        var menu = Get<ToolStripMenuItem>(form, "recentFilesToolStripMenuItem").DropDownItems.Cast<ToolStripItem>();
        // Entries are numbered with keyboard accelerators from &1, and f9 is left out once its
        // file is deleted.
        CollectionAssert.AreEqual(new[] { "&1 f5.qseq", "&2 f8.qseq", "&3 f7.qseq" }, menu.Take(3).Select(m => m.Text));
        Assert.AreEqual(6, menu.Count());
      }
      finally
      {
        Close(form);
      }
    }

    [Test]
    public void WindowPlaceComesBack()
    {
      var form = StartPreparation();
      form.Location = new Point(30, 40);
      form.Size = new Size(900, 600);
      // Waiting lets the move and resize be handled before the window closes and its place is
      // stored.
      Wait(50);
      Close(form);

      NewStart();
      form = StartPreparation();
      try
      {
        Assert.AreEqual(new Rectangle(30, 40, 900, 600), new Rectangle(form.Location, form.Size));
      }
      finally
      {
        Close(form);
      }
    }

    [Test]
    public void StartWithAFileAndHandASecondOneToTheRunningCopy()
    {
      // The sample is copied from the source folder into the test folder, so each start opens its
      // own file.
      string sample = Path.Combine(RepoDir, "src/Sample Files/Charge and Repeat.qseq");
      string first = Path.Combine(dir, "first.qseq"), second = Path.Combine(dir, "second.qseq");
      System.IO.File.Copy(sample, first);
      System.IO.File.Copy(sample, second);

      var running = Start(first);
      try
      {
        // Escape picks Preparation in Device Selection.
        WaitForWindow("Device Selection");
        Xdotool("search --name \"Device Selection\" windowfocus key Escape");
        WaitForWindow("first.qseq - ");

        var copy = Start(second);
        // The second start must end within 20 seconds, with its file opening in the first copy,
        // which keeps running.
        Assert.IsTrue(copy.WaitForExit(20000), "the second copy hands over and ends");
        WaitForWindow("second.qseq - ");
        Assert.IsFalse(running.HasExited);
      }
      finally
      {
        // The running copy is killed if it is still alive, so no window outlives the test.
        if (!running.HasExited) running.Kill();
      }
    }

    static Process Start(string file)
    {
      string exe = Path.Combine(RepoDir, "src/bin/Debug/QuadSequencer.exe");
      // Both paths are quoted so spaces in them don't split the arguments.
      var info = new ProcessStartInfo("mono", "\"" + exe + "\" \"" + file + "\"") { UseShellExecute = false };
      return Process.Start(info);
    }

    static void WaitForWindow(string name)
    {
      // xdotool prints the ids of matching windows, so non-empty output means a window with that
      // name exists; this polls for up to 30 seconds while pumping messages.
      Pump(() => Xdotool("search --name \"" + name + "\"").Trim() != "", 30000);
    }

    static string Xdotool(string args)
    {
      var p = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false, RedirectStandardOutput = true });
      // Output is read to the end before WaitForExit, so a full output pipe cannot block the tool.
      string output = p.StandardOutput.ReadToEnd();
      p.WaitForExit();
      return output;
    }
  }
}
