using System;
using System.Linq;
using Excel = Microsoft.Office.Interop.Excel;
using System.Windows.Forms;
using Microsoft.Office.Core;
using System.Runtime.InteropServices;
using System.Diagnostics;
using TabletPCOfficeAddIn;
using System.IO;
using TabletPCExcelAddIn.Properties;

namespace TabletPCExcelAddIn
{
    [ComVisible(true), ProgId("TabletPCExcelAddIn.SeldaVioCAMExcelRibbon")]
    public class SeldaVioCAMExcelRibbon : TabletPCOfficeAddIn.SeldaVioCAMRibbonA
    {
        #region SeldaVioCAMExcelRibbon

        public SeldaVioCAMExcelRibbon() : base()
        {
        }

        #endregion

        #region Overridden Methods

        // Return UI xml definition
        public override string GetCustomUI(string ribbonID)
        {
            try
            {
                return ResourceStrings.GetRibbonXml();
            }
            catch (Exception ex)
            {
                // A load failure is only traced; the empty string returned below stands in for the
                // missing ribbon definition.
                Trace.WriteLine(string.Format(ResourceStrings.ErrorMsgLoadingRibbonUI, ResourceStrings.ResourceManager.BaseName, ex.Message));
            }
            return string.Empty;
        }

        // Implementation of inserting response item
        public override void InsertImageResponse(SeldaVioCAMResponse response, CWin32WindowWrapper parentWindow)
        {
            // determine the active area (cell or picture container or group)
            Excel.Range activeCell = ApplicationFactoryHolder.GetThisAddIn().Application.ActiveCell;
            Excel.Shape picture = null;

            // insert the image using the image path to the active cell.

            // get the full path for the image; a blank output file leaves it null
            string fullPath = string.IsNullOrWhiteSpace(response?.OutputFile) ? null : Path.GetFullPath(response.OutputFile);

            // insert the image
            if (!string.IsNullOrWhiteSpace(fullPath) && File.Exists(fullPath) && response.Success)
            {
                // Only the picture branch sets picture; the hyperlink and file path branches leave
                // it null, so the active cell gets selected at the end.
                if (response.InsertOption == SeldaVioCAMResponse.InsertOptions.AsImage)
                {
                    // Insert image into the drawing; the image is disposed at the end of this block,
                    // which releases the file
                    using System.Drawing.Image image = System.Drawing.Image.FromFile(fullPath);
                    // The picture is anchored at the active cell's top-left corner, and its
                    // starting size is the image's pixel width and height.
                    float left = (float)activeCell.Left;
                    float top = (float)activeCell.Top;
                    float width = image.Width;
                    float height = image.Height;

                    // insert the picture
                    picture = ((Excel.Worksheet)ApplicationFactoryHolder.GetThisAddIn().Application.ActiveSheet).Shapes.AddPicture(fullPath, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoTrue, left, top, width, height);
                    picture.LockAspectRatio = Microsoft.Office.Core.MsoTriState.msoTrue;

                    // ImageScale is a percentage, so 50 halves the original size; zero or negative
                    // falls through to fitting the image in the cell.
                    if (response.ImageScale > 0f)
                    {
                        // user specified the image scale in PNG metadata - do not constrain to cell area
                        picture.ScaleHeight(response.ImageScale / 100f, Microsoft.Office.Core.MsoTriState.msoTrue);
                    }
                    else
                    {
                        // constrain scale so the image fits in the cell
                        picture.Width = (float)activeCell.Width;
                        float maxHeight = (float)activeCell.Height;
                        // LockAspectRatio was set just above, so lowering Height also shrinks
                        // Width proportionally; e.g. a 64x48 cell and a 400x600 image give width
                        // 64, height 96, then height 48 and width 32.
                        if (picture.Height > maxHeight)
                        {
                            // if the image height will be greater than the row height then the width must be scaled down as well.
                            picture.Height = maxHeight;
                        }
                    }
                }
                else if (SeldaVioCAMResponse.InsertOptions.AsFileNameLink == response.InsertOption)
                {
                    // Insert hyperlink as URL in cell
                    activeCell.Hyperlinks.Add(activeCell, fullPath, Type.Missing, Type.Missing, fullPath);
                }
                else
                {
                    // Insert file path in cell
                    activeCell.Value = fullPath;
                }
            }

            // select the shape or active cell depending on the SeldaVio 'Insert As' option
            if (picture != null)
            {
                // When the file is missing or the capture failed, nothing is inserted and only the
                // active cell is reselected.
                picture.Select();
            }
            else if (activeCell != null)
            {
                activeCell.Select();
            }
        }

