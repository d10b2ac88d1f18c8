/*
 * Runs the PowerPoint add-in on a presentation whose window shows one slide. Start registers the
 * TabCam tool with a given image size, adds the presentation to a new Application, loads ThisAddIn
 * with that Application as a service and passes Ribbon_Load a RibbonUI. Tests check what lands on
 * the slide's Shapes. The presentation field outlives a restart, so Shapes always reads the same
 * slide.
 */
using System;
using System.ComponentModel.Design;
using System.Linq;
using Microsoft.Office.Tools;
using TabletPCPowerPointAddIn;
using Xunit;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using InsertOptions = TabletPCOfficeAddIn.SeldaVioCAMResponse.InsertOptions;

namespace TabletPCOfficeAddIn.Tests
{
    /// <summary>Each test starts the add-in as the VSTO runtime does, on a stand-in PowerPoint.</summary>
    public class PowerPointAddInTests : IDisposable
    {
        private readonly PowerPoint.Presentation presentation = new PowerPoint.Presentation();
        private ThisAddIn addIn;
        private SeldaVioCAMPowerPointRibbon ribbon;

        public PowerPointAddInTests()
        {
            Start(640, 480);
        }

        /// <summary>PowerPoint starts the add-in; its ribbon reads the TabCam tool's registration.</summary>
        private void Start(int imageWidth, int imageHeight)
        {
            Setup.TabCam(imageWidth, imageHeight);
            var powerPoint = new PowerPoint.Application();
            powerPoint.Presentations.Add(presentation);
            var services = new ServiceContainer();
            services.AddService(typeof(PowerPoint.Application), powerPoint);
            addIn = new ThisAddIn(new Factory(), services);
            ribbon = (SeldaVioCAMPowerPointRibbon)AddInBase.Load(addIn);
            ribbon.Ribbon_Load(new RibbonUI());
        }

        public void Dispose() => AddInBase.Unload(addIn);

        private PowerPoint.Shapes Shapes => presentation.Window.View.Slide.Shapes;

        /// <summary>
        /// The slide is 960 x 540. A 2000 x 2000 image fitted into it is bound by height, giving
        /// 540 x 540 at left 210, top 0. A 640 x 480 image at 50% unfitted is 320 x 240 at left
        /// 320, top 150.
        /// </summary>
        [Theory]
        [InlineData(2000, 2000, true, 100, 540f, 540f)]
        [InlineData(640, 480, false, 50, 320f, 240f)]
        public void CapturePutsAPictureCentredFittedIntoTheSlideOrScaled(int imageWidth, int imageHeight, bool fit, int scale, float width, float height)
        {
            // Unloads the add-in started by the constructor before starting again with this row's
            // image size; xUnit still calls Dispose after the test.
            Dispose();
            Start(imageWidth, imageHeight);
            Setup.Insert(InsertOptions.AsImage, scale, fit);
            ribbon.CaptureInsertImage(new RibbonControl("btnCaptureInsertImage"));

            PowerPoint.Shape picture = Shapes.Single();
            Assert.Equal(width, picture.Width, 3);
            Assert.Equal(height, picture.Height, 3);
            Assert.Equal(((960 - width) / 2, (540 - height) / 2), (picture.Left, picture.Top));
        }

        [Fact]
        public void CapturePutsThePathAfterTheSelectedText()
        {
            PowerPoint.TextFrame frame = Shapes.AddTextbox(Microsoft.Office.Core.MsoTextOrientation.msoTextOrientationHorizontal, 0, 0, 100, 20).TextFrame;
            // Selecting a text box that holds "Photo: " means the path must be appended after that
            // text, and the single shape shows no new box was added.
            frame.TextRange.InsertAfter("Photo: ");
            presentation.Window.SelectedText = frame.TextRange;
            Setup.Insert(InsertOptions.AsFileName);
            ribbon.CaptureInsertImage(new RibbonControl("btnCaptureInsertImage"));

            Assert.StartsWith("Photo: " + Setup.Folder, frame.TextRange.Text);
            Assert.Single(Shapes);
        }

        [Fact]
        public void CaptureWithNothingSelectedPutsALinkedPathIntoANewTextBox()
        {
            Setup.Insert(InsertOptions.AsFileNameLink);
            ribbon.CaptureInsertImage(new RibbonControl("btnCaptureInsertImage"));

            PowerPoint.TextRange text = Shapes.Single().TextFrame.TextRange;
            Assert.StartsWith(Setup.Folder, text.Text);
            Assert.Equal("file:///" + text.Text, presentation.Window.View.Slide.Hyperlinks.Single().Address);
        }

        [Fact]
        public void PositionGoesIntoANewTextBox()
        {
            ribbon.InsertLocation(new RibbonControl("btnInsertLocation"));
            Assert.Equal("47.6205 N, 122.3493 W", Shapes.Single().TextFrame.TextRange.Text.Trim());
        }
    }
}
