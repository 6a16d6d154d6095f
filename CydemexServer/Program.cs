/*
 * Runs the configuration server. It takes the port from the first argument, or from the first
 * default remote server, and makes sure an initial configuration exists. It then publishes one
 * ConfigurationManagerConnector over a TCP remoting channel bound to loopback, and blocks so that
 * clients can keep calling it.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Threading;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings;
using Cydemex.TalroZa.Server.Configuration.RemotingSettings;

namespace CydemexServer
{
    /// <summary>
    /// Starts the configuration side of the server: creates the initial configuration where none
    /// exists and serves the ConfigurationManagerConnector over .NET Remoting on loopback.
    /// Usage: CydemexServer.exe [port]
    /// </summary>
    internal static class Program
    {
        internal const string ConnectorUri = "ConfigurationManagerConnector";

        private static int Main(string[] args)
        {
            // int.Parse throws on an argument that is not a number, so a bad port stops the server
            // before anything is set up.
            int port = int.Parse(args.Length > 0 ? args[0] : RemoteServerSettings.CreateDefaultRemoteServerSettings().RemoteServers[0].Port);

            IConfigurationManager manager = ConfigurationManager.GetConfigurationManager();
            manager.CreateInitialConfig(false);

            IDictionary properties = new Hashtable();
            properties["port"] = port;
            properties["bindTo"] = "127.0.0.1";
            BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
            // TypeFilterLevel.Full lets the server deserialize every type that clients send,
            // including objects passed by reference; the Low level would reject them.
            serverProvider.TypeFilterLevel = TypeFilterLevel.Full;
            ChannelServices.RegisterChannel(new TcpChannel(properties, new BinaryClientFormatterSinkProvider(), serverProvider), false);
            // Marshal publishes this single instance, so every client call reaches the same
            // connector object.
            RemotingServices.Marshal(new ConfigurationManagerConnector(), ConnectorUri);

            Console.WriteLine("CydemexServer lyssnar på tcp://127.0.0.1:{0}/{1}", port, ConnectorUri);
            // Nothing keeps a reference to this event, so it is never set and the process serves
            // until it is stopped from outside.
            new ManualResetEvent(false).WaitOne();
            return 0;
        }
    }
}
