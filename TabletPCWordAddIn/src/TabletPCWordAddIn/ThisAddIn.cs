/*
 * Starts the add-in in Word. Initialize takes the Word application from the host's service
 * provider and stores the add-in in ApplicationHost. The ribbon later reads the selection and the
 * open documents through ApplicationHost.
 */
using System;
using Microsoft.Office.Core;
using Word = Microsoft.Office.Interop.Word;

namespace TabletPCWordAddIn
{
    /// <summary>
    /// The add-in that Word starts: it shows the SeldaVio CAM ribbon
    /// </summary>
    [Microsoft.VisualStudio.Tools.Applications.Runtime.StartupObjectAttribute(0)]
    public sealed partial class ThisAddIn : Microsoft.Office.Tools.AddInBase
    {
        internal Word.Application Application;

        public ThisAddIn(Microsoft.Office.Tools.Word.ApplicationFactory factory, IServiceProvider serviceProvider) : base(factory, serviceProvider)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();
            this.Application = this.GetHostItem<Word.Application>(typeof(Word.Application), "Application");
            // This must be set before the ribbon is created, because the ribbon's insert methods
            // read ApplicationHost.ThisAddIn.Application without checking for null.
            ApplicationHost.ThisAddIn = this;
        }

        protected override IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return new SeldaVioCAMWordRibbon();
        }
    }
}
