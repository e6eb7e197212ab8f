/*
 * Only sets defaults for ReportPresenter. The three-argument constructor treats the target as a
 * folder, the four-argument one sets the export format to "pdf", and the five-argument one passes
 * everything through.
 */
namespace sytavel.Pdfc.Presenter
{
    public class ReportPDFPresenter : ReportPresenter
    {
        public ReportPDFPresenter(bool detailed, bool appendSettings, string rootFolder) : this(detailed, appendSettings, rootFolder, true)
        {
        }

        public ReportPDFPresenter(bool detailed, bool appendSettings, string target, bool isFolder) : this(detailed, appendSettings, "pdf", target, isFolder)
        {
        }

        public ReportPDFPresenter(bool detailed, bool appendSettings, string exportFormat, string target, bool isFolder) : base(detailed, appendSettings, exportFormat, target, isFolder)
        {
        }
    }
}
