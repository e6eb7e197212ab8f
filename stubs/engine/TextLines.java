// Stand-in for the PDF comparison engine's text reader: the lines of a document, each with its
// page and bounds in points from the page's top-left corner.
package com.inet.process;

import java.io.IOException;
import java.io.StringWriter;
import java.util.ArrayList;
import java.util.List;
import org.apache.pdfbox.pdmodel.PDDocument;
import org.apache.pdfbox.pdmodel.PDPage;
import org.apache.pdfbox.text.PDFTextStripper;
import org.apache.pdfbox.text.TextPosition;

class TextLines extends PDFTextStripper
{
    record Line( String text, int page, float left, float top, float right, float bottom )
    {
        String bounds()
        {
            return Math.round( left ) + ";" + Math.round( top ) + ";" + Math.round( right - left ) + ";" + Math.round( bottom - top );
        }
    }

    final List<Line> lines = new ArrayList<>();

    private final StringBuilder text = new StringBuilder();

    private float left, top, right, bottom;

    TextLines( PDDocument document ) throws IOException
    {
        setSortByPosition( true );
        writeText( document, new StringWriter() );
    }

    @Override
    protected void writeString( String string, List<TextPosition> positions )
    {
        if( text.length() == 0 )
        {
            left = top = Float.MAX_VALUE;
            right = bottom = 0;
        }
        text.append( string );
        for( TextPosition position : positions )
        {
            left = Math.min( left, position.getXDirAdj() );
            top = Math.min( top, position.getYDirAdj() - position.getHeightDir() );
            right = Math.max( right, position.getXDirAdj() + position.getWidthDirAdj() );
            bottom = Math.max( bottom, position.getYDirAdj() );
        }
    }

    @Override
    protected void writeWordSeparator()
    {
        text.append( ' ' );
    }

    @Override
    protected void writeLineSeparator()
    {
        if( text.length() > 0 )
        {
            lines.add( new Line( text.toString().trim(), getCurrentPageNo(), left, top, right, bottom ) );
            text.setLength( 0 );
        }
    }

    @Override
    protected void endPage( PDPage page )
    {
        writeLineSeparator();
    }

    /**
     * The union of the lines' bounds, 0;0;0;0 for none.
     */
    static String union( List<Line> lines )
    {
        if( lines.isEmpty() )
        {
            return "0;0;0;0";
        }
        Line union = lines.get( 0 );
        for( Line line : lines )
        {
            union = new Line( "", 0, Math.min( union.left, line.left ), Math.min( union.top, line.top ), Math.max( union.right, line.right ), Math.max( union.bottom, line.bottom ) );
        }
        return union.bounds();
    }
}
