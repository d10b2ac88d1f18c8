using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Office.Core;
using TabletPCOfficeAddIn.Properties;

//
// This is the Ribbon for SeldaVioCAM, where actual classes are inherited from in order to make code reusable between projects
//

namespace TabletPCOfficeAddIn
{
    [ComVisible(true)]
    public abstract class SeldaVioCAMRibbonA : IRibbonExtensibility
    {
        protected IRibbonUI ribbon;

        /// <summary>
        /// constructor creates the SeldaVioCamHelper as well
        /// </summary>
        public SeldaVioCAMRibbonA()
        {
            System.Diagnostics.Trace.WriteLine("SeldaVioCAM Ribbon created.");
        }

        /// <summary>
        /// The SeldaVio Picture Utility Helper
        /// </summary>
        protected SeldaVioCamHelper SeldaVioCAMHelper
        {
            // This is created with the ribbon instance, so every handler shares one helper.
            get; private set;
        } = new SeldaVioCamHelper();


        /// <summary>
        /// Helper method to determine scale at runtime
        /// </summary>
        /// <param name="picDimension"></param>
        /// <param name="availableDimension"></param>
        /// <returns></returns>
        protected float GetImageScale(float picDimension, float availableDimension)
        {
            // The cast truncates toward zero, so the percentage is always whole. For example, 600
            // available over a 1200 picture gives 50, and 700 over 1200 gives 58 rather than
            // 58.33.
            return (int)(availableDimension / picDimension * 100f);
        }

        /// <summary>
        /// Bring the containing application window to the top
        /// </summary>
        public void ActivateApplicationWindow()
        {
            try
            {
                // bring the main window in the foreground
                IntPtr handle = GetApplicationWindowHandle();
                // Both calls run because raising the window in Z-order and giving it input focus
                // are separate steps. Failures are only traced.
                BringWindowToTop(handle);
                SetForegroundWindow(handle);
            }
            catch (Exception anError)
            {
                System.Diagnostics.Trace.WriteLine("Foreground failed" + anError.Message);
            }

        }

