/*
 * Base for the file-exporting presenters. It adds an obsolete export-only-on-differences flag and
 * a print range on top of ExportPresenter.
 */
using sytavel.ProcessBridge.Handler;
using sytavel.ProcessBridge;
using System;


namespace sytavel.Pdfc.Presenter
{
    public abstract class ExportFilePresenter : ExportPresenter
    {
        private const String CLASS = "com.inet.pdfc.presenter.ExportFilePresenter";

        internal ExportFilePresenter(String className, String method, params Object[] parameters) : base(className, method, parameters)
        {
        }

        [Obsolete("This method no longer has an effect on new instances. Use the comparison settings instead to set this property per comparison.")]
        public Boolean ExportOnlyOnDifferences
        {
            // The getter waits for a remote read, while the setter only starts the write.
            get
            {
                return Handle<Boolean>(CLASS, "isExportOnlyOnDifferences", GetReference());
            }
            set
            {
                HandleAsync<Boolean>(CLASS, "setExportOnlyOnDifferences", GetReference(), value);
            }
        }

        public void SetPrintRange(int from, int to)
        {
            // from and to are forwarded unchecked, so any ordering or range rules are left to the
            // remote side.
            HandleAsync<Boolean>(CLASS, "setPrintRange", GetReference(), from, to);
        }
    }
}
