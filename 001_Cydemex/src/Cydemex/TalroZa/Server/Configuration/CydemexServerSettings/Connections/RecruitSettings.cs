/*
 * Holds the recruitment settings: a login in Authentication, a daily mail limit, and the senders,
 * subjects and body for account-information and application-received mail.
 * SerializerHandleUnknownElement lets the XML loader fill Authentication from two encrypted
 * elements. Clone copies every value. ValidateSettings rejects an object with blank required
 * values or a limit below 1. EnsureSingleRecruitAlias checks a connection instead: when it is
 * flagged as a recruitment alias, a compiled query looks in the configuration database for other
 * flagged connections with the same host header, and the method throws if any exist.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Linq;
using System.Data.Objects;
using Cydemex.TalroZa.Server.Common;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings;
using Cydemex.TalroZa.Server.Configuration.Data;
using Cydemex.TalroZa.Server.Configuration.Data.Model;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
    [Serializable]
    [Description("Inloggningsuppgifter.")]
    [TypeConverter(typeof(SettingsConverter<RecruitSettings>))]
    public class RecruitSettings : ConfigurationItemSetting, ICloneable
    {
        #region Fields

        /// <summary>
        /// Created in the constructor. Clone, ValidateSettings and SerializerHandleUnknownElement
        /// all dereference it, so it must stay non-null.
        /// </summary>
        private AuthenticationSettings __Authentication;
        /// <summary>
        /// Defaults to 0, which ValidateSettings rejects, so a freshly constructed instance fails
        /// validation until a positive limit is set.
        /// </summary>
        private Int32 __SMTPMaximumDailyAmountOfMail;
        private string __SMTPAccountInformationFrom;
        private string __SMTPAccountInformationBody;
        private string __SMTPThanxForYourApplicationSubject;
        private string __SMTPAccountInformationSubject;
        private string __SMTPThanxForYourApplicationFrom;


        #endregion

        #region Constructors

        /// <summary>
        /// Only Authentication is created here. All mail strings start null and the limit starts at
        /// 0; ValidateSettings treats null the same as empty.
        /// </summary>
        public RecruitSettings()
        {
            this.__Authentication = new AuthenticationSettings();
        }

        #endregion

        #region Properties
        
        [DisplayName("Användarinställningar")]
        [Description("Ange en användare som har tillgång till epostservern.")]
        public AuthenticationSettings Authentication
        {
            get { return __Authentication; }
            set { __Authentication = value; }
        }

        [DisplayName("Maximalt antal mail per dag")]
        [Description("Ange det antal mail en sökande maximalt kan få under en dag. Denna siffra finns för att begränsa möjligheten till att sökande spammas av systemet.")]
        [Category("2. E-brev"), 
        ]
        public Int32 SmtpMaximumDailyAmountOfMail
        {
            get { return __SMTPMaximumDailyAmountOfMail; }
            set { __SMTPMaximumDailyAmountOfMail = value; }
        }


        [Category("2. E-brev"), DisplayName("Avsändaradress, kontoinformation")]
        [Description("Ange den användare på företaget som ska synas som avsändare av mail gällandes kontoinformation.")]
        public string SmtpAccountInformationFrom
        {
            get { return __SMTPAccountInformationFrom; }
            set { __SMTPAccountInformationFrom = value; }
        }


        [Category("2. E-brev"), DisplayName("Meddelande i epost, kontoinformation")]
        [Description("Ange ett meddelande som skickas till den sökande då denne begär sina kontouppgifter. Taggen [mailto] kan användas för att i meddelandet beskriva avsändaradressen.")]
        public string SmtpAccountInformationBody
        {
            get { return __SMTPAccountInformationBody; }
            set { __SMTPAccountInformationBody = value; }
        }


        [Category("2. E-brev"), DisplayName("Ämne, tack för din ansökan")]
        [Description("Ange ämnet för meddelanden gällandes kontoinformation.")]
        public string SmtpThanxForYourApplicationSubject
        {
            get { return __SMTPThanxForYourApplicationSubject; }
            set { __SMTPThanxForYourApplicationSubject = value; }
        }

        [Category("2. E-brev"), DisplayName("Ämne, kontoinformation")]
        [Description("Ange ämnet för meddelanden gällandes kontoinformation.")]
        public string SmtpAccountInformationSubject
        {
            get { return __SMTPAccountInformationSubject; }
            set { __SMTPAccountInformationSubject = value; }
        }

        [Category("2. E-brev"), DisplayName("Avsändaradress, meddelande \"Tack för ansökan\"")]
        [Description("Ange avsändaradressen för meddelanden gällandes \"tack för ansökan brev\".")]
        public string SmtpThanxForYourApplicationFrom
        {
            get { return __SMTPThanxForYourApplicationFrom; }
            set { __SMTPThanxForYourApplicationFrom = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the TalroZaGuestUser and TalroZaGuestPassword elements into Authentication,
        /// decrypting their text. Returning false leaves any other element to the caller.
        /// </summary>
        internal override bool SerializerHandleUnknownElement(System.Xml.XmlElement element)
        {
            bool isHandled = false;
            // Names are compared by LocalName with case-sensitive ==. A namespace prefix is
            // therefore ignored, but a differently cased name would not match.
            if (element.LocalName == "TalroZaGuestUser")
            {
                // Writes into the existing Authentication object rather than replacing it, so the
                // user and password elements can arrive in either order and each fills its own
                // field.
                Authentication.User = EncryptionHelper.GetEncryptionHelper().DeCrypt(element.InnerText);
                isHandled = true;
            }
            else
            {
                if (element.LocalName == "TalroZaGuestPassword")
                {
                    Authentication.Password = EncryptionHelper.GetEncryptionHelper().DeCrypt(element.InnerText);
                    isHandled = true;
                }
            }
            return isHandled;
        }

        public object Clone()
        {
            RecruitSettings clone = new RecruitSettings();

            // Authentication goes through its own Clone. The strings are immutable, so copying
            // their references keeps them independent.
            clone.Authentication = this.Authentication.Clone();
            
            clone.SmtpAccountInformationBody = this.SmtpAccountInformationBody;

            clone.SmtpAccountInformationFrom = this.SmtpAccountInformationFrom;

            clone.SmtpAccountInformationSubject = this.SmtpAccountInformationSubject;

            clone.SmtpMaximumDailyAmountOfMail = this.SmtpMaximumDailyAmountOfMail;

            clone.SmtpThanxForYourApplicationFrom = this.SmtpThanxForYourApplicationFrom;

            clone.SmtpThanxForYourApplicationSubject = this.SmtpThanxForYourApplicationSubject;

            return clone;
        }

        internal static void EnsureSingleRecruitAlias(Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections.ConnectionSettings setting)
        {
            // A connection not flagged as a recruitment alias is never checked and never opens the
            // database.
            if (setting.UseAsRecruitAlias)
            {
                // The using block disposes the database context after the check, including when
                // the conflict exception is thrown.
                using (ConfigurationDatabase db = new ConfigurationDatabase())
                {
                    // The whole check, including the throw, runs as the delegate passed to
                    // RunWithDeadlockRepeat together with a count of 5.
                    db.RunWithDeadlockRepeat(5, delegate()
                                        {
                                            ConnectionSettings current = setting as ConnectionSettings;

                                            // Excluding the current ID lets a connection that is
                                            // already stored and flagged be saved again without
                                            // conflicting with itself. ToArray runs the query
                                            // while the context is still open.
                                            var found = CompiledQueries.FindAliasConnections(db, current.ID, current.HostHeader)
                                                            .ToArray();
                                            

                                            if (found.Length > 0)
                                            {
                                                // The message lists the connection being saved
                                                // first, then each conflicting one, one per line as
                                                // "- Name [ID]". For example, saving A while one
                                                // other flagged connection B shares its host header
                                                // lists A, then B.
                                                System.Text.StringBuilder sb = new StringBuilder();

                                                sb.AppendFormat("- {0} [{1}]\n", current.Name, current.ID);

                                                
                                                foreach (Cydemex.TalroZa.Server.Configuration.Data.Model.Connections c in found)
                                                {
                                                    sb.AppendFormat("- {0} [{1}]\n", c.Name, c.ID);
                                                }

                                                throw new ConfigurationException(string.Format("Det finns flera inställningar som är uppsatta att fungera som alias för rekrytering på webben för dns {0}.\n{1}", setting.HostHeader, sb.ToString()));
                                            } 
                                        }
                    );
                }

                
            }
        }


        public static void ValidateSettings(RecruitSettings setting)
        {
            // isValid becomes true as soon as any required value is null or empty, and true means
            // throw. For example, a complete object with an empty
            // SmtpThanxForYourApplicationSubject ends with isValid true and raises the first
            // exception. SmtpAccountInformationBody is required too, and Authentication must be
            // non-null.
            bool isValid = string.IsNullOrEmpty(setting.Authentication.User);
            isValid |= string.IsNullOrEmpty(setting.Authentication.Password);
            isValid |= string.IsNullOrEmpty(setting.SmtpAccountInformationBody);
            isValid |= string.IsNullOrEmpty(setting.SmtpAccountInformationFrom);
            isValid |= string.IsNullOrEmpty(setting.SmtpAccountInformationSubject);
            isValid |= string.IsNullOrEmpty(setting.SmtpThanxForYourApplicationFrom);
            isValid |= string.IsNullOrEmpty(setting.SmtpThanxForYourApplicationSubject);

            if (isValid)
                throw new ConfigurationException("Det finns inte tillräckligt med uppgifter för att CydemexRekryt ska kunna fungera tillfredställande, vänligen komplettera uppgifterna!");


            // Checked only after every required text is present, so an object with both blank
            // fields and a zero limit gets the missing-data message. A limit of 0 or any negative
            // value throws here.
            if (setting.SmtpMaximumDailyAmountOfMail <= 0)
                throw new ConfigurationException("Maximalt antal mail per dag understiger 1. Vänligen komplettera inställningarna för CydemexRekryt!");
        }

        #endregion

        #region ConfigurationItemSetting Members

        public override Guid ClassID
        {
            get { return new Guid("{928D312C-F6BE-4CBF-B4CD-35ABA982D0C5}"); }
        }

        #endregion

        #region Compiled queries

        /// <summary>
        /// The query is held in a static readonly field, so it is compiled once and reused. Each
        /// call binds a database context, the connection ID to exclude and the host header to
        /// match.
        /// </summary>
        private static class CompiledQueries
        {
            /// <summary>
            /// Selects connections other than id that are flagged as recruitment alias and whose
            /// host header equals hostHeader under the database's string comparison.
            /// </summary>
            internal static readonly Func<ConfigurationDatabase, Guid, string, IQueryable<Cydemex.TalroZa.Server.Configuration.Data.Model.Connections>> FindAliasConnections =
                CompiledQuery.Compile<ConfigurationDatabase, Guid, string, IQueryable<Cydemex.TalroZa.Server.Configuration.Data.Model.Connections>>(
                    (db, id, hostHeader) => db.Connections
                        .Where(c => c.ID != id && c.UseAsRecruitAlias == true && c.HostHeader == hostHeader));
        }

        #endregion
    }
}
