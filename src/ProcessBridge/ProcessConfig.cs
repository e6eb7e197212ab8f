using System;
using System.IO;
using System.Reflection;

namespace sytavel.ProcessBridge
{

    /// <summary>
    /// This class is responsible for starting an external process
    /// </summary>
    public static class ProcessConfig
    {
        /// <summary>
        /// The base directory of the process.
        /// </summary>
        private static string baseDirectory;

        /// <summary>
        /// The arguments to start the server process.
        /// </summary>
        private static string processArguments;

        /// <summary>
        /// Returns the base directory of the process.
        /// </summary>
        /// 
        /// <returns>The base directory of the process</returns>
        public static string BaseDirectory
        {
            get
            {
                // The lookup runs only while no value is cached, so a value assigned through the
                // setter is kept as is and the search happens at most once.
                if( baseDirectory == null )
                {
                    baseDirectory = FindBaseDir();
                }
                return baseDirectory;
            }
            set
            {
                baseDirectory = value;
            }
        }

        /// <summary>
        /// Searches a suitable base directory of the Process.
        /// </summary>
        /// 
        /// <returns>base directory</returns>
        private static string FindBaseDir()
        {
            // The search starts at the folder of this assembly, which can differ from the
            // application base folder when the library is loaded from elsewhere.
            string startDir = Directory.GetParent( Assembly.GetExecutingAssembly().Location ).FullName;
            // This tries the assembly folder and its ancestors first, then the application base
            // folder and its ancestors, and finally the assembly folder itself, so it never
            // returns null.
            return FindBaseDir( startDir ) ?? FindBaseDir( AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar ) ) ?? startDir;
        }

        private static string FindBaseDir( string possibleDir )
        {
            // This checks the start folder and at most three parents, four folders in all.
            for( int i = 0; i < 4; i++ )
            {
                if( CheckDirectory( possibleDir ) )
                {
                    return possibleDir;
                }
                try
                {
                    // GetParent returns null at a root, so FullName throws there and the catch
                    // ends the climb.
                    possibleDir = Directory.GetParent( possibleDir ).FullName;
                }
                catch
                {
                    break;
                }
            }
            return null;
        }

        private static bool CheckDirectory( string dir )
        {
            ProcessConsole?.WriteLine( "Check Directory: " + dir );
            // The marker for a base folder is plugins/processbridge.zip, which is also one of the
            // RequiredFiles.
            return File.Exists( Path.Combine( dir, "plugins" + Path.DirectorySeparatorChar + "processbridge.zip" ) );
        }

        /// <summary>
        /// Returns/Set the filename of the inetcore.jar file relative to the <see cref="BaseDirectory"/>
        /// </summary>
        public static string JarFile { get; set; } = "java/inetcore.jar";

        /// <summary>
        /// Returns/Set the class name of the inetcore plugin. The class is loaded in the started Java process.
        /// </summary>
        public static string CorePlugin { get; set; } = "com.inet.pdfc.PDFCCorePlugin";

        /// <summary>
        /// Returns/Set the required plugins as comma separated string. The plugins are loaded in the started Java process. 
        /// </summary>
        public static string NeededPlugins { get; set; } = "pdfc,processbridge,processbridge.pdfc";

        /// <summary>
        /// Returns/Set the proxy information for the Java process as Java command line word. Examples are <code>-DproxyHost=thehost -DproxyPort=8080 -DproxyUser=theuser -DproxyPassword=thepassword</code> or
        /// <code>javaws -J-Djava.net.useSystemProxies=true</code>
        /// </summary>
        public static string JavaCommandLineSwitches { get; set; }


        /// <summary>
        /// Returns/Set the files, relative to the <see cref="BaseDirectory"/>, that are required by the process
        /// </summary>
        public static string[] RequiredFiles { get; set; } = {"java\\inetcore.jar", "plugins\\pdfc.zip","plugins\\processbridge.zip","plugins\\processbridge.pdfc.zip", "plugins\\parser.pdf.zip" };


        /// <summary>
        /// Returns/Set the arguments to start the process.
        /// </summary>
        public static string ProcessArguments
        {
            get
            {
                // An explicitly assigned value replaces the whole built command line, and the
                // switches and plugin settings below are then ignored.
                if( processArguments != null )
                {
                    return processArguments;
                }
                // Path.PathSeparator is ';' on Windows, so the classpath holds the current folder
                // and JarFile. A null JavaCommandLineSwitches concatenates as empty and leaves a
                // leading space.
                return JavaCommandLineSwitches + " -Dfile.encoding=UTF-8 -cp ." + Path.PathSeparator + JarFile + " com.inet.process.ConsoleProcessBridge " + CorePlugin + " " + NeededPlugins;
            }
            set
            {
                processArguments = value;
            }
        }

        /// <summary>
        /// Returns/Set the <see cref="TextWriter"/> on which debug messages are written. Set this to null to disable debug output
        /// </summary>
        public static TextWriter ProcessConsole { get; set; } = Console.Out;
    }
}
