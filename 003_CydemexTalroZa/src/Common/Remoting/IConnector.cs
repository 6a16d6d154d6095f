using System;
using System.Collections.Generic;

namespace Cydemex.TalroZa.Common.Remoting
{
    /// <summary>
    ///     Det en klient når över remoting för att skapa upp objekt på serversidan, se <see cref="BaseConnector"/>
    /// </summary>
    public interface IConnector
    {
        IEnumerable<Type> CreatableTypes { get; }
        void SuggestServerSideMinimumLeaseTime(TimeSpan m_LeaseTime, TimeSpan m_SponsorshipTimeout, TimeSpan m_RenewOnCallTime);
        bool IsAuthenticated { get; }
        void DoAuthenticate(string SecretWord, string Password, bool InTalroZaSystemhantering);
    }

    /// <summary>
    ///     Objekt som en connector skapar upp och som får veta vilken connector de skapades av
    /// </summary>
    public interface IConnectorCreatable
    {
        void SetConnector(IConnector Connector);
    }
}
