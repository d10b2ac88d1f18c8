// Stand-in for the SeldaVio CAM tool (TabCam), the program that drives the camera and the GPS
// device. The add-ins find it under HKLM\SOFTWARE\SeldaVio\TabCam and run it as a process.
//   TabCam register [capture arguments] [position arguments]
//       writes that key into the registry with this program's full path.
//   TabCam [Folder=DIR] [Width=PX] [Height=PX]
//       captures: writes a new PNG image into the folder and prints its full path.
//   TabCam Content=KIND Position=TEXT [FixTime=S] [positionwait=S]
//       prints the position once the wait reaches the fix time; else the reason, on standard error.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Microsoft.Win32;

namespace TabCam
{
    public static class Program
    {
        private const string Key = @"HKEY_LOCAL_MACHINE\SOFTWARE\SeldaVio\TabCam";

        public static int Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "register")
            {
                Registry.SetValue(Key, string.Empty, typeof(Program).Assembly.Location);
                Registry.SetValue(Key, "Arguments", args.Length > 1 ? args[1] : "Folder=" + Path.Combine(Path.GetTempPath(), "TabCam"));
                Registry.SetValue(Key, "Arguments2", args.Length > 2 ? args[2] : "Content=Default Position=47.6205,-122.3493 FixTime=1");
                Console.WriteLine("Registered " + typeof(Program).Assembly.Location);
                return 0;
            }
            var options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string arg in args)
            {
                int equals = arg.IndexOf('=');
                options[equals < 0 ? arg : arg.Substring(0, equals)] = equals < 0 ? string.Empty : arg.Substring(equals + 1);
            }
            return options.ContainsKey("Content") ? Position(options) : Capture(options);
        }

        private static string Option(Dictionary<string, string> options, string name, string otherwise)
        {
            return options.TryGetValue(name, out string value) && value.Length > 0 ? value : otherwise;
        }

        private static int Capture(Dictionary<string, string> options)
        {
            string folder = Path.GetFullPath(Option(options, "Folder", Path.Combine(Path.GetTempPath(), "TabCam")));
            int width = int.Parse(Option(options, "Width", "640"));
            int height = int.Parse(Option(options, "Height", "480"));
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, $"TabCam_{DateTime.Now:yyyyMMdd_HHmmss_fff}.png");
            using (var image = new Bitmap(width, height))
            using (Graphics graphics = Graphics.FromImage(image))
            using (var brush = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(0, 0, width, height), Color.SteelBlue, Color.Khaki, 45f))
            {
                graphics.FillRectangle(brush, 0, 0, width, height);
                graphics.DrawString(DateTime.Now.ToString("G"), SystemFonts.DefaultFont, Brushes.Black, 4, 4);
                image.Save(path, ImageFormat.Png);
            }
            Console.WriteLine(path);
            return 0;
        }

        private static int Position(Dictionary<string, string> options)
        {
            string position = Option(options, "Position", null);
            if (position == null)
            {
                Console.Error.WriteLine("No position: the device has none configured (Position=).");
                return 2;
            }
            int fixTime = int.Parse(Option(options, "FixTime", "0"));
            int wait = int.Parse(Option(options, "positionwait", "0"));
            if (wait < fixTime)
            {
                Console.Error.WriteLine($"No GPS fix within {wait} s; the fix takes {fixTime} s.");
                return 1;
            }
            Console.WriteLine(position);
            return 0;
        }
    }
}
