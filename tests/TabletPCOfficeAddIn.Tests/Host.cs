using System;
using System.IO;
using System.Linq;
using Microsoft.Office.Core;
using TabletPCOfficeAddIn;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace TabletPCOfficeAddIn.Tests
{
    /// <summary>The control that Office hands to a ribbon callback.</summary>
    public class RibbonControl : IRibbonControl
    {
        public RibbonControl(string id) { Id = id; }
        public string Id { get; }
        public object Context => null;
        public string Tag => null;
    }

    /// <summary>The ribbon object that Office hands to onLoad.</summary>
    public class RibbonUI : IRibbonUI
    {
        public System.Collections.Generic.List<string> Invalidated { get; } = new System.Collections.Generic.List<string>();
        public void Invalidate() => Invalidated.Add("*");
        public void InvalidateControl(string ControlID) => Invalidated.Add(ControlID);
    }

    /// <summary>What the user sets up before a job: the TabCam tool and the dialog's settings.</summary>
    public static class Setup
    {
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "TabCamTests");
        public static readonly CWin32WindowWrapper NoOwner = new CWin32WindowWrapper(IntPtr.Zero);

        public static void TabCam(int width = 640, int height = 480, int fixTime = 1)
        {
            global::TabCam.Program.Main(new[] { "register", $"Folder={Folder} Width={width} Height={height}", $"Content=Default \"Position=47.6205 N, 122.3493 W\" FixTime={fixTime}" });
        }

        /// <summary>Acts as the user on the next window with that title, once it shows.</summary>
        public static void WhenShown(string title, Action<System.Windows.Forms.Form> act)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                var window = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault(f => f.Text == title && f.Visible);
                if (window != null)
                {
                    timer.Stop();
                    act(window);
                }
            };
            timer.Start();
        }

        /// <summary>The window's control, among all of its controls, with that text.</summary>
        public static T Find<T>(System.Windows.Forms.Control window, Func<T, bool> match) where T : System.Windows.Forms.Control
        {
            return window.Controls.Cast<System.Windows.Forms.Control>().SelectMany(c => new[] { c as T }.Concat(new[] { Find(c, match) })).FirstOrDefault(c => c != null && match(c));
        }

        /// <summary>OneNote starts a COM add-in late-bound, by IDTExtensibility2.OnConnection.</summary>
        public static void Connect(SeldaVioCAMOneNote addIn, object oneNote)
        {
            var onConnection = typeof(SeldaVioCAMOneNote).GetMethod("OnConnection");
            onConnection.Invoke(addIn, new object[] { oneNote, Enum.ToObject(onConnection.GetParameters()[1].ParameterType, 1), null, new object[0] });
        }

        /// <summary>"Always use these settings" on, so the capture dialog closes by itself.</summary>
        public static void Insert(SeldaVioCAMResponse.InsertOptions option, decimal scale = 100, bool fit = true, int positionWait = 1)
        {
            var settings = Properties.Settings.Default;
            settings.SettingImageCaptureAutoUseSettings = true;
            settings.SettingInsertImage = option == SeldaVioCAMResponse.InsertOptions.AsImage;
            settings.SettingInsertFilename = option == SeldaVioCAMResponse.InsertOptions.AsFileName;
            settings.SettingInsertFilenameLink = option == SeldaVioCAMResponse.InsertOptions.AsFileNameLink;
            settings.SettingInsertScale = scale;
            settings.SettingInsertSizeFit = fit;
            settings.SettingPositionWait = positionWait;
        }
    }
}