        /// <summary>
        /// The capture/insert click event handler
        /// </summary>
        /// <param name="control">the button calling this function</param>
        public virtual void CaptureInsertImage(IRibbonControl control)
        {
            // don't hang around
            if (IsApplicationOpen())
            {
                // The word documents handle needs to exist for modal parenting, so we will create a wrapper around the parent window
                CWin32WindowWrapper parent = new CWin32WindowWrapper(GetWindowHandle(control));

                // Any exception from the helper or the insert is shown against the document
                // window. The window is re-activated afterwards in both cases.
                try
                {
                    // Here using a file name for now.  We can also store images in memory and insert them.
                    SeldaVioCAMResponse response = SeldaVioCAMHelper.GetCapturedImageName(parent);
                    // A null response means nothing is inserted and no message is shown.
                    if (response != null)
                    {
                        // Add the image to the Ribbon.
                        InsertImageResponse(response, parent);
                    }
                }
                catch (Exception capEx)
                {
                    MessageBox.Show(parent,
                                    $"An error occured communicating with SeldaVio CAM:{Environment.NewLine}   {capEx.Message}",
                                    "SeldaVio CAM Capture",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                }

                // just in case we pushed the window too far down
                ActivateApplicationWindow();
            }
        }

        /// <summary>
        /// The insert location click event handler
        /// </summary>
        /// <param name="control">the button calling this function</param>
        public virtual void InsertLocation(IRibbonControl control)
        {
            // don't hang around
            if (IsApplicationOpen())
            {
                // need the handle for modal dialog parenting
                CWin32WindowWrapper parent = new CWin32WindowWrapper(GetWindowHandle(control));

                try
                {
                    // Get the User Position
                    var position = SeldaVioCAMHelper.GetPosition(parent);
                    // A null position means nothing is inserted.
                    if (position != null)
                    {
                        // Insert it however is applicable in the calling application
                        InsertLocation(position, parent);
                    }
                }
                catch (Exception posEx)
                {
                    MessageBox.Show(parent,
                                    $"An error occured communicating with SeldaVio CAM:{Environment.NewLine}   {posEx.Message}",
                                    "SeldaVio CAM Position",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                }

                // just in case we pushed the window too far down
                ActivateApplicationWindow();
            }
        }

        /// <summary>
        /// The insert photo dialog click event handler
        /// </summary>
        /// <param name="control">the button calling this function</param>
        public virtual void InsertPhoto(IRibbonControl control)
        {
            // don't hang around
            if (IsApplicationOpen())
            {
                // The word documents handle needs to exist for modal parenting, so we will create a wrapper around the parent window
                CWin32WindowWrapper parent = new CWin32WindowWrapper(GetWindowHandle(control));

                try
                {
                    // Here using a file name for now.  We can also store images in memory and insert them.
                    SeldaVioCAMResponse response = SeldaVioCAMHelper.GetImageNameFromFile(parent);
                    // A null response means nothing is inserted.
                    if (response != null)
                    {
                        // The the subclass handle it
                        InsertImageResponse(response, parent);
                    }
                }
                catch (Exception capEx)
                {
                    MessageBox.Show(parent,
                                    $"An error occured communicating with SeldaVio CAM:{Environment.NewLine}   {capEx.Message}",
                                    "SeldaVio CAM Capture",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                }

                // just in case we pushed the window too far down
                ActivateApplicationWindow();
            }
        }

        /// <summary>
        /// Open the Settings dialog
        /// </summary>
        /// <param name="control">the button calling this function</param>
        public virtual void OpenSettings(IRibbonControl control)
        {
            // don't hang around
            if (IsApplicationOpen())
            {
                // The word documents handle needs to exist for modal parenting, so we will create a wrapper around the parent window
                CWin32WindowWrapper parent = new CWin32WindowWrapper(GetWindowHandle(control));

                // The dialog is created without an exe or a file selection, so the capture button
                // is hidden and the dialog only edits settings.
                using (var output = new TabCAMOutput())
                {
                    // Using a modal dialog again.  Could do many things, but it is all on us. (don't insert until OK)
                    output.TopMost = true;
                    output.WindowState = FormWindowState.Normal;
                    // The dialog is modal to the document window, and disposing it through using
                    // releases any preview image it holds.
                    output.ShowDialog(parent);
                }
                // just in case we pushed the window too far down
                ActivateApplicationWindow();
            }
        }

        protected virtual IntPtr GetApplicationWindowHandle()
        {
            // This defaults to the main window of the host process. Subclasses may return a
            // different handle.
            return System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
        }

        /// <summary>
        /// Check to see if the SeldaVio Tools are installed and available on the Ribbon
        /// </summary>
        /// <param name="control">the button calling this function</param>
        /// <returns>true/false for enabled</returns>
        public bool SeldaVioCAMAvailable(IRibbonControl control)
        {
            System.Diagnostics.Trace.WriteLine("SeldaVioCAMAvailable called from Ribbon");
            // The ribbon calls this to enable its controls, so the result reflects the helper's
            // state when the ribbon asks.
            return SeldaVioCAMHelper.IsAvailable;
        }

        //Click event handlers must be in this base for COM/GUID consistency

        /// <summary>
        /// Inserts the captured or selected image
        /// </summary>
        /// <param name="response">the image response</param>
        /// <param name="parentWindow">the parent window</param>
        public abstract void InsertImageResponse(SeldaVioCAMResponse response, CWin32WindowWrapper parentWindow);

        /// <summary>
        /// Inserts the position text
        /// </summary>
        /// <param name="position">the position text</param>
        /// <param name="parentWindow">the parent window</param>
        public abstract void InsertLocation(string position, CWin32WindowWrapper parentWindow);
    
        /// <summary>
        /// (main window handle, not dialog, yet)
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        protected abstract IntPtr GetWindowHandle(IRibbonControl control);
        protected abstract bool IsApplicationOpen();

        /// <summary>
        /// Load the Ribbon XML file.
        /// </summary>
        /// <param name="ribbonID"></param>
        /// <returns></returns>
        public virtual string GetCustomUI(string ribbonID)
        {
            string value = string.Empty;

            System.Diagnostics.Trace.WriteLine($"GetCustomUI called from Ribbon - ID: {ribbonID}");

            try
            {
                // On failure the method returns an empty string rather than throwing back into the
                // host.
                value = ResourceStrings.GetRibbonXml();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine($"GetCustomUI ID: {ribbonID} failed to load XML{Environment.NewLine}    {ex.Message}");
            }
            return value;
        }

        /// <summary>
        /// Creates a bitmap from the supplied imageName value.
        /// </summary>
        /// <param name="imageName">Name of the base image to load</param>
        /// <returns>a bitmap Bitmap object</returns>
        public Bitmap GetRibbonImage(string imageName)
        {
            Bitmap value = null;
            System.Diagnostics.Trace.WriteLine($"GetRibbonImage called from Ribbon - Name: {imageName}");
            try
            {
                // A missing resource or one that is not a Bitmap leaves the result null, because
                // the failed cast is caught below.
                value = (Bitmap)ResourceStrings.GetResourceManager().GetObject(imageName);
            }
            catch (Exception)
            {
                // not a big deal if this ever fails
            }

            return value;
        }

        /// <summary>
        /// Determines the value to show on the drop down menu for image capture and insert time.       
        /// </summary>
        /// <returns>the time value from settings</returns>
        public int GetPositionDelay(IRibbonControl control)
        {
            // The value is the menu index that SetPositionDelay stored.
            return SeldaVioCAMHelper.PositionWait;
        }

        [DllImport("user32.dll", EntryPoint = "BringWindowToTop", SetLastError = true)]
        public static extern bool BringWindowToTop(IntPtr hWnd);
        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow", SetLastError = true)]
        public static extern long SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Called to stabilize our Users settings on new builds (add, remove, bump version number)
        /// </summary>
        protected static void UpgradeUserSettings()
        {
            // UpdateSettings defaults to True, so a freshly created settings file triggers one
            // Upgrade, which copies values from the previous settings. The flag is then cleared
            // and saved so later loads skip this.
            if (Settings.Default.UpdateSettings)
            {
                Properties.Settings.Default.Upgrade();
                Properties.Settings.Default.UpdateSettings = false;
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Action taking when Ribbon loads.
        /// </summary>
        /// <param name="ribbonUI">the ribbon object</param>
        public void Ribbon_Load(IRibbonUI ribbonUI)
        {
            try
            {
                System.Diagnostics.Trace.WriteLine($"Ribbon_OnLoad called from Ribbon - ID: {ribbonUI.ToString()}");
                // Settings are upgraded before the ribbon reference is kept. An exception here
                // skips the assignment, and ribbon stays unset.
                UpgradeUserSettings();
                ribbon = ribbonUI;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine($"Ribbon_OnLoad failed to load ribbon{Environment.NewLine}    {ex.Message}");
            }
        }

        /// <summary>
        /// used when a change on the Capture Image and Insert menu happens
        /// </summary>
        /// <param name="control">the ribbon button that changed</param>
        /// <param name="selectedId">string id of the button that changed</param>
        /// <param name="selectedIndex">index of selected menu option</param>
        public void SetPositionDelay(IRibbonControl control, String selectedId, int selectedIndex)
        {
            // This stores the menu index, not a time value. GetPositionDelay hands the same number
            // back to the ribbon as the selected item.
            SeldaVioCAMHelper.PositionWait = selectedIndex;
        }
    }
}
