using System;
using System.IO;
using sytavel.Pdfc;
using sytavel.Pdfc.Presenter;
using sytavel.Pdfc.Results;
using sytavel.ProcessBridge;

namespace sytavel.Example
{
    /// <summary>
    /// Compares two PDF files and prints their differences: dotnet run --project example --
    /// first.pdf second.pdf [folder]. With a folder, the differences PDF and a report are written
    /// there as well.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // The engine runs in its own folder, so it is given full paths.
            ProcessConfig.ProcessConsole = null;
            PDFComparer comparer = new PDFComparer();
            if (args.Length > 2)
            {
                comparer.AddPresenter(new DifferencesPDFPresenter(Path.GetFullPath(args[2])));
                comparer.AddPresenter(new ReportPDFPresenter(true, false, Path.GetFullPath(args[2])));
            }
            using (ResultModel result = comparer.Compare(Path.GetFullPath(args[0]), Path.GetFullPath(args[1])))
            {
                Console.WriteLine(result.GetDifferencesCount(false) + " differences");
                foreach (Diff diff in result.GetDifferences(false))
                {
                    Console.WriteLine(diff.Type + ", page " + diff.Page + ": " + diff.Message);
                }
            }
        }
    }
}
