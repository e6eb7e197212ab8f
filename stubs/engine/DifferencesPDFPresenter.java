// Stand-in for the PDF comparison engine's differences PDF: the compared pages with each
// difference outlined, to a folder, a file or a stream.
package com.inet.process;

import java.io.BufferedOutputStream;
import java.io.OutputStream;
import org.apache.pdfbox.pdmodel.PDDocument;

public class DifferencesPDFPresenter extends ExportFilePresenter
{
    private final OutputStream stream;

    private String password;

    public DifferencesPDFPresenter( String target, boolean isFolder )
    {
        super( target, isFolder );
        stream = null;
    }

    public DifferencesPDFPresenter( OutputStream stream )
    {
        super( null, false );
        this.stream = stream;
    }

    public void setPagelayout( int pageWidth, int pageHeight, int marginLeft, int marginTop, int marginRight, int marginBottom )
    {
        layout = new int[] { pageWidth, pageHeight, marginLeft, marginTop, marginRight, marginBottom };
    }

    public void setPassword( String password )
    {
        this.password = password;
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
            protect( document, password );
            if( stream != null )
            {
                document.save( new BufferedOutputStream( stream, 1 << 16 ) );
            }
            else
            {
                document.save( output( result, "-differences.pdf" ) );
            }
        }
    }
}
