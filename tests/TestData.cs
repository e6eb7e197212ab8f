/*
 * Supplies the tests with paths to data files copied beside the test assembly, a new temporary
 * folder on each call, and the text of a PDF as read by a separate Java process. PdfText returns
 * null when that process exits with a nonzero code, so a failed extraction is told apart from an
 * empty page.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

// All tests share one engine process and the library's static settings.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace sytavel.Tests
{
    /// <summary>
    /// The test PDFs, fresh folders, and the text of a written PDF as PDFBox's own text extractor
    /// reads it.
    /// </summary>
    internal static class TestData
    {
        internal static string File(string name)
        {
            return Path.Combine(AppContext.BaseDirectory, "data", name);
        }

        internal static string NewFolder()
        {
            // Each call makes a new, uniquely named folder under the system temp folder, and
            // nothing here deletes it.
            return Directory.CreateTempSubdirectory("sytavel").FullName;
        }

        internal static string PdfText(string file, string password = null)
        {
            ProcessStartInfo info = new ProcessStartInfo("java");
            info.ArgumentList.Add("-cp");
            info.ArgumentList.Add("/usr/share/java/pdfbox2-tools.jar:/usr/share/java/pdfbox2.jar:/usr/share/java/fontbox2.jar:/usr/share/java/commons-logging.jar");
            info.ArgumentList.Add("org.apache.pdfbox.tools.ExtractText");
            if (password != null)
            {
                info.ArgumentList.Add("-password");
                info.ArgumentList.Add(password);
            }
            info.ArgumentList.Add("-console");
            info.ArgumentList.Add(file);
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            using (Process process = Process.Start(info))
            {
                string text = process.StandardOutput.ReadToEnd();
                // Standard error is redirected too, so it is read to the end before waiting, which
                // keeps the child from stalling on a full pipe.
                process.StandardError.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode == 0 ? text : null;
            }
        }
    }
}
