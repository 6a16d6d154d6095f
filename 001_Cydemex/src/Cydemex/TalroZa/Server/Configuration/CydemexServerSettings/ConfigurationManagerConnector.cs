using System;
using System.Collections.Generic;
using Cydemex.TalroZa.Common.Remoting;
using Cydemex.TalroZa.Server.Configuration.Data.Model;
using System.Collections;
using Cydemex.TalroZa.Server.Configuration.RemotingSettings;
namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings
{
    /// <summary>
    /// Remoting connector for IConfigurationManager. Clients must call DoAuthenticate before the
    /// connector reports itself authenticated.
    /// </summary>
    public class ConfigurationManagerConnector : BaseConnector
    {
        bool m_IsAuthenticated = false;

        /// <summary>
        /// Föreslå tid för livslängd (lease) i servern som är minst lika med...
        /// </summary>
        /// <param name="m_LeaseTime"></param>
        /// <param name="m_SponsorshipTimeout"></param>
        /// <param name="m_RenewOnCallTime"></param>
        public override void SuggestServerSideMinimumLeaseTime(TimeSpan m_LeaseTime,
												TimeSpan m_SponsorshipTimeout,
												TimeSpan m_RenewOnCallTime)
        {
            // Ignorera, servern ska leva tills disconnect.
        }

        /// <summary>
        /// Skapa objektet av typen för denna connector
        /// </summary>
        /// <returns></returns>
        public override T Create<T>()
        {
            // IConfigurationManager is served from the shared ConfigurationManager instance, so
            // every client gets the same object rather than a new one.
            if (typeof(T) == typeof(IConfigurationManager))
            {
                base.ValidateIsOkToInstanciate<T>();
                return (T)(object)ConfigurationManager.GetConfigurationManager();
            }
            else
            {
                T SingletonObject = default(T);
                if (typeof(T) == typeof(FoRemoting))
                {
                    // default(T) is null for any reference type, so this branch always falls
                    // through to Activator.CreateInstance.
                    if (default(T) != null)
                        SingletonObject = default(T);
                    else
                        SingletonObject = Activator.CreateInstance<T>();
                    (SingletonObject as FoRemoting).SetConnector(this);
                }
                else
                    SingletonObject = base.Create<T>(this);
                return SingletonObject;
            }
        }

        /// <summary>
        /// Typer som denna connector hanterar
        /// </summary>
        public override IEnumerable<Type> CreatableTypes
        {
            get
            {
                yield return typeof(ConfigurationManager);
            }
        }

        /// <summary>
        /// Kräver connectorn autentisering? Sätts med automat till true för account
        /// </summary>
        public override bool RequiresAuthentication
        {
            get { return true;  }
        }

        /// <summary>
        /// Har klienten autentiserats OK.
        /// </summary>
        public override bool IsAuthenticated
        {
            get { return m_IsAuthenticated; }
        }

        /// <summary>
        /// Utför en autentisering
        /// </summary>
        /// <param name="SecretWord"></param>
        /// <param name="Password"></param>
        /// <param name="InTalroZaSystemhantering"></param>
        public override void DoAuthenticate(string SecretWord, string Password, bool InTalroZaSystemhantering)
        {
            // Login runs before the flag is set, so if Login throws, the connector stays
            // unauthenticated.
            ConfigurationManager configMgr = (ConfigurationManager)ConfigurationManager.GetConfigurationManager();
            configMgr.Login(SecretWord, Password, InTalroZaSystemhantering);
            // The flag is per connector instance and is never reset here once set.
            m_IsAuthenticated = true;
        }
    }
}
