/*
 * Creates a remote PNG difference presenter through the helper's factory method, with a folder or
 * path as target. SetSize sends width and height through an async call.
 */
using sytavel.ProcessBridge.Handler;
using sytavel.ProcessBridge;
using System;


namespace sytavel.Pdfc.Presenter
{
    public class DifferencesPNGPresenter : ExportFilePresenter
    {
        private const string CLASS = "com.inet.pdfc.presenter.DifferencesPNGPresenter";

        /// <summary>
        /// Defaults isFolder to true.
        /// </summary>
        public DifferencesPNGPresenter(String rootFolder) : this(rootFolder, true)
        {
        }

        public DifferencesPNGPresenter(String target, Boolean isFolder) : 
            base(PDFC.API_HELPER, "createDifferencesPNGPresenter", target, isFolder)
        {
        }

        public void SetSize(int width, int height) 
        {
            HandleAsync<object>(CLASS, "setSize", GetReference(), width, height);
        }
    }
}
