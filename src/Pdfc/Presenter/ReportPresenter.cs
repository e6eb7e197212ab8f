/*
 * Creates a remote report presenter through the helper factory with detail, settings-appending,
 * format, target and folder arguments. ExportFormat and Password are write-only and send their
 * values to the presenter class by async calls.
 */
using sytavel.ProcessBridge.Handler;
using sytavel.ProcessBridge;
using System;


namespace sytavel.Pdfc.Presenter
{
    public class ReportPresenter : BasePresenter
    {
        private const string CLASS = "com.inet.pdfc.presenter.ReportPresenter";

        public ReportPresenter(Boolean detailed, Boolean appendSettings, string exportFormat, string target, Boolean isFolder) : 
            base(PDFC.API_HELPER, "createReportPresenter", detailed, appendSettings, exportFormat, target, isFolder)
        {
        }

        public string ExportFormat
        {
            set
            {
                HandleAsync<object>(CLASS, "setExportFormat", GetReference(), value);
            }
        }

        public string Password
        {
            set
            {
                HandleAsync<object>(CLASS, "setPassword", GetReference(), value);
            }
        }
    }
}
