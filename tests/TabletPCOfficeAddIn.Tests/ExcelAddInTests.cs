/*
 * Runs the Excel add-in end to end through its ribbon callbacks. The constructor registers the
 * TabCam tool, saves the insert option, clears the auto-launch settings, opens Book1.xlsx, gives
 * ThisAddIn a service container holding the Excel application, and loads it; the ribbon that Load
 * returns then receives Ribbon_Load. Tests press ribbon callbacks or type into cells with
 * excel.Type, then check the sheet's shapes, cell values and hyperlinks. Settings.Default and
 * AutoLaunchRulesHelper.AutoLaunchRules outlive a single test, so the constructor resets them, and
 * Dispose unloads the add-in so no test sees the last one's handlers.
 */
using System;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Tools;
using TabletPCExcelAddIn;
using TabletPCExcelAddIn.Properties;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;
using InsertOptions = TabletPCOfficeAddIn.SeldaVioCAMResponse.InsertOptions;

namespace TabletPCOfficeAddIn.Tests
{
    /// <summary>Each test starts the add-in as the VSTO runtime does, on a stand-in Excel.</summary>
    public class ExcelAddInTests : IDisposable
    {
        private readonly Excel.Application excel = new Excel.Application();
        private readonly Excel.Workbook book;
        private readonly ThisAddIn addIn;
        private readonly SeldaVioCAMExcelRibbon ribbon;
        /// <summary>
        /// Kept as a field so tests can read Invalidated, the controls the ribbon asked Office to
        /// redraw.
        /// </summary>
        private readonly RibbonUI ribbonUI = new RibbonUI();

        public ExcelAddInTests()
        {
            Setup.TabCam();
            Setup.Insert(InsertOptions.AsImage);
            // Auto launch starts off, so typing into a cell starts no capture until a test turns
            // it on.
            Settings.Default.AutoLaunchEnabled = false;
            AutoLaunchRulesHelper.AutoLaunchRules = null;
            // The name Book1.xlsx is what the rule tests below match workbooks against.
            book = excel.Workbooks.Add(Setup.Folder, "Book1.xlsx");
            var services = new ServiceContainer();
            services.AddService(typeof(Excel.Application), excel);
            addIn = new ThisAddIn(new Microsoft.Office.Tools.Excel.ApplicationFactory(), services);
            // Load returns the ribbon object that the add-in hands to Office, so the cast fails if
            // the add-in builds another ribbon type.
            ribbon = (SeldaVioCAMExcelRibbon)AddInBase.Load(addIn);
            ribbon.Ribbon_Load(ribbonUI);
        }

        public void Dispose() => AddInBase.Unload(addIn);

        /// <summary>
        /// Row and column are 1-based, as in Excel, and address the active sheet.
        /// </summary>
        private Excel.Range Cell(int row, int column) => book.ActiveSheet.Cells[row, column];

        /// <summary>
        /// The expected sizes fit cells 48 points wide and 15 high, as the 48, 30 corner of B3
        /// shows: a 640 x 480 image fitted into the cell keeps 4:3 and is bound by height, giving
        /// 20 x 15, while unfitted at 50% it is 320 x 240.
        /// </summary>
        [Theory]
        [InlineData(true, 100, 20f, 15f)]
        [InlineData(false, 50, 320f, 240f)]
        public void CapturePutsAPictureAtTheActiveCellFittedOrScaled(bool fit, int scale, float width, float height)
        {
            Setup.Insert(InsertOptions.AsImage, scale, fit);
            Cell(3, 2).Select();
            ribbon.CaptureInsertImage(new RibbonControl("btnCaptureInsertImage"));

            Excel.Shape picture = book.ActiveSheet.Shapes.Single();
            Assert.Equal((48f, 30f), (picture.Left, picture.Top));
            Assert.Equal(width, picture.Width, 3);
            Assert.Equal(height, picture.Height, 3);
        }

        [Theory]
        [InlineData(InsertOptions.AsFileNameLink, 1)]
        [InlineData(InsertOptions.AsFileName, 0)]
        public void CapturePutsThePathIntoTheActiveCellLinkedOrAsText(InsertOptions option, int links)
        {
            Setup.Insert(option);
            // A failed response (empty output, exit code 1) goes in first, and the asserts then
            // show it left no shape behind.
            ribbon.InsertImageResponse(new SeldaVioCAMResponse("", "No image captured.", 1), Setup.NoOwner);
            ribbon.CaptureInsertImage(new RibbonControl("btnCaptureInsertImage"));

            // No cell is selected in this test, so the path is expected in A1.
            string path = Cell(1, 1).Value;
            Assert.StartsWith(Setup.Folder, path);
            // Counts links whose address is exactly the path: one when it is inserted as a link,
            // none when it is inserted as plain text.
            Assert.Equal(links, book.ActiveSheet.Hyperlinks.Count(l => l.Address == path));
            Assert.Empty(book.ActiveSheet.Shapes);
        }

        [Fact]
        public void PositionGoesIntoTheActiveCell()
        {
            Cell(2, 2).Select();
            ribbon.InsertLocation(new RibbonControl("btnInsertLocation"));
            Assert.Equal("47.6205 N, 122.3493 W", Cell(2, 2).Value.Trim());
        }

