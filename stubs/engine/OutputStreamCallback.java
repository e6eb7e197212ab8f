// Stand-in for the PDF comparison engine's output stream whose bytes go to a .NET Stream
// through callbacks.
package com.inet.process;

import java.io.IOException;
import java.io.InterruptedIOException;
import java.io.OutputStream;
import java.util.Arrays;

public class OutputStreamCallback extends OutputStream
{
    private boolean closed;

    @Override
    public void write( int b ) throws IOException
    {
        call( "OutputStreamCallback.WriteByte", this, b & 0xFF );
    }

    @Override
    public void write( byte[] b, int off, int len ) throws IOException
    {
        call( "OutputStreamCallback.Write", this, Arrays.copyOfRange( b, off, off + len ) );
    }

    @Override
    public void close() throws IOException
    {
        if( !closed )
        {
            call( "OutputStreamCallback.Close", this );
            // The engine drops its peer, so the C# side forgets the callback object.
            call( "CallbackObject.FinalizeRefObject", this );
            closed = true;
        }
    }

    private void call( String method, Object... params ) throws IOException
    {
        if( closed )
        {
            throw new IOException( "Stream closed" );
        }
        try
        {
            ConsoleProcessBridge.callback( method, params );
        }
        catch( InterruptedException e )
        {
            throw new InterruptedIOException();
        }
    }
}
