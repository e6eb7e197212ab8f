// Stand-in for the PDF comparison engine's helper for the bridge: creates the presenters. Its
// other calls, and those of AsynchronyApiHelper, are methods of their first parameter.
package com.inet.process;

import java.util.Map;

public class ApiHelper
{
    public static DifferencesPDFPresenter createDifferencesPDFPresenter( String target, boolean isFolder )
    {
        return new DifferencesPDFPresenter( target, isFolder );
    }

    public static DifferencesPDFPresenter createDifferencesPDFPresenterStream( OutputStreamCallback stream )
    {
        return new DifferencesPDFPresenter( stream );
    }

    public static DifferencesPNGPresenter createDifferencesPNGPresenter( String target, boolean isFolder )
    {
        return new DifferencesPNGPresenter( target, isFolder );
    }

    public static DifferencesPrintPresenter createDifferencesPrintPresenter( Map<String, String> settings )
    {
        return new DifferencesPrintPresenter( settings );
    }

    public static JsonPresenter createJsonPresenter()
    {
        return new JsonPresenter();
    }

    public static ReportPresenter createReportPresenter( boolean detailed, boolean appendSettings, String exportFormat, String target, boolean isFolder )
    {
        return new ReportPresenter( detailed, appendSettings, exportFormat, target, isFolder );
    }
}

/**
 * The asynchronous helper's calls are methods of their first parameter as well.
 */
class AsynchronyApiHelper
{
}
