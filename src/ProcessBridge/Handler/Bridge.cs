/*
 * Lazily starts one shared ProcessRequestHandler on the first read of Handler and returns that
 * same instance to every later caller. Before starting it, the code checks that each path in
 * ProcessConfig.RequiredFiles exists under ProcessConfig.BaseDirectory. If a file is missing it
 * throws a FileNotFoundException that lists all of them. A startup failure is wrapped in an
 * exception naming the executable that JavaFinder picks.
 */
using System;
using System.IO;

namespace sytavel.ProcessBridge.Handler
{
    internal sealed class Bridge
    {
        static ProcessRequestHandler handler;
        internal static ProcessRequestHandler Handler
        {
            get
            {
                if (handler == null)
                {
                    // The file check runs before the lock, so a missing file throws without any
                    // thread taking the lock.
                    CheckRequiredFiles();
                    lock (typeof(Bridge))
                    {
                        // Checking again inside the lock stops two threads that both passed the
                        // outer test from creating two handlers.
                        if (handler == null)
                        {
                            try
                            {
                                handler = ProcessRequestHandler.Create();
                            }
                            catch (Exception ex)
                            {
                                // JavaFinder runs again here only to name the executable in the
                                // message; the original failure is kept as the inner exception.
                                throw new Exception("The process bridge failed to start. The following program was attempted: " + new JavaFinder().GetJavaExecutable() + ". Please review the log details for further information.", ex);
                            }
                        }
                    }
                }
                return handler;
            }
        }

        static void CheckRequiredFiles()
        {
            string[] requiredFiles = ProcessConfig.RequiredFiles;
            if (requiredFiles != null)
            {
                string bd = ProcessConfig.BaseDirectory;

                foreach (string f in requiredFiles)
                {
                    // Both separators are mapped to the platform's own, so "lib/a.jar" and
                    // "lib\a.jar" name the same file on any system.
                    string path = f.Replace('/', Path.DirectorySeparatorChar).Replace('\\', Path.DirectorySeparatorChar);
                    if (!File.Exists(Path.Combine(bd, path)))
                    {
                        // The message names the first missing file, then every required file
                        // relative to the base directory.
                        string msg = path + System.Environment.NewLine + "Required files are:" + System.Environment.NewLine;
                        foreach (string f2 in requiredFiles)
                        {
                            string p = f2.Replace('/', Path.DirectorySeparatorChar).Replace('\\', Path.DirectorySeparatorChar);
                            msg += "  ." + Path.DirectorySeparatorChar + p + System.Environment.NewLine;
                        }
                        msg += "For base directory see ProcessConfig.BaseDirectory";
                        throw new FileNotFoundException(msg);
                    }
                }
            }
        }

    }
}
