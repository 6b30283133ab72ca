/*
 * Registers a Java automation plugin with the element engine and provides the loopback TCP client
 * that talks to an agent running inside a Java process. JavaPlugin declares capabilities,
 * attributes, glue rules, element types and configuration keys; Initialize then loads the
 * class-name whitelist, registers a string converter for Java object wrappers and hooks two
 * attribute-weight events. JavaProxy.Create finds or opens one connection per target process id,
 * pings it and caches it. CallFunction frames each request as marker bytes, a function id and
 * typed fields, then decodes the typed reply fields into .NET values. When the stream has been
 * disposed, Recreate swaps a fresh socket into the same proxy instance.
 */
using Microsoft.Win32;
using NLog;
using Ranorex.Core;
using static Ranorex.Core.Configuration;
using Ranorex.Core.Injection;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;
using Ranorex.Libs;
using ComTypes = System.Runtime.InteropServices.ComTypes;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;
using Encoding = System.Text.Encoding;
using System.Linq;

namespace Ranorex.Plugin
{
    #region JavaPlugin
    /// <summary>
    /// A plugin class to handle automation for Java (AWT/SWT) applications.
    /// </summary>
    /// <seealso cref="FlavorPlugin"/>
    public class JavaPlugin : FlavorPlugin
    {
        /// <summary>
        /// Configuration key for the post-injection window refresh option; it is declared as a
        /// boolean parameter that defaults to false in the constructor below.
        /// </summary>
        internal const string RefreshWindowConfigKeyName = "plugins.java.refreshwindow";
        
        /// <summary>
        /// Initializes a new instance of the JavaPlugin class.
        /// </summary>
        public JavaPlugin()
            : base("Java", "A plugin for Java AWT/Swing/SWT/FX/OracleForms applications.", "http://www.vendor.example",
                   new Capability[]
                   {
                       new Capability("JavaApplet", "Applet", "This element is a Java Applet.", JavaCapIcons.JavaLogo, true,
                                      new ActionDescriptor[] { },
                                      new AttributeDescriptor[] { }),
                       new Capability("JavaElement", "JavaElem", "The element is a part of a Java application.", Role.Unknown.Icon, true,
                                      new ActionDescriptor[] 
                                      {
                                          new ActionDescriptor("GetPropertyValue", "Gets the property value of the specified Java object.", new ActionDescriptor.Argument("returns", typeof(object), "The value of the property."), new ActionDescriptor.Argument("name", typeof(string), "The name of the property.")),
                                          new ActionDescriptor("SetPropertyValue", "Sets the property value of the specified Java object.", null, new ActionDescriptor.Argument("name", typeof(string), "The name of the property."), new ActionDescriptor.Argument("value", typeof(object), "The value of the property to set.")),
                                          new ActionDescriptor("InvokeMethod", "Invokes a method with no arguments on the specified Java object.", null, new ActionDescriptor.Argument("name", typeof(string), "The name of the method.")),
                                      },
                                      new AttributeDescriptor[] 
                                      {
                                      	  new AttributeDescriptor("FullType", "The full type name of the Java component.", typeof (string), 101),
                                          new AttributeDescriptor("BaseType", "The full type name of the base Java component in the JRE.", typeof (string), 9),
                                      	  new AttributeDescriptor("Type", "The class name of the Java component.", typeof (string), 102),
                                          new AttributeDescriptor("Name", "The name of the Java component.", typeof (string), 120),
                                          new AttributeDescriptor("AccessibleName", "The accessibility name of the Java component.", typeof (string), 103),

                                          new AttributeDescriptor("AccessibleDescription", "The accessibility description of the Java component.", typeof (string), 50),
                                          new AttributeDescriptor("RanorexLibVersion", "The version of the Ranorex Java automation library.", typeof (string), 1),
 
                                          new AttributeDescriptor("StyleClass", "Zero or more FX style classes assigned to the Java FX Node.", typeof (string), 99),
                                      }),
                       new Capability("JavaItem", "JavaItem", "The element is a part of a Java application.", Role.Unknown.Icon, false,
                                      new ActionDescriptor[] { },
                                      new AttributeDescriptor[] 
                                      {
                                          new AttributeDescriptor("Expanded", "The expansion state of the item.", typeof (bool), 9, false),
                                          new AttributeDescriptor("ItemId", "A generic identifier for this item.", typeof (string), 119),
                                      }),
                   },
                    new Flavor[] { JavaFlavor.Instance }, new LineageGlueRule[]
                                                          {
                                                              new JavaWindowRule(),
                                                              new JavaChildrenRule(),
                                                              new JavaNativeChildrenRule(),
                                                              new JavaWebRule(),
                                                              new JavaChromeWebRule(),
                                                              new JavaFirefoxWebRule(),
                                                          }, 
                    new List<KeyValuePair<string, Type>>
                                                          {
                                                              new KeyValuePair<string, Type> ("javaapplet", typeof (JavaApplet)),
                                                              new KeyValuePair<string, Type> ("javaelement", typeof (JavaElement)),
                                                              new KeyValuePair<string, Type> ("javaitem", typeof (JavaItem)),
                                                          },
                    new CustomConfigurationParam[] 
                        {
                            new CustomConfigurationParam("plugins.java.classnames", "Whitelisted class names", "Java", "Adds additional whitelisted class names (comma separated) for java object recognition.", ""),
                            new CustomConfigurationParam("plugins.java.swtlegacymode", "Use Java SWT legacy automation mode", "Java", "Enable Java SWT legacy automation mode using MSAA and Win32", false), //legacy mode... backward compatibility for already created automations
                            new CustomConfigurationParam("plugins.java.swtuserdata", "Show SWT custom data properties", "Java", "Includes SWT custom Widget Data values as dynamic properties.", false),
                            new CustomConfigurationParam("plugins.java.fxfilter", "Enable filtering on the Fx scenegraph", "Java", "Filters dummy and intermediate containers out of the Fx scenegraph.", true),
                            new CustomConfigurationParam(RefreshWindowConfigKeyName, "Refresh java window after injection", "Java", "Call the Win32 API 'RedrawWindow' function after injection to ensure the UI is loaded correctly.", false)
                        }) { }
        
