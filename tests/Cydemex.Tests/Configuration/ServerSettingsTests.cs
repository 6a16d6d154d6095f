/*
 * Checks that server settings built from the initial configuration survive a save to a temporary
 * file and a load back. It also checks that loading a path with no file gives default
 * communication values and leaves a file at that path.
 */
using System;
using System.IO;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings;
using Xunit;

namespace Cydemex.Tests.Configuration
{
    public class ServerSettingsTests
    {
        [Fact]
        public void InitialServerSettingsAreSavedToAFileAndLoadedBack()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".config");
            try
            {
                CydemexServerSettings settings = CydemexServerSettings.CreateInitialConfig();
                settings.CommunicationSettings.RemotingLeaseTime = TimeSpan.FromMinutes(7);
                settings.SaveToFile(file);

                CydemexServerSettings loaded = CydemexServerSettings.Load(file);

                Assert.Equal(TimeSpan.FromMinutes(7), loaded.CommunicationSettings.ToInfo().RemotingLeaseTime);
                Assert.Equal(CommunicationSettings.DefaultRemotingRenewOnCallTime, loaded.CommunicationSettings.RemotingRenewOnCallTime);

                // With the file gone, Load still returns settings, and their lease time is the
                // default. The File.Exists check after it shows that a file now stands at the
                // path.
                File.Delete(file);
                Assert.Equal(CommunicationSettings.DefaultRemotingLeaseTime, CydemexServerSettings.Load(file).CommunicationSettings.RemotingLeaseTime);
                Assert.True(File.Exists(file));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
