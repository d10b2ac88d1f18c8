/*
 * A sealed ribbon collection that adds no members and relies entirely on RibbonCollectionBase
 * behaviour.
 */
using Microsoft.Office.Tools.Ribbon;
using System.CodeDom.Compiler;
using System.Diagnostics;

/// <summary>
/// DebuggerNonUserCode makes the debugger step over this class.
/// </summary>
[DebuggerNonUserCode, GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "11.0.0.0")]
internal sealed class GeneratedRibbonCollection : RibbonCollectionBase {
    internal GeneratedRibbonCollection(RibbonFactory factory)
        : base(factory) {
    }
}
