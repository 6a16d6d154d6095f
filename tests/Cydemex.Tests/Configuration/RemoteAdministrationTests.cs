/*
 * Runs the configuration manager's remoting endpoint over a loopback TCP channel and drives it as
 * a remote client would. The test stores a manager password in the temporary database, publishes a
 * ConfigurationManagerConnector, and obtains a proxy to it. Through that proxy it checks that
 * FoRemoting refuses Configuration until DoAuthenticate is given the right secret word and
 * password. A customer added through the remote proxy is then read back both remotely and from the
 * in-process manager, so both reach the same store. The published object and the channel are
 * removed in finally, freeing the port and channel name.
 */
using System;
using System.Collections;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using Cydemex.TalroZa.Server.Common;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections;
using Cydemex.TalroZa.Server.Configuration.RemotingSettings;
using Xunit;

namespace Cydemex.Tests.Configuration
{
    public class RemoteAdministrationTests
    {
        // The text ConfigurationManager.Login compares the secret word with.
        private const string SecretWord = "<GUI_SECRET_WORD>";

        private static int FreePort()
        {
            // Port 0 asks the operating system for any free port, which is read back and released
            // for the channel to use.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void AClientLogsInOverTcpAndChangesCustomersThroughTheConfigurationManager()
        {
            using (new TempConfigurationDatabase())
            {
                IConfigurationManager manager = ConfigurationManager.GetConfigurationManager();
                manager.ReloadSettings();
                ManagementSettings management = manager.CydemexServerConnectionCrudOperator.ReadManagement();
                // The password is stored through EnCrypt, while DoAuthenticate below receives it
                // as plain text.
                management.ManagerPassword = EncryptionHelper.GetEncryptionHelper().EnCrypt("Förvaltare1");
                manager.CydemexServerConnectionCrudOperator.UpdateManagement(management);

                int port = FreePort();
                IDictionary properties = new Hashtable();
                properties["port"] = port;
                properties["bindTo"] = "127.0.0.1";
                // The channel name includes the port because ChannelServices refuses to register
                // two channels with the same name.
                properties["name"] = "tcp" + port;
                // TypeFilterLevel.Full lets the server deserialize object references and other
                // types that the Low default rejects in incoming calls.
                var serverProvider = new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full };
                var channel = new TcpChannel(properties, new BinaryClientFormatterSinkProvider(), serverProvider);
                ChannelServices.RegisterChannel(channel, false);
                var served = new ConfigurationManagerConnector();
                RemotingServices.Marshal(served, "ConfigurationManagerConnector");
                try
                {
                    var connector = (ConfigurationManagerConnector)Activator.GetObject(typeof(ConfigurationManagerConnector),
                        "tcp://127.0.0.1:" + port + "/ConfigurationManagerConnector");
                    FoRemoting fo = connector.Create<FoRemoting>();

                    // Configuration is refused before any login and again after three failed
                    // attempts, each with either the secret word or the password wrong.
                    Assert.ThrowsAny<Exception>(() => fo.Configuration);
                    Assert.ThrowsAny<Exception>(() => fo.DoAuthenticate(SecretWord, "fel", false));
                    Assert.ThrowsAny<Exception>(() => fo.DoAuthenticate("fel ord", "Förvaltare1", false));
                    Assert.ThrowsAny<Exception>(() => fo.DoAuthenticate(SecretWord, "fel", true));
                    Assert.ThrowsAny<Exception>(() => fo.Configuration);
                    fo.DoAuthenticate(SecretWord, "Förvaltare1", false);

                    ICydemexServerConnectionCrudOperations crud = fo.Configuration.CydemexServerConnectionCrudOperator;
                    CustomerSettings customer = crud.CreateCustomer();
                    customer.CustomerName = "Fjärrkund";
                    customer.CustomerID = "900";
                    crud.AddCustomer(customer);
                    Assert.Equal("Fjärrkund", crud.ReadCustomer(customer.Guid).CustomerName);
                    // Reading through the in-process manager shows that the remote add reached the
                    // same store.
                    Assert.Equal("Fjärrkund", manager.CydemexServerConnectionCrudOperator.ReadCustomer(customer.Guid).CustomerName);
                }
                finally
                {
                    RemotingServices.Disconnect(served);
                    ChannelServices.UnregisterChannel(channel);
                }
            }
        }
    }
}
