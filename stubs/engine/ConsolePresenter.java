// Stand-in for the PDF comparison engine's console presenter: writes the differences to the
// engine's console.
package com.inet.process;

import java.util.List;

public class ConsolePresenter extends BasePresenter
{
    private int maxErrors = Integer.MAX_VALUE;

    public void setMaxErrors( int maxErrors )
    {
        this.maxErrors = maxErrors;
    }

    @Override
    protected void present( ResultModel result )
    {
        List<ResultModel.Diff> diffs = result.getDifferences( true );
        diffs.stream().limit( maxErrors ).forEach( diff -> System.err.println( diff.type() + " on page " + diff.page() + ": " + diff.message() ) );
        System.err.println( diffs.size() + " differences between " + result.firstName + " and " + result.secondName );
    }
}
