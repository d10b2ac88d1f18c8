/*
 * Starts the add-in in PowerPoint. Initialize takes the PowerPoint application from the host's
 * service provider and publishes the add-in through a static holder. The runtime creates the
 * ribbon only after Initialize returns.
 */
using System;
using Microsoft.Office.Core;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace TabletPCPowerPointAddIn
{
    /// <summary>
    /// The add-in that PowerPoint starts: it shows the SeldaVio CAM ribbon
    /// </summary>
    [Microsoft.VisualStudio.Tools.Applications.Runtime.StartupObjectAttribute(0)]
    public sealed partial class ThisAddIn : Microsoft.Office.Tools.AddInBase
    {
        internal PowerPoint.Application Application;

        public ThisAddIn(Microsoft.Office.Tools.Factory factory, IServiceProvider serviceProvider) : base(factory, serviceProvider)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();
            this.Application = this.GetHostItem<PowerPoint.Application>(typeof(PowerPoint.Application), "Application");
            // This is stored in Initialize so the static reference exists before any ribbon
            // callback can run.
            FactoryHolder.ThisAddIn = this;
        }

        protected override IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return new SeldaVioCAMPowerPointRibbon();
        }
    }
}
