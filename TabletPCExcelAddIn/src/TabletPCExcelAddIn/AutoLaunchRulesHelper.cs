/*
 * Stores auto-launch rules as an XML string in the add-in's user settings. The AutoLaunchRules
 * getter parses the stored string through one shared XmlSerializer on every read. The setter
 * serializes the given object and saves the settings at once. Because each read builds a new
 * object, changes to a returned instance are kept only when it is assigned back through the
 * setter. In both directions, failures are written to Trace and the code falls back to an empty
 * result instead of throwing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace TabletPCExcelAddIn
{
    public class AutoLaunchRulesHelper
    {
        #region Attribute Names

        public const string ATTRIBUTE_WORKBOOK_FILE_PATH = "FilePath";
        public const string ATTRIBUTE_WORKBOOK_FILE_NAME = "FileName";
        public const string ATTRIBUTE_WORKBOOK_RULE_SHEET = "Sheet";
        public const string ATTRIBUTE_WORKBOOK_RULE_COLUMN = "Column";
        public const string ATTRIBUTE_WORKBOOK_RULE_HEADING_TEXT = "HeadingText";
        public const string ATTRIBUTE_WORKBOOK_RULE_HEADING_ROW = "HeadingRow";
        public const string ATTRIBUTE_WORKBOOK_RULE_ROW_START = "RowStart";
        public const string ATTRIBUTE_WORKBOOK_RULE_ROW_END = "RowEnd";

        #endregion Attribute Names

        /// <summary>
        /// Shared by reads and writes, so the serializer for AutoLaunchRules is constructed only
        /// once.
        /// </summary>
        private static XmlSerializer serializer = new XmlSerializer(typeof(AutoLaunchRules));

        #region Public operations

        public static AutoLaunchRules AutoLaunchRules
        {
            get
            {
                return DeserializeRules(TabletPCExcelAddIn.Properties.Settings.Default.AutoLaunchRules);
            }
            set
            {
                // If the value is null or serialization fails, an empty string is stored, and
                // later reads turn it into an empty rule set.
                TabletPCExcelAddIn.Properties.Settings.Default.AutoLaunchRules = SerializeRules(value);
                TabletPCExcelAddIn.Properties.Settings.Default.Save();
            }
        }
        #endregion Public operations

        #region Private operations

        private static AutoLaunchRules DeserializeRules(string rules)
        {
            // Default result for blank input or a parse failure, so a blank or unreadable setting
            // yields an empty Workbooks list.
            AutoLaunchRules autoLaunchRules = new AutoLaunchRules();

            if (!string.IsNullOrWhiteSpace(rules))
            {
                try
                {
                    // DTDs are prohibited and no resolver is set, so a document that contains a
                    // DOCTYPE throws and falls to the catch below.
                    using (TextReader reader = new StringReader(rules))
                    using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                    {
                        autoLaunchRules = serializer.Deserialize(xmlReader) as AutoLaunchRules;
                    }
                }
                catch (Exception ex)
                {
                    // The exception is only logged; the method then returns the empty instance
                    // created above.
                    Trace.WriteLine(ResourceStrings.AutoLaunchRulesHelper_DeserializeExceptionMessage + ex.Message);
                }
            }
            return autoLaunchRules;
        }

        private static string SerializeRules(AutoLaunchRules rules)
        {
            string rulesText = string.Empty;

            if (rules != null)
            {
                try
                {
                    using (StringWriter writer = new StringWriter())
                    {
                        serializer.Serialize(writer, rules);
                        rulesText = writer.ToString();
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ResourceStrings.AutoLaunchRulesHelper_SerializeExceptionMessage + ex.Message);
                }
            }
            return rulesText;
        }
        #endregion Private operations
    }
}
