/*
 * Runs the Word add-in on one document whose Content lists what was inserted, in order: strings,
 * InlineShape pictures and Hyperlink objects. The constructor registers the TabCam tool, gives
 * ThisAddIn a service container holding the Word application and loads it; Dispose unloads it.
 * Tests press ribbon callbacks and then filter Content by type to check what landed.
 */
using System;
using System.ComponentModel.Design;
using System.Linq;
using Microsoft.Office.Tools;
using TabletPCWordAddIn;
using Xunit;
using Word = Microsoft.Office.Interop.Word;
using InsertOptions = TabletPCOfficeAddIn.SeldaVioCAMResponse.InsertOptions;

namespace TabletPCOfficeAddIn.Tests
{
    /// <summary>Each test starts the add-in as the VSTO runtime does, on a stand-in Word.</summary>
    public class WordAddInTests : IDisposable
    {
        private readonly Word.Document document = new Word.Document();
        private readonly ThisAddIn addIn;
        private readonly SeldaVioCAMWordRibbon ribbon;

        public WordAddInTests()
        {
            Setup.TabCam();
            var word = new Word.Application();
            word.Documents.Add(document);
            var services = new ServiceContainer();
            services.AddService(typeof(Word.Application), word);
            addIn = new ThisAddIn(new Microsoft.Office.Tools.Word.ApplicationFactory(), services);
            ribbon = (SeldaVioCAMWordRibbon)AddInBase.Load(addIn);
            ribbon.Ribbon_Load(new RibbonUI());
        }

        public void Dispose() => AddInBase.Unload(addIn);

        [Fact]
        public void CapturePutsAPictureScaledByTheResponsesPercentage()
        {
            Setup.Insert(InsertOptions.AsImage, scale: 50, fit: false);
            ribbon.CaptureInsertImage(new RibbonControl("btnCaptureInsertImage"));

            var picture = document.Content.OfType<Word.InlineShape>().Single();
            // At 50% the picture is 320 x 240, and it must be left selected after insertion.
            Assert.Equal((320f, 240f), (picture.Width, picture.Height));
            Assert.True(picture.Selected);
        }

        [Fact]
        public void InsertPhotoPutsTheFileChosenOnDisk()
        {
            string photo = new SeldaVioCamHelper().GetCapturedImageName(Setup.NoOwner).OutputFile;
            // Registers, ahead of the modal file dialog, a handler that types the photo's path
            // into the empty file name box and presses Open; given a preview action, it also
            // registers one for the SeldaVio CAM window shown after the file is chosen.
            void Choose(Action<System.Windows.Forms.Form> preview = null) => Setup.WhenShown("Select a file to insert into Word", dialog =>
            {
                Setup.Find<System.Windows.Forms.ComboBox>(dialog, c => c.Text == "").Text = photo;
                Setup.Find<System.Windows.Forms.Button>(dialog, b => b.Text == "Open").PerformClick();
                if (preview != null)
                {
                    Setup.WhenShown("SeldaVio CAM", preview);
                }
            });
            void Press(System.Windows.Forms.Form output, string button) => Setup.Find<System.Windows.Forms.Button>(output, b => b.Text == button).PerformClick();
            Setup.Insert(InsertOptions.AsFileName);
            Choose();
            ribbon.InsertPhoto(new RibbonControl("btnInsertPhoto"));
            // With the setting not yet turned off, the chosen file's path goes in as text with no
            // preview window.
            Assert.Equal(photo, document.Content.Single());

            // With the preview shown: Cancel keeps the user's file, Insert releases the preview image.
            Properties.Settings.Default.SettingImageCaptureAutoUseSettings = false;
            // Cancel must insert nothing, which the two entries asserted after Insert confirm, and
            // must not delete the file the user chose.
            Choose(output => Press(output, "Cancel"));
            ribbon.InsertPhoto(new RibbonControl("btnInsertPhoto"));
            Assert.True(System.IO.File.Exists(photo));
            System.Drawing.Image shown = null;
            Choose(output =>
            {
                shown = Setup.Find<System.Windows.Forms.PictureBox>(output, p => p.Image != null).Image;
                Press(output, "Insert");
            });
            ribbon.InsertPhoto(new RibbonControl("btnInsertPhoto"));
            Assert.Equal(new object[] { photo, photo }, document.Content);
            // Reading Width of a disposed System.Drawing image throws ArgumentException, which
            // shows the preview released its image after Insert.
            Assert.Throws<ArgumentException>(() => shown.Width);
        }

        [Fact]
        public void CaptureFitsThePictureIntoAnExactHeightCellHeightFirstThenWidth()
        {
            // The cell is 100 x 100 with an exact row height, and 5.4 points are taken off each
            // side, leaving 89.2. The 4:3 image fitted to height 89.2 would be 118.9 wide, which
            // is too wide, so it is refitted to width: 89.2 x 66.9.
            Word.Cell cell = document.AddCell(100, 100, Word.WdRowHeightRule.wdRowHeightExactly);
            Setup.Insert(InsertOptions.AsImage);
            ribbon.CaptureInsertImage(new RibbonControl("btnCaptureInsertImage"));

            var picture = cell.Content.OfType<Word.InlineShape>().Single();
            Assert.Equal(100 - 2 * 5.4f, picture.Width, 3);
            Assert.Equal(96f * (100 - 2 * 5.4f) / 128f, picture.Height, 3);
        }

        [Fact]
        public void CapturePutsALinkToThePathWithTheFormattedText()
        {
            Setup.Insert(InsertOptions.AsFileNameLink);
            ribbon.CaptureInsertImage(new RibbonControl("btnCaptureInsertImage"));

            var link = document.Content.OfType<Word.Hyperlink>().Single();
            Assert.StartsWith(Setup.Folder, link.Address);
            // The displayed text is the path with the prefix "SeldaVio CAM: ".
            Assert.Equal("SeldaVio CAM: " + link.Address, link.TextToDisplay);
        }

        [Fact]
        public void CapturePutsThePathAsTextAndPositionFollows()
        {
            Setup.Insert(InsertOptions.AsFileName);
            // The failed response must add nothing, so Content holds exactly the path and then the
            // position text.
            ribbon.InsertImageResponse(new SeldaVioCAMResponse("", "No image captured.", 1), Setup.NoOwner);
            ribbon.CaptureInsertImage(new RibbonControl("btnCaptureInsertImage"));
            ribbon.InsertLocation(new RibbonControl("btnInsertLocation"));

            var text = document.Content.OfType<string>().ToList();
            Assert.Equal(2, text.Count);
            Assert.StartsWith(Setup.Folder, text[0]);
            Assert.Equal("47.6205 N, 122.3493 W", text[1].Trim());
        }
    }
}