        // Implementation of inserting location information from response
        public override void InsertLocation(string position, CWin32WindowWrapper parentWindow)
        {
            if (!string.IsNullOrWhiteSpace(position))
            {
                // insert the position or directions right into the active cell.
                ApplicationFactoryHolder.GetThisAddIn().Application.ActiveCell.Value = position;
            }
        }

        // No window handle is taken from the control in Excel
        protected override IntPtr GetWindowHandle(IRibbonControl control)
        {
            // Always zero here, so no handle from the ribbon control ever reaches the base class.
            return IntPtr.Zero;
        }

        protected override bool IsApplicationOpen()
        {
            // Reports the application as open only while at least one workbook is loaded.
            return ApplicationFactoryHolder.GetThisAddIn().Application.Workbooks.Count > 0;
        }

        #endregion

        #region Auto Launch Implementation


        // Can enable the Auto Launch Reset button when we have rules
        public bool IsAutoResetRules(IRibbonControl control)
        {
            // Enables the reset button only while at least one workbook rule exists.
            return AutoLaunchRulesHelper.AutoLaunchRules.Workbooks.Count > 0;
        }

        // Reports the AutoLaunchEnabled setting
        public bool AutoLaunchEnabledPressed(IRibbonControl control)
        {
            return Settings.Default.AutoLaunchEnabled;
        }

        public void ToggleAutoLaunchEnabled(IRibbonControl control, bool pressed)
        {
            Settings.Default.AutoLaunchEnabled = pressed;
            // Saved immediately so the toggle persists across sessions.
            Settings.Default.Save();
        }

        // Prompts to abandon the workbook rules
        public void AutoLaunchReset(IRibbonControl control)
        {
            int rulesCount = AutoLaunchRulesHelper.AutoLaunchRules.Workbooks.Count;
            if (rulesCount > 0)
            {
                // Exactly one rule uses the singular message; two or more pass the count and a
                // newline into the format string.
                string message = 1 == rulesCount ? ResourceStrings.Abandon_One_Workbook_Rule : string.Format(ResourceStrings.Abandon_Multiple_Workbook_Rules_, rulesCount, Environment.NewLine);
                DialogResult dlgResult = MessageBox.Show(message, ResourceStrings.Abandon_All_Worksheet_Rules, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dlgResult == DialogResult.Yes)
                {
                    // abandon the rules
                    AutoLaunchRulesHelper.AutoLaunchRules = null;
                    // Refreshes the pressed control so its enabled state reflects that no rules
                    // remain.
                    ribbon.InvalidateControl(control.Id);
                }
            }
        }

        // Configures the Auto Launch Rules
        public void AutoLaunchConfigure(IRibbonControl control)
        {
            // Needs an active workbook, because its path and name seed the dialog.
            using (FormAutoLaunchConfig dlgBookSheetRules = new FormAutoLaunchConfig(ApplicationFactoryHolder.GetThisAddIn().Application.ActiveWorkbook.Path, ApplicationFactoryHolder.GetThisAddIn().Application.ActiveWorkbook.Name))
            {
                dlgBookSheetRules.ShowDialog();
                // Invalidated even when the dialog is cancelled, so the reset button's enabled
                // state always matches the current rule count.
                ribbon.InvalidateControl("btnAutoLaunchRules");
            }
        }

        #endregion
    }
}
