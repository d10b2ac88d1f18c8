/*
 * A modal dialog gets an image either by running an external capture program through
 * SeldaVioCamHelper.LaunchSeldaVioCAM or from a file chooser. It previews the image and lets the
 * user pick how it is inserted and at what scale. Load starts the capture or the chooser, and
 * TransferSettingsAndImage then either shows the preview or, when auto-use is set, closes at once
 * with OK. The option controls are two-way bound to Settings.Default. On OK, the chosen insert
 * option and scale are copied into Response for the caller to read after ShowDialog returns.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

//
// A slick little Dialog for the SeldaVio CAM Tool
//

namespace TabletPCOfficeAddIn
{
    public class TabCAMOutput : Form
    {
        /// <summary>
        /// Arguments passed to the capture program on each launch.
        /// </summary>
        private string _CAMArgs;
        /// <summary>
        /// The loaded preview image; it keeps its file locked until it is disposed.
        /// </summary>
        private Image _Image;
        /// <summary>
        /// File-chooser mode; it also stops CleanUp from deleting the image file.
        /// </summary>
        private bool _SelectFile;
        /// <summary>
        /// Path of the capture program; when it is empty, capturing is impossible and the Capture
        /// button is hidden.
        /// </summary>
        private string _tabCAM;
        /// <summary>
        /// Stays null until a capture or file selection returns a result.
        /// </summary>
        public SeldaVioCAMResponse Response { get; private set; } = null;

        /// <summary>
        /// With no program path and no file mode, Load launches nothing and the Capture button is
        /// hidden, so the dialog only edits settings.
        /// </summary>
        public TabCAMOutput() : this(null, null, false) { }
        public TabCAMOutput(bool selectFile) : this(null, null, selectFile) { }

        /// <summary>
        /// constructor sets defaults for relative controls
        /// </summary>
        /// <param name="tabCamExe">full path to the execution file</param>
        /// <param name="selectFile">true to slect a file after showing this dialog</param>
        /// <param name="arg">CAM command line arguments</param>
        public TabCAMOutput(string tabCamExe, string arg, bool selectFile = false)
        {
            // Must run first, because ScaleState and RadioCheck read the controls it creates.
            InitializeComponent();
            // Initialize button states
            ScaleState();
            // Called with no button, RadioCheck only syncs ScaleBox's enabled state to the
            // Image/Photo option.
            RadioCheck();

            // save defaults
            _tabCAM = tabCamExe;
            _CAMArgs = arg;
            _SelectFile = selectFile;
            // Capture is offered only when the program path is set and the dialog is not in file
            // mode.
            if (_SelectFile || string.IsNullOrWhiteSpace(_tabCAM))
            {
                DisableCaptureButton();
            }
        }

        /// <summary>
        /// Save the user settings, close the dialog
        /// </summary>
        /// <param name="sender">call the function</param>
        /// <param name="e">the event</param>
        private void CancelButton_Click(object sender, EventArgs e)
        {
            // This releases the preview and deletes a captured file before closing.
            CleanUp();
            Close();
        }

        /// <summary>
        /// Save the user settings, do copy/paste and close the dialog
        /// </summary>
        /// <param name="sender">call the function</param>
        /// <param name="e">the event</param>
        private void OkButton_Click(object sender, EventArgs e)
        {
            // The bindings have already pushed each control change into Settings.Default, so this
            // only persists those values.
            Properties.Settings.Default.Save();
            ResponseTransferSettings();
            Close();
        }

        /// <summary>
        /// Call SeldaVio CAM again
        /// </summary>
        /// <param name="sender">call the function</param>
        /// <param name="e">the event</param>
        private void CaptureButton_Click(object sender, EventArgs e)
        {
            // Releases the current preview and deletes the previous capture first, so a new
            // capture does not leave the old file locked or orphaned.
            CleanUp();
            // The dialog drops TopMost while the capture program runs, so it cannot cover that
            // program's window.
            TopMost = false;
            LaunchSeldaVioCAM();
            TopMost = true;
        }

        /// <summary>
        /// Disable the capture button the default save image path (_tabCAM) is not defined.
        /// </summary>
        private void DisableCaptureButton()
        {
            CaptureButton.Visible = false;
            // With capture unavailable, OK becomes the sole action.
            OkButton.Text = "Insert";
        }

        /// <summary>
        /// clean up any image we might have loaded into memory
        /// </summary>
        private void CleanUp()
        {
            // clean up memory
            if (_Image != null)
            {
                // Disposing the image releases the file lock taken by Image.FromFile; without it,
                // the File.Delete below fails.
                _Image.Dispose();
                _Image = null;
            }
            if (PreviewPic.Image != null)
            {
                PreviewPic.Image.Dispose();
                PreviewPic.Image = null;
            }
            // delete the captured Image file; a file the user selected stays on disk
            if (!_SelectFile && !string.IsNullOrWhiteSpace(Response?.OutputFile))
            {
                try
                {
                    // Deletion failures are only traced, so cancelling never raises an error.
                    File.Delete(Response.OutputFile);
                }
                catch (Exception anExcept)
                {
                    Trace.WriteLine($"File.Delete in Cleanup failed{Environment.NewLine}   {anExcept.Message}");
                }
            }
        }

        /// <summary>
        /// scale the picture in the "FitSize" checkbox
        /// </summary>
        private void ScaleState()
        {
            // Manual scaling is editable only when fit-to-size is off.
            ScalePanel.Enabled = !FitSize.Checked;
            UpdateSizeText();
        }

        /// <summary>
        /// make sure we have a radio button checked
        /// </summary>
        private void RadioCheck(RadioButton rb = null)
        {
            // Re-checks a clicked radio button so that one option always stays selected.
            if (rb != null && rb.Checked != true)
            {
                rb.Checked = true;
            }
            // Scaling applies only when the image itself is inserted.
            ScaleBox.Enabled = InsertImage.Checked;
        }

        /// <summary>
        /// File Name is checked first, then File Name Link, so if both bound settings were true,
        /// File Name would win; Image is the fallback.
        /// </summary>
        private SeldaVioCAMResponse.InsertOptions InsertOption()
        {
            if (InsertFileName.Checked)
            {
                return SeldaVioCAMResponse.InsertOptions.AsFileName;
            }
            else if (InsertFileNameLink.Checked)
            {
                return SeldaVioCAMResponse.InsertOptions.AsFileNameLink;
            }
            return SeldaVioCAMResponse.InsertOptions.AsImage;
        }

        /// <summary>
        /// Each option control takes its initial value from Settings.Default and binds to it with
        /// OnPropertyChanged. The scale spinner is limited to 1–1000 percent.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TabCAMOutput));
            OkButton = new Button();
            CancelDialogButton = new Button();
            FilePath = new TextBox();
            PreviewPic = new PictureBox();
            InsertGroup = new GroupBox();
            CaptureButton = new Button();
            ScaleBox = new GroupBox();
            ImageSize = new Label();
            ScalePanel = new Panel();
            ScaleUpdate = new Label();
            ScaleLabel = new Label();
            PercentLabel = new Label();
            tooltip = new ToolTip(components);
            SelectFile = new OpenFileDialog();
            AutoUse = new CheckBox();
            ScaleNumber = new NumericUpDown();
            FitSize = new CheckBox();
            InsertFileName = new RadioButton();
            InsertFileNameLink = new RadioButton();
            InsertImage = new RadioButton();
            ((System.ComponentModel.ISupportInitialize)PreviewPic).BeginInit();
            InsertGroup.SuspendLayout();
            ScaleBox.SuspendLayout();
            ScalePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)ScaleNumber).BeginInit();
            SuspendLayout();
            // 
            // OkButton
            // 
            OkButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            OkButton.DialogResult = DialogResult.OK;
            OkButton.Location = new Point(293, 267);
            OkButton.Name = "OkButton";
            OkButton.Size = new Size(75, 23);
            OkButton.TabIndex = 0;
            OkButton.Text = "OK";
            OkButton.UseVisualStyleBackColor = true;
            OkButton.Click += OkButton_Click;
            // 
            // CancelDialogButton
            // 
            CancelDialogButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            CancelDialogButton.DialogResult = DialogResult.Cancel;
            CancelDialogButton.Location = new Point(377, 267);
            CancelDialogButton.Name = "CancelButton";
            CancelDialogButton.Size = new Size(75, 23);
            CancelDialogButton.TabIndex = 1;
            CancelDialogButton.Text = "Cancel";
            CancelDialogButton.UseVisualStyleBackColor = true;
            CancelDialogButton.Click += CancelButton_Click;
            // 
            // FilePath
            // 
            FilePath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            FilePath.Location = new Point(12, 12);
            FilePath.Name = "FilePath";
            FilePath.ReadOnly = true;
            FilePath.Size = new Size(440, 20);
            FilePath.TabIndex = 3;
            tooltip.SetToolTip(FilePath, "The default save Image path is where SeldaVio CAM streaming(Send) copy/paste occurs.");
            // 
            // PreviewPic
            // 
            PreviewPic.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            PreviewPic.Location = new Point(12, 37);
            PreviewPic.Name = "PreviewPic";
            PreviewPic.Size = new Size(272, 226);
            PreviewPic.SizeMode = PictureBoxSizeMode.Zoom;
            PreviewPic.TabIndex = 4;
            PreviewPic.TabStop = false;
            // 
            // InsertGroup
            // 
            InsertGroup.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            InsertGroup.Controls.Add(InsertFileNameLink);
            InsertGroup.Controls.Add(InsertFileName);
            InsertGroup.Controls.Add(InsertImage);
            InsertGroup.Location = new Point(293, 38);
            InsertGroup.Name = "InsertGroup";
            InsertGroup.Size = new Size(159, 100);
            InsertGroup.TabIndex = 4;
            InsertGroup.TabStop = false;
            InsertGroup.Text = "Insert As";
            tooltip.SetToolTip(InsertGroup, "Choose how to insert into Word:\r\n - as the filename as text\r\n - a filelink to the file in the image/work folder\r\n - the actual photo.");
            // 
            // CaptureButton
            // 
            CaptureButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            CaptureButton.Location = new Point(209, 267);
            CaptureButton.Name = "CaptureButton";
            CaptureButton.Size = new Size(75, 23);
            CaptureButton.TabIndex = 2;
            CaptureButton.Text = "Capture";
            CaptureButton.UseVisualStyleBackColor = true;
            CaptureButton.Click += CaptureButton_Click;
            // 
            // ScaleBox
            // 
            ScaleBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ScaleBox.Controls.Add(ImageSize);
            ScaleBox.Controls.Add(ScalePanel);
            ScaleBox.Controls.Add(FitSize);
            ScaleBox.Location = new Point(293, 144);
            ScaleBox.Name = "ScaleBox";
            ScaleBox.Size = new Size(159, 120);
            ScaleBox.TabIndex = 5;
            ScaleBox.TabStop = false;
            ScaleBox.Text = "Insert Size";
            tooltip.SetToolTip(ScaleBox, "Choose how big to insert the picture.  Large images are recommended.");
            // 
            // ImageSize
            // 
            ImageSize.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ImageSize.Location = new Point(6, 18);
            ImageSize.Name = "ImageSize";
            ImageSize.Size = new Size(150, 17);
            ImageSize.TabIndex = 2;
            // 
            // ScalePanel
            // 
            ScalePanel.Controls.Add(ScaleUpdate);
            ScalePanel.Controls.Add(ScaleLabel);
            ScalePanel.Controls.Add(PercentLabel);
            ScalePanel.Controls.Add(ScaleNumber);
            ScalePanel.Dock = DockStyle.Bottom;
            ScalePanel.Location = new Point(3, 65);
            ScalePanel.Name = "ScalePanel";
            ScalePanel.Size = new Size(153, 52);
            ScalePanel.TabIndex = 1;
            // 
            // ScaleUpdate
            // 
            ScaleUpdate.Location = new Point(3, 30);
            ScaleUpdate.Name = "ScaleUpdate";
            ScaleUpdate.Size = new Size(150, 17);
            ScaleUpdate.TabIndex = 6;
            // 
            // ScaleLabel
            // 
            ScaleLabel.AutoSize = true;
            ScaleLabel.Location = new Point(107, 5);
            ScaleLabel.Name = "ScaleLabel";
            ScaleLabel.Size = new Size(15, 13);
            ScaleLabel.TabIndex = 5;
            ScaleLabel.Text = "%";
            // 
            // PercentLabel
            // 
            PercentLabel.AutoSize = true;
            PercentLabel.Location = new Point(1, 5);
            PercentLabel.Name = "PercentLabel";
            PercentLabel.Size = new Size(37, 13);
            PercentLabel.TabIndex = 4;
            PercentLabel.Text = "Scale Insert:";
            // 
            // SelectFile
            // 
            SelectFile.FileName = Properties.Settings.Default.SettingSelectedImage;
            SelectFile.Filter = resources.GetString("SelectFile.Filter");
            SelectFile.Title = "Select a file to insert into Word";
            // 
            // AutoUse
            // 
            AutoUse.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            AutoUse.AutoSize = true;
            AutoUse.Checked = Properties.Settings.Default.SettingImageCaptureAutoUseSettings;
            AutoUse.DataBindings.Add(new Binding("Checked", Properties.Settings.Default, "SettingImageCaptureAutoUseSettings", true, DataSourceUpdateMode.OnPropertyChanged));
            AutoUse.Location = new Point(12, 271);
            AutoUse.Name = "AutoUse";
            AutoUse.Size = new Size(161, 17);
            AutoUse.TabIndex = 6;
            AutoUse.Text = "Always use these settings";
            AutoUse.UseVisualStyleBackColor = true;
            // 
            // ScaleNumber
            // 
            ScaleNumber.DataBindings.Add(new Binding("Value", Properties.Settings.Default, "SettingInsertScale", true, DataSourceUpdateMode.OnPropertyChanged));
            ScaleNumber.Location = new Point(54, 3);
            ScaleNumber.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            ScaleNumber.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            ScaleNumber.Name = "ScaleNumber";
            ScaleNumber.Size = new Size(50, 20);
            ScaleNumber.TabIndex = 1;
            tooltip.SetToolTip(ScaleNumber, "Use the spin controls to adjust the image scale.  100% = 72 dpi");
            ScaleNumber.Value = Properties.Settings.Default.SettingInsertScale;
            ScaleNumber.Click += ScaleNumber_Click;
            ScaleNumber.Validated += ScaleNumber_Validated;
            // 
            // FitSize
            // 
            FitSize.AutoSize = true;
            FitSize.Checked = Properties.Settings.Default.SettingInsertSizeFit;
            FitSize.CheckState = CheckState.Checked;
            FitSize.DataBindings.Add(new Binding("Checked", Properties.Settings.Default, "SettingInsertSizeFit", true, DataSourceUpdateMode.OnPropertyChanged));
            FitSize.Location = new Point(6, 43);
            FitSize.Name = "FitSize";
            FitSize.Size = new Size(76, 17);
            FitSize.TabIndex = 0;
            FitSize.Text = "Fit to Size";
            tooltip.SetToolTip(FitSize, "Scale the Image to the page for insertion (Entire page could be 28.5\" width)");
            FitSize.UseVisualStyleBackColor = true;
            FitSize.CheckedChanged += FitSize_CheckedChanged;
            // 
            // InsertFileName
            // 
            InsertFileName.AutoSize = true;
            InsertFileName.Checked = Properties.Settings.Default.SettingInsertFilename;
            InsertFileName.DataBindings.Add(new Binding("Checked", Properties.Settings.Default, "SettingInsertFilename", true, DataSourceUpdateMode.OnPropertyChanged));
            InsertFileName.Location = new Point(7, 44);
            InsertFileName.Name = "InsertFileName";
            InsertFileName.Size = new Size(89, 17);
            InsertFileName.TabIndex = 1;
            InsertFileName.Text = "File Name";
            tooltip.SetToolTip(InsertFileName, "The file path and name will be inserted into the Word document at the cursor.");
            InsertFileName.UseVisualStyleBackColor = true;
            InsertFileName.Click += RadioButton_Click;
            // 
            // InsertFileNameLink
            // 
            InsertFileNameLink.AutoSize = true;
            InsertFileNameLink.Checked = Properties.Settings.Default.SettingInsertFilenameLink;
            InsertFileNameLink.DataBindings.Add(new Binding("Checked", Properties.Settings.Default, "SettingInsertFilenameLink", true, DataSourceUpdateMode.OnPropertyChanged));
            InsertFileNameLink.Location = new Point(7, 68);
            InsertFileNameLink.Name = "InsertFileNameLink";
            InsertFileNameLink.Size = new Size(140, 17);
            InsertFileNameLink.TabIndex = 2;
            InsertFileNameLink.Text = "File Name Link (*/Work)";
            tooltip.SetToolTip(InsertFileNameLink, "If the picture is in the Word/Images or Word/Work folders, only the file path and name will be inserted into the Word document at the cursor.");
            InsertFileNameLink.UseVisualStyleBackColor = true;
            InsertFileNameLink.Click += RadioButton_Click;
            // 
            // InsertImage
            // 
            InsertImage.AutoSize = true;
            InsertImage.Checked = Properties.Settings.Default.SettingInsertImage;
            InsertImage.DataBindings.Add(new Binding("Checked", Properties.Settings.Default, "SettingInsertImage", true, DataSourceUpdateMode.OnPropertyChanged));
            InsertImage.Location = new Point(7, 20);
            InsertImage.Name = "InsertImage";
            InsertImage.Size = new Size(90, 17);
            InsertImage.TabIndex = 0;
            InsertImage.TabStop = true;
            InsertImage.Text = "Image/Photo";
            tooltip.SetToolTip(InsertImage, "The actual picture will be inserted into the Word document at the cursor.");
            InsertImage.UseVisualStyleBackColor = true;
            InsertImage.Click += RadioButton_Click;
            // 
            // TabCAMOutput
            // 
            AcceptButton = OkButton;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.ControlLightLight;
            CancelButton = CancelDialogButton;
            ClientSize = new Size(464, 302);
            Controls.Add(AutoUse);
            Controls.Add(ScaleBox);
            Controls.Add(CaptureButton);
            Controls.Add(InsertGroup);
            Controls.Add(PreviewPic);
            Controls.Add(FilePath);
            Controls.Add(CancelDialogButton);
            Controls.Add(OkButton);
            Icon = ((Icon)(resources.GetObject("$this.Icon")));
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(440, 340);
            Name = "TabCAMOutput";
            Text = "SeldaVio CAM";
            Load += new EventHandler(TabCAMOutput_Load);
            ((System.ComponentModel.ISupportInitialize)PreviewPic).EndInit();
            InsertGroup.ResumeLayout(false);
            InsertGroup.PerformLayout();
            ScaleBox.ResumeLayout(false);
            ScaleBox.PerformLayout();
            ScalePanel.ResumeLayout(false);
            ScalePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)ScaleNumber).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }

        /// <summary>
        /// checkbox state
        /// </summary>
        /// <param name="sender">the function</param>
        /// <param name="e"> the event</param>
        private void FitSize_CheckedChanged(object sender, EventArgs e)
        {
            ScaleState();
        }

        /// <summary>
        /// handle radio button selection
        /// </summary>
        /// <param name="sender">the function</param>
        /// <param name="e"> the event</param>
        private void RadioButton_Click(object sender, EventArgs e)
        {
            // A sender that is not a RadioButton becomes null, so only the ScaleBox state is
            // refreshed.
            RadioCheck(sender as RadioButton);
        }

        /// <summary>
        /// Launch the selector to choose a photo from the file system
        /// </summary>
        private void LaunchSelector()
        {
            // Runs modally while the form is loading.
            DialogResult result = SelectFile.ShowDialog();
            if (result == DialogResult.OK)
            {
                ResponseAssignment(new SeldaVioCAMResponse(SelectFile.FileName, string.Empty, 0));
            }
            // Runs even when the chooser is cancelled; Response is then null, and the dialog
            // closes as Cancel.
            TransferSettingsAndImage();

        }

        /// <summary>
        /// Load SeldaVio CAM and take the picture again
        /// </summary>
        private void LaunchSeldaVioCAM()
        {
            if (!string.IsNullOrWhiteSpace(_tabCAM))
            {
                // Stores the helper's result, which may be null, before the result is validated
                // below.
                ResponseAssignment(SeldaVioCamHelper.LaunchSeldaVioCAM(_tabCAM, _CAMArgs));
                TransferSettingsAndImage();
            }
        }

        /// <summary>
        /// we got a new image from the file system. load it and update the UI
        /// </summary>
        private void TransferSettingsAndImage()
        {
            // validate the Response
            if ((Response == null) || !Response.Success)
            {
                // Assigning DialogResult on a modal form closes it, so a failed capture or an
                // empty selection ends the dialog.
                DialogResult = DialogResult.Cancel;
                return;
            }
            // use the saved settings without showing the preview
            if (Properties.Settings.Default.SettingImageCaptureAutoUseSettings)
            {
                // Auto-use skips the preview entirely and returns OK with the saved options.
                ResponseTransferSettings();
                DialogResult = DialogResult.OK;
                return;
            }
            // else
            FilePath.ForeColor = System.Drawing.Color.Black;
            FilePath.Text = Response.OutputFile;
            try
            {
                // The image stays open on the file until CleanUp or Dispose releases it. Load
                // failures are only traced and leave no preview.
                _Image = System.Drawing.Image.FromFile(Response.OutputFile);
                if (_Image != null)
                {
                    // For example, "1920 x 1080 pixels".
                    ImageSize.Text = $"{_Image.Width} x {_Image.Height} pixels";
                    PreviewPic.Image = _Image;
                }
                // Refreshes the scaled-size text now that _Image is set.
                ScaleState();

            }
            catch (Exception anError)
            {
                // On failure, the path is still shown, but no preview appears.
                Trace.WriteLine($"file.copy path failed:{Environment.NewLine}   {anError.Message}");
            }
        }

        /// <summary>
        /// transfer SeldaVio CAM Response (assignment)
        /// </summary>
        private void ResponseAssignment(SeldaVioCAMResponse response)
        {
            Response = response;
        }

        /// <summary>
        /// transfer SeldaVio CAM Response (settings)
        /// </summary>
        private void ResponseTransferSettings()
        {
            if (Response != null)
            {
                Response.InsertOption = InsertOption();
                // Fit-to-size is stored as -1; otherwise the spinner percentage is used, e.g. 150
                // for 150%.
                Response.ImageScale = Properties.Settings.Default.SettingInsertSizeFit ? -1 : (float)ScaleNumber.Value;
            }
        }

        /// <summary>
        /// update the image size information text
        /// </summary>
        private void UpdateSizeText()
        {
            // Otherwise, the previous scaled-size text is left unchanged.
            if (!FitSize.Checked && _Image != null)
            {
                try
                {
                    // For example, a value of 150 gives 1.5, so a 1920 x 1080 image shows "2880 x
                    // 1620 pixels"; the 0 format rounds fractional sizes.
                    decimal scale = ScaleNumber.Value / 100M;
                    ScaleUpdate.Text = $"{_Image.Width * scale:0} x {_Image.Height * scale:0} pixels";

                }
                catch (Exception ex)
                {
                    Trace.WriteLine($"Update size text failed{Environment.NewLine}   {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // The container holds the tooltip.
                components.Dispose();
                // the preview image holds its file open until it is disposed
                _Image?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// form loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TabCAMOutput_Load(object sender, EventArgs e)
        {
            // File mode takes precedence over capture; with neither, the dialog just shows the
            // settings.
            if (_SelectFile)
            {
                LaunchSelector();
                return;
            }
            if (!string.IsNullOrWhiteSpace(_tabCAM))
            {
                LaunchSeldaVioCAM();
            }
        }

        private void ScaleNumber_Click(object sender, EventArgs e)
        {
            // Spinner clicks refresh the size text immediately.
            UpdateSizeText();
        }

        private void ScaleNumber_Validated(object sender, EventArgs e)
        {
            // Typed values refresh the size text only after validation, when focus leaves the
            // spinner.
            UpdateSizeText();
        }

        #region Private variables
        private Button OkButton;
        private Button CancelDialogButton;
        private TextBox FilePath;
        private PictureBox PreviewPic;
        private GroupBox InsertGroup;
        private RadioButton InsertFileName;
        private RadioButton InsertFileNameLink;
        private RadioButton InsertImage;
        private Button CaptureButton;
        private GroupBox ScaleBox;
        private CheckBox FitSize;
        private NumericUpDown ScaleNumber;
        private Panel ScalePanel;
        private Label PercentLabel;
        private Label ImageSize;
        private Label ScaleLabel;
        private System.ComponentModel.IContainer components;
        private ToolTip tooltip;
        private OpenFileDialog SelectFile;
        private CheckBox AutoUse;
        private Label ScaleUpdate;
        #endregion
    }
}
