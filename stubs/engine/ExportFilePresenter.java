// Stand-in for the PDF comparison engine's presenters that write files into a folder or to a file.
package com.inet.process;

import java.io.File;

public abstract class ExportFilePresenter extends ExportPresenter
{
    final String target;

    final boolean isFolder;

    private boolean exportOnlyOnDifferences;

    ExportFilePresenter( String target, boolean isFolder )
    {
        this.target = target;
        this.isFolder = isFolder;
    }

    public boolean isExportOnlyOnDifferences()
    {
        return exportOnlyOnDifferences;
    }

    public void setExportOnlyOnDifferences( boolean exportOnlyOnDifferences )
    {
        this.exportOnlyOnDifferences = exportOnlyOnDifferences;
    }

    public void setPrintRange( int from, int to )
    {
        fromPage = from;
        toPage = to;
    }

    File output( ResultModel result, String suffix )
    {
        return output( target, isFolder, result, suffix );
    }
}
