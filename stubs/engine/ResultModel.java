// Stand-in for the PDF comparison engine's result: compares the text lines of two documents in
// order (longest common subsequence) and their info.
package com.inet.process;

import java.io.IOException;
import java.util.ArrayList;
import java.util.Arrays;
import java.util.HashMap;
import java.util.HashSet;
import java.util.List;
import java.util.Map;
import java.util.Objects;
import java.util.Set;
import java.util.stream.Collectors;
import org.apache.pdfbox.pdmodel.PDDocument;
import org.apache.pdfbox.pdmodel.PDDocumentInformation;

public class ResultModel
{
    public record Diff( String bounds, String page, String type, String message, String document, String element, String key )
    {
    }

    public record DiffGroups( String boundsFirst, String boundsSecond, String type, String message, String keys )
    {
    }

    public record InfoData( int firstPageCount, int secondPageCount, String firstFile, String secondFile )
    {
    }

    public record PresenterExceptionData( int errorCode, String errorClass, String message, String stack, String presenterName, String firstDocument, String secondDocument )
    {
    }

    final String firstName;

    final String secondName;

    private final byte[][] data;

    final Map<String, String> settings;

    final Map<String, String> profile;

    private final InfoData info;

    private final List<Diff> diffs = new ArrayList<>();

    private final List<DiffGroups> groups = new ArrayList<>();

    private Set<String> hidden = new HashSet<>();

    private boolean closed;

    ResultModel( String firstName, byte[] first, String secondName, byte[] second, Map<String, String> settings, Map<String, String> profile ) throws IOException
    {
        this.firstName = firstName;
        this.secondName = secondName;
        this.data = new byte[][] { first, second };
        this.settings = new HashMap<>( settings );
        this.profile = new HashMap<>( profile );
        boolean caseSensitive = !"false".equalsIgnoreCase( profile.get( "COMPARE_TEXT_CASE_SENSITIVE" ) );
        try( PDDocument document1 = load( 1 ); PDDocument document2 = load( 2 ) )
        {
            info = new InfoData( document1.getNumberOfPages(), document2.getNumberOfPages(), firstName, secondName );
            List<TextLines.Line> lines1 = new TextLines( document1 ).lines;
            List<TextLines.Line> lines2 = new TextLines( document2 ).lines;
            int n = lines1.size();
            int m = lines2.size();
            boolean[][] same = new boolean[n][m];
            int[][] common = new int[n + 1][m + 1];
            for( int i = n - 1; i >= 0; i-- )
            {
                for( int j = m - 1; j >= 0; j-- )
                {
                    String text1 = lines1.get( i ).text();
                    String text2 = lines2.get( j ).text();
                    same[i][j] = caseSensitive ? text1.equals( text2 ) : text1.equalsIgnoreCase( text2 );
                    common[i][j] = same[i][j] ? common[i + 1][j + 1] + 1 : Math.max( common[i + 1][j], common[i][j + 1] );
                }
            }
            List<TextLines.Line> removed = new ArrayList<>();
            List<TextLines.Line> added = new ArrayList<>();
            int i = 0;
            int j = 0;
            while( i < n || j < m )
            {
                if( i < n && j < m && same[i][j] )
                {
                    addGroup( removed, added );
                    i++;
                    j++;
                }
                else if( j == m || ( i < n && common[i + 1][j] >= common[i][j + 1] ) )
                {
                    removed.add( lines1.get( i++ ) );
                }
                else
                {
                    added.add( lines2.get( j++ ) );
                }
            }
            addGroup( removed, added );
            compareInfo( document1.getDocumentInformation(), document2.getDocumentInformation() );
        }
    }

    /**
     * One changed run: lines only in the first document are removed, lines only in the second
     * added, and both together replaced.
     */
    private void addGroup( List<TextLines.Line> removed, List<TextLines.Line> added )
    {
        if( removed.isEmpty() && added.isEmpty() )
        {
            return;
        }
        String type = removed.isEmpty() ? "Add" : added.isEmpty() ? "Remove" : "Replace";
        List<String> keys = new ArrayList<>();
        for( TextLines.Line line : removed )
        {
            keys.add( addDiff( line.bounds(), line.page(), type, ( added.isEmpty() ? "Removed" : "Replaced" ) + " \"" + line.text() + "\"", 1, "Text" ) );
        }
        for( TextLines.Line line : added )
        {
            keys.add( addDiff( line.bounds(), line.page(), type, ( removed.isEmpty() ? "Added" : "Replaced by" ) + " \"" + line.text() + "\"", 2, "Text" ) );
        }
        groups.add( new DiffGroups( TextLines.union( removed ), TextLines.union( added ), type,
                        type + ": \"" + text( removed ) + "\" / \"" + text( added ) + "\"", String.join( ",", keys ) ) );
        removed.clear();
        added.clear();
    }

    private static String text( List<TextLines.Line> lines )
    {
        return lines.stream().map( TextLines.Line::text ).collect( Collectors.joining( " " ) );
    }

    private void compareInfo( PDDocumentInformation info1, PDDocumentInformation info2 )
    {
        List<String> changes = new ArrayList<>();
        for( String field : new String[] { "Title", "Author", "Subject", "Keywords" } )
        {
            String value1 = info1.getCustomMetadataValue( field );
            String value2 = info2.getCustomMetadataValue( field );
            if( !Objects.equals( value1, value2 ) )
            {
                changes.add( field + " \"" + value1 + "\" -> \"" + value2 + "\"" );
            }
        }
        if( !changes.isEmpty() )
        {
            String message = "Metadata changed: " + String.join( ", ", changes );
            String key = addDiff( "0;0;0;0", 1, "MetadataChanged", message, 2, "Metadata" );
            groups.add( new DiffGroups( "0;0;0;0", "0;0;0;0", "MetadataChanged", message, key ) );
        }
    }

    private String addDiff( String bounds, int page, String type, String message, int document, String element )
    {
        String key = String.valueOf( diffs.size() + 1 );
        diffs.add( new Diff( bounds, String.valueOf( page ), type, message, String.valueOf( document ), element, key ) );
        return key;
    }

    PDDocument load( int document ) throws IOException
    {
        return PDDocument.load( data[document - 1] );
    }

    private void checkOpen()
    {
        if( closed )
        {
            throw new IllegalStateException( "The result is closed" );
        }
    }

    public List<Diff> getDifferences( boolean filtered )
    {
        checkOpen();
        return diffs.stream().filter( diff -> !filtered || !hidden.contains( diff.key() ) ).collect( Collectors.toList() );
    }

    public List<DiffGroups> getDifferenceGroupsList( boolean filtered )
    {
        checkOpen();
        return groups.stream().filter( group -> !filtered || !hidden.containsAll( Arrays.asList( group.keys().split( "," ) ) ) ).collect( Collectors.toList() );
    }

    public int getDifferencesCount( boolean filtered )
    {
        return getDifferences( filtered ).size();
    }

    public int getDifferenceCount( String type, boolean filtered )
    {
        return (int)getDifferences( filtered ).stream().filter( diff -> diff.type().equals( type ) ).count();
    }

    public InfoData getComparisonParameters()
    {
        checkOpen();
        return info;
    }

    public int setDifferencesToHide( List<String> keys )
    {
        checkOpen();
        hidden = new HashSet<>( keys );
        return (int)diffs.stream().filter( diff -> hidden.contains( diff.key() ) ).count();
    }

    public void close()
    {
        closed = true;
    }
}
