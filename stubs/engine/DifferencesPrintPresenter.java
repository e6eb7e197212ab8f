// Stand-in for the PDF comparison engine's printing: a printer can't be had, so each job, the
// pages it would print, goes as a PDF into spool/ of the engine's base directory, with the
// settings kept in the PDF's info.
package com.inet.process;

import java.io.File;
import java.util.Map;
import org.apache.pdfbox.pdmodel.PDDocument;

public class DifferencesPrintPresenter extends ExportPresenter
{
    private final Map<String, String> settings;

    public DifferencesPrintPresenter( Map<String, String> settings )
    {
        this.settings = settings;
    }

    @Override
    protected void present( ResultModel result ) throws Exception
    {
        if( skip( result ) )
        {
            return;
        }
        try( PDDocument document = draw( result ) )
        {
            settings.forEach( document.getDocumentInformation()::setCustomMetadataValue );
            File spool = new File( "spool" );
            spool.mkdirs();
            int job = 1;
            while( new File( spool, "job-" + job + ".pdf" ).exists() )
            {
                job++;
            }
            document.save( new File( spool, "job-" + job + ".pdf" ) );
        }
    }
}
