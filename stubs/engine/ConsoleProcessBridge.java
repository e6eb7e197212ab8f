// Stand-in for the PDF comparison engine's process bridge: reads JSON-RPC requests from stdin,
// calls the stand-in classes of this folder by name, and answers on stdout.
package com.inet.process;

import com.google.gson.Gson;
import com.google.gson.GsonBuilder;
import com.google.gson.JsonArray;
import com.google.gson.JsonElement;
import com.google.gson.JsonObject;
import com.google.gson.JsonParser;
import com.google.gson.stream.JsonReader;
import com.google.gson.stream.JsonToken;
import java.io.FileDescriptor;
import java.io.FileOutputStream;
import java.io.IOException;
import java.io.InputStreamReader;
import java.io.OutputStreamWriter;
import java.io.PrintWriter;
import java.io.StringWriter;
import java.io.Writer;
import java.lang.reflect.Constructor;
import java.lang.reflect.Executable;
import java.lang.reflect.InvocationTargetException;
import java.lang.reflect.Method;
import java.lang.reflect.Modifier;
import java.nio.charset.StandardCharsets;
import java.util.Collection;
import java.util.HashMap;
import java.util.Map;
import java.util.UUID;
import java.util.WeakHashMap;
import java.util.concurrent.BlockingQueue;
import java.util.concurrent.LinkedBlockingQueue;
import java.util.logging.Level;
import java.util.logging.Logger;

public class ConsoleProcessBridge
{
    static final Gson GSON = new GsonBuilder().serializeNulls().create();
    static String plugins = "";

    private static final Map<Integer, Object> REFS = new HashMap<>();
    private static final Map<Object, String> UUIDS = new WeakHashMap<>();
    private static final BlockingQueue<JsonObject> REQUESTS = new LinkedBlockingQueue<>();
    private static final BlockingQueue<JsonObject> ANSWERS = new LinkedBlockingQueue<>();
    private static int lastId;
    private static Writer out;

    // PDFBox's notes on the fonts it substitutes would fill the console.
    private static final Logger PDFBOX_LOG = Logger.getLogger( "org.apache.pdfbox" );

    public static void main( String[] args ) throws Exception
    {
        plugins = args.length > 1 ? args[1] : "";
        out = new OutputStreamWriter( new FileOutputStream( FileDescriptor.out ), StandardCharsets.UTF_8 );
        // stdout carries JSON-RPC alone, so the engine's console goes to stderr.
        System.setOut( System.err );
        PDFBOX_LOG.setLevel( Level.SEVERE );
        Thread worker = new Thread( () -> {
            while( true )
            {
                try
                {
                    handle( REQUESTS.take() );
                }
                catch( InterruptedException e )
                {
                    return;
                }
            }
        } );
        worker.setDaemon( true );
        worker.start();
        // Requests come back to back; answers to callbacks come between them. Gson skips a
        // leading byte-order mark and, lenient, reads one value after another.
        JsonReader in = new JsonReader( new InputStreamReader( System.in, StandardCharsets.UTF_8 ) );
        in.setLenient( true );
        while( true )
        {
            if( in.peek() == JsonToken.END_DOCUMENT )
            {
                System.exit( 0 );
            }
            JsonObject object = JsonParser.parseReader( in ).getAsJsonObject();
            ( object.has( "method" ) ? REQUESTS : ANSWERS ).put( object );
        }
    }

    private static void handle( JsonObject request )
    {
        JsonObject answer = new JsonObject();
        answer.addProperty( "jsonrpc", "2.0" );
        answer.add( "id", request.get( "id" ) );
        try
        {
            answer.add( "result", toJson( call( request.get( "method" ).getAsString(), request.getAsJsonArray( "params" ) ) ) );
        }
        catch( Throwable ex )
        {
            if( ex instanceof InvocationTargetException )
            {
                ex = ex.getCause();
            }
            JsonObject error = new JsonObject();
            error.addProperty( "code", 1 );
            error.addProperty( "message", ex.getMessage() != null ? ex.getMessage() : ex.toString() );
            error.addProperty( "data", stackTrace( ex ) );
            answer.add( "error", error );
        }
        send( answer );
    }

