/*
 * Process-wide tracing front end. One eagerly created instance owns a TraceSwitch that holds the
 * level. The Level setter opens a per-process log file when tracing leaves Off and closes it when
 * tracing returns to Off. The WriteLine overloads stamp text with the local time, using the short
 * date pattern of the culture seen at construction, and send it to every Trace listener. Level and
 * LogToConsole lock on the instance while they change the listeners.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Oblafen.Historian.ClientAccess.API
{
    public sealed class Tracer
    {
        /// <summary>
        /// Created when the type is initialized, so the switch and timestamp format exist before
        /// any static member is used.
        /// </summary>
        private static readonly Tracer instance = new Tracer();
        private TraceSwitch traceSwitch;
        private FileStream stream;
        private TextWriterTraceListener fileListener;
        private TextWriterTraceListener consoleListener;
        private String format;

        private Tracer()
        {
            // TraceSwitch takes its initial level from the switch named "TraceLevel" in the
            // application configuration and is Off when none is configured. A configured level set
            // here does not open a log file, because only the Level setter does that.
            traceSwitch = new TraceSwitch("TraceLevel", "Controls the amount of detail available in the trace log");
            // The doubled braces survive formatting as single braces. A short date pattern of
            // dd.MM.yyyy gives "[{0:dd.MM.yyyy HH:mm:ss.fff}] {1}", the template later used by
            // MessageText.
            format = String.Format("[{{0:{0} HH:mm:ss.fff}}] {{1}}", Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern);
        }


        ~Tracer()
        {
            WriteLine("Tracing end");
            Trace.Flush();
            if (stream != null)
            {
                GC.ReRegisterForFinalize(stream);
                stream.Flush();
                stream.Close();
                stream = null;
            }
        }

        /// <summary>
        /// This creates "&lt;dir&gt;/&lt;process&gt;-NN.log", where NN starts at 00 and increases
        /// while a file of that name already exists. For example, if app-00.log and app-01.log
        /// exist, app-02.log is created. On access denial it retries once under
        /// ApplicationData/Oblafen/Historian, again starting from the current sequence number. It
        /// returns null if no file can be created.
        /// </summary>
        private  FileStream ConfigureFileStream()
        {
            int sequence = 0;
            bool tryHistorianFolder = false;
            string directoryName = ".";
            // The process main module's file name without extension becomes the log file prefix.
            string processName = Path.GetFileNameWithoutExtension(Process.GetCurrentProcess().MainModule.FileName);
            while (true)
            {
                string fileName = String.Format("{0}/{1}-{2:00}.log", directoryName, processName, sequence);
                try
                {
                    Instance.stream = new FileStream(fileName, FileMode.CreateNew);
                    return Instance.stream;
                }
                catch (IOException)             // This can be many reasons including Out of Disk space, File access issues, 
                {                               // Shareing Violation, and other OS reasons revolving around file access.
                    // Only a name that already exists moves on to the next sequence number; any
                    // other I/O failure gives up.
                    if (File.Exists(fileName))  // Keep incrementing the fileName until it is successfully created.
                        sequence++;
                    else
                        break;
                }
                catch(UnauthorizedAccessException)
                {
                    // The first access denial switches to the application-data folder; a second
                    // one gives up.
                    if (!tryHistorianFolder)
                    {
                        tryHistorianFolder = true;
                        directoryName = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)+"/Oblafen/Historian";
                        Directory.CreateDirectory(directoryName);
                    }
                    else
                        break;
                }
                catch (Exception)
                {
                    break;
                }
            }
            if (Instance.stream != null)
                 GC.ReRegisterForFinalize(Instance.stream);
            Instance.stream = null;
            return null;
        }

        public static Tracer Instance
        {
            get { return instance; }
        }


        public static TraceLevel Level
        {
            get { return Instance.traceSwitch.Level; }
            set
            {
                lock (Instance)
                {
                    if (Instance.traceSwitch.Level == value)
                        return;
                    // A file is opened only on a move away from Off. If creating it fails, the
                    // level still changes, but output goes only to the listeners already attached.
                    if (Instance.traceSwitch.Level == TraceLevel.Off && Instance.ConfigureFileStream() != null)
                    {
                        // While the file listener owns the stream, the stream's own finalizer is
                        // suppressed; it is re-registered before the stream is released.
                        GC.SuppressFinalize(Instance.stream);
                        Trace.Listeners.Add(Instance.fileListener = new TextWriterTraceListener(Instance.stream));
                        WriteLine("Tracing start");
                    }
                    
                    Instance.traceSwitch.Level = value;
                    // Logged after the switch changes, so the file records the new level; a switch
                    // to Off is recorded too.
                    WriteLine("Level = " + Instance.traceSwitch.Level);
                    if (value == TraceLevel.Off)
                    {
                        // Trace.WriteLine does not consult the switch, so these closing lines
                        // still reach the file before it is flushed and detached.
                        WriteLine("Tracing end");
                        Trace.Flush();
                        Trace.Listeners.Remove(Instance.fileListener);
                        Instance.fileListener = null;
                        if (Instance.stream != null)
                        {
                            GC.ReRegisterForFinalize(Instance.stream);
                            Instance.stream.Flush();
                            Instance.stream.Close();
                            Instance.stream = null;
                        }
                    }
                }
            }
        }

        public static Boolean TraceError
        {
            get { return Instance.traceSwitch.TraceError; }
        }

        public static Boolean TraceWarning
        {
            get { return Instance.traceSwitch.TraceWarning; }
        }

        public static Boolean TraceInfo
        {
            get { return Instance.traceSwitch.TraceInfo; }
        }

        public static Boolean TraceVerbose
        {
            get { return Instance.traceSwitch.TraceVerbose; }
        }

        public static Boolean TraceOff
        {
            get
            {
                return Instance.traceSwitch.Level == TraceLevel.Off;
            }
        }

        public static Boolean LogToConsole
        {
            get
            {
                lock (Instance)
                {
                    return Instance.consoleListener != null;
                }
            }
            set
            {
                lock(Instance)
                {
                    // Repeated true assignments attach at most one console listener.
                    if (value == true)
                    {
                        if (Instance.consoleListener == null)
                            Trace.Listeners.Add(Instance.consoleListener = new TextWriterTraceListener(Console.Out));
                    }
                    else
                    {
                        Trace.Listeners.Remove(Instance.consoleListener);
                        Instance.consoleListener = null;
                    }
                }
            }
        }

        private static String MessageText(Object value)
        {
            // DateTime.Now gives local time, fitted into the format built at construction.
            return String.Format(Instance.format, DateTime.Now, value);
        }

        public static void WriteLine(Object value)
        {
            Trace.WriteLine(MessageText(value));
        }

        public static void WriteLine(String subject, Object value)
        {
            WriteLine(subject);     // timestamp the subject in isolation
            Trace.WriteLine(value); // but don't timestamp with no message the actual contents
        }

        /// <summary>
        /// A call with only a value binds to WriteLine(Object), not to this overload, because C#
        /// prefers the candidate that needs no default argument. Callers are expected to check
        /// TraceError and the other properties first, since nothing here consults the switch.
        /// </summary>
        public static void WriteLine(Object value, TraceLevel level = TraceLevel.Verbose)
        {
            // Error, Info and Warning go through the Trace event methods, which tag the entry with
            // its event type. Verbose uses plain Trace.WriteLine, and TraceLevel.Off matches no
            // case, so nothing is written.
            switch (level)
            {
                case TraceLevel.Error: Trace.TraceError(MessageText(value)); break;
                case TraceLevel.Info: Trace.TraceInformation(MessageText(value)); break;
                case TraceLevel.Verbose: Trace.WriteLine(MessageText(value)); break;
                case TraceLevel.Warning: Trace.TraceWarning(MessageText(value)); break;
            }
        }
    }
}
