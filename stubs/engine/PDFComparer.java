// Stand-in for the PDF comparison engine's comparer: keeps settings, profile and presenters, and
// compares documents through ResultModel.
package com.inet.process;

import java.io.FileInputStream;
import java.io.IOException;
import java.io.InputStream;
import java.nio.charset.StandardCharsets;
import java.nio.file.Files;
import java.nio.file.Path;
import java.util.ArrayList;
import java.util.HashMap;
import java.util.List;
import java.util.Map;
import java.util.Properties;
import java.util.stream.Stream;

public class PDFComparer
{
    Map<String, String> settings = new HashMap<>();

    Map<String, String> profile = new HashMap<>( DefaultProfileID.PROFILES.get( "DEFAULT" ) );

    private final List<BasePresenter> presenters = new ArrayList<>();

    private final List<ResultModel.PresenterExceptionData> presenterExceptions = new ArrayList<>();

    public void setSettings( Map<String, String> settings )
    {
        this.settings = new HashMap<>( settings );
    }

    public void setProfileProperties( Map<String, String> profile )
    {
        this.profile = new HashMap<>( profile );
    }

    public void setProfileName( String name )
    {
        if( !DefaultProfileID.isAvailable( name ) )
        {
            throw new IllegalArgumentException( "Unknown profile: " + name );
        }
        profile = new HashMap<>( DefaultProfileID.PROFILES.get( name ) );
    }

    public void loadXMLProfile( String file ) throws IOException
    {
        Properties properties = new Properties();
        try( InputStream in = new FileInputStream( file ) )
        {
            properties.loadFromXML( in );
        }
        profile = new HashMap<>( (Map)properties );
    }

    public void addPresenter( BasePresenter presenter )
    {
        presenters.add( presenter );
    }

    public ResultModel.PresenterExceptionData[] getPresenterExceptionData()
    {
        return presenterExceptions.toArray( new ResultModel.PresenterExceptionData[0] );
    }

    public ResultModel compareFiles( String file1, String file2 ) throws IOException
    {
        Path path1 = Path.of( file1 );
        Path path2 = Path.of( file2 );
        return compare( path1.getFileName().toString(), Files.readAllBytes( path1 ), path2.getFileName().toString(), Files.readAllBytes( path2 ) );
    }

    public ResultModel compareContent( String name1, String content1, String name2, String content2 ) throws IOException
    {
        return compare( name1, content1.getBytes( StandardCharsets.ISO_8859_1 ), name2, content2.getBytes( StandardCharsets.ISO_8859_1 ) );
    }

    public void batchCompare( String directory1, String directory2 ) throws IOException
    {
        try( Stream<Path> files = Files.list( Path.of( directory1 ) ).sorted() )
        {
            for( Path file : (Iterable<Path>)files::iterator )
            {
                Path other = Path.of( directory2 ).resolve( file.getFileName() );
                if( Files.isRegularFile( file ) && Files.isRegularFile( other ) )
                {
                    compareFiles( file.toString(), other.toString() ).close();
                }
            }
        }
    }

    /**
     * Compares, then runs every presenter on the result; a presenter's failure is kept and does
     * not stop the comparison.
     */
    private ResultModel compare( String name1, byte[] data1, String name2, byte[] data2 ) throws IOException
    {
        ResultModel result = new ResultModel( name1, data1, name2, data2, settings, profile );
        for( BasePresenter presenter : presenters )
        {
            ResultModel.PresenterExceptionData exception = presenter.executePresenter( result );
            if( exception != null )
            {
                presenterExceptions.add( exception );
            }
        }
        return result;
    }
}