        [Fact]
        public void RuleConfiguredInTheDialogStartsACaptureWhenACoveredCellIsTyped()
        {
            // The handler is registered before the call that opens the modal dialog; it adds a row
            // naming column C, the column typed into below, then accepts.
            Setup.WhenShown("Auto Launch Rules", dialog =>
            {
                dialog.Controls.OfType<DataGridView>().Single().Rows.Add("", "C", "", "", "2", "");
                ((Button)dialog.AcceptButton).PerformClick();
            });
            ribbon.AutoLaunchConfigure(new RibbonControl("btnAutoLaunchConfigure"));
            // The ribbon must ask Office to redraw the rules button after the dialog saves.
            Assert.Contains("btnAutoLaunchRules", ribbonUI.Invalidated);
            Assert.True(ribbon.IsAutoResetRules(new RibbonControl("btnAutoLaunchRules")));

            // Typing in a covered cell before auto launch is turned on must not capture; while it
            // is on one capture follows, and after it is turned off the count stays at one.
            excel.Type(Cell(5, 3), "typed before auto launch is on");
            Assert.Empty(book.ActiveSheet.Shapes);
            ribbon.ToggleAutoLaunchEnabled(new RibbonControl("tglAutoLaunchEnabled"), true);
            excel.Type(Cell(5, 3), "typed");
            Assert.Single(book.ActiveSheet.Shapes);
            ribbon.ToggleAutoLaunchEnabled(new RibbonControl("tglAutoLaunchEnabled"), false);
            excel.Type(Cell(6, 3), "typed after auto launch is off");
            Assert.Single(book.ActiveSheet.Shapes);
        }

        [Fact]
        public void ResetAbandonsAllRulesWhenTheUserSaysYes()
        {
            var rules = new AutoLaunchRules();
            rules.Workbooks.Add(new AutoLaunchWorkbook(string.Empty, "Book1.xlsx") { Rules = { new WorkbookRule { Column = "C" } } });
            AutoLaunchRulesHelper.AutoLaunchRules = rules;
            // Answers Yes in the confirmation box; only then are the rules abandoned.
            Setup.WhenShown("Abandon All Worksheet Rules", box => Setup.Find<Button>(box, b => b.Text == "Yes").PerformClick());
            ribbon.AutoLaunchReset(new RibbonControl("btnAutoLaunchRules"));

            Assert.Empty(AutoLaunchRulesHelper.AutoLaunchRules.Workbooks);
            Assert.Contains("btnAutoLaunchRules", ribbonUI.Invalidated);
        }

        /// <summary>
        /// The rule covers rows 2 to 10 and reads headings from row 1, where B1 holds Photo and D1
        /// holds 2026. Column C at row 5 captures, row 11 is outside the range, a Photo heading
        /// matches only column B, the 2026 heading finds column D, an empty sheet name matches the
        /// active sheet while Sheet2 does not, and Other.xlsx is not this workbook.
        /// </summary>
        [Theory]
        [InlineData("Book1.xlsx", "", "C", "", 5, 3, true)]
        [InlineData("Book1.xlsx", "Sheet1", "", "Photo", 3, 2, true)]
        [InlineData("Book1.xlsx", "", "C", "", 11, 3, false)]
        [InlineData("Book1.xlsx", "", "", "Photo", 3, 3, false)]
        [InlineData("Book1.xlsx", "", "", "2026", 3, 4, true)]
        [InlineData("Book1.xlsx", "Sheet2", "C", "", 5, 3, false)]
        [InlineData("Other.xlsx", "", "C", "", 5, 3, false)]
        public void TypedCellStartsACaptureOnlyWhereARuleCoversIt(string bookName, string sheet, string column, string heading, int row, int typedColumn, bool captures)
        {
            var rules = new AutoLaunchRules();
            rules.Workbooks.Add(new AutoLaunchWorkbook(string.Empty, bookName) { Rules = { new WorkbookRule { Sheet = sheet, Column = column, HeadingText = heading, HeadingRow = 1, RowStart = 2, RowEnd = 10 } } });
            AutoLaunchRulesHelper.AutoLaunchRules = rules;
            Cell(1, 2).Value = "Photo";
            // Typed while auto launch is still off, so setting this heading starts no capture.
            excel.Type(Cell(1, 4), "2026");
            ribbon.ToggleAutoLaunchEnabled(new RibbonControl("tglAutoLaunchEnabled"), true);

            excel.Type(Cell(row, typedColumn), "typed");
            Assert.Equal(captures ? 1 : 0, book.ActiveSheet.Shapes.Count);
        }

        [Fact]
        public void RulesSurviveASaveAndALoadAndUnreadableTextGivesNone()
        {
            var rules = new AutoLaunchRules();
            rules.Workbooks.Add(new AutoLaunchWorkbook("/data", "Book1.xlsx") { Rules = { new WorkbookRule { Sheet = "Sheet1", Column = "C", HeadingText = "Photo", HeadingRow = 1, RowStart = 2, RowEnd = 9 } } });
            AutoLaunchRulesHelper.AutoLaunchRules = rules;
            // Reload drops the values held in memory and reads back what was saved, so the asserts
            // below pass only if setting the rules stored them.
            Settings.Default.Reload();

            AutoLaunchWorkbook loaded = AutoLaunchRulesHelper.AutoLaunchRules.Workbooks.Single();
            WorkbookRule rule = loaded.Rules.Single();
            Assert.Equal(("/data", "Book1.xlsx"), (loaded.FilePath, loaded.FileName));
            Assert.Equal(("Sheet1", "C", "Photo", 1, 2, 9), (rule.Sheet, rule.Column, rule.HeadingText, rule.HeadingRow, rule.RowStart, rule.RowEnd));
            // Blank text and truncated XML must both read as no workbooks rather than throwing.
            foreach (string text in new[] { " ", "<AutoLaunchRules><Workbooks>" })
            {
                Settings.Default.AutoLaunchRules = text;
                Assert.Empty(AutoLaunchRulesHelper.AutoLaunchRules.Workbooks);
            }
        }
    }
}