        /// <summary>
        /// Initializes the plugin, should not be called directly.
        /// <seealso cref="Plugin.Initialize"/>
        /// </summary>
        public override void Initialize()
        {
            // Finish the plugin initialization
            base.Initialize();

            
            // The value is a comma-separated list; a missing key yields null and leaves the
            // whitelist empty.
            var classNamesWhiteList = (string)Configuration.Current[ "plugins.java.classnames" ];
            // Entries are lowercased but not trimmed, so "Foo, Bar" produces "foo" and " bar", and
            // the leading space must then appear in the class name for a match.
            if( classNamesWhiteList != null )
                foreach( var cn in classNamesWhiteList.Split( new[] { ',' }, StringSplitOptions.RemoveEmptyEntries ) )
                    whiteList.Add( cn.ToLowerInvariant() );


            // The first delegate turns a stored string back into a placeholder wrapper with no
            // live connection; the second turns a wrapper into text for storage.
            ValueConverter.RegisterCustomConverter( typeof( JavaObjectWrapper ), s=>
                                                                                 {
                                                                                     return new FakeJavaObjectWrapper( s );
                                                                                 },o=>
                                                                                         {
                                                                                             // ToString may throw for a wrapper, and a fixed
                                                                                             // marker string is returned so that conversion does
                                                                                             // not fail.
                                                                                             try
                                                                                             {
                                                                                                 return o.ToString();
                                                                                             }
                                                                                             catch
                                                                                             {
                                                                                                 return "[Invalid Java Object]";
                                                                                             }
                                                                                         } );

            // Both handlers adjust attribute weights for particular element kinds at resolve time,
            // overriding the weights declared in the constructor.
            ElementEngine.Instance.Capabilities[ "javaelement" ].Attributes[ "styleclass" ].WeightResolving += JavaPlugin_StyleClassWeightResolving;
            ElementEngine.Instance.Capabilities[ "javaelement" ].Attributes[ "name" ].WeightResolving += JavaPlugin_NameWeightResolving;
        }

        /// <summary>
        /// Case-insensitive substring match against the configured whitelist; for example, a
        /// whitelist entry "mywidget" matches "com.example.MyWidgetPanel".
        /// </summary>
        internal static bool IsWhitelistedClass( string clzName )
        {
            // Null or empty class names never match.
            if(string.IsNullOrEmpty(clzName))
            { return false; }
            // With no configured entries, every class is treated as not whitelisted.
            if(whiteList.Count == 0)
            { return false; }
            var lowerName = clzName.ToLowerInvariant();
            foreach( var white in whiteList )
            {
                if(lowerName.Contains(white))
                { return true; }
            }
            return false;
        }

        /// <summary>
        /// Raises the weight of the StyleClass attribute for Fx elements above its declared weight
        /// of 99, and gives non-form Fx windows the highest value.
        /// </summary>
        static void JavaPlugin_StyleClassWeightResolving( object sender, AttributeDescriptor.WeightResolvingEventArgs e )
        {
            // Heuristic: Fx.Stage gets unique properties and styleclass relatively late.
            if( e.Element.FlavorElement is FxWindowFlavorElement && e.Element.Role != Role.Form )
            {
                // Applies to Fx windows whose role is anything other than Form.
                e.Weight = 108;
            }
            else if( e.Element.FlavorElement is FxFlavorElement )
            {
                // Reached for every other Fx element, including Fx windows that have the Form
                // role.
                e.Weight = 103;
            }
        }

        /// <summary>
        /// For AWT windows the Name attribute is weighted 100 instead of its declared 120; other
        /// elements keep the weight the event arrived with.
        /// </summary>
        void JavaPlugin_NameWeightResolving( object sender, AttributeDescriptor.WeightResolvingEventArgs e )
        {
            if( e.Element.FlavorElement is AwtWindowFlavorElement )
            {
                e.Weight = 100;
            }
        }

