/*
 * Holds the list of workbooks that the helper serializes to and from the add-in's settings.
 */
using System.Collections.Generic;

namespace TabletPCExcelAddIn
{
    public class AutoLaunchRules
    {
        public AutoLaunchRules()
        {
            Workbooks = new List<AutoLaunchWorkbook>();
        }

        public List<AutoLaunchWorkbook> Workbooks { get; set; }
    }
}
