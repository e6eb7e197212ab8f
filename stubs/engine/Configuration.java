// Stand-in for a configuration of the PDF comparison engine: named string properties.
package com.inet.process;

import java.util.HashMap;
import java.util.Map;

public class Configuration
{
    private final String name;

    private final Map<String, String> properties;

    Configuration( String name, Map<String, String> properties )
    {
        this.name = name;
        this.properties = new HashMap<>( properties );
    }

    public Map<String, String> getProperties()
    {
        return properties;
    }

    public String get( String key )
    {
        return properties.get( key );
    }

    public void put( String key, String value )
    {
        properties.put( key, value );
    }

    @Override
    public String toString()
    {
        return name;
    }
}