        /// <summary>
        /// Static and shared by every plugin instance; it is filled only by Initialize and read by
        /// IsWhitelistedClass.
        /// </summary>
        static readonly List< string > whiteList = new List< string >();
    }
    #endregion

    #region JavaObject
    /// <summary>
    /// A class that handles the connection to a remote Java process.
    /// </summary>
    internal class JavaProxy
    {
        /// <summary>
        /// Type tags written as the first byte of every field in both directions; WriteField and
        /// ReadField rely on these numbers, and the remote end must use the same values.
        /// </summary>
        internal enum FieldType : int
        {
            BoolField = 1, 
            IntField = 2, 
            IdField = 3, 
            StringField = 4, 
            NullField = 5, 
            FloatField = 6, 
            LongField = 7, 
            DoubleField = 8,
            RectangleField = 9,
            PointField = 10,
            DimensionField = 11,
        }
        
        /// <summary>
        /// Both the connection and the port probe use only the IPv4 loopback address.
        /// </summary>
        private static readonly IPAddress JavaLocalAddress = IPAddress.Parse("127.0.0.1");
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// One proxy per target process id, shared by every caller; every access happens under a
        /// lock on this dictionary.
        /// </summary>
        private static readonly Dictionary<int, JavaProxy> cachedConnections =
            new Dictionary<int, JavaProxy>();
        /// <summary>
        /// Used by Create as the base of the computed port number.
        /// </summary>
        private const int IdlePeriod = 10000;
        /// <summary>
        /// Four-byte marker that opens every request and must open every reply header, or the reply
        /// is rejected.
        /// </summary>
        private readonly byte[] RanorexMagic = new byte[] { 0x42, 0x11, 0x39, 0xa5 };
        /// <summary>
        /// Starts at 1 and is pre-incremented, so the first proxy gets id 2; a Recreate also
        /// assigns a new id.
        /// </summary>
        private static int IdCounter = 1;
        private int id;
        /// <summary>
        /// Serializes each full request/response exchange so that replies from concurrent callers
        /// cannot interleave on the shared stream.
        /// </summary>
        private readonly object commLock = new object();
        private int targetProcessId;
        private TcpClient tcpClient;
        private NetworkStream stream;
        /// <summary>
        /// Scratch buffer that ClearStream fills with discarded bytes.
        /// </summary>
        private readonly byte[] unused = new byte[8192];

        /// <summary>
        /// Wraps an already connected client; the caller is responsible for opening the connection
        /// first.
        /// </summary>
        internal JavaProxy( TcpClient tcpClient, int targetProcId )
        {
            InitializeStream( tcpClient, targetProcId );
        }

        /// <summary>
        /// Also used by Recreate to adopt a new socket into an existing instance, which is why it
        /// resets the type cache and the id.
        /// </summary>
        private void InitializeStream( TcpClient tcpClient, int targetProcId )
        {
            this.tcpClient = tcpClient;
            stream = tcpClient.GetStream();
            // Socket options are set on the connected socket itself, after the stream has been
            // obtained.
            tcpClient.Client.SetSocketOption( SocketOptionLevel.Socket, SocketOptionName.Linger, true );
            tcpClient.Client.SetSocketOption( SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true );
            tcpClient.Client.SetSocketOption( SocketOptionLevel.Tcp, SocketOptionName.Debug, true ); //enabled for better diagnosing the JRE
            // Reads that get no data for 30 seconds fail instead of blocking indefinitely.
            stream.ReadTimeout = 30*1000; //30 seconds
            // A new connection starts with an empty class type cache.
            TypeCache = new JavaClassTypeCache();
            targetProcessId = targetProcId;
            id = ++IdCounter;
        }

