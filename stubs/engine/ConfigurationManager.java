// Stand-in for the PDF comparison engine's configuration manager: configurations held in memory.
package com.inet.process;

import java.util.Map;

public class ConfigurationManager
{
    private static final ConfigurationManager INSTANCE = new ConfigurationManager();

    private Configuration current = new Configuration( "Default", Map.of() );

    public static ConfigurationManager getInstance()
    {
        return INSTANCE;
    }

    public Configuration getCurrent()
    {
        return current;
    }

    public void setCurrent( Configuration configuration )
    {
        current = configuration;
    }

    public Configuration setTemporaryProperties( Map<String, String> properties )
    {
        return new Configuration( "Temporary", properties );
    }
}
