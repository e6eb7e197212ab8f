/*
 * Chooses the Java executable to launch. It tries runtime/bin and then jre/bin under
 * ProcessConfig.BaseDirectory, then each PATH entry in order. It accepts the first candidate that
 * exists and whose probe run exits with code 0. If none passes, it returns the bare name "java"
 * and leaves the lookup to process start.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace sytavel.ProcessBridge.Handler
{
    internal class JavaFinder
    {
        internal string GetJavaExecutable()
        {

            // Windows, whose directory separator is a backslash, needs the .exe suffix.
            string JAVA_FILENAME = Path.DirectorySeparatorChar == '\\' ? "java.exe" : "java";

            foreach (string x in new string[] { "runtime", "jre" })
            {
                string javaPath = x + Path.DirectorySeparatorChar + "bin" + Path.DirectorySeparatorChar + JAVA_FILENAME;
                javaPath = Path.Combine(ProcessConfig.BaseDirectory, javaPath);
                if (Check(javaPath))
                    return javaPath;
            }

            string PATH = Environment.GetEnvironmentVariable("PATH");
            if (PATH != null)
            {
                foreach (string p in PATH.Split(Path.PathSeparator))
                {
                    string javaPath = Path.Combine(p, JAVA_FILENAME);
                    if (Check(javaPath))
                        return javaPath;
                }
            }
            // Fallback when no candidate passes the probe, so callers always get a non-null
            // program name.
            return "java";

        }

        private Boolean Check(string javaPath)
        {
            if (File.Exists(javaPath))
            {
                try
                {
                    using Process process = new Process();
                    ProcessStartInfo startInfo = process.StartInfo;
                    startInfo.FileName = javaPath;
                    // -Xmx64m caps the probe's heap at 64 MB, and -version makes the VM print its
                    // version and exit.
                    startInfo.Arguments = "-Xmx64m -version";
                    startInfo.UseShellExecute = false;
                    startInfo.RedirectStandardError = true;
                    startInfo.RedirectStandardOutput = true;
                    process.Start();
                    // A probe still running after 5000 ms is killed; reading its ExitCode then
                    // throws, and the empty catch turns that into a rejection.
                    if (!process.WaitForExit(5000))
                    {
                        process.Kill();
                    }

                    if (process.ExitCode == 0)
                    {
                        return true;
                    }
                    else
                    {
                        // The output of a rejected candidate is copied to the process console,
                        // when one is set, to show why it failed.
                        TextWriter pc = ProcessConfig.ProcessConsole;
                        if (pc != null)
                        {
                            pc.WriteLine("Invalid Java VM: " + javaPath);
                            pc.WriteLine(process.StandardOutput.ReadToEnd());
                            pc.WriteLine(process.StandardError.ReadToEnd());
                        }
                    }
                }
                catch { }
            }
            // A missing file, or any exception from starting or probing, ends here as a rejection.
            return false;
        }
    }
}
