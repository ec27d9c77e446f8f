/*
 * Terminates every running process whose name appears in a fixed list, then waits up to five
 * seconds for each to exit; passing "/nd" leaves "ReadyForService" out of that list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ProcessKiller
{
    class Program
    {
        static void Main(string[] args)
        {

            // Defaults to true, so with no arguments every listed name is targeted.
            bool includeReady = true;

            foreach (var arg in args)
            {
                // Only an exact, case-sensitive "/nd" clears the flag, and the first match ends
                // the scan.
                if ("/nd".CompareTo(arg) == 0)
                {
                    includeReady = false;
                    break;
                }
            }

            List<string> procNames = new List<string>();
            procNames.Add("wfreerdp");
            if(includeReady) procNames.Add("ReadyForService");
            procNames.Add("MotoRDP");
            procNames.Add("ReadyFor");
            procNames.Add("Ready For Assistant");
            procNames.Add("SmartConnect");
            procNames.Add("ScreenSharePlugin");
            procNames.Add("VaultPlugin");
            procNames.Add("IGRSPlugin");
            procNames.Add("DC");
            procNames.Add("ScreenShareDriverInstaller64");

            foreach (string procName in procNames)
            {
                // Yields an empty array when nothing by that name runs, so the inner loop is
                // skipped.
                Process[] processes = Process.GetProcessesByName(procName);

                foreach (Process proc in processes)
                {
                    try
                    {
                        // Any failure here, such as a process that already exited, is swallowed so
                        // the remaining processes are still handled.
                        proc.Kill();
                    }
                    catch (Exception)
                    {
                    }
                    try
                    {
                        // The result of the wait is ignored, so a process still running after the
                        // timeout does not stop the loop.
                        proc.WaitForExit(5000);
                    }
                    catch (Exception)
                    {
                        
                    }


                }
            }
 
        }
    }
}
