using System.Xml.Serialization;

namespace TabletPCExcelAddIn
{
    /// <summary>
    /// A cell range of a workbook whose change starts a capture: on the sheet (any sheet when
    /// blank), in rows RowStart to RowEnd (no end when 0), in the column (a letter, as in "$B$3")
    /// or, when HeadingText is set, under the heading with that text in HeadingRow.
    /// </summary>
    public class WorkbookRule
    {
        [XmlAttribute(AttributeName = AutoLaunchRulesHelper.ATTRIBUTE_WORKBOOK_RULE_SHEET)]
        public string Sheet { get; set; }

        [XmlAttribute(AttributeName = AutoLaunchRulesHelper.ATTRIBUTE_WORKBOOK_RULE_COLUMN)]
        public string Column { get; set; }

        [XmlAttribute(AttributeName = AutoLaunchRulesHelper.ATTRIBUTE_WORKBOOK_RULE_HEADING_TEXT)]
        public string HeadingText { get; set; }

        [XmlAttribute(AttributeName = AutoLaunchRulesHelper.ATTRIBUTE_WORKBOOK_RULE_HEADING_ROW)]
        public int HeadingRow { get; set; }

        [XmlAttribute(AttributeName = AutoLaunchRulesHelper.ATTRIBUTE_WORKBOOK_RULE_ROW_START)]
        public int RowStart { get; set; }

        [XmlAttribute(AttributeName = AutoLaunchRulesHelper.ATTRIBUTE_WORKBOOK_RULE_ROW_END)]
        public int RowEnd { get; set; }
    }
}
