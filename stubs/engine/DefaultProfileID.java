// Stand-in for the PDF comparison engine's named comparison profiles.
package com.inet.process;

import java.util.List;
import java.util.Map;
import java.util.TreeMap;

public class DefaultProfileID
{
    static final Map<String, Map<String, String>> PROFILES = new TreeMap<>( Map.of(
        "DEFAULT", Map.of( "COMPARE_TEXT_CASE_SENSITIVE", "true", "COMPARE_TEXT_STYLES", "true" ),
        "TEXT_IGNORE_CASE", Map.of( "COMPARE_TEXT_CASE_SENSITIVE", "false", "COMPARE_TEXT_STYLES", "false" ) ) );

    public static List<String> getAvailableProfileIDs()
    {
        return List.copyOf( PROFILES.keySet() );
    }

    public static boolean isAvailable( String id )
    {
        return PROFILES.containsKey( id );
    }
}
