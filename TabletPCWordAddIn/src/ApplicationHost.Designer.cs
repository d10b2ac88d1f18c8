#pragma warning disable 1591

/// <summary>
/// Gives access to the add-in's application-level objects.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "11.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal sealed partial class ApplicationHost {
    
    private static global::Microsoft.Office.Tools.Word.ApplicationFactory factory;

    private ApplicationHost() {
    }

    internal static global::TabletPCWordAddIn.ThisAddIn ThisAddIn { get; set; }
}

#pragma warning restore 1591
