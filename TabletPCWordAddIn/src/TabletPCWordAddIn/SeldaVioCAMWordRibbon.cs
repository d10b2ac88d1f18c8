using System;
using System.IO;
using System.Runtime.InteropServices;
using TabletPCOfficeAddIn;

namespace TabletPCWordAddIn
{
    /// <summary>
    /// SeldaVioAddIn for Word
    /// </summary>
    [ComVisible(true), ProgId("TabletPCWordAddIn.SeldaVioCAMWordRibbon")]
    public class SeldaVioCAMWordRibbon : SeldaVioCAMRibbonA
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public SeldaVioCAMWordRibbon()
        {
            // deliberately empty
        }

        /// <summary>
        /// Inserts the image response
        /// </summary>
        /// <param name="response">Response.</param>
        /// <param name="parentWindow">Parent window.</param>
        public override void InsertImageResponse(TabletPCOfficeAddIn.SeldaVioCAMResponse response, CWin32WindowWrapper parentWindow)
        {
            // A null response or blank output file leaves the path null, so nothing is inserted.
            var path = string.IsNullOrWhiteSpace(response?.OutputFile) ? null : Path.GetFullPath(response.OutputFile);

            // Insertion needs an existing file and a successful response; otherwise the call
            // silently does nothing.
            if (!string.IsNullOrWhiteSpace(path) && File.Exists(path) && response.Success)
            {
                var selection = ApplicationHost.ThisAddIn.Application.Selection;

                Microsoft.Office.Interop.Word.InlineShape shape;

                if (response.InsertOption == SeldaVioCAMResponse.InsertOptions.AsImage)
                {
                    shape = selection.InlineShapes.AddPicture(path, System.Type.Missing, System.Type.Missing, System.Type.Missing);
                    shape.LockAspectRatio = Microsoft.Office.Core.MsoTriState.msoTrue;

                    // A positive scale from the response wins over cell fitting; zero or negative
                    // means fit to the table cell when there is one.
                    if (response.ImageScale > 0)
                    {
                        shape.ScaleHeight = response.ImageScale;
                        shape.ScaleWidth = response.ImageScale;
                    }
                    else
                    {
                        //this is to make the addin size the images appropriately if it can.
                        if (selection.Tables.Count > 0 && selection.Cells.Count == 1)
                        {
                            var cell = selection.Cells[1];

                            // Only exact-height rows have a fixed height to fit into; other rules
                            // let the row grow with the picture.
                            if (Microsoft.Office.Interop.Word.WdRowHeightRule.wdRowHeightExactly == cell.HeightRule)
                            {
                                var heightAfterMargins = cell.Height - cell.TopPadding - cell.BottomPadding;

                                // Only pictures taller than the usable cell height are shrunk;
                                // smaller pictures keep their inserted size.
                                if (heightAfterMargins < shape.Height)
                                {
                                    //reset shape size to 100% of original
                                    shape.ScaleHeight = 100;
                                    shape.ScaleWidth = 100;

                                    // Sizing is computed from the picture at 100% so that any
                                    // scale Word applied on insert does not compound; e.g. a 400
                                    // pt tall picture in a cell with 100 pt usable height gives a
                                    // scale that brings it to 100 pt.
                                    var imageScale = GetImageScale(shape.Height, heightAfterMargins);

                                    shape.ScaleHeight = imageScale;
                                    shape.ScaleWidth = imageScale;
                                }
                            }

                            // Width is checked after any height fitting, so a picture already
                            // shrunk for height is only narrowed further if it still overflows the
                            // cell.
                            var widthAfterMargins = cell.Width - cell.LeftPadding - cell.RightPadding;

                            if (widthAfterMargins < shape.Width)
                            {
                                // Aspect ratio is locked, so setting the width alone also reduces
                                // the height in proportion.
                                shape.Width = widthAfterMargins;
                            }
                        }
                    }

                    shape.Select();
                }
                else if (SeldaVioCAMResponse.InsertOptions.AsFileNameLink == response.InsertOption)
                {
                    // add a link to the file
                    // The display text is the localized format filled in with the full path.
                    object textToDisplay = string.Format(LocalizedStrings.SeldaVioCAMWordRibbon_InsertImageResponse_SeldaVio, path);
                    object screenTip = System.Type.Missing;
                    object target = System.Type.Missing;
                    object address = path;
                    object subAddress = System.Type.Missing;

                    selection.Hyperlinks.Add(selection.Range, ref address, ref subAddress, ref screenTip, ref textToDisplay, ref target);
                }
                else
                {
                    // Any insert option other than image or hyperlink puts the plain full path
                    // into the document.
                    selection.InsertAfter(path);
                }
            }
        }

        /// <summary>
        /// Inserts the location.
        /// </summary>
        /// <param name="position">Position.</param>
        /// <param name="parentWindow">Parent window.</param>
        public override void InsertLocation(string position, CWin32WindowWrapper parentWindow)
        {
            // Blank or whitespace-only positions are ignored rather than inserted.
            if (!string.IsNullOrWhiteSpace(position))
            {
                ApplicationHost.ThisAddIn.Application.Selection.InsertAfter(position);
            }
        }

        /// <summary>
        /// Gets the window handle.
        /// </summary>
        /// <returns>The window handle.</returns>
        /// <param name="control">Control.</param>
        protected override IntPtr GetWindowHandle(Microsoft.Office.Core.IRibbonControl control)
        {
            return IntPtr.Zero;
        }

        /// <summary>
        /// Whether any document is open
        /// </summary>
        /// <returns>True if at least one document is open.</returns>
        protected override bool IsApplicationOpen()
        {
            // Reports false when Word is running with no documents, not only when it is closed.
            return ApplicationHost.ThisAddIn.Application.Documents.Count > 0;
        }
    }
}
