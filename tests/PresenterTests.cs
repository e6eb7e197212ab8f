/*
 * Checks the presenters that PDFComparer runs on each comparison result to write it out: console
 * text, differences PDF and PNG, print jobs, JSON and reports. Presenters are added to the
 * comparer first and then run as part of Compare, which the helper below does for the two sample
 * files. A presenter that fails does not fail the comparison. Its error is kept and read back
 * through GetPresenterExceptions. Outputs go to fresh folders from TestData.NewFolder, so file
 * counts are exact, and PDF text is read back with TestData.PdfText.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading;
using sytavel.Pdfc;
using sytavel.Pdfc.Config;
using sytavel.Pdfc.Error;
using sytavel.Pdfc.Presenter;
using sytavel.Pdfc.Results;
using sytavel.ProcessBridge;
using Xunit;

namespace sytavel.Tests
{
    public class PresenterTests
    {
        /// <summary>
        /// Adds the given presenters, then compares the two sample files; the caller disposes the
        /// returned result.
        /// </summary>
        private static ResultModel Compare(params BasePresenter[] presenters)
        {
            PDFComparer comparer = new PDFComparer();
            foreach (BasePresenter presenter in presenters)
            {
                comparer.AddPresenter(presenter);
            }
            return comparer.Compare(TestData.File("first.pdf"), TestData.File("second.pdf"));
        }

        [Fact]
        public void ConsolePresenterWritesToTheConsole()
        {
            TextWriter console = ProcessConfig.ProcessConsole;
            StringWriter captured = new StringWriter();
            // The console is shared by the process. It is wrapped as synchronized so writes from
            // any thread land safely in the capture, and it is restored in finally.
            ProcessConfig.ProcessConsole = TextWriter.Synchronized(captured);
            try
            {
                ConsolePresenter presenter = new ConsolePresenter();
                // MaxErrors limits the listed differences to two, while the summary line is still
                // written.
                presenter.MaxErrors = 2;
                Compare(presenter).Dispose();
                // Console output can arrive after Compare returns, so the test waits up to 100 ×
                // 50 ms = 5 s for the summary line before reading the capture.
                for (int i = 0; i < 100 && !captured.ToString().Contains("7 differences"); i++)
                {
                    Thread.Sleep(50);
                }
            }
            finally
            {
                ProcessConfig.ProcessConsole = console;
            }
            string[] lines = captured.ToString().Split('\n');
            // Only two lines mention a page even though seven differences exist, which shows that
            // MaxErrors took effect.
            Assert.Equal(2, lines.Count(line => line.Contains(" on page ")));
            Assert.Contains(lines, line => line.StartsWith("Remove on page 1: Removed \"This line will be removed.\""));
            Assert.Contains(lines, line => line.StartsWith("7 differences between first.pdf and second.pdf"));
        }

        [Fact]
        public void DifferencesPdfInFolder()
        {
            // The nested folder does not exist yet. The differences file is found there
            // afterwards, so missing folders are created.
            string folder = Path.Combine(TestData.NewFolder(), "new", "folder");
            DifferencesPDFPresenter presenter = new DifferencesPDFPresenter(folder);
            // With only the right side painted and only page 2 printed, the text holds the second
            // document's OUTLOOK but not the first's Outlook, and not "Sales rose".
            presenter.SetPaintSides(ExportPresenter.PAINT_RIGHT);
            presenter.SetPrintRange(2, 2);
            presenter.SetPagelayout(842, 595, 20, 20, 20, 20);
            presenter.SetBackgroundColor(unchecked((int)0xFFFFFFE0));
            Compare(presenter).Dispose();
            string text = TestData.PdfText(Path.Combine(folder, "first-second-differences.pdf"));
            Assert.Contains("OUTLOOK", text);
            Assert.DoesNotContain("Outlook", text);
            Assert.DoesNotContain("Sales rose", text);
        }

        [Fact]
        public void DifferencesPdfWithPassword()
        {
            string file = Path.Combine(TestData.NewFolder(), "protected.pdf");
            DifferencesPDFPresenter presenter = new DifferencesPDFPresenter(file, false);
            presenter.SetPassword("secret");
            Compare(presenter).Dispose();
            // Without the password the file cannot be read, so PdfText gives null. With "secret"
            // it can, and both sides' text is present because both sides are painted by default.
            Assert.Null(TestData.PdfText(file));
            string text = TestData.PdfText(file, "secret");
            Assert.Contains("Outlook", text);
            Assert.Contains("OUTLOOK", text);
        }

        [Fact]
        public void DifferencesPdfIntoStream()
        {
            MemoryStream stream = new MemoryStream();
            Compare(new DifferencesPDFPresenter(stream)).Dispose();
            string file = Path.Combine(TestData.NewFolder(), "stream.pdf");
            // The stream holds a complete PDF, which is copied to a file so that PdfText can read
            // it.
            File.WriteAllBytes(file, stream.ToArray());
            Assert.Contains("A new office opens in May.", TestData.PdfText(file));
            PDFComparer comparer = new PDFComparer();
            // A zero-length read-only stream cannot be written to. Compare still returns, and the
            // failure is kept as the only presenter exception.
            comparer.AddPresenter(new DifferencesPDFPresenter(new MemoryStream(new byte[0], false)));
            comparer.Compare(TestData.File("first.pdf"), TestData.File("second.pdf")).Dispose();
            Assert.Contains("does not support writing", Assert.Single(comparer.GetPresenterExceptions()).GetMessage);
        }

        [Fact]
        public void DifferencesPngAtTheSizeSet()
        {
            string folder = TestData.NewFolder();
            DifferencesPNGPresenter presenter = new DifferencesPNGPresenter(folder);
            // Each page becomes its own PNG, named first-second-N, at the size set here.
            presenter.SetSize(300, 400);
            Compare(presenter).Dispose();
            string[] files = Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(name => name).ToArray();
            Assert.Equal(new[] { "first-second-1.png", "first-second-2.png" }, files);
            byte[] png = File.ReadAllBytes(Path.Combine(folder, files[1]));
            // In a PNG the 8-byte signature is followed by the IHDR chunk, whose width and height
            // are big-endian ints at offsets 16 and 20.
            Assert.Equal((300, 400), (BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20))));
        }

        [Fact]
        public void PrintJobGoesToTheSpool()
        {
            string spool = Path.Combine(ProcessConfig.BaseDirectory, "spool");
            // Jobs already in the spool are counted first, so the new job is expected as
            // job-(count + 1).pdf.
            int jobs = Directory.Exists(spool) ? Directory.GetFiles(spool).Length : 0;
            Compare(new DifferencesPrintPresenter(new Dictionary<string, string> { { "printer", "Office printer" } })).Dispose();
            string job = Path.Combine(spool, "job-" + (jobs + 1) + ".pdf");
            Assert.Contains("A new office opens in May.", TestData.PdfText(job));
            // The printer name is stored as a PDF string in the raw bytes. Latin1 maps each byte
            // to one character, so a plain text search finds it.
            Assert.Contains("/printer (Office printer)", Encoding.Latin1.GetString(File.ReadAllBytes(job)));
        }

        [Fact]
        public void JsonText()
        {
            JsonPresenter presenter = new JsonPresenter();
            Compare(presenter).Dispose();
            using (JsonDocument json = JsonDocument.Parse(presenter.GetJson()))
            {
                // The JSON carries the count, the file names and the differences in the same order
                // as GetDifferences, so index 5 is the Add.
                Assert.Equal(7, json.RootElement.GetProperty("count").GetInt32());
                Assert.Equal("second.pdf", json.RootElement.GetProperty("secondFile").GetString());
                Assert.Equal("Add", json.RootElement.GetProperty("differences")[5].GetProperty("type").GetString());
            }
        }

        [Fact]
        public void DetailedReportWithSettings()
        {
            string folder = TestData.NewFolder();
            PDFComparer comparer = new PDFComparer();
            // The report lists the settings in effect: the REPLACED_COLOR set here and also
            // defaults such as case-sensitive comparison.
            comparer.SetSettings(new Dictionary<string, string> { { PDFCVisibility.REPLACED_COLOR, "FF0000" } });
            comparer.AddPresenter(new ReportPDFPresenter(true, true, folder));
            comparer.Compare(TestData.File("first.pdf"), TestData.File("second.pdf")).Dispose();
            string text = TestData.PdfText(Path.Combine(folder, "first-second-report.pdf"));
            Assert.Contains("First document: first.pdf, 2 pages", text);
            Assert.Contains("Replace: 4", text);
            Assert.Contains("Add on page 2 of document 2: Added \"A new office opens in May.\"", text);
            Assert.Contains("REPLACED_COLOR=FF0000", text);
            Assert.Contains("COMPARE_TEXT_CASE_SENSITIVE=true", text);
        }

        [Fact]
        public void UnsupportedReportFormatFailsThePresenterOnly()
        {
            string folder = TestData.NewFolder();
            ReportPresenter presenter = new ReportPresenter(false, false, "pdf", folder, true);
            // The presenter is created for pdf but switched to html before Compare, so it fails
            // during the comparison.
            presenter.ExportFormat = "html";
            PDFComparer comparer = new PDFComparer();
            comparer.AddPresenter(presenter);
            using (ResultModel result = comparer.Compare(TestData.File("first.pdf"), TestData.File("second.pdf")))
            {
                // The failing presenter leaves the comparison result untouched.
                Assert.Equal(7, result.GetDifferencesCount(false));
                PresenterExceptionData data = Assert.Single(comparer.GetPresenterExceptions());
                Assert.Equal(("ReportPresenter", "first.pdf", "second.pdf"), (data.GetPresenterName, data.GetFirstDocument, data.GetSecondDocument));
                Assert.Contains("html", data.GetMessage);
                // The error class is the name the engine reports for its own failure.
                Assert.Equal("java.lang.IllegalArgumentException", data.GetErrorClass);
                // execute returns an error object on failure and null on success. Only the
                // successful call writes a file, so the folder ends with one file.
                Assert.NotNull(presenter.execute(result));
                presenter.ExportFormat = "pdf";
                Assert.Null(presenter.execute(result));
            }
            Assert.Single(Directory.GetFiles(folder));
        }

        [Fact]
        public void OnlyOnDifferencesWritesNothingForAnIdenticalPair()
        {
            string folder = TestData.NewFolder();
            PDFComparer comparer = new PDFComparer();
            comparer.SetSettings(new Dictionary<string, string> { { PDFCVisibility.EXPORT_ONLY_ON_DIFFERENCES_VISIBILITY, "true" } });
            comparer.AddPresenter(new DifferencesPDFPresenter(folder));
            // With the setting on, an identical pair writes nothing and a differing pair writes
            // one file.
            comparer.Compare(TestData.File("first.pdf"), TestData.File("first.pdf")).Dispose();
            Assert.Empty(Directory.GetFiles(folder));
            comparer.Compare(TestData.File("first.pdf"), TestData.File("second.pdf")).Dispose();
            Assert.Single(Directory.GetFiles(folder));
        }

        [Fact]
        public void BatchCompareWritesOneReportPerPair()
        {
            string first = TestData.NewFolder();
            string second = TestData.NewFolder();
            string reports = TestData.NewFolder();
            // Only file names present in both folders are paired, so only.pdf is skipped. Pair a
            // differs and pair b is identical, and each pair's report is named from both file
            // names.
            File.Copy(TestData.File("first.pdf"), Path.Combine(first, "a.pdf"));
            File.Copy(TestData.File("first.pdf"), Path.Combine(first, "b.pdf"));
            File.Copy(TestData.File("first.pdf"), Path.Combine(first, "only.pdf"));
            File.Copy(TestData.File("second.pdf"), Path.Combine(second, "a.pdf"));
            File.Copy(TestData.File("first.pdf"), Path.Combine(second, "b.pdf"));
            PDFComparer comparer = new PDFComparer();
            comparer.AddPresenter(new ReportPDFPresenter(false, false, reports));
            comparer.BatchCompare(first, second);
            Assert.Equal(new[] { "a-a-report.pdf", "b-b-report.pdf" }, Directory.GetFiles(reports).Select(Path.GetFileName).OrderBy(name => name));
            Assert.Contains("Differences: 7", TestData.PdfText(Path.Combine(reports, "a-a-report.pdf")));
            Assert.Contains("Differences: 0", TestData.PdfText(Path.Combine(reports, "b-b-report.pdf")));
        }
    }
}
