/*
 * Checks the parts shared by every host. Each ribbon's XML must name only callbacks that exist
 * with the argument count Office uses. SeldaVioCamHelper runs the TabCam tool and parses its
 * answer. The OneNote ribbon image is served as a COM IStream, and the settings dialog saves the
 * chosen option. The OneNote add-in writes outlines into the current page. Setup prepares the
 * tool, the saved settings and handlers for dialogs before each call that needs them.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Xml.Linq;
using Microsoft.Office.Interop.OneNote;
using TabletPCOfficeAddIn;
using Xunit;

namespace TabletPCOfficeAddIn.Tests
{
    public class OfficeAddInTests
    {
        /// <summary>
        /// Every type listed must derive from SeldaVioCAMRibbonA and have a parameterless
        /// constructor, because the test creates each one through Activator.
        /// </summary>
        public static TheoryData<Type> Ribbons => new TheoryData<Type> { typeof(SeldaVioCAMOneNote), typeof(TabletPCExcelAddIn.SeldaVioCAMExcelRibbon), typeof(TabletPCWordAddIn.SeldaVioCAMWordRibbon), typeof(TabletPCPowerPointAddIn.SeldaVioCAMPowerPointRibbon) };

        [Theory, MemberData(nameof(Ribbons))]
        public void RibbonXmlNamesOnlyCallbacksOfItsRibbonWithOfficesArity(Type ribbonType)
        {
            var ribbon = (SeldaVioCAMRibbonA)Activator.CreateInstance(ribbonType);
            XDocument xml = XDocument.Parse(ribbon.GetCustomUI("Microsoft.Test"));
            // Collects onLoad, loadImage and every on… or get… attribute. Only onAction changes
            // its expected argument count: on a toggleButton it is 2 (the control and its pressed
            // state), on a dropDown 3 (the control, an item id and an index), and 1 elsewhere. For
            // example, onAction="ToggleAutoLaunchEnabled" on a toggleButton needs a public method
            // of that name with two parameters. Only names and parameter counts are compared, not
            // parameter types.
            var callbacks = xml.Descendants().SelectMany(e => e.Attributes().Where(a => a.Name.LocalName == "onLoad" || a.Name.LocalName == "loadImage" || a.Name.LocalName.StartsWith("on") || a.Name.LocalName.StartsWith("get")))
                .Select(a => new { a.Value, Arity = a.Name.LocalName != "onAction" ? 1 : a.Parent.Name.LocalName == "toggleButton" ? 2 : a.Parent.Name.LocalName == "dropDown" ? 3 : 1 }).ToList();
            Assert.Contains(callbacks, c => c.Value == "CaptureInsertImage");
            foreach (var callback in callbacks)
            {
                Assert.True(ribbonType.GetMethods().Any(m => m.Name == callback.Value && m.GetParameters().Length == callback.Arity), $"{ribbonType.Name} has no {callback.Value} taking {callback.Arity}");
            }
        }

        [Fact]
        public void CaptureWithSavedSettingsHandsBackTheToolsFileWithTheirOptionAndScale()
        {
            Setup.TabCam();
            // The response must echo the saved option and scale and name a file the tool wrote
            // into Setup.Folder.
            Setup.Insert(SeldaVioCAMResponse.InsertOptions.AsFileNameLink, scale: 50, fit: false);
            SeldaVioCAMResponse response = new SeldaVioCamHelper().GetCapturedImageName(Setup.NoOwner);

            Assert.True(File.Exists(response.OutputFile));
            Assert.Equal(Setup.Folder, Path.GetDirectoryName(response.OutputFile));
            Assert.Equal(SeldaVioCAMResponse.InsertOptions.AsFileNameLink, response.InsertOption);
            Assert.Equal(50f, response.ImageScale);
        }

        [Fact]
        public async System.Threading.Tasks.Task GpsWaitChosenInTheRibbonLetsTheToolReachItsFix()
        {
            // The tool needs 2 to reach its fix; choosing item wait2 at index 2 must read back as
            // 2 and let GetPosition wait long enough to get the coordinates.
            Setup.TabCam(fixTime: 2);
            var ribbon = new SeldaVioCAMOneNote();
            ribbon.SetPositionDelay(new RibbonControl("ddPositionDelay"), "wait2", 2);
            Assert.Equal(2, ribbon.GetPositionDelay(new RibbonControl("ddPositionDelay")));
            Assert.Equal("47.6205 N, 122.3493 W", new SeldaVioCamHelper().GetPosition(Setup.NoOwner).Trim());

            // An answer longer than the pipe holds is read while the tool runs, not after it exits.
            string longAnswer = new string('N', 100000);
            // Runs on a worker thread, so that if the tool blocks on a full pipe the test fails at
            // the 30-second limit instead of hanging.
            var launch = System.Threading.Tasks.Task.Run(() => SeldaVioCamHelper.LaunchSeldaVioCAM(typeof(global::TabCam.Program).Assembly.Location, "Content=Default Position=" + longAnswer));
            // WhenAny returns whichever task finishes first, so this fails if the delay wins.
            Assert.Same(launch, await System.Threading.Tasks.Task.WhenAny(launch, System.Threading.Tasks.Task.Delay(TimeSpan.FromSeconds(30))));
            Assert.Equal(longAnswer, (await launch).OutputText.Trim());
        }

        [Fact]
        public void RibbonImageStreamReadsSeeksAndWritesAsOneNoteCallsIt()
        {
            IStream stream = new SeldaVioCAMOneNote().GetRibbonImageStream("SeldaVioCAM");
            // Eight bytes, because Seek writes a 64-bit position while Read and Write write a
            // 32-bit count.
            IntPtr count = Marshal.AllocHGlobal(8);
            byte[] header = new byte[4], cloneHeader = new byte[4];
            stream.Seek(0, 0, IntPtr.Zero);
            stream.Clone(out IStream clone);
            // The count is filled with all ones, so reading 4 in the low half and -1 in the high
            // half proves Read wrote only a 32-bit count.
            Marshal.WriteInt64(count, -1);
            stream.Read(header, 4, count);
            Assert.Equal((4, -1), (Marshal.ReadInt32(count), Marshal.ReadInt32(count, 4)));
            // The clone was made before the first read, so it must still start at 0 and read the
            // same four PNG signature bytes; a null count pointer must also be accepted.
            clone.Read(cloneHeader, 4, IntPtr.Zero);
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, header);
            Assert.Equal(header, cloneHeader);

            // Flag 1 is STATFLAG_NONAME, which asks for no name; origin 2 on the next line is
            // STREAM_SEEK_END, so the new position it writes must equal the size.
            stream.Stat(out var stat, 1);
            stream.Seek(0, 2, count);
            Assert.Equal(stat.cbSize, Marshal.ReadInt64(count));
            Marshal.WriteInt64(count, -1);
            stream.Write(header, 4, count);
            stream.Write(header, 4, IntPtr.Zero);
            Assert.Equal((4, -1), (Marshal.ReadInt32(count), Marshal.ReadInt32(count, 4)));
            stream.Stat(out var written, 1);
            // Two 4-byte writes at the end must grow the stream by 8.
            Assert.Equal(stat.cbSize + 8, written.cbSize);
            Marshal.FreeHGlobal(count);
        }

        [Fact]
        public void SettingsDialogSavesTheChosenInsertOption()
        {
            Setup.Insert(SeldaVioCAMResponse.InsertOptions.AsImage);
            // Picks the File Name option and presses Insert in the modal dialog that OpenSettings
            // shows next.
            Setup.WhenShown("SeldaVio CAM", dialog =>
            {
                Setup.Find<System.Windows.Forms.RadioButton>(dialog, b => b.Text == "File Name").PerformClick();
                Setup.Find<System.Windows.Forms.Button>(dialog, b => b.Text == "Insert").PerformClick();
            });
            new SeldaVioCAMOneNote().OpenSettings(new RibbonControl("btnOpenSettings"));

            // Reading back after Reload proves the dialog saved both flags, not just changed them
            // in memory.
            Properties.Settings.Default.Reload();
            Assert.True(Properties.Settings.Default.SettingInsertFilename);
            Assert.False(Properties.Settings.Default.SettingInsertImage);
        }

        [Fact]
        public void ResponseKeepsTheFirstLineThatNamesAnExistingFile()
        {
            string first = Path.GetTempFileName(), second = Path.GetTempFileName();
            // The first line names no file and is skipped; of the two existing temp files only the
            // first is kept, and output with no existing file gives null.
            Assert.Equal(first, new SeldaVioCAMResponse($"saving{Environment.NewLine}{first}{Environment.NewLine}{second}", null, 0).OutputFile);
            Assert.Null(new SeldaVioCAMResponse("no such file", null, 0).OutputFile);
        }

        [Fact]
        public void OneNoteAddInInsertsImageLinkAndPositionIntoTheCurrentPage()
        {
            Setup.TabCam();
            var oneNote = new ApplicationClass();
            var addIn = new SeldaVioCAMOneNote();
            Setup.Connect(addIn, oneNote);

            // The failed response must add no outline, which is why exactly three are expected
            // below.
            addIn.InsertImageResponse(new SeldaVioCAMResponse("", "No image captured.", 1), Setup.NoOwner);
            Setup.Insert(SeldaVioCAMResponse.InsertOptions.AsImage, scale: 50, fit: false);
            addIn.CaptureInsertImage(new RibbonControl("btnCaptureInsertImage"));
            Setup.Insert(SeldaVioCAMResponse.InsertOptions.AsFileNameLink);
            addIn.CaptureInsertImage(new RibbonControl("btnCaptureInsertImage"));
            addIn.InsertLocation(new RibbonControl("btnInsertLocation"));

            oneNote.GetPageContent(oneNote.Windows.CurrentWindow.CurrentPageId, out string pageXml);
            XNamespace ns = ApplicationClass.Namespace;
            var outlines = XElement.Parse(pageXml).Elements(ns + "Outline").ToList();
            // In order: the picture at 50%, 320 x 240, with its base64 data in Parameters; the
            // path as an attachment link; then the position text.
            Assert.Equal(3, outlines.Count);
            Assert.Equal("320", (string)outlines[0].Element(ns + "Size").Attribute("width"));
            Assert.Equal("240", (string)outlines[0].Element(ns + "Size").Attribute("height"));
            Assert.NotEmpty(Convert.FromBase64String(outlines[0].Element(ns + "Parameters").Value));
            Assert.StartsWith("attachment:///" + Setup.Folder, outlines[1].Descendants(ns + "T").Single().Value);
            Assert.Equal("47.6205 N, 122.3493 W", outlines[2].Descendants(ns + "T").Single().Value.Trim());
        }
    }
}
