/*
 * Exercises a running CydemexServer from end to end. It registers its own TCP channel and gets a
 * proxy to the published connector. Through that proxy it creates a FoRemoting object and
 * authenticates. It then adds a customer with one connection through the CRUD operator, reads the
 * customer back and prints it.
 */
using System;
using System.Collections;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections;
using Cydemex.TalroZa.Server.Configuration.RemotingSettings;

namespace ConfigurationClient
{
    /// <summary>
    /// Logs in to a running CydemexServer, adds a customer with one connection and lists the
    /// customer with its connections.
    /// Usage: ConfigurationClient.exe [port] [manager password]
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string port = args.Length > 0 ? args[0] : "10101";
            string password = args.Length > 1 ? args[1] : string.Empty;

            IDictionary properties = new Hashtable();
            // Port 0 lets the system pick any free port, so this channel can also take calls
            // coming back from the server without clashing with the server's port.
            properties["port"] = 0;
            BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
            // The Full filter level matches the server's, so objects the server sends back by
            // reference can be deserialized here.
            serverProvider.TypeFilterLevel = TypeFilterLevel.Full;
            ChannelServices.RegisterChannel(new TcpChannel(properties, new BinaryClientFormatterSinkProvider(), serverProvider), false);

            // GetObject only builds a proxy and contacts nothing, so a wrong port or a stopped
            // server first shows up as an exception at Create.
            var connector = (ConfigurationManagerConnector)Activator.GetObject(typeof(ConfigurationManagerConnector),
                string.Format("tcp://127.0.0.1:{0}/ConfigurationManagerConnector", port));
            FoRemoting fo = connector.Create<FoRemoting>();
            // The secret word is the text ConfigurationManager.Login compares with.
            fo.DoAuthenticate("<GUI_SECRET_WORD>", password, false);
            ICydemexServerConnectionCrudOperations crud = fo.Configuration.CydemexServerConnectionCrudOperator;

            CustomerSettings customer = crud.CreateCustomer();
            // The timestamp in the name and the tick count as ID keep repeated runs from adding
            // identical customers; the ID also goes into the database name below.
            customer.CustomerName = "Exempelkund " + DateTime.Now.ToString("yyyyMMddHHmmss");
            customer.CustomerID = DateTime.Now.Ticks.ToString();
            crud.AddCustomer(customer);

            // The connection is created and added under the customer's Guid, after the customer
            // itself has been added.
            ConnectionSettings connection = crud.CreateConnection(customer.Guid);
            connection.Name = "Lön";
            connection.Server = "sqlserver";
            connection.Database = "lon" + customer.CustomerID;
            crud.AddConnection(connection, customer.Guid);

            // Reads the customer anew from the server; the listing prints each connection's Target
            // rather than the Server and Database set above.
            CustomerSettings stored = crud.ReadCustomer(customer.Guid);
            Console.WriteLine("{0} ({1})", stored.CustomerName, stored.CustomerID);
            foreach (ConnectionSettings c in stored.Connections)
                Console.WriteLine("  {0}: {1}", c.Name, c.Target);
            return 0;
        }
    }
}
