// Stand-in for the unit maker's device library (eDAQ.Devices.Serial), which cannot be had. It holds
// only the members Forms/DeviceSelect.cs calls and finds USB serial devices through Linux sysfs:
// /sys/class/tty/<name>/device is the USB interface that serves the port, and its uevent file
// names the driver (DRIVER=) and the USB device's idVendor/idProduct (PRODUCT=vid/pid/bcd, in
// hex). Ports are named /dev/<name>, as Mono's SerialPort opens them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace eDAQ.Devices
{
  public static class Serial
  {
    const string TtyClass = "/sys/class/tty";

    public class FoundDevice
    {
      public string PortName;
    }

    /// <summary>
    /// The attached USB serial devices whose ids match hardwareId, written like
    /// "VID_230E&amp;PID_0302".
    /// </summary>
    public static List<FoundDevice> FindSerialDevices(string hardwareId)
    {
      string wanted = IdPart(hardwareId, "VID_") + "/" + IdPart(hardwareId, "PID_");
      var found = new List<FoundDevice>();
      foreach (string tty in TtyNames())
      {
        string product = UeventValue(tty, "PRODUCT");
        if (product == null) continue;
        string[] ids = product.Split('/');
        if (ids.Length >= 2 && HexId(ids[0]) + "/" + HexId(ids[1]) == wanted)
          found.Add(new FoundDevice { PortName = "/dev/" + tty });
      }
      return found;
    }

    public static class usbser
    {
      /// <summary>
      /// The ports served by the USB CDC serial driver (cdc_acm on Linux).
      /// </summary>
      public static string[] GetPortNames()
      {
        return TtyNames().Where(tty => UeventValue(tty, "DRIVER") == "cdc_acm")
                         .Select(tty => "/dev/" + tty).ToArray();
      }
    }

    static IEnumerable<string> TtyNames()
    {
      if (!Directory.Exists(TtyClass)) return new string[0];
      return Directory.GetFileSystemEntries(TtyClass).Select(Path.GetFileName);
    }

    static string IdPart(string hardwareId, string key)
    {
      int i = hardwareId.IndexOf(key, StringComparison.OrdinalIgnoreCase);
      if (i == -1) return "";
      return HexId(new string(hardwareId.Substring(i + key.Length).TakeWhile(Uri.IsHexDigit).ToArray()));
    }

    // Ids are compared as numbers, since uevent drops the leading zeros ("302" for "0302").
    static string HexId(string hex)
    {
      int v;
      return int.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v) ? v.ToString("X4") : "";
    }

    static string UeventValue(string tty, string key)
    {
      string uevent = Path.Combine(TtyClass, tty, "device", "uevent");
      if (!File.Exists(uevent)) return null;
      return File.ReadAllLines(uevent).Where(l => l.StartsWith(key + "="))
                                      .Select(l => l.Substring(key.Length + 1)).FirstOrDefault();
    }
  }
}
