// Stand-in for the PDF comparison engine's JSON presenter: the last result as JSON text.
package com.inet.process;

import java.util.LinkedHashMap;
import java.util.List;
import java.util.Map;

public class JsonPresenter extends BasePresenter
{
    private String json;

    public String getJson()
    {
        return json;
    }

    @Override
    protected void present( ResultModel result )
    {
        List<ResultModel.Diff> diffs = result.getDifferences( true );
        Map<String, Object> map = new LinkedHashMap<>();
        map.put( "firstFile", result.firstName );
        map.put( "secondFile", result.secondName );
        map.put( "count", diffs.size() );
        map.put( "differences", diffs );
        json = ConsoleProcessBridge.GSON.toJson( map );
    }
}
