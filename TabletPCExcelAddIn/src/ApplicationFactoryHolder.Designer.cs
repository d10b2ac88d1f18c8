[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "11.0.0.0")]
internal sealed class ApplicationFactoryHolder {
    private static global::Microsoft.Office.Tools.Excel.ApplicationFactory factory;

    private static global::TabletPCExcelAddIn.ThisAddIn thisAddIn;

    private ApplicationFactoryHolder() {
    }

    internal static global::Microsoft.Office.Tools.Excel.ApplicationFactory GetFactory() {
        return factory;
    }

    internal static void SetFactory(global::Microsoft.Office.Tools.Excel.ApplicationFactory value) {
        factory = value;
    }

    internal static global::TabletPCExcelAddIn.ThisAddIn GetThisAddIn() {
        return thisAddIn;
    }

    internal static void SetThisAddIn(global::TabletPCExcelAddIn.ThisAddIn value) {
        thisAddIn = value;
    }
}