    /**
     * Finds the class by its simple name in this package and the method by name and count of
     * parameters: static with all parameters, else an instance method of the first.
     */
    private static Object call( String target, JsonArray params ) throws Exception
    {
        int dot = target.lastIndexOf( '.' );
        String method = target.substring( dot + 1 );
        String className = target.substring( target.lastIndexOf( '.', dot - 1 ) + 1, dot );
        int count = params.size();
        Class<?> clazz = Class.forName( "com.inet.process." + className );
        if( method.equals( "<init>" ) )
        {
            for( Constructor<?> constructor : clazz.getConstructors() )
            {
                if( constructor.getParameterCount() == count )
                {
                    return constructor.newInstance( args( constructor, params, 0 ) );
                }
            }
        }
        for( Method m : clazz.getMethods() )
        {
            if( Modifier.isStatic( m.getModifiers() ) && m.getName().equals( method ) && m.getParameterCount() == count )
            {
                return m.invoke( null, args( m, params, 0 ) );
            }
        }
        Object self = count > 0 ? toJava( Object.class, params.get( 0 ) ) : null;
        if( self != null )
        {
            for( Method m : self.getClass().getMethods() )
            {
                if( !Modifier.isStatic( m.getModifiers() ) && m.getName().equals( method ) && m.getParameterCount() == count - 1 )
                {
                    return m.invoke( self, args( m, params, 1 ) );
                }
            }
        }
        throw new NoSuchMethodException( target + " with " + count + " parameters" );
    }

    private static Object[] args( Executable executable, JsonArray params, int offset )
    {
        Class<?>[] types = executable.getParameterTypes();
        Object[] args = new Object[types.length];
        for( int i = 0; i < types.length; i++ )
        {
            args[i] = toJava( types[i], params.get( i + offset ) );
        }
        return args;
    }

    private static Object toJava( Class<?> type, JsonElement value )
    {
        if( value.isJsonNull() )
        {
            return null;
        }
        if( JsonElement.class.isAssignableFrom( type ) )
        {
            return value;
        }
        if( value.isJsonObject() && value.getAsJsonObject().has( "uuid" ) )
        {
            return REFS.get( value.getAsJsonObject().get( "id" ).getAsInt() );
        }
        return GSON.fromJson( value, type );
    }

    /**
     * Values, collections and records travel as JSON; every other object as a reference that
     * gets a new id at each hand-out and keeps one uuid.
     */
    static JsonElement toJson( Object value )
    {
        if( value == null || value instanceof String || value instanceof Number || value instanceof Boolean || value instanceof Map
                        || value instanceof Collection || value instanceof Record || value.getClass().isArray() )
        {
            return GSON.toJsonTree( value );
        }
        JsonObject ref = new JsonObject();
        ref.addProperty( "id", ++lastId );
        ref.addProperty( "uuid", UUIDS.computeIfAbsent( value, key -> UUID.randomUUID().toString() ) );
        REFS.put( lastId, value );
        return ref;
    }

    static void release( int id )
    {
        REFS.remove( id );
    }

    /**
     * Calls a method of a C# callback object and waits for its answer; an error answer throws.
     */
    static void callback( String method, Object... params ) throws InterruptedException, IOException
    {
        JsonObject request = new JsonObject();
        request.addProperty( "jsonrpc", "2.0" );
        request.addProperty( "id", ++lastId );
        request.addProperty( "method", method );
        JsonArray array = new JsonArray();
        for( Object param : params )
        {
            array.add( toJson( param ) );
        }
        request.add( "params", array );
        send( request );
        JsonObject answer = ANSWERS.take();
        if( answer.has( "error" ) )
        {
            throw new IOException( answer.getAsJsonObject( "error" ).get( "message" ).getAsString() );
        }
    }

    static String stackTrace( Throwable ex )
    {
        StringWriter writer = new StringWriter();
        ex.printStackTrace( new PrintWriter( writer ) );
        return writer.toString();
    }

    private static void send( JsonObject message )
    {
        try
        {
            out.write( GSON.toJson( message ) );
            out.write( '\n' );
            out.flush();
        }
        catch( Exception ex )
        {
            System.exit( 1 );
        }
    }
}
