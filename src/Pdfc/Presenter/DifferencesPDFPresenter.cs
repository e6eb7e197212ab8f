/*
 * Creates a remote PDF difference presenter through helper factory methods, with a path or a .NET
 * Stream as the target. The layout and password setters start async calls on the presenter class
 * and return without waiting.
 */
using sytavel.ProcessBridge;
using System;
using System.IO;
using sytavel.ProcessBridge.Handler;
using sytavel.ProcessBridge.Callback;


namespace sytavel.Pdfc.Presenter
{
    public class DifferencesPDFPresenter : ExportFilePresenter
    {
        private const string CLASS = "com.inet.pdfc.presenter.DifferencesPDFPresenter";

        /// <summary>
        /// With one argument, the target is treated as a folder.
        /// </summary>
        public DifferencesPDFPresenter(String rootFolder) : this(rootFolder, true)
        {
        }

        public DifferencesPDFPresenter(String target, Boolean isFolder) : 
            base(PDFC.API_HELPER, "createDifferencesPDFPresenter", target, isFolder)
        {
        }

        public DifferencesPDFPresenter(Stream target) : base(PDFC.API_HELPER, "createDifferencesPDFPresenterStream", 
            CreateStreamCallback(target))
        {
            
        }

        /// <summary>
        /// Must be static because it runs in the constructor initializer, before the instance
        /// exists. It wraps the stream in an OutputStreamCallback and passes on only that
        /// callback's reference.
        /// </summary>
        private static object CreateStreamCallback(Stream target) 
        {
            return new OutputStreamCallback(target).GetReference();
        }

        public void SetPagelayout(int pageWidth, int pageHeight, int marginLeft, int marginTop, int marginRight,
            int marginBottom) 
        {
            // Arguments go in the order width, height, then the margins left, top, right and
            // bottom.
            HandleAsync<object>(CLASS, "setPagelayout", GetReference(), pageWidth, pageHeight, marginLeft, marginTop, marginRight,
                marginBottom);
        }

        public void SetPassword(String password) 
        {
            HandleAsync<object>(CLASS, "setPassword", GetReference(), password);
        }
    }
}
