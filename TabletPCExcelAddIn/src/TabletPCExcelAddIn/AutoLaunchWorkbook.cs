/*
 * Describes one workbook that has auto-launch rules, as it is stored in the settings XML. FileName
 * and FilePath are written as XML attributes and Rules as child elements. FullName is computed
 * from the other two and is not serialized.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace TabletPCExcelAddIn
{
    public class AutoLaunchWorkbook
    {
        private string fileName;
        private string filePath;
        private List<WorkbookRule> rules;

        /// <summary>
        /// XmlSerializer needs this parameterless constructor; it starts with an empty name, an
        /// empty path and an empty rule list.
        /// </summary>
        public AutoLaunchWorkbook() : this(string.Empty, string.Empty)
        {
        }

        public AutoLaunchWorkbook(string filePath, string fileName)
        {
            FileName = fileName;
            FilePath = filePath;
            Rules = new List<WorkbookRule>();
        }

        /// <summary>
        /// Joins path and name with the platform separator. If either one is blank, the other is
        /// returned alone. For example, path C:\Books and name a.xlsx give C:\Books\a.xlsx on
        /// Windows.
        /// </summary>
        [XmlIgnore]
        public string FullName
        {
            get
            {
                if (string.IsNullOrWhiteSpace(FileName))
                {
                    return FilePath;
                }
                if (string.IsNullOrWhiteSpace(FilePath))
                {
                    return FileName;
                }
                return FilePath + Path.DirectorySeparatorChar + FileName;
            }
        }

        [XmlAttribute(AttributeName = AutoLaunchRulesHelper.ATTRIBUTE_WORKBOOK_FILE_NAME)]
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        [XmlAttribute(AttributeName = AutoLaunchRulesHelper.ATTRIBUTE_WORKBOOK_FILE_PATH)]
        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }

        public List<WorkbookRule> Rules
        {
            get { return rules; }
            set { rules = value; }
        }
    }
}
