// Stand-in for the PDF comparison engine's presenters: runs one presenter on one result and
// reports its failure.
package com.inet.process;

import java.io.File;
import java.io.IOException;
import org.apache.pdfbox.pdmodel.PDDocument;
import org.apache.pdfbox.pdmodel.encryption.AccessPermission;
import org.apache.pdfbox.pdmodel.encryption.StandardProtectionPolicy;

public abstract class BasePresenter
{
    protected abstract void present( ResultModel result ) throws Exception;

    public ResultModel.PresenterExceptionData executePresenter( ResultModel result )
    {
        try
        {
            present( result );
            return null;
        }
        catch( Exception ex )
        {
            return new ResultModel.PresenterExceptionData( 1, ex.getClass().getName(), ex.getMessage(), ConsoleProcessBridge.stackTrace( ex ),
                            getClass().getSimpleName(), result.firstName, result.secondName );
        }
    }

    /**
     * A file-writing presenter writes nothing for a pair without differences when the settings
     * ask so.
     */
    static boolean skip( ResultModel result )
    {
        return "true".equalsIgnoreCase( result.settings.get( "ONLY_ON_DIFFERENCES_VISIBILITY" ) ) && result.getDifferencesCount( true ) == 0;
    }

    /**
     * The target file, or in a target folder, created when missing, a file named after the two
     * documents.
     */
    static File output( String target, boolean isFolder, ResultModel result, String suffix )
    {
        if( !isFolder )
        {
            return new File( target );
        }
        new File( target ).mkdirs();
        return new File( target, baseName( result.firstName ) + "-" + baseName( result.secondName ) + suffix );
    }

    private static String baseName( String name )
    {
        return new File( name ).getName().replaceFirst( "\\.pdf$", "" );
    }

    static void protect( PDDocument document, String password ) throws IOException
    {
        if( password != null )
        {
            document.protect( new StandardProtectionPolicy( password, password, new AccessPermission() ) );
        }
    }
}
