/*
 * Hosts a capture control inside a Windows Forms window and runs an external capture tool whose
 * path and arguments come from the registry. SeldaVioCamHelper reads those values once, when it is
 * constructed. GetPosition launches the tool directly through LaunchSeldaVioCAM, which waits for
 * the process to exit. That method collects standard output, the first line of standard error and
 * the exit code into a SeldaVioCAMResponse. The response treats exit code zero as success and
 * picks the first output line that names an existing file as OutputFile. Exceptions are written to
 * Trace, and callers get null instead.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Interop;
using Microsoft.Win32;
using TabletPCOfficeAddIn.Properties;

namespace TabletPCOfficeAddIn {
    /// <summary>
    /// Provide a simple wrapper class so that the UI controls can access the Window titlebar's HWND handle.
    /// </summary>
    public class CWin32WindowWrapper : System.Windows.Forms.IWin32Window {
        private IntPtr m_windowHandle;

        /// <summary>
        /// Stores the handle as given; no check is made that it refers to a live window.
        /// </summary>
        public CWin32WindowWrapper(IntPtr windowHandle) {
            m_windowHandle = windowHandle;
        }

        public IntPtr Handle {
            get { return m_windowHandle; }
        }
    }

    /// <summary>
    /// Form whose only content is an ElementHost filling the client area, which hosts the WPF
    /// SeldaVioCAMControl inside Windows Forms.
    /// </summary>
    public class SeldaVioCAMCapture : System.Windows.Forms.Form {
        private System.ComponentModel.IContainer components = null;
        private ElementHost elementHost1;
        private SeldaVioCAMControl seldaVioCAMControl;

        public SeldaVioCAMCapture() {
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // Only designer components are disposed here; controls in Controls are released by the
            // base Form.Dispose call.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// SuspendLayout and ResumeLayout(false) batch the property changes so layout is not
        /// recalculated after each assignment, and no immediate layout pass is forced at the end.
        /// </summary>
        private void InitializeComponent() {
            this.elementHost1 = new ElementHost();
            this.seldaVioCAMControl = new SeldaVioCAMControl();
            this.SuspendLayout();
            // 
            // elementHost1
            // 
            this.elementHost1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHost1.Location = new System.Drawing.Point(0, 0);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(279, 279);
            this.elementHost1.TabIndex = 0;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.seldaVioCAMControl;
            // 
            // SeldaVioCAMCapture
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(279, 279);
            this.Controls.Add(this.elementHost1);
            this.Name = "SeldaVioCAMCapture";
            this.Text = "SeldaVioCAMCapture";
            this.ResumeLayout(false);
        }

        #endregion
    }

    /// <summary>
    /// Interaction logic for SeldaVioCAMControl.xaml
    /// </summary>
    public partial class SeldaVioCAMControl : UserControl {
        public SeldaVioCAMControl() {
            InitializeComponent();

            // Preview setup runs after InitializeComponent because it touches named controls
            // created there, such as nextDeviceButton.
            InitializePreview();
        }

        private void InitializePreview() {
            // With zero devices the method returns after the message, so the preview is never
            // started.
            if (0 == capture.DevicesVideo.Length) {
                MessageBox.Show("No Video Capturing Device Available!");
                return; // no capturing device
            }
            // With exactly one device there is nothing to switch to, so the button is disabled;
            // with two or more it stays enabled.
            if (1 == capture.DevicesVideo.Length)  // only 1 device available
            {
                nextDeviceButton.IsEnabled = false;
            }
            capture.StartPreview();
        }

        private void buttonCapture_Click(object sender, RoutedEventArgs e) {
            string errorMessage = capture.CaptureFrame();
            if (string.IsNullOrWhiteSpace(errorMessage)) {
                MessageBox.Show("No Image Captured!");
                return;
            }
            MessageBox.Show(errorMessage);
        }

        private void buttonNextDevice_Click(object sender, RoutedEventArgs e) {
            // No wrap-around is done here; the index is simply incremented on each click.
            capture.VideoDeviceIndex++;
        }
    }

    public class SeldaVioCamHelper {
        public const int SW_RESTORE = 9; // Restores a window that has been minimized or maximized.

        public SeldaVioCamHelper() {
            try {
                // An empty value name reads the key's default value, used later as the executable
                // path. A missing key yields null and a missing value yields the empty default,
                // and both make IsAvailable false.
                this.TabCamExe = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\SeldaVio\TabCam", string.Empty, string.Empty);
                this.Arguments = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\SeldaVio\TabCam", "Arguments", string.Empty);
                this.Arguments2 = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\SeldaVio\TabCam", "Arguments2", string.Empty);
                // Arguments2 feeds GetPosition, so a blank registry value falls back to a fixed
                // argument string.
                if (string.IsNullOrWhiteSpace(this.Arguments2)) {
                    this.Arguments2 = "Content=Default";
                }
            } catch (Exception ex) {
                // A non-string registry value makes a cast throw; it is only traced, so properties
                // not yet assigned stay null.
                Trace.WriteLine(string.Format("Registry access error: {0}", ex.Message));
            }
        }

        public bool IsAvailable {
            get {
                // True whenever a non-empty path string was read; the file itself is not checked
                // to exist.
                return !string.IsNullOrEmpty(this.TabCamExe);
            }
        }

        /// <summary>
        /// Backed by a persisted user setting, so a changed wait survives restarts; zero or less
        /// makes GetPosition omit the positionwait argument.
        /// </summary>
        public int PositionWait {
            get {
                return Settings.Default.SettingPositionWait;
            }

            set {
                try {
                    // Save sits inside the try so a failed write is traced rather than thrown to
                    // the caller, though the in-memory value has already changed.
                    Settings.Default.SettingPositionWait = value;
                    Settings.Default.Save();
                } catch (Exception ex) {
                    Trace.WriteLine(string.Format("Error changing setting: {0}", ex.Message));
                }
            }
        }

        private string TabCamExe { get; set; }
        private string Arguments { get; set; }
        private string Arguments2 { get; set; }

        public static void BringToFront(IntPtr hWnd) {
            try {
                // Restores a window that has been minimized or maximized
                NativeMethods.ShowWindowAsync(new HandleRef(null, hWnd), SeldaVioCamHelper.SW_RESTORE);
                // sets the main Window to the Foreground
                NativeMethods.SetForegroundWindow(hWnd);
            } catch (Exception ex) {
                Trace.WriteLine(string.Format("BringToFront Exception: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Runs the tool synchronously, blocking the calling thread until it exits. Returns null if
        /// Start returns false or anything throws inside the try; otherwise the response holds all
        /// of stdout, one stderr line and the exit code.
        /// </summary>
        public static SeldaVioCAMResponse LaunchSeldaVioCAM(string tabCamExe, string arg) {
            SeldaVioCAMResponse response = null;
            ProcessStartInfo info = new ProcessStartInfo();
            info.FileName = tabCamExe;
            // This runs before the try, so an exception from an invalid path reaches the caller
            // instead of being traced.
            info.WorkingDirectory = System.IO.Path.GetDirectoryName(tabCamExe);
            if (null != arg) {
                info.Arguments = arg;
            }
            info.WindowStyle = ProcessWindowStyle.Normal;
            // UseShellExecute must be false for standard output and error redirection to be
            // allowed.
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.ErrorDialog = false;
            info.CreateNoWindow = true;
            System.Diagnostics.Process process = new System.Diagnostics.Process();
            try {
                process.StartInfo = info;
                // Start the process with the info we specified.
                if (process.Start()) {
                    BringToFront(process.MainWindowHandle);
                    // Both pipes are drained while the tool runs, so a full pipe cannot stall it.
                    var output = process.StandardOutput.ReadToEndAsync();
                    var error = process.StandardError.ReadToEndAsync();
                    process.WaitForExit();
                    if (process.HasExited) {
                        // ReadLine keeps only the first stderr line, e.g. "timeout\nretry" becomes
                        // "timeout"; an empty stderr gives a null ErrorText.
                        response = new SeldaVioCAMResponse(output.Result, new System.IO.StringReader(error.Result).ReadLine(), process.ExitCode);
                    }
                    process.Close();
                }
            } catch (Exception ex) {
                Trace.WriteLine(string.Format("[LaunchProcess] error: {0}", ex.Message));
            }
            return response;
        }

        /// <summary>
        /// Returns null when no tool path was read, when the dialog ends with a result other than
        /// OK or None, or on an exception.
        /// </summary>
        public SeldaVioCAMResponse GetCapturedImageName(System.Windows.Forms.IWin32Window owner) {
            SeldaVioCAMResponse response = null;
            if (this.IsAvailable) {
                // The previous cursor is restored in finally, even when the dialog throws.
                System.Windows.Forms.Cursor currentCursor = System.Windows.Forms.Cursor.Current;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                try {
                    using (TabCAMOutput tabCamOutput = new TabCAMOutput(this.TabCamExe, this.Arguments,false)) {
                        tabCamOutput.TopMost = true;        // stay visible until the SeldaVioCAM process exits
                        tabCamOutput.WindowState = System.Windows.Forms.FormWindowState.Normal;
                        System.Windows.Forms.DialogResult result = tabCamOutput.ShowDialog(owner);
                        // None is accepted as well as OK, so a dialog that closes without setting
                        // a result still yields its response.
                        if (System.Windows.Forms.DialogResult.OK == result || System.Windows.Forms.DialogResult.None == result) {
                            response = tabCamOutput.Response;
                        }
                    }
                } catch (Exception ex) {
                    Trace.WriteLine(string.Format("GetCapturedImageName Exception: {0}", ex.Message));
                } finally {
                    System.Windows.Forms.Cursor.Current = currentCursor;
                }
            }
            return response;
        }

        /// <summary>
        /// Same dialog flow as GetCapturedImageName, but with no availability check, no cursor
        /// change and the boolean-only TabCAMOutput constructor.
        /// </summary>
        public SeldaVioCAMResponse GetImageNameFromFile(System.Windows.Forms.IWin32Window owner) {
            SeldaVioCAMResponse response = null;
            try {
                using (TabCAMOutput tabCamOutput = new TabCAMOutput(true)) {
                    tabCamOutput.TopMost = true;
                    tabCamOutput.WindowState = System.Windows.Forms.FormWindowState.Normal;
                    System.Windows.Forms.DialogResult result = tabCamOutput.ShowDialog(owner);
                    if (System.Windows.Forms.DialogResult.OK == result || System.Windows.Forms.DialogResult.None == result) {
                        response = tabCamOutput.Response;
                    }
                }
            } catch (Exception ex) {
                Trace.WriteLine(string.Format("GetImageNameFromFile Exception: {0}", ex.Message));
            }
            return response;
        }

        public string GetPosition(CWin32WindowWrapper owner) {
            string location = null;
            System.Windows.Forms.Cursor currentCursor = System.Windows.Forms.Cursor.Current;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            try {
                // With Arguments2 "Content=Default" and PositionWait 3 the tool gets
                // "Content=Default positionwait=3"; with PositionWait 0 it gets just
                // "Content=Default".
                SeldaVioCAMResponse response = SeldaVioCamHelper.LaunchSeldaVioCAM(this.TabCamExe, this.PositionWait > 0 ? string.Format("{0} positionwait={1}", this.Arguments2, this.PositionWait) : this.Arguments2);
                if (null != response) {
                    if (response.Success) {
                        location = response.OutputText;
                    } else {
                        // On a nonzero exit code the user is asked whether to retry, with the
                        // first stderr line shown below the question.
                        if (System.Windows.Forms.DialogResult.Yes == System.Windows.Forms.MessageBox.Show(owner, string.Format("Try again after a longer WiFi GPS delay?{0}{0}{1}", System.Environment.NewLine, response.ErrorText), "Recoverable Error", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning)) {
                            // The retry waits one unit longer than the stored setting, e.g. 3
                            // becomes positionwait=4 and 0 becomes 1; the setting itself is not
                            // changed.
                            response = SeldaVioCamHelper.LaunchSeldaVioCAM(this.TabCamExe, string.Format("{0} positionwait={1}", this.Arguments2, this.PositionWait + 1));
                        }
                        // Also reached when the user declines, in which case response is still the
                        // failed one and location stays null.
                        if (null != response && response.Success) {
                            location = response.OutputText;
                        }
                    }
                }
            } catch (Exception ex) {
                Trace.WriteLine(string.Format("GetPosition Exception: {0}", ex.Message));
            } finally {
                System.Windows.Forms.Cursor.Current = currentCursor;
            }
            return location;
        }
    }

    public class SeldaVioCAMResponse {
        private string outputText;
        private int errorCode;
        private string errorText;
        private float imageScale;
        private InsertOptions insertOption;
        private string outputFile;

        public enum InsertOptions { AsImage, AsFileName, AsFileNameLink };

        /// <summary>
        /// OutputFile is derived from the same text, so its setter scans the output for an existing
        /// file during construction.
        /// </summary>
        public SeldaVioCAMResponse(string outputText, string errorText, int errorCode) {
            this.OutputText = outputText;
            this.OutputFile = outputText;
            this.ErrorText = errorText;
            this.ErrorCode = errorCode;
            // These two start at -1 and AsImage, and they are the only properties a caller can
            // change afterwards.
            this.ImageScale = -1F;
            this.InsertOption = InsertOptions.AsImage;
        }

        public int ErrorCode {
            get { return errorCode; }
            private set { errorCode = value; }
        }

        public string ErrorText {
            get { return errorText; }
            private set { errorText = value; }
        }

        public float ImageScale {
            get { return imageScale; }
            set { imageScale = value; }
        }

        public InsertOptions InsertOption {
            get { return insertOption; }
            set { insertOption = value; }
        }

        public string OutputText {
            get { return outputText; }
            private set { outputText = value; }
        }

        /// <summary>
        /// Exit code zero is success; any other value, negative ones included, is failure.
        /// </summary>
        public bool Success {
            get { return 0 == ErrorCode; }
        }

        public string OutputFile {
            get { return outputFile; }
            // Keeps the first line that names an existing file, or null if none does. For output
            // "Saved\n" followed by the path of an existing file, the first line fails File.Exists
            // and the second becomes OutputFile. A null value makes the StringReader constructor
            // throw.
            private set {
                string path = null;
                System.IO.StringReader reader = new System.IO.StringReader(value);
                using (reader) {
                    string line = string.Empty;
                    // each iteration reads the next line until a file is found
                    do {
                        // ReadLine returns null at the end of the text, which ends the loop; empty
                        // text yields no lines and leaves the path null.
                        line = reader.ReadLine();
                        if (null != line && System.IO.File.Exists(line)) {
                            path = line; // return the first file that is found
                            break; // exit the do loop
                        }
                    }
                    while (null != line);
                    // set the outputFile value to the first or null
                    outputFile = path;
                }
            }
        }
    }
}
