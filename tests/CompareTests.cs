/*
 * Runs real comparisons of two sample PDFs through PDFComparer and checks the ResultModel each one
 * returns. The pair gives seven differences: one Remove, four Replace, one Add and one metadata
 * change, gathered into five groups. ResultModel offers two views. With the argument false every
 * difference counts; with true, differences passed to SetDifferencesToHide are left out. Each
 * result holds engine-side state and is disposed with using. Calls on a disposed result fail with
 * ProcessException, and so do missing files, unreadable bytes and unknown profiles.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using sytavel.Pdfc;
using sytavel.Pdfc.Config;
using sytavel.Pdfc.Generator.Message;
using sytavel.Pdfc.Generator.Model;
using sytavel.Pdfc.Results;
using sytavel.ProcessBridge;
using Xunit;

namespace sytavel.Tests
{
    public class CompareTests
    {
        [Fact]
        public void CompareFiles()
        {
            using (ResultModel result = new PDFComparer().Compare(TestData.File("first.pdf"), TestData.File("second.pdf")))
            {
                List<Diff> diffs = result.GetDifferences(false);
                // The argument false counts hidden differences as well; nothing is hidden yet, so
                // the total is 7 either way.
                Assert.Equal(7, result.GetDifferencesCount(false));
                // Differences come in the engine's order, with the removal first and the metadata
                // change last.
                Assert.Equal(new[] { "Remove", "Replace", "Replace", "Replace", "Replace", "Add", "MetadataChanged" }, diffs.Select(diff => diff.Type));
                Diff removed = diffs[0];
                // The tuple holds page, document and element kind. The removal is reported against
                // document 1 and the addition below against document 2.
                Assert.Equal((1, 1, "Text"), (removed.Page, removed.Document, removed.Element));
                Assert.Contains("\"This line will be removed.\"", removed.Message);
                Diff added = diffs[5];
                Assert.Equal((2, 2), (added.Page, added.Document));
                Assert.Contains("\"A new office opens in May.\"", added.Message);
                // Bounds are checked within ranges instead of exact values, so small shifts in
                // text layout do not break the test.
                Assert.InRange(added.Bounds.Item1, 70, 74);
                Assert.InRange(added.Bounds.Item2, 150, 170);
                Assert.InRange(added.Bounds.Item3, 100, 250);
                Assert.InRange(added.Bounds.Item4, 5, 20);
                Assert.Contains("Author \"Ann\" -> \"Bob\"", diffs[6].Message);
                // Keys are unique, so exactly one difference carries the added difference's key.
                Assert.Equal(1, diffs.Count(diff => diff.Key == added.Key));

                // Groups combine differences, so the four Replace differences form two groups of
                // two, giving five groups in all.
                List<DiffGroups> groups = result.GetDifferenceGroupsList(false);
                Assert.Equal(new[] { "Remove", "Replace", "Replace", "Add", "MetadataChanged" }, groups.Select(group => group.Type));
                Assert.Equal(new List<string> { diffs[0].Key }, groups[0].Keys);
                // A removal exists only in the first document, so its second-side bounds are all
                // zero while its first-side bounds equal the difference's own bounds.
                Assert.Equal(Tuple.Create(0, 0, 0, 0), groups[0].BoundsSecond);
                Assert.Equal(removed.Bounds, groups[0].BoundsFirst);
                Assert.Equal(new List<string> { diffs[1].Key, diffs[2].Key }, groups[1].Keys);

                // This overload of GetDifferences returns a count for one modification type, not a
                // list; a type that never occurs gives 0.
                Assert.Equal(1, result.GetDifferences(ModificationType.Type.Add, false));
                Assert.Equal(1, result.GetDifferences(ModificationType.Type.Remove, false));
                Assert.Equal(4, result.GetDifferences(ModificationType.Type.Replace, false));
                Assert.Equal(1, result.GetDifferences(ModificationType.Type.MetadataChanged, false));
                Assert.Equal(0, result.GetDifferences(ModificationType.Type.AttributeDifference, false));

                InfoData info = result.GetComparisonParameters();
                // The comparison parameters hold page counts and bare file names, not full paths.
                Assert.Equal((2, 2, "first.pdf", "second.pdf"), (info.FirstPageCount, info.SecondPageCount, info.FirstFile, info.SecondFile));
            }
        }

        [Fact]
        public void HidingChangesTheFilteredCountsOnly()
        {
            using (ResultModel result = new PDFComparer().Compare(TestData.File("first.pdf"), TestData.File("second.pdf")))
            {
                // Hiding the four Replace differences gives 7 - 4 = 3 in the filtered count, while
                // the unfiltered count stays 7.
                result.SetDifferencesToHide(result.GetDifferences(false).Where(diff => diff.Type == "Replace").ToList());
                Assert.Equal(3, result.GetDifferencesCount(true));
                Assert.Equal(7, result.GetDifferencesCount(false));
                Assert.Equal(0, result.GetDifferences(ModificationType.Type.Replace, true));
                Assert.Equal(4, result.GetDifferences(ModificationType.Type.Replace, false));
                // A group whose differences are all hidden drops out of the filtered group list,
                // though the unfiltered list keeps all five.
                Assert.DoesNotContain(result.GetDifferenceGroupsList(true), group => group.Type == "Replace");
                Assert.Equal(5, result.GetDifferenceGroupsList(false).Count);

                // One of a group's two differences hidden leaves the group shown.
                result.SetDifferencesToHide(result.GetDifferences(false).Skip(1).Take(1).ToList());
                // Five groups means the Replace differences hidden earlier are shown again, so
                // each call replaces the hidden set instead of adding to it.
                Assert.Equal(5, result.GetDifferenceGroupsList(true).Count);

                // Groups can be passed too. Hiding the Remove group and the first Replace group
                // hides 1 + 2 differences, which leaves 7 - 3 = 4.
                result.SetDifferencesToHide(result.GetDifferenceGroupsList(false).Take(2).ToList());
                Assert.Equal(4, result.GetDifferencesCount(true));
                Assert.Equal(new[] { "Replace", "Add", "MetadataChanged" }, result.GetDifferenceGroupsList(true).Select(group => group.Type));
            }
        }

        [Fact]
        public void CompareBytesGivesTheSameAsFiles()
        {
            // One comparer serves both calls. The byte overload takes a name with each content,
            // and the result reports those names.
            PDFComparer comparer = new PDFComparer();
            using (ResultModel files = comparer.Compare(TestData.File("first.pdf"), TestData.File("second.pdf")))
            using (ResultModel bytes = comparer.Compare("first.pdf", File.ReadAllBytes(TestData.File("first.pdf")), "second.pdf", File.ReadAllBytes(TestData.File("second.pdf"))))
            {
                // Type, message and bounds must match difference by difference and in the same
                // order.
                Assert.Equal(files.GetDifferences(false).Select(diff => (diff.Type, diff.Message, diff.Bounds)), bytes.GetDifferences(false).Select(diff => (diff.Type, diff.Message, diff.Bounds)));
                Assert.Equal(files.GetComparisonParameters().SecondFile, bytes.GetComparisonParameters().SecondFile);
            }
        }

        [Fact]
        public void CaseInsensitiveProfileDropsTheCaseOnlyDifference()
        {
            string xml = Path.Combine(TestData.NewFolder(), "profile.xml");
            // A properties XML file with a single entry that turns off case-sensitive text
            // comparison.
            File.WriteAllText(xml, "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<!DOCTYPE properties SYSTEM \"http://java.sun.com/dtd/properties.dtd\">\n"
                + "<properties><entry key=\"" + PDFCProperty.COMPARE_TEXT_CASE_SENSITIVE + "\">false</entry></properties>\n");
            // The same setting is given in three ways: a named profile, a dictionary and a loaded
            // XML file. Each one must give the same result.
            PDFComparer[] comparers =
            {
                new PDFComparer().SetProfile("TEXT_IGNORE_CASE"),
                new PDFComparer().SetProfile(new Dictionary<string, string> { { PDFCProperty.COMPARE_TEXT_CASE_SENSITIVE, "false" } }),
                new PDFComparer().LoadProfile(xml),
            };
            foreach (PDFComparer comparer in comparers)
            {
                using (ResultModel result = comparer.Compare(TestData.File("first.pdf"), TestData.File("second.pdf")))
                {
                    // The count falls from 7 to 5 and no message mentions OUTLOOK, so the changes
                    // that differ only by case are no longer reported.
                    Assert.Equal(5, result.GetDifferencesCount(false));
                    Assert.DoesNotContain(result.GetDifferences(false), diff => diff.Message.Contains("OUTLOOK"));
                }
            }
        }

        [Fact]
        public void FailuresRaiseProcessException()
        {
            // The first two calls also read the count, so the failure is caught whether Compare
            // raises it or the first read of the result does.
            Assert.Throws<ProcessException>(() => new PDFComparer().Compare(TestData.File("missing.pdf"), TestData.File("second.pdf")).GetDifferencesCount(false));
            Assert.Throws<ProcessException>(() => new PDFComparer().Compare("a.pdf", new byte[] { 1, 2, 3 }, "b.pdf", new byte[] { 4 }).GetDifferencesCount(false));
            Assert.Throws<ProcessException>(() => new PDFComparer().LoadProfile(TestData.File("missing.xml")).Compare(TestData.File("first.pdf"), TestData.File("second.pdf")));

            // The unknown profile is only rejected when Compare runs, and the error message names
            // it.
            PDFComparer comparer = new PDFComparer().SetSettings(new Dictionary<string, string>()).SetProfile("no-such-profile");
            ProcessException ex = Assert.Throws<ProcessException>(() => comparer.Compare(TestData.File("first.pdf"), TestData.File("second.pdf")));
            Assert.Contains("no-such-profile", ex.Message);
            // The same bad profile makes a batch over two empty folders fail as well.
            Assert.Throws<ProcessException>(() => comparer.BatchCompare(TestData.NewFolder(), TestData.NewFolder()));

            // Comparing a file with itself gives zero differences. The result is disposed by hand
            // so that a read after Dispose can be checked.
            ResultModel result = new PDFComparer().Compare(TestData.File("first.pdf"), TestData.File("first.pdf"));
            Assert.Equal(0, result.GetDifferencesCount(false));
            result.Dispose();
            Assert.Throws<ProcessException>(() => result.GetDifferences(false));
        }
    }
}
