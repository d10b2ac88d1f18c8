/*
 * Declares user32 imports for bringing a window to the foreground and for setting a window's show
 * state asynchronously.
 */
using System;
using System.Runtime.InteropServices;

internal static class NativeMethods
{
    [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
    internal static extern bool SetForegroundWindow(IntPtr hWnd);

    [DllImport("user32.dll", EntryPoint = "ShowWindowAsync")]
    internal static extern bool ShowWindowAsync(HandleRef hWnd, int nCmdShow);
}
