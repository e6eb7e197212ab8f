/*
 * Creates a remote print presenter from a string settings dictionary via the helper factory. All
 * further setters come from ExportPresenter and BasePresenter.
 */
using sytavel.ProcessBridge.Handler;
using sytavel.ProcessBridge;
using System.Collections.Generic;
using System;


namespace sytavel.Pdfc.Presenter
{
    public class DifferencesPrintPresenter : ExportPresenter
    {
        private const string CLASS = "com.inet.pdfc.presenter.DifferencesPrintPresenter";

        public DifferencesPrintPresenter(IDictionary<String, String> settings) : base(
            PDFC.API_HELPER, "createDifferencesPrintPresenter", settings)
        {
        }
    }
}
