// Stand-in for the PDF comparison engine's bridge API: status, reference release and
// configurations read from a URL.
package com.inet.process;

import com.google.gson.JsonObject;
import java.io.IOException;
import java.io.InputStream;
import java.net.URL;
import java.util.LinkedHashMap;
import java.util.Map;
import java.util.Properties;

public class BridgeCoreApi
{
    public static Map<String, String> getStatus()
    {
        Map<String, String> status = new LinkedHashMap<>();
        status.put( "Version", "1.0" );
        status.put( "ApplicationName", "PDF comparison engine stand-in" );
        status.put( "PluginVersions", ConsoleProcessBridge.plugins.replace( ",", "-1.0," ) + "-1.0" );
        return status;
    }

    public static void finalize( JsonObject ref )
    {
        ConsoleProcessBridge.release( ref.get( "id" ).getAsInt() );
    }

    public static Configuration setTemporaryPropertiesFromURL( ConfigurationManager manager, String url ) throws IOException
    {
        Properties properties = new Properties();
        try( InputStream in = new URL( url ).openStream() )
        {
            properties.load( in );
        }
        return manager.setTemporaryProperties( (Map)properties );
    }
}
