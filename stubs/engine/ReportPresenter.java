// Stand-in for the PDF comparison engine's report: the documents, their page counts and the
// differences by type, as a PDF, the one format the stand-in writes.
package com.inet.process;

import java.io.IOException;
import java.util.ArrayList;
import java.util.List;
import java.util.TreeMap;
import org.apache.pdfbox.pdmodel.PDDocument;
import org.apache.pdfbox.pdmodel.PDPage;
import org.apache.pdfbox.pdmodel.PDPageContentStream;
import org.apache.pdfbox.pdmodel.font.PDType1Font;

public class ReportPresenter extends BasePresenter
{
    private final boolean detailed;

    private final boolean appendSettings;

    private String exportFormat;

    private final String target;

    private final boolean isFolder;

    private String password;

    public ReportPresenter( boolean detailed, boolean appendSettings, String exportFormat, String target, boolean isFolder )
    {
        this.detailed = detailed;
        this.appendSettings = appendSettings;
        this.exportFormat = exportFormat;
        this.target = target;
        this.isFolder = isFolder;
    }

    public void setExportFormat( String exportFormat )
    {
        this.exportFormat = exportFormat;
    }

    public void setPassword( String password )
    {
        this.password = password;
    }

    @Override
    protected void present( ResultModel result ) throws Exception
    {
        if( !"pdf".equalsIgnoreCase( exportFormat ) )
        {
            throw new IllegalArgumentException( "Unsupported report format: " + exportFormat );
        }
        if( skip( result ) )
        {
            return;
        }
        ResultModel.InfoData info = result.getComparisonParameters();
        List<String> lines = new ArrayList<>();
        lines.add( "Comparison report" );
        lines.add( "First document: " + info.firstFile() + ", " + info.firstPageCount() + " pages" );
        lines.add( "Second document: " + info.secondFile() + ", " + info.secondPageCount() + " pages" );
        lines.add( "Differences: " + result.getDifferencesCount( true ) );
        for( String type : new String[] { "Add", "Remove", "Replace", "AttributeDifference", "ValidationError", "MetadataChanged" } )
        {
            lines.add( "  " + type + ": " + result.getDifferenceCount( type, true ) );
        }
        if( detailed )
        {
            for( ResultModel.Diff diff : result.getDifferences( true ) )
            {
                lines.add( diff.type() + " on page " + diff.page() + " of document " + diff.document() + ": " + diff.message() );
            }
        }
        if( appendSettings )
        {
            lines.add( "Settings: " + new TreeMap<>( result.settings ) );
            lines.add( "Profile: " + new TreeMap<>( result.profile ) );
        }
        try( PDDocument document = write( lines ) )
        {
            protect( document, password );
            document.save( output( target, isFolder, result, "-report.pdf" ) );
        }
    }

    private static PDDocument write( List<String> lines ) throws IOException
    {
        PDDocument document = new PDDocument();
        PDPageContentStream content = null;
        float y = 0;
        for( String line : lines )
        {
            if( y < 50 )
            {
                if( content != null )
                {
                    content.endText();
                    content.close();
                }
                PDPage page = new PDPage();
                document.addPage( page );
                content = new PDPageContentStream( document, page );
                content.beginText();
                content.setFont( PDType1Font.HELVETICA, 10 );
                y = page.getMediaBox().getHeight() - 50;
                content.newLineAtOffset( 50, y );
            }
            // The standard font writes printable ASCII only.
            content.showText( line.replaceAll( "[^\\x20-\\x7E]", "?" ) );
            content.newLineAtOffset( 0, -14 );
            y -= 14;
        }
        content.endText();
        content.close();
        return document;
    }
}
