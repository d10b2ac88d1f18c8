/*
 * A dialog that edits the auto-launch rules of one workbook. The constructor looks the workbook up
 * in AutoLaunchRulesHelper.AutoLaunchRules by folder and file name and fills the grid with one row
 * per rule. A click on OK rebuilds that workbook's rule list from the grid and assigns the whole
 * rule set back to the same property. The folder and name boxes can be edited, so OK can also move
 * the rules to another workbook.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

//
// The dialog for a workbook's Auto Launch rules
//

namespace TabletPCExcelAddIn
{
    public class FormAutoLaunchConfig : Form
    {
        /// <summary>
        /// Keeps the folder and name the dialog opened with, so OK can still remove the old entry
        /// after the user edits the boxes.
        /// </summary>
        private readonly string _path;
        private readonly string _name;

        /// <summary>
        /// shows the rules saved for the workbook, a row each
        /// </summary>
        /// <param name="path">the workbook's folder</param>
        /// <param name="name">the workbook's file name</param>
        public FormAutoLaunchConfig(string path, string name)
        {
            InitializeComponent();
            _path = path;
            _name = name;
            FilePath.Text = path;
            FileName.Text = name;
            AutoLaunchWorkbook book = AutoLaunchRulesHelper.AutoLaunchRules.Workbooks.FirstOrDefault(b => b.FilePath == path && b.FileName == name);
            foreach (WorkbookRule rule in book?.Rules ?? new List<WorkbookRule>())
            {
                RulesGrid.Rows.Add(rule.Sheet, rule.Column, rule.HeadingText, rule.HeadingRow, rule.RowStart, rule.RowEnd);
            }
        }

        /// <summary>
        /// Save the workbook's rules in place of those it had; a workbook without rules is dropped
        /// </summary>
        private void OkButton_Click(object sender, EventArgs e)
        {
            // Commits a cell that is still being edited, so its value is in the grid when the rows
            // are read.
            RulesGrid.EndEdit();
            AutoLaunchRules rules = AutoLaunchRulesHelper.AutoLaunchRules;
            // Removes both the entry that was opened and any entry already at the new folder and
            // name, so a rename never leaves two entries for one workbook.
            rules.Workbooks.RemoveAll(b => (b.FilePath == _path && b.FileName == _name) || (b.FilePath == FilePath.Text && b.FileName == FileName.Text));
            AutoLaunchWorkbook book = new AutoLaunchWorkbook(FilePath.Text, FileName.Text);
            foreach (DataGridViewRow row in RulesGrid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow))
            {
                book.Rules.Add(new WorkbookRule { Sheet = CellText(row, 0), Column = CellText(row, 1), HeadingText = CellText(row, 2), HeadingRow = CellNumber(row, 3), RowStart = CellNumber(row, 4), RowEnd = CellNumber(row, 5) });
            }
            if (book.Rules.Count > 0)
            {
                rules.Workbooks.Add(book);
            }
            AutoLaunchRulesHelper.AutoLaunchRules = rules;
        }

        private static string CellText(DataGridViewRow row, int column)
        {
            return Convert.ToString(row.Cells[column].Value);
        }

        private static int CellNumber(DataGridViewRow row, int column)
        {
            // An empty or non-numeric cell becomes 0, so "" and "abc" both give 0.
            return int.TryParse(CellText(row, column), out int number) ? number : 0;
        }

        private void InitializeComponent()
        {
            FilePath = new TextBox();
            FileName = new TextBox();
            RulesGrid = new DataGridView();
            OkButton = new Button();
            CancelDialogButton = new Button();
            ((ISupportInitialize)RulesGrid).BeginInit();
            SuspendLayout();
            // 
            // FilePath
            // 
            FilePath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            FilePath.Location = new Point(12, 12);
            FilePath.Name = "FilePath";
            FilePath.Size = new Size(300, 20);
            FilePath.TabIndex = 0;
            // 
            // FileName
            // 
            FileName.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            FileName.Location = new Point(318, 12);
            FileName.Name = "FileName";
            FileName.Size = new Size(134, 20);
            FileName.TabIndex = 1;
            // 
            // RulesGrid
            // 
            RulesGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            RulesGrid.Location = new Point(12, 38);
            RulesGrid.Name = "RulesGrid";
            foreach (string column in new[] { "Sheet", "Column", "HeadingText", "HeadingRow", "RowStart", "RowEnd" })
            {
                RulesGrid.Columns.Add(column, column);
            }
            RulesGrid.Size = new Size(440, 223);
            RulesGrid.TabIndex = 2;
            // 
            // OkButton
            // 
            OkButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            OkButton.DialogResult = DialogResult.OK;
            OkButton.Location = new Point(293, 267);
            OkButton.Name = "OkButton";
            OkButton.Size = new Size(75, 23);
            OkButton.TabIndex = 3;
            OkButton.Text = "OK";
            OkButton.Click += OkButton_Click;
            // 
            // CancelDialogButton
            // 
            CancelDialogButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            CancelDialogButton.DialogResult = DialogResult.Cancel;
            CancelDialogButton.Location = new Point(377, 267);
            CancelDialogButton.Name = "CancelButton";
            CancelDialogButton.Size = new Size(75, 23);
            CancelDialogButton.TabIndex = 4;
            CancelDialogButton.Text = "Cancel";
            // 
            // FormAutoLaunchConfig
            // 
            AcceptButton = OkButton;
            CancelButton = CancelDialogButton;
            ClientSize = new Size(464, 302);
            Controls.Add(FilePath);
            Controls.Add(FileName);
            Controls.Add(RulesGrid);
            Controls.Add(OkButton);
            Controls.Add(CancelDialogButton);
            Name = "FormAutoLaunchConfig";
            Text = "Auto Launch Rules";
            ((ISupportInitialize)RulesGrid).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #region Private variables
        private TextBox FilePath;
        private TextBox FileName;
        private DataGridView RulesGrid;
        private Button OkButton;
        private Button CancelDialogButton;
        #endregion
    }
}
