// Stand-in for the PDF comparison engine's differences images: one PNG for each compared page of
// the second document, differences outlined.
package com.inet.process;

import java.awt.Graphics2D;
import java.awt.image.BufferedImage;
import java.io.File;
import javax.imageio.ImageIO;
import org.apache.pdfbox.pdmodel.PDDocument;
import org.apache.pdfbox.pdmodel.common.PDRectangle;
import org.apache.pdfbox.rendering.PDFRenderer;

public class DifferencesPNGPresenter extends ExportFilePresenter
{
    private int width;

    private int height;

    public DifferencesPNGPresenter( String target, boolean isFolder )
    {
        super( target, isFolder );
    }

    public void setSize( int width, int height )
    {
        this.width = width;
        this.height = height;
    }

    @Override
    protected void present( ResultModel result ) throws Exception
    {
        if( skip( result ) )
        {
            return;
        }
        try( PDDocument document = result.load( 2 ) )
        {
            PDFRenderer renderer = new PDFRenderer( document );
            for( int page = Math.max( 1, fromPage ); page <= Math.min( document.getNumberOfPages(), toPage ); page++ )
            {
                PDRectangle box = document.getPage( page - 1 ).getCropBox();
                int w = width > 0 ? width : Math.round( box.getWidth() );
                int h = height > 0 ? height : Math.round( box.getHeight() );
                BufferedImage image = new BufferedImage( w, h, BufferedImage.TYPE_INT_RGB );
                Graphics2D graphics = image.createGraphics();
                graphics.drawImage( renderer.renderImage( page - 1, Math.max( w / box.getWidth(), h / box.getHeight() ) ), 0, 0, w, h, null );
                graphics.scale( w / box.getWidth(), h / box.getHeight() );
                for( ResultModel.Diff diff : result.getDifferences( true ) )
                {
                    if( diff.document().equals( "2" ) && diff.page().equals( String.valueOf( page ) ) )
                    {
                        String[] bounds = diff.bounds().split( ";" );
                        graphics.setColor( color( diff.type() ) );
                        graphics.drawRect( Integer.parseInt( bounds[0] ), Integer.parseInt( bounds[1] ), Integer.parseInt( bounds[2] ), Integer.parseInt( bounds[3] ) );
                    }
                }
                graphics.dispose();
                File file = isFolder ? output( result, "-" + page + ".png" ) : new File( target.replaceFirst( "(\\.png)?$", "-" + page + ".png" ) );
                ImageIO.write( image, "png", file );
            }
        }
    }
}
