// Stand-in for the PDF comparison engine's export presenters: draws the compared pages with each
// difference outlined.
package com.inet.process;

import java.awt.Color;
import java.io.IOException;
import java.util.ArrayList;
import java.util.List;
import org.apache.pdfbox.multipdf.LayerUtility;
import org.apache.pdfbox.pdmodel.PDDocument;
import org.apache.pdfbox.pdmodel.PDPage;
import org.apache.pdfbox.pdmodel.PDPageContentStream;
import org.apache.pdfbox.pdmodel.common.PDRectangle;
import org.apache.pdfbox.util.Matrix;

public abstract class ExportPresenter extends BasePresenter
{
    private byte paintSides = 3;

    private Integer backgroundColor;

    private boolean paintOverlap;

    private float overlapAlpha;

    int fromPage = 1;

    int toPage = Integer.MAX_VALUE;

    int[] layout;

    public void setPaintSides( byte sides )
    {
        paintSides = sides;
    }

    public void setExportPresenterBackgroundColor( Integer argb )
    {
        backgroundColor = argb;
    }

    public void setPaintOverlap( boolean paintOverlap )
    {
        this.paintOverlap = paintOverlap;
    }

    public void setOverlapAlpha( float overlapAlpha )
    {
        this.overlapAlpha = overlapAlpha;
    }

    static Color color( String type )
    {
        return type.equals( "Add" ) ? Color.GREEN : type.equals( "Remove" ) ? Color.RED : Color.ORANGE;
    }

    /**
     * One written page for each compared page in the print range, the first document's page left
     * of the second's where both are painted.
     */
    PDDocument draw( ResultModel result ) throws IOException
    {
        PDDocument out = new PDDocument();
        try( PDDocument first = result.load( 1 ); PDDocument second = result.load( 2 ) )
        {
            PDDocument[] documents = { first, second };
            LayerUtility layers = new LayerUtility( out );
            int pages = Math.max( first.getNumberOfPages(), second.getNumberOfPages() );
            for( int page = Math.max( 1, fromPage ); page <= Math.min( pages, toPage ); page++ )
            {
                List<Integer> sides = new ArrayList<>();
                float width = 0;
                float height = 0;
                for( int document = 1; document <= 2; document++ )
                {
                    if( ( paintSides & document ) != 0 && page <= documents[document - 1].getNumberOfPages() )
                    {
                        PDRectangle box = documents[document - 1].getPage( page - 1 ).getCropBox();
                        sides.add( document );
                        width += box.getWidth();
                        height = Math.max( height, box.getHeight() );
                    }
                }
                if( sides.isEmpty() )
                {
                    continue;
                }
                int[] margins = layout != null ? layout : new int[] { (int)width, (int)height, 0, 0, 0, 0 };
                PDPage target = new PDPage( new PDRectangle( margins[0], margins[1] ) );
                out.addPage( target );
                float scale = Math.min( ( margins[0] - margins[2] - margins[4] ) / width, ( margins[1] - margins[3] - margins[5] ) / height );
                try( PDPageContentStream content = new PDPageContentStream( out, target ) )
                {
                    if( backgroundColor != null )
                    {
                        // The pages drawn on it keep the default colours.
                        content.saveGraphicsState();
                        content.setNonStrokingColor( new Color( backgroundColor, true ) );
                        content.addRect( 0, 0, margins[0], margins[1] );
                        content.fill();
                        content.restoreGraphicsState();
                    }
                    float x = margins[2];
                    for( int document : sides )
                    {
                        PDRectangle box = documents[document - 1].getPage( page - 1 ).getCropBox();
                        content.saveGraphicsState();
                        content.transform( new Matrix( scale, 0, 0, scale, x, margins[1] - margins[3] - box.getHeight() * scale ) );
                        content.drawForm( layers.importPageAsForm( documents[document - 1], page - 1 ) );
                        for( ResultModel.Diff diff : result.getDifferences( true ) )
                        {
                            if( diff.document().equals( String.valueOf( document ) ) && diff.page().equals( String.valueOf( page ) ) )
                            {
                                String[] bounds = diff.bounds().split( ";" );
                                float h = Float.parseFloat( bounds[3] );
                                content.setStrokingColor( color( diff.type() ) );
                                content.addRect( Float.parseFloat( bounds[0] ), box.getHeight() - Float.parseFloat( bounds[1] ) - h, Float.parseFloat( bounds[2] ), h );
                                content.stroke();
                            }
                        }
                        content.restoreGraphicsState();
                        x += box.getWidth() * scale;
                    }
                }
            }
        }
        return out;
    }
}