        /// <summary>
        /// Replaced by every InitializeStream call, so entries do not survive a Recreate.
        /// </summary>
        public JavaClassTypeCache TypeCache { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the JRE instrumentation prefixes IDs with 'pureview/instrumentation.
        /// Version 4.2 changed this (among others).
        /// </summary>
        public bool IsLegacyInstrumentation
        {
            // Decides legacy status from the version string the remote agent reports.
            get
            {
                var critical = new Version( 4, 2, 0 ); //1st pureview with 'stripped' IDs
                try
                {
                    var ps = GetVersion();
                    // A missing version is treated as legacy; GetVersion returns "unknown" when
                    // the call fails.
                    if( ps == "unknown" || ps == string.Empty )
                        return true; //unknown, very old version we assume...
                    // For example, "4.1.9" is below 4.2.0 and counts as legacy, while "4.3.0" does
                    // not.
                    var ver = new Version( ps );
                    // A string that Version cannot parse throws, and the catch below then reports
                    // non-legacy.
                    return ver < critical;
                }
                catch( Exception)
                { return false; }
            }
        }

        /// <summary>
        /// Reflects the TcpClient state as of the last socket operation rather than a live check,
        /// which is why Create also pings a cached proxy before reusing it.
        /// </summary>
        internal bool Connected { get { return tcpClient.Connected; } }
        internal TcpClient TcpClient { get { return tcpClient; } }

        /// <summary>
        /// Returns a pinged, cached proxy for the process, or null when no candidate port accepts a
        /// connection and answers the ping.
        /// </summary>
        public static JavaProxy Create( int targetProcId )
        {
            //see if we might already have a connection
            JavaProxy proxy = null;
            TcpClient tcp;
            // Cleanup and lookup run under one lock, because CleanupConnectionCache requires the
            // caller to hold it.
            lock (cachedConnections)
            {
                CleanupConnectionCache();
                // An entry whose client is no longer connected is ignored here and replaced later
                // by a successful new connection.
                if( cachedConnections.TryGetValue( targetProcId, out var prox ) && prox.Connected )
                    proxy = prox;
            }

            if (proxy != null)
            {
                try
                {
                    // The ping runs outside the cache lock; if it throws, the stale proxy is
                    // closed and removed before a new connection is tried.
                    PingProxy(proxy);
                    logger.Trace(() => "Successful reuse of proxy for pid: " + targetProcId);
                    return proxy;
                }
                catch( Exception ex )
                {
                    logger.Debug(() => "Found dead proxy for pid: " + targetProcId + " root cause: " + ex);
                    lock (cachedConnections)
                    {
                        proxy.Close();
                        cachedConnections.Remove(targetProcId);
                    }
                }
            }

            // One client object is used for all port attempts below.
            tcp = new TcpClient{ LingerState = { Enabled = false } };
            logger.Trace(() => "Creating new proxy for connecting to pid: " + targetProcId );

            // Up to three candidate ports derived from the process id are tried in order.
            for( int portStepping = 0; portStepping < 3; portStepping++ )
            {
                // For process id 12345 the candidates are 10000 + 12345 = 22345, then 25678, then
                // 29011; the modulo keeps process id 50000 at 20000.
                var port = IdlePeriod + (portStepping*3333+targetProcId % 40000);
                // Only ports that something already holds are attempted, which avoids connecting
                // to unused ports.
                if( IsJavaListening( port ) )
                {

                    try
                    {
                        tcp.Connect( JavaLocalAddress, port );
                        // Wraps the socket and pings it; any failure here is swallowed and the
                        // loop moves on to the next port.
                        var jp = CreateProxyInternal( tcp, targetProcId );
                        lock (cachedConnections)
                        {
                            // Overwrites any stale entry for the same process.
                            cachedConnections[targetProcId] = jp;
                        }
                        return jp;
                    }
                    catch( Exception)
                    {
                    }
                }
            }
            //if we can't reach java, we don't consider the action as error

            return null;
        }

        /// <summary>
        /// Returns the version string of the remote agent, caching it only after a successful call.
        /// </summary>
        public string GetVersion()
        {
            if (cachedVersion != null)
                return cachedVersion;
            try
            {
                // FuncGetVersion takes no arguments and is expected to return exactly one string
                // field.
                var objects = CallFunction(JavaTech.DontCare, FunctionId.FuncGetVersion, new object[] { }, out var status);
                if (status == CallStatus.Ok && objects.Length == 1)
                    return cachedVersion = (string)objects[0];
                // Any other status or field count is routed to the catch, so the caller gets
                // "unknown" and the next call asks again.
                throw new RanorexException();
            }
            catch (Exception)
            {
                return "unknown";
            }
        }

        /// <summary>
        /// Expects the reply to carry the window wrapper in field 0 and three class-name strings in
        /// fields 1 to 3; otherwise returns null with clazzes left null.
        /// </summary>
        public JavaObjectWrapper InvokeGetAwtWindow( int hwnd, out string[] clazzes )
        {
            clazzes = null;
            var res = CallFunction( JavaTech.DontCare, FunctionId.FuncGetWindow, new object[] { hwnd }, out var status );
            // The length check comes first, so a short error reply is rejected before any field is
            // cast.
            if( res.Length >= 4 && status == CallStatus.Ok )
            {
                clazzes=new[] {(string)res[1], (string) res[2], (string) res[3]};
                return (JavaObjectWrapper) res[0];
            }
            return null;
        }

        /// <summary>
        /// Same reply layout as InvokeGetAwtWindow, but asks for an applet attached to the handle.
        /// </summary>
        public JavaObjectWrapper InvokeGetAwtApplet( int hwnd, out string[] clazzes )
        {
            clazzes = null;
            var res = CallFunction( JavaTech.DontCare, FunctionId.FuncGetApplet, new object[] { hwnd }, out var status );
            if( res.Length >= 4 && status == CallStatus.Ok )
            {
                clazzes=new[] {(string)res[1], (string) res[2], (string) res[3]};
                return (JavaObjectWrapper) res[0];
            }
            return null;
        }

        /// <summary>
        /// Sends the window request with the Fx technology offset, so the returned wrapper is bound
        /// to Fx.
        /// </summary>
        public JavaObjectWrapper InvokeGetFxWindow(int hwnd, out string[] clazzes)
        {
            clazzes = null;
            var res = CallFunction(JavaTech.Fx, FunctionId.FuncGetWindow, new object[] { hwnd }, out var status);
            if (res.Length >= 4 && status == CallStatus.Ok)
            {
                clazzes = new[] { (string)res[1], (string)res[2], (string)res[3] };
                return (JavaObjectWrapper)res[0];
            }
            return null;
        }

        /// <summary>
        /// Sends the window request with the Swt technology offset, so the returned wrapper is
        /// bound to Swt.
        /// </summary>
        public JavaObjectWrapper InvokeGetSwtWindow( int hwnd, out string[] clazzes )
        {
            clazzes = null;
            var res = CallFunction( JavaTech.Swt, FunctionId.FuncGetWindow, new object[] { hwnd }, out var status );
            if( res.Length >= 4 && status == CallStatus.Ok )
            {
                clazzes=new[] {(string)res[1], (string) res[2], (string) res[3]};
                return (JavaObjectWrapper) res[0];
            }
            return null;
        }
        
        /// <summary>
        /// Performs one synchronous request/response exchange and returns the decoded reply fields
        /// in order, with the remote status in the out parameter.
        /// </summary>
        internal object[] CallFunction( JavaTech tech, FunctionId func, object[] args, out CallStatus status )
        {
            // The technology value is added to the function id, and the sum is later sent as a
            // single byte, so it has to fit into 0 to 255.
            func += (int)tech;
            lock( commLock )
            {
                try
                {
                    // Leftover bytes from an earlier exchange are discarded so they cannot be read
                    // as this reply's header.
                    ClearStream();
                    logger.Trace( () => string.Format( "CallFunction: {0} argcnt: {1} pid:{2} proxyId:{3}", func, args.Length, targetProcessId, id ) );
                    // params encoder
                    var memStream = new MemoryStream( 64 );
                    // Request layout: four marker bytes, one function byte, a two-byte big-endian
                    // argument count, then one typed field per argument.
                    memStream.Write( RanorexMagic, 0, 4 );
                    memStream.WriteByte( (byte) func );
                    // params
                    memStream.WriteByte( (byte) ( args.Length >> 8 ) );
                    // For example, 300 arguments are sent as the bytes 0x01 and 0x2C.
                    memStream.WriteByte( (byte) ( args.Length & 0xff ) );
                    foreach( var arg in args )
                        WriteField( memStream, arg );
                    // The request is built completely in memory first and written to the socket in
                    // one go.
                    memStream.WriteTo( stream );
                    stream.Flush();
                    logger.Trace( () => string.Format( "CallFunction flushed, read header (pid:{0} proxyId:{1})", targetProcessId, id ) );
                    // Msg content
                    var buf = new byte[7];
                    // Reply header: four marker bytes, one status byte and a two-byte big-endian
                    // field count, seven bytes in total.
                    ReadAllBytesFromStream( stream, buf );
                    if( buf[0] != RanorexMagic[0] || buf[1] != RanorexMagic[1] || buf[2] != RanorexMagic[2]
                       || buf[3] != RanorexMagic[3] )
                        throw new Exception( "Invalid header magic." );
                    status = (CallStatus) buf[4];
                    // For example, the count bytes 0x00 and 0x03 announce three fields.
                    var fieldCount = ( buf[5] << 8 ) + buf[6];
                    // A lambda cannot capture an out parameter, so the status is copied into a
                    // local before it is logged.
                    var statusCopy = status;
                    logger.Trace( () => string.Format( "CallFunction reader ok, status: {0} fields:{1} pid:{2} proxyId:{3}", statusCopy, fieldCount, targetProcessId, id ) );
                    var ret = new object[fieldCount];
                    // The technology is passed along so that any returned object ids become
                    // wrappers bound to the same technology.
                    for( var i = 0; i < fieldCount; i++ )
                        ret[i] = ReadField( stream, tech );
                    logger.Trace( () => string.Format( "CallFunction complete: pid: {0} proxyId: {1}", targetProcessId, id ) );
                    return ret;
                }
                catch( ObjectDisposedException )
                {
                    // Reconnects this same instance before retrying, so wrappers that already hold
                    // this proxy keep working.
                    Recreate();
                    // The function id here already includes the technology offset, so the
                    // offset is removed before the retry adds it again.
                    return CallFunction( tech, func - (int)tech, args, out status );
                }
            }
        }

        /// <summary>
        /// Closes the socket and swallows any error; the instance stays in whatever cache holds it
        /// unless the caller removes it.
        /// </summary>
        internal void Close()
        {
            try
            {
                TcpClient.Close();
            }
            catch( Exception )
            {
                // ignore, maybe the other side is dead...
            }
        }

        /// <summary>
        /// Writes one type tag byte followed by a big-endian payload; the order of the type checks
        /// decides which tag a value gets.
        /// </summary>
        private static void WriteField( MemoryStream memStream, object arg )
        {
            if( arg is JavaObjectWrapper )
            {
                memStream.WriteByte( (byte) FieldType.IdField );
                // A wrapper is sent as its 64-bit remote object id, not by value.
                memStream.Write( FromLong( ( (JavaObjectWrapper) arg ).ObjectId ), 0, 8 );
            }
            else if( arg is long )
            {
                memStream.WriteByte( (byte) FieldType.LongField );
                memStream.Write( FromLong( (long) arg ), 0, 8 );
            }
            else if( arg is int )
            {
                memStream.WriteByte( (byte) FieldType.IntField );
                memStream.Write( FromInt( (int) arg ), 0, 4 );
            }
            else if( arg is float )
            {
                memStream.WriteByte( (byte) FieldType.FloatField );
                memStream.Write( FromFloat( (float) arg ), 0, 4 );
            }
            else if( arg is double )
            {
                memStream.WriteByte( (byte) FieldType.DoubleField );
                memStream.Write( FromDouble( (double) arg ), 0, 8 );
            }
            else if( arg is bool )
            {
                memStream.WriteByte( (byte) FieldType.BoolField );
                // True is sent as 0xff; ReadField treats any nonzero byte as true.
                memStream.WriteByte( (byte) ( (bool) arg ? 0xff : 0x00 ) );
            }
            else if( arg is string )
            {
                var field = (string) arg;
                memStream.WriteByte( (byte) FieldType.StringField );
                // The length prefix counts UTF-8 bytes, not characters, so "é" is sent with length
                // 2.
                var strBytes = Encoding.UTF8.GetBytes(field);
                memStream.Write( FromInt( strBytes.Length ), 0, 4 );
                memStream.Write( strBytes, 0, strBytes.Length );
            }
            else if( arg is Rectangle )
            {
                var rect = (Rectangle)arg;
                memStream.WriteByte( (byte) FieldType.RectangleField );
                memStream.Write(FromInt(rect.X), 0, 4);
                memStream.Write(FromInt(rect.Y), 0, 4);
                memStream.Write(FromInt(rect.Width), 0, 4);
                memStream.Write(FromInt(rect.Height), 0, 4);
            }
            else if( arg is Point )
            {
                var rect = (Point)arg;
                memStream.WriteByte( (byte) FieldType.PointField );
                memStream.Write(FromInt(rect.X), 0, 4);
                memStream.Write(FromInt(rect.Y), 0, 4);
            }
            else if( arg is Size )
            {
                var rect = (Size)arg;
                memStream.WriteByte( (byte) FieldType.DimensionField );
                memStream.Write(FromInt(rect.Width), 0, 4);
                memStream.Write(FromInt(rect.Height), 0, 4);
            }
            else
            {
                // Null becomes a tag with no payload; any other unsupported type aborts the call
                // before anything reaches the socket.
                if( arg != null )
                    throw new RanorexException("The type '" + arg.GetType() + "' is not supported in Java remote calls.");
                memStream.WriteByte( (byte) FieldType.NullField );
            }
        }
        
        /// <summary>
        /// Loops because Stream.Read may return fewer bytes than requested; a read of zero means
        /// the peer closed the stream.
        /// </summary>
        private static void ReadAllBytesFromStream( Stream s, byte[] buffer )
        {
            var offset = 0;
            while( offset < buffer.Length )
            {
                var cnt = s.Read( buffer, offset, buffer.Length - offset );
                if( cnt == 0 )
                    throw new Exception( "Unexpected end of stream" );
                offset += cnt;
            }
        }

        /// <summary>
        /// Reads a length-prefixed payload in chunks of at most 8192 bytes; for example, 20000
        /// bytes take at least three reads, and a count of 0 returns an empty array.
        /// </summary>
        private static byte[] ReadBytesFromStream( Stream s, int count )
        {
            // A negative length, for example from a prefix with the high bit set, is rejected
            // before any allocation.
            if( count < 0 )
                throw new Exception( "Invalid field length: " + count );
            var chunk = new byte[Math.Min( count, 8192 )];
            using( var ms = new MemoryStream( chunk.Length ) )
            {
                var remaining = count;
                while( remaining > 0 )
                {
                    var cnt = s.Read( chunk, 0, Math.Min( chunk.Length, remaining ) );
                    if( cnt == 0 )
                        throw new Exception( "Unexpected end of stream" );
                    ms.Write( chunk, 0, cnt );
                    remaining -= cnt;
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Reverses the array in place before BitConverter reads it, so the caller's buffer is
        /// modified; the result matches the big-endian wire value on a little-endian host.
        /// </summary>
        private static long GetLong( byte[] b )
        {
            Array.Reverse( b );
            return BitConverter.ToInt64( b, 0 );
        }

        /// <summary>
        /// Big-endian decode, for example {0, 0, 1, 2} gives 258; a first byte of 0x80 or above
        /// gives a negative value.
        /// </summary>
        private static int GetInt( byte[] b )
        {
            return b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3];
        }

        /// <summary>
        /// Same big-endian decode starting at offset i, used for the multi-int rectangle, point and
        /// size payloads.
        /// </summary>
        private static int GetInt( byte[] b, int i )
        {
            return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
        }
        
        /// <summary>
        /// The bytes end up fully reversed as {b3, b2, b1, b0} before BitConverter reads them.
        /// </summary>
        private static float GetFloat( byte[] b )
        {
            var c = new byte[] { b[3], 0, 0, b[0] };
            c[2] = b[1];
            c[1] = b[2];
            return BitConverter.ToSingle( c, 0 );
        }

        /// <summary>
        /// Fully reverses the eight bytes, turning big-endian wire order into BitConverter's order
        /// on a little-endian host.
        /// </summary>
        private static double GetDouble( byte[] b )
        {
            var c = new byte[] { b[7], b[6], b[5], b[4], b[3], b[2], b[1], b[0] };
            return BitConverter.ToDouble( c, 0 );
        }

        /// <summary>
        /// Splits the value into eight bytes, most significant first; for example, 1 becomes seven
        /// zero bytes followed by 0x01.
        /// </summary>
        private static byte[] FromLong( long val )
        {
            return new[] { (byte) ( ( val & unchecked( (long) 0xff00000000000000 ) ) >> 0x38 ),
                           (byte) ( ( val & 0x00ff000000000000 ) >> 0x30 ),
                           (byte) ( ( val & 0x0000ff0000000000 ) >> 0x28 ),
                           (byte) ( ( val & 0x000000ff00000000 ) >> 0x20 ),
                           (byte) ( ( val & 0x00000000ff000000 ) >> 0x18 ),
                           (byte) ( ( val & 0x0000000000ff0000 ) >> 0x10 ),
                           (byte) ( ( val & 0x000000000000ff00 ) >> 8 ),
                           (byte) ( val & 0x00000000000000ff ) };
        }

        /// <summary>
        /// Four bytes, most significant first; for example, 258 becomes {0, 0, 1, 2}.
        /// </summary>
        private static byte[] FromInt( int val )
        {
            return new[] { (byte) ( ( val & 0xff000000 ) >> 0x18 ),
                           (byte) ( ( val & 0x00ff0000 ) >> 0x10 ),
                           (byte) ( ( val & 0x0000ff00 ) >> 8 ),
                           (byte) ( val & 0x000000ff ) };
        }

        /// <summary>
        /// Reverses BitConverter's byte order, so the float goes out big-endian from a
        /// little-endian host, matching GetFloat.
        /// </summary>
        private static byte[] FromFloat( float val )
        {
            var b = BitConverter.GetBytes( val );
            var c = new[] { b[3], (byte) 0, (byte) 0, b[0] };
            c[2] = b[1];
            c[1] = b[2];
            return c;
        }

        /// <summary>
        /// Reverses BitConverter's eight bytes, the inverse of GetDouble.
        /// </summary>
        private static byte[] FromDouble( double val )
        {
            var b = BitConverter.GetBytes( val );
            return new[] { b[7], b[6], b[5], b[4], b[3], b[2], b[1], b[0] };
        }

        /// <summary>
        /// Probes a port by trying to bind it exclusively: a successful bind means nothing holds
        /// it, and a failed bind is taken as a sign that a listener is there.
        /// </summary>
        private static bool IsJavaListening( int targetPort )
        {
            try
            {
                var tcpListener = new TcpListener( JavaLocalAddress, targetPort ) { ExclusiveAddressUse = true };
                // A backlog of 0 is enough, because the listener is stopped right away and never
                // accepts a connection.
                tcpListener.Start( 0 );
                tcpListener.Stop();
                return false;
            }
            catch( Exception )
            {
                // Any failure counts as occupied, including failures unrelated to a listener, and
                // Create will then simply try to connect.
                return true; // try to connect on this port, assume java links to the port
            }
        }

        /// <summary>
        /// Set per instance by GetVersion; InitializeStream does not clear it, so the value
        /// survives a Recreate.
        /// </summary>
        private string cachedVersion;

        /// <summary>
        /// Above 100 entries every proxy is closed and the cache emptied; otherwise only
        /// disconnected proxies are closed, and their entries remain until Create overwrites or
        /// removes them.
        /// </summary>
        private static void CleanupConnectionCache()
        {
            //WARNING: This method must be called only when cachedConnections is locked!
            if( cachedConnections.Count > 100 )
            {
                foreach( var proxy in cachedConnections )
                {
                    try
                    {
                        proxy.Value.Close();
                    }
                    catch (Exception) { }
                }
                cachedConnections.Clear();
            }
            else
            {
                foreach (var proxy in cachedConnections)
                {
                    try
                    {
                        if (!proxy.Value.Connected)
                        {
                            proxy.Value.Close();
                        }
                    }
                    catch (Exception) { }
                }
            }
        }

        /// <summary>
        /// Any exception from the constructor or the ping propagates to Create, which then tries
        /// the next port.
        /// </summary>
        private static JavaProxy CreateProxyInternal( TcpClient tcp, int targetProcessId )
        {
            var proxy = new JavaProxy( tcp, targetProcessId );
            // the contructor will throw an exception if we could not connect
            PingProxy( proxy );
            return proxy;
        }

        /// <summary>
        /// Pings with a receive timeout of one second so that an unresponsive agent is detected
        /// quickly, then restores the 30-second timeout.
        /// </summary>
        private static void PingProxy( JavaProxy jp )
        {
            // Ping the java to see if it is responding.
            jp.TcpClient.ReceiveTimeout = 1000;
            // Only the absence of an exception matters here, so the status is discarded.
            jp.CallFunction(JavaTech.DontCare, FunctionId.FuncPing, new object[] {}, out _);
            jp.TcpClient.ReceiveTimeout = 30 * 1000;
        }

        /// <summary>
        /// Reads and drops every byte already waiting on the socket; the loop stops as soon as no
        /// data is pending, without waiting for more.
        /// </summary>
        private void ClearStream()
        {
            stream.Flush();
            var read = 0;
            while (stream.DataAvailable && (read = stream.Read(unused, 0, unused.Length)) > 0)
            {
                var tmp = read;
                logger.Trace(() => "ClearStream: gooble up fuzz: " + tmp + " bytes");
            }
        }

        /// <summary>
        /// Decodes one tagged field; the tag decides how many payload bytes follow and which .NET
        /// type is returned.
        /// </summary>
        private object ReadField( Stream stream, JavaTech tech )
        {
            var tmp = stream.ReadByte();
            // ReadByte returns -1 at end of stream, which cannot be a tag.
            if( tmp == -1 )
                throw new Exception( "Unexpected end of stream." );
            var type = (FieldType) tmp;
            switch (type)
            {
                case FieldType.IdField:
                {
                    var id = new byte[8];
                    ReadAllBytesFromStream( stream, id );
                    // Object ids become wrappers that hold this proxy and the technology used for
                    // the call.
                    return new JavaObjectWrapper( this, tech, GetLong( id ) );
                }
                case FieldType.IntField:
                {
                    var i = new byte[4];
                    ReadAllBytesFromStream( stream, i );
                    return GetInt( i );
                }
                case FieldType.FloatField:
                {
                    var f = new byte[4];
                    ReadAllBytesFromStream( stream, f );
                    return GetFloat( f );
                }
                case FieldType.DoubleField:
                {
                    var d = new byte[8];
                    ReadAllBytesFromStream( stream, d );
                    return GetDouble( d );
                }
                case FieldType.LongField:
                {
                    var l = new byte[8];
                    ReadAllBytesFromStream( stream, l );
                    return GetLong( l );
                }
                case FieldType.BoolField:
                {
                    var b = new byte[1];
                    ReadAllBytesFromStream( stream, b );
                    return b[0] != 0;
                }
                case FieldType.StringField:
                {
                    var strSize = new byte[4];
                    ReadAllBytesFromStream( stream, strSize );
                    // The four-byte length prefix counts UTF-8 bytes, matching what WriteField
                    // sends.
                    var str = ReadBytesFromStream( stream, GetInt( strSize ) );
                    return Encoding.UTF8.GetString( str );
                }
                case FieldType.RectangleField:
                {
                    var rectBuff = new byte[16];
                    ReadAllBytesFromStream(stream, rectBuff);
                    // Four big-endian ints in the order x, y, width, height.
                    return new Rectangle(GetInt(rectBuff, 0), GetInt(rectBuff, 4), GetInt(rectBuff, 8), GetInt(rectBuff, 12) );
                }
                case FieldType.PointField:
                {
                    var rectBuff = new byte[8];
                    ReadAllBytesFromStream(stream, rectBuff);
                    return new Point(GetInt(rectBuff, 0), GetInt(rectBuff, 4) );
                }
                case FieldType.DimensionField:
                {
                    var rectBuff = new byte[8];
                    ReadAllBytesFromStream(stream, rectBuff);
                    return new Size(GetInt(rectBuff, 0), GetInt(rectBuff, 4) );
                }
                // Null carries no payload bytes.
                case FieldType.NullField:
                    return null;
                // An unknown tag leaves the stream out of step with the protocol; the next call's
                // ClearStream discards any bytes still pending.
                default:
                    throw new Exception("Unknown field type: " + type);
            }
        }

        /// <summary>
        /// Opens or reuses a connection for the same process through Create, then moves its socket
        /// into this instance and stores this instance in the cache.
        /// </summary>
        private void Recreate()
        {
            var jp = Create(targetProcessId);
            // Reinitializing this object rather than handing out the new one keeps existing
            // wrappers pointing at a live connection; it also resets the type cache and assigns a
            // new id.
            InitializeStream( jp.tcpClient, jp.targetProcessId );
            lock( cachedConnections )
            {
                // Replaces the entry that Create stored, so later callers get this instance.
                cachedConnections[targetProcessId] = this;
            }
        }
    }
    #endregion
}
