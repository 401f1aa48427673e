/*
 * Ends running processes by name, so the program is stopped before the uninstaller deletes its
 * files. A process that can't be ended (already gone, or not ours) is passed over.
 */
using System;
using System.Diagnostics;

namespace Alnoto.Core.Helpers;

public static class ProcessHelper
{
    public static void KillProcess(string processName)
    {
        foreach (var process in Process.GetProcessesByName(processName))
        {
            try
            {
                process.Kill();
                // Its files stay locked until it has exited.
                process.WaitForExit();
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                process.Dispose();
            }
        }
    }
}
