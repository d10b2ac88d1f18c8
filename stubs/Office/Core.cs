// Stand-in for Office's shared type library (Microsoft.Office.Core) as the add-ins call it:
// the ribbon interfaces that Office hands to an add-in, and the enums the object models take.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    /// <summary>Implemented by an add-in: Office asks it for the ribbon's XML.</summary>
    [ComVisible(true), Guid("000C0396-0000-0000-C000-000000000046")]
    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    /// <summary>Handed in by the host on the ribbon's onLoad.</summary>
    public interface IRibbonUI
    {
        void Invalidate();
        void InvalidateControl(string ControlID);
    }

    /// <summary>Handed in by the host with every control callback.</summary>
    public interface IRibbonControl
    {
        string Id { get; }
        object Context { get; }
        string Tag { get; }
    }

    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0,
    }

    public enum MsoScaleFrom
    {
        msoScaleFromTopLeft = 0,
        msoScaleFromMiddle = 1,
        msoScaleFromBottomRight = 2,
    }

    public enum MsoTextOrientation
    {
        msoTextOrientationHorizontal = 1,
    }
}
