using System;
using Excel = Microsoft.Office.Interop.Excel;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;
using TabletPCExcelAddIn.Properties;
using System.ComponentModel;
using TabletPCOfficeAddIn;
using System.Diagnostics;

namespace TabletPCExcelAddIn
{
    [Microsoft.VisualStudio.Tools.Applications.Runtime.StartupObjectAttribute(0)]
    public sealed partial class ThisAddIn : Microsoft.Office.Tools.AddInBase
    {
        private AutoLaunchRules _autoLaunchRules;

        #region Events

        // Ensure rules will be updated when changed by our configuration section
        void ThisAddIn_Startup(object sender, EventArgs e)
        {
            // Automatically update our settings
            ProcessAutoLaunch();

            // listen for changes to the settings object
            Settings.Default.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
        }

        void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            Settings.Default.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
            this.Application.SheetChange -= Application_SheetChange;
        }

        /// <summary>
        /// Listens for changed cells while auto launch is enabled
        /// </summary>
        private void ProcessAutoLaunch()
        {
            this.Application.SheetChange -= Application_SheetChange;
            if (Settings.Default.AutoLaunchEnabled)
            {
                this.Application.SheetChange += Application_SheetChange;
            }
        }

        /// <summary>
        /// A cell in an OOXML spreadsheet has changed
        /// </summary>
        /// <param name="Sh">The worksheet</param>
        /// <param name="range">The cell that was just calculated</param>
        private void Application_SheetChange(object Sh, Excel.Range range)
        {
            if (MatchesAutoLaunchRule(range))
            {
                // export things automatically
                (new SeldaVioCAMExcelRibbon()).CaptureInsertImage(null);
            }
        }

        private void Application_WorkbookBeforeClose(Excel.Workbook Wb)
        {
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ("AutoLaunchRules" == e.PropertyName)
            {
                // Rules changed - update our cache
                this._autoLaunchRules = null;
            }
            else if ("AutoLaunchEnabled" == e.PropertyName)
            {
                ProcessAutoLaunch();
            }
        }

        #endregion


        #region Workbook\Worksheet Rules

        /// <summary>
        /// Gets the rules used for processing captured images
        /// </summary>
        public AutoLaunchRules AutoLaunchRules
        {
            get
            {
                // lazy loading of the rule set
                if (null == this._autoLaunchRules)
                {
                    this._autoLaunchRules = AutoLaunchRulesHelper.AutoLaunchRules;
                }
                return this._autoLaunchRules;
            }
        }

