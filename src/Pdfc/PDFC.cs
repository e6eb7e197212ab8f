/*
 * Entry points for comparing documents through the process bridge. PDFC offers license activation
 * and holds API_HELPER, the remote helper class name that the comparer, presenters and results
 * call. PDFComparer creates its remote comparer on construction, takes settings, profiles and
 * presenters through async calls that return this for chaining, and runs a comparison that yields
 * a ResultModel. The compare methods call WaitPreviousCalls first, and the configuration methods
 * do not wait.
 */
using System.Diagnostics.CodeAnalysis;
using sytavel.ProcessBridge;
using sytavel.ProcessBridge.Handler;
using sytavel.Pdfc.Error;
using sytavel.Pdfc.Results;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using System;
using sytavel.Pdfc.Presenter;

namespace sytavel.Pdfc
{
    public static class PDFC
    {
        private const string CLASS = "com.inet.pdfc.PDFC";
        internal const string API_HELPER = "com.inet.pdfc.processbridge.api.ApiHelper";

        public static void ActivateLicense(string activationOrLicenseKey)
        {
            sytavel.ProcessBridge.Handler.Bridge.Handler.Handle<object>(CLASS, "activateLicense", activationOrLicenseKey);
        }
    }

    public class PDFComparer : BridgedObject
    {

        private const string CLASS = "com.inet.pdfc.PDFComparer";

        public PDFComparer() : base(CLASS, "<init>")
        {
        }

        public void BatchCompare(String directory1, String directory2) 
        {
            base.WaitPreviousCalls();
            sytavel.ProcessBridge.Handler.Bridge.Handler.Handle<object>(PDFC.API_HELPER, "batchCompare", GetReference(), directory1, directory2);
        }

        public ResultModel Compare(String file1, String file2) 
        {
            base.WaitPreviousCalls();
            // The call goes to an async helper class, and ResultModel is built from the returned
            // task without this method waiting on it.
            return new ResultModel(HandleAsync<RefObject>("com.inet.pdfc.processbridge.api.AsynchronyApiHelper", "compareFiles", GetReference(), file1, file2));
        }

        public ResultModel Compare(String name1, byte[] content1, String name2, byte[] content2) 
        {
            // ISO-8859-1 maps each byte 0-255 to the char with the same code, so binary content
            // survives as a string; for example, byte 0xE9 becomes U+00E9 and 0x00 becomes U+0000.
            // A null array makes GetString throw before WaitPreviousCalls runs.
            Encoding e = Encoding.GetEncoding("ISO-8859-1");
            String s1 = e.GetString(content1);
            String s2 = e.GetString(content2);
            base.WaitPreviousCalls();
            return new ResultModel(HandleAsync<RefObject>("com.inet.pdfc.processbridge.api.AsynchronyApiHelper", "compareContent", GetReference(), name1, s1, name2, s2));
        }

        /// <summary>
        /// The setting, profile and presenter methods only start the remote call and then return
        /// this, so they can be chained before Compare.
        /// </summary>
        public PDFComparer SetSettings(IDictionary<string, string> setting) 
        {
            HandleAsync<object>(PDFC.API_HELPER, "setSettings", GetReference(), setting);
            return this;
        }

        public PDFComparer SetProfile(IDictionary<string, string> profile)
        {
            HandleAsync<object>(PDFC.API_HELPER, "setProfileProperties", GetReference(), profile);
            return this;
        }

        /// <summary>
        /// This overload calls setProfileName, while the dictionary overload calls
        /// setProfileProperties.
        /// </summary>
        public PDFComparer SetProfile(String profile)
        {
            HandleAsync<object>(PDFC.API_HELPER, "setProfileName", GetReference(), profile);
            return this;
        }

        public PDFComparer LoadProfile(String profileFile)
        {
            HandleAsync<object>(PDFC.API_HELPER, "loadXMLProfile", GetReference(), profileFile);
            return this;
        }

        public PDFComparer AddPresenter(BasePresenter presenter) 
        {
            HandleAsync<RefObject>(CLASS, "addPresenter", GetReference(), presenter.GetReference());
            return this;
        }

        /// <summary>
        /// Unlike the setters this call is synchronous, and it returns the presenter errors as an
        /// array.
        /// </summary>
        public PresenterExceptionData[] GetPresenterExceptions() 
        {
            return Handle<PresenterExceptionData[]>(PDFC.API_HELPER, "getPresenterExceptionData", GetReference());
        }


    }
}
