/*
 * A COM add-in for OneNote that the host loads through IDTExtensibility2. It serves ribbon markup
 * and ribbon images, and it writes a finished response into the page open in OneNote by building
 * page XML and passing it to UpdatePageContent. OnConnection fills the two pieces of shared state,
 * the application object and the OneNote XML namespace, and both insert paths depend on them. The
 * namespace must be read before anything is inserted, because every element name in the page XML
 * is qualified with it. The Extensibility namespace declares the host interface and its two enums
 * locally, marked as type-equivalent COM types.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.InteropServices;
using Extensibility;
using Microsoft.Office.Interop.OneNote;
using Microsoft.Office.Core;
using System.Drawing;
using System.Xml.Linq;
using System.Diagnostics;

namespace TabletPCOfficeAddIn
{
    /// <summary>
    /// The ProgId and Guid are the COM identity under which the host finds and creates this class,
    /// so changing either one detaches it from its registration.
    /// </summary>
    [ProgId("TabletPCOfficeAddIn.SeldaVioCAMOneNote"), Guid("736215E4-E9D9-4004-97DB-FDE658477B1A")]
    public class SeldaVioCAMOneNote : SeldaVioCAMRibbonA, IDTExtensibility2
    {
        /// <summary>
        /// This prefix starts every trace line from this class, so its output can be picked out of
        /// a shared trace log.
        /// </summary>
        const string DEBUG_HEADER = "[SeldaVioCAMOneNote]";
        /// <summary>
        /// OnConnection sets this from the root of OneNote's own hierarchy XML. Page XML built with
        /// it therefore uses the schema namespace of the OneNote that is running.
        /// </summary>
        XNamespace ns;
        /// <summary>
        /// An instance is created when the field is initialised, and OnConnection replaces it with
        /// the host's object when the cast succeeds. The shutdown paths set it to null, and both
        /// setDataInOneNote overloads check for that.
        /// </summary>
        ApplicationClass app = new ApplicationClass();

        public override string GetCustomUI(string ribbonID)
        {
            Trace.WriteLine(string.Format("{0} GetCustomUI called.", DEBUG_HEADER));

            // If reading the resource throws, the error is traced and an empty string is returned
            // instead of ribbon markup.
            try
            {
                return ResourceText.RibbonXml;
            }
            catch (Exception e)
            {
                Trace.WriteLine(string.Format("{0} GetCustomUI: {1}", DEBUG_HEADER, e.Message));
            }

            return string.Empty;
        }

        public override void InsertImageResponse(SeldaVioCAMResponse response, CWin32WindowWrapper parentWindow)
        {
            // A null response or blank output file leaves the path null, so nothing is inserted.
            string imagePath = string.IsNullOrWhiteSpace(response?.OutputFile) ? null : Path.GetFullPath(response.OutputFile);
            // A non-null path can only come from a non-null response, so response.Success cannot
            // be read on null here. A failed response or a missing file returns without a message.
            if (string.IsNullOrWhiteSpace(imagePath) || !File.Exists(imagePath) || !response.Success)
            {
                return;
            }

            if (SeldaVioCAMResponse.InsertOptions.AsImage == response.InsertOption)
            {
                setDataInOneNote(parentWindow, imagePath, response.ImageScale);
            }
            else if (SeldaVioCAMResponse.InsertOptions.AsFileNameLink == response.InsertOption)
            {
                setDataInOneNote(parentWindow, string.Format(@"attachment:///{0}", imagePath));
            }
            else
            {
                // Insert Into Document
                setDataInOneNote(parentWindow, imagePath);
            }
        }

        public override void InsertLocation(string position, CWin32WindowWrapper parentWindow)
        {
            // A null position is ignored, while any other string, even an empty one, is written to
            // the page as text.
            if (position != null)
            {
                setDataInOneNote(parentWindow, position);
            }
        }

        protected override IntPtr GetWindowHandle(IRibbonControl control)
        {
            // No host window handle is returned here.
            return IntPtr.Zero;
        }

        //Check that the application is open for the GetStatics call
        protected override bool IsApplicationOpen()
        {
            return true;
        }

        //Get the image for the Custom Toolbar
        public IStream GetRibbonImageStream(string imageName)
        {
            Trace.WriteLine(string.Format(@"{0} GetRibbonImageStream called.", DEBUG_HEADER));

            // The image is encoded as PNG into memory and wrapped in StreamAdapter, so a COM
            // caller can read it through IStream. A missing image returns null.
            var ms = new MemoryStream();
            var image = base.GetRibbonImage(imageName);

            if (image == null)
            {
                return null;
            }

            image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            return new StreamAdapter(ms);
        }

        #region IDTExtensibility Members

        public void OnAddInsUpdate(ref Array custom)
        {
            Trace.WriteLine(string.Format("{0} OnAddInsUpdate called.", DEBUG_HEADER));
        }

        public void OnBeginShutdown(ref Array custom)
        {
            Trace.WriteLine(string.Format(@"{0} OnBeginShutdown called.", DEBUG_HEADER));

            // Dropping the reference here means later insert calls log that the application is
            // null and skip the insert, instead of calling OneNote.
            if (app != null)
            {
                app = null;
            }
        }
        public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
        {
            Trace.WriteLine(string.Format(@"{0} OnConnection called.", DEBUG_HEADER));

            try
            {
                // The steps run in order: upgrade settings, take the host object, read the
                // namespace, then run OnStartupComplete only if a namespace was found. Any
                // exception is traced and not rethrown.
                UpgradeUserSettings();

                app = application as ApplicationClass;
                if (app == null)
                {
                    // If the host object cannot be cast, a new ApplicationClass is used, so app is
                    // still non-null after this block.
                    app = new ApplicationClass();
                    Trace.WriteLine(string.Format("{0} Error: Unable to cast host {1}.", DEBUG_HEADER, application.GetType().FullName));
                }

                ns = getOneNoteNamespace();
                if (ns == null)
                {
                    Trace.WriteLine(string.Format(@"{0} Error: Namespace is null.", DEBUG_HEADER));
                }
                else
                {
                    Trace.WriteLine(string.Format(@"{0} OneNote namespace is {1}", DEBUG_HEADER, ns.NamespaceName));
                    OnStartupComplete(ref custom);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("Startup failed. {0}", ex.Message));
            }
        }

        public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
        {
            Trace.WriteLine(string.Format(@"{0} OnDisconnection called.", DEBUG_HEADER));

            // On a host shutdown, OnBeginShutdown is skipped here.
            if (disconnectMode != ext_DisconnectMode.ext_dm_HostShutdown)
                OnBeginShutdown(ref custom);

            app = null;

            // Collecting garbage and waiting for finalizers lets COM wrappers that are no longer
            // referenced, such as the one app held, release their COM references now rather than
            // at some later collection.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        public void OnStartupComplete(ref Array custom)
        {
            Trace.WriteLine(string.Format(@"{0} OnStartupComplete called.", DEBUG_HEADER));
        }

        #endregion
        #region OneNote Methods

        private XNamespace getOneNoteNamespace()
        {
            Trace.WriteLine(string.Format("{0} Retrieving XML namespace.", DEBUG_HEADER));

            XNamespace result = null;

            if (app != null)
            {
                try
                {
                    string xml;
                    // The notebook hierarchy is asked for only so that its root element's
                    // namespace can be read. If the call or the parse fails, the method returns
                    // null.
                    app.GetHierarchy(null, HierarchyScope.hsNotebooks, out xml);
                    XDocument doc = XDocument.Parse(xml);

                    result = doc.Root.Name.Namespace;
                    Trace.WriteLine(string.Format("{0} Namespace Retrieved.", DEBUG_HEADER));
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(string.Format("{0} Unable to get XML namespace. {1}", DEBUG_HEADER, ex.Message));
                }
            }

            return result;
        }

        /// <summary>
        /// The file is loaded, re-encoded as JPEG and placed as base64 in a CDATA section under
        /// Parameters. Scale is a percentage: 800x600 at 50 becomes 400x300, and a scale of zero or
        /// below keeps the original size. The cast truncates, so 333 at 25 gives 83.
        /// </summary>
        private void setDataInOneNote(IWin32Window parent, string value, float scale)
        {
            if (app == null)
            {
                Trace.WriteLine(string.Format("{0} Application is NULL, unable to set image. {1}", DEBUG_HEADER, value));
                return;
            }

            Trace.WriteLine(string.Format(@"{0} Sending image to host.", DEBUG_HEADER));

            try
            {
                // Image.FromFile keeps the file locked while the image lives, so it is disposed
                // when this method ends.
                using Image image = Image.FromFile(value);
                var pic = new MemoryStream();
                image.Save(pic, System.Drawing.Imaging.ImageFormat.Jpeg);

                // Width and height are computed separately, so rounding can shift the aspect ratio
                // slightly.
                int width = scale > 0 ? (int)(image.Width * scale / 100.0F) : image.Width;
                int height = scale > 0 ? (int)(image.Height * scale / 100.0F) : image.Height;

                var doc = new XDocument(
                    new XElement(ns + "Page",
                        new XElement(ns + "Outline",
                            new XElement(ns + "Size",
                                new XAttribute("width", width),
                                new XAttribute("height", height)
                            ),
                            new XElement(ns + "Parameters",
                                new XCData(Convert.ToBase64String(pic.ToArray()))
                            )
                        )
                    )
                );

                // The Page element gets the ID of the page shown in the current OneNote window, so
                // the new Outline goes onto that page.
                doc.Root.SetAttributeValue("ID", app.Windows.CurrentWindow.CurrentPageId);
                app.UpdatePageContent(doc.ToString(), DateTime.MinValue);
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(string.Format("{0} Unexpected error: {1}", DEBUG_HEADER, ex.Message));
                // The parent window owns the message box. The doubled {1} puts a blank line
                // between the message and the stack trace.
                MessageBox.Show(parent, string.Format("{0}{1}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace), "SeldaVio Safety Network");
            }
        }

        /// <summary>
        /// The value becomes the text of a single outline element (OE) inside a new Outline.
        /// Wrapping it in CDATA keeps characters such as &lt; and &amp; as plain text in the page
        /// XML.
        /// </summary>
        private void setDataInOneNote(IWin32Window parent, string value)
        {
            if (app == null)
            {
                Trace.WriteLine(string.Format("{0} Application is NULL, unable to set image. {1}", DEBUG_HEADER, value));
                return;
            }

            Trace.WriteLine(string.Format(@"{0} Sending image to host: {1}.", DEBUG_HEADER, value));

            try
            {
                var doc = new XDocument(
                    new XElement(ns + "Page",
                        new XElement(ns + "Outline",
                            new XElement(ns + "OEChildren",
                                new XElement(ns + "OE",
                                    new XElement(ns + "T",
                                        new XCData(value)
                                    )
                                )
                            )
                        )
                    )
                );

                doc.Root.SetAttributeValue("ID", app.Windows.CurrentWindow.CurrentPageId);
                app.UpdatePageContent(doc.ToString(), DateTime.MinValue);
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(string.Format("{0} Unexpected error: {1}", DEBUG_HEADER, ex.Message));
                MessageBox.Show(parent, string.Format("{0}{1}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace), "SeldaVio Safety Network");
            }

            // The catch above does not return, so this line is traced after a failed send as well.
            Trace.WriteLine(string.Format(@"{0} Send completed.", DEBUG_HEADER));
        }
        #endregion
    }
}

namespace Extensibility
{
    #region Extensibility Namespace

    // Extensibility interface
    //http://msdn.microsoft.com/en-us/library/microsoft.visualstudio.extensibility.idtextensibility2.aspx
    [GuidAttribute("B65AD801-ABAF-11D0-BB8B-00A0C90F2744")]
    [ComImport()]
    [TypeIdentifier()]
    public interface IDTExtensibility2
    {
        //http://msdn.microsoft.com/en-us/library/microsoft.visualstudio.extensibility.idtextensibility2.onconnection.aspx
        [DispId(1)]
        void OnConnection([In, MarshalAs(UnmanagedType.IDispatch)] object Application, [In] ext_ConnectMode ConnectMode, [In, MarshalAs(UnmanagedType.IDispatch)] object AddInInst, [In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_VARIANT)] ref Array custom);

        //http://msdn.microsoft.com/en-us/library/microsoft.visualstudio.extensibility.idtextensibility2.ondisconnection.aspx
        [DispId(2)]
        void OnDisconnection([In] ext_DisconnectMode RemoveMode, [In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_VARIANT)] ref Array custom);

        //http://msdn.microsoft.com/en-us/library/microsoft.visualstudio.extensibility.idtextensibility2.onaddinsupdate.aspx
        [DispId(3)]
        void OnAddInsUpdate([In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_VARIANT)] ref Array custom);

        //http://msdn.microsoft.com/en-us/library/microsoft.visualstudio.extensibility.idtextensibility2.onstartupcomplete.aspx
        [DispId(4)]
        void OnStartupComplete([In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_VARIANT)] ref Array custom);

        //http://msdn.microsoft.com/en-us/library/microsoft.visualstudio.extensibility.idtextensibility2.onbeginshutdown.aspx
        [DispId(5)]
        void OnBeginShutdown([In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_VARIANT)] ref Array custom);
    }

    //http://msdn.microsoft.com/en-us/library/aa896162.aspx
    [GuidAttribute("289E9AF1-4973-11D1-AE81-00A0C90F26F4")]
    [TypeIdentifier("ac0714f2-3d04-11d1-ae7d-00a0c90f26f4", "Extensibility.ext_ConnectMode")]
    public enum ext_ConnectMode
    {
        /// <summary>
        /// These values must equal the COM enum's numbers, because the host passes the connect mode
        /// as an integer.
        /// </summary>
        ext_cm_AfterStartup = 0,
        ext_cm_Startup = 1,
        ext_cm_External = 2,
        ext_cm_CommandLine = 3,
        ext_cm_Solution = 4,
        ext_cm_UISetup = 5,
    }

    //http://msdn.microsoft.com/en-us/library/aa894656.aspx
    [GuidAttribute("289E9AF2-4973-11D1-AE81-00A0C90F26F4")]
    [TypeIdentifier("ac0714f2-3d04-11d1-ae7d-00a0c90f26f4", "Extensibility.ext_DisconnectMode")]
    public enum ext_DisconnectMode
    {
        /// <summary>
        /// OnDisconnection compares against ext_dm_HostShutdown, which is 0. Any other mode runs
        /// OnBeginShutdown before the reference is cleared.
        /// </summary>
        ext_dm_HostShutdown = 0,
        ext_dm_UserClosed = 1,
        ext_dm_UISetupComplete = 2,
        ext_dm_SolutionClosed = 3,
    }

    #endregion
}