        protected override Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return new SeldaVioCAMExcelRibbon();
        }

        /// <summary>
        /// Finds the rules for a workbook by its path and/or file name
        /// </summary>
        /// <param name="path">The folder of the workbook</param>
        /// <param name="name">The file name of the workbook</param>
        private AutoLaunchWorkbook FindWorkbook(string path, string name)
        {
            AutoLaunchWorkbook foundBook = null;
            foreach (AutoLaunchWorkbook autoBook in this.AutoLaunchRules.Workbooks)
            {
                if (String.IsNullOrWhiteSpace(autoBook.FilePath))
                {
                    // match on file name only
                    if (autoBook.FileName.Equals(name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        foundBook = autoBook;
                        break;
                    }
                }
                else if (String.IsNullOrWhiteSpace(autoBook.FileName))
                {
                    // match on path only
                    if (autoBook.FilePath.Equals(path, StringComparison.CurrentCultureIgnoreCase))
                    {
                        foundBook = autoBook;
                        break;
                    }
                }
                else if (autoBook.FileName.Equals(name, StringComparison.CurrentCultureIgnoreCase) && autoBook.FilePath.Equals(path, StringComparison.CurrentCultureIgnoreCase))
                {
                    foundBook = autoBook;
                    break;
                }
            }
            return foundBook;
        }

        /// <summary>
        /// See if we need to launch based on the range that was manually set
        /// </summary>
        /// <param name="range"></param>
        private bool MatchesAutoLaunchRule(Excel.Range range)
        {
            bool launchCapture = false;
            try
            {
                // ignore the automatic population of data
                if (1 == range.Cells.CountLarge)
                {
                    // Find the workbook?
                    Excel.Worksheet sheet = range.Parent as Excel.Worksheet;
                    if (null == sheet)
                    {
                        return launchCapture;
                    }
                    Excel.Workbook wkBook = sheet.Parent as Excel.Workbook;
                    if (null == wkBook)
                    {
                        // should this ever happen?
                        return launchCapture;
                    }

                    AutoLaunchWorkbook autoBook = FindWorkbook(wkBook.Path, wkBook.Name);
                    if (null != autoBook)
                    {
                        bool foundModifiedRule = false;
                        foreach (WorkbookRule sheetRule in autoBook.Rules)
                        {
                            if (String.IsNullOrWhiteSpace(sheetRule.Sheet) || sheetRule.Sheet.Equals(sheet.Name, StringComparison.CurrentCultureIgnoreCase))
                            {
                                // is the rule based on the sheet name also matches?
                                if (range.Row >= sheetRule.RowStart)
                                {
                                    if (0 == sheetRule.RowEnd || range.Row <= sheetRule.RowEnd)
                                    {
                                        // have we modified a cell within the range of our rule?
                                        if (String.IsNullOrWhiteSpace(sheetRule.HeadingText))
                                        {
                                            // will always start with the column name for the cell
                                            if (range.Address[Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1].StartsWith("$" + sheetRule.Column + "$"))
                                            {
                                                // found column match
                                                foundModifiedRule = true;
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            // find the heading text we are referencing and see if it matches
                                            // (a number or date in the heading cell is compared as its text)
                                            Excel.Range headingCell = sheet.Cells[sheetRule.HeadingRow, range.Column];
                                            if (sheetRule.HeadingText.Equals(Convert.ToString(headingCell.Value), StringComparison.CurrentCultureIgnoreCase))
                                            {
                                                foundModifiedRule = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // if a rule is found, automatically export
                        launchCapture = foundModifiedRule;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Thisaddin: SheetChange failed - " + ex.Message);
            }
            return launchCapture;
        }

        #endregion

        #region VSTO generated code

        internal Excel.Application Application;
        private Microsoft.Office.Tools.CustomTaskPaneCollection CustomTaskPanes;
        private Microsoft.Office.Tools.Excel.SmartTagCollection VstoSmartTags;

        public ThisAddIn(Microsoft.Office.Tools.Excel.ApplicationFactory factory, IServiceProvider serviceProvider) : base(factory, serviceProvider)
        {
            ApplicationFactoryHolder.SetFactory(factory);
        }

        private void InternalStartup()
        {
            this.Startup += new EventHandler(ThisAddIn_Startup);
            this.Shutdown += new EventHandler(ThisAddIn_Shutdown);
        }

        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "11.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerNonUserCode]
        protected override void Initialize()
        {
            base.Initialize();
            this.Application = this.GetHostItem<Excel.Application>(typeof(Excel.Application), "Application");
            ApplicationFactoryHolder.SetThisAddIn(this);
            System.Windows.Forms.Application.EnableVisualStyles();
            this.InitializeCachedData();
            this.InitializeControls();
            this.InitializeComponents();
            this.InitializeData();
        }

        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "11.0.0.0")]
        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void FinishInitialization()
        {
            this.InternalStartup();
            this.OnStartup();
        }

        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "11.0.0.0")]
        protected override void InitializeDataBindings()
        {
            this.BeginInitialization();
            this.BindToData();
            this.EndInitialization();
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "11.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private void InitializeCachedData()
        {
            if (this.DataHost == null)
            {
                return;
            }
            if (this.DataHost.IsCacheInitialized)
            {
                this.DataHost.FillCachedData(this);
            }
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "11.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private void InitializeData()
        {
        }

        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "11.0.0.0")]
        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private void BindToData()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [DebuggerNonUserCode]
        private void StartCaching(string propertyName)
        {
            this.DataHost.StartCaching(this, propertyName);
        }

        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        private void StopCaching(string propertyName)
        {
            this.DataHost.StopCaching(this, propertyName);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [DebuggerNonUserCode]
        private bool IsCached(string propertyName)
        {
            return this.DataHost.IsCached(this, propertyName);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "11.0.0.0")]
        [DebuggerNonUserCode]
        private void BeginInitialization()
        {
            this.BeginInit();
            this.CustomTaskPanes.BeginInit();
            this.VstoSmartTags.BeginInit();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "11.0.0.0")]
        [DebuggerNonUserCode]
        private void EndInitialization()
        {
            this.VstoSmartTags.EndInit();
            this.CustomTaskPanes.EndInit();
            this.EndInit();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "11.0.0.0")]
        [DebuggerNonUserCode]
        private void InitializeControls()
        {
            this.CustomTaskPanes = ApplicationFactoryHolder.GetFactory().CreateCustomTaskPaneCollection(null, null, "CustomTaskPanes", "CustomTaskPanes", this);
            this.VstoSmartTags = ApplicationFactoryHolder.GetFactory().CreateSmartTagCollection(null, null, "VstoSmartTags", "VstoSmartTags", this);
        }

        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "11.0.0.0")]
        private void InitializeComponents()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [DebuggerNonUserCode]
        private bool NeedsFill(string propertyName)
        {
            return this.DataHost.NeedsFill(this, propertyName);
        }

        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "11.0.0.0")]
        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnShutdown()
        {
            this.VstoSmartTags.Dispose();
            this.CustomTaskPanes.Dispose();
            base.OnShutdown();
        }

        #endregion

    }
}
