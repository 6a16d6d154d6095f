/*
 * Argument exception that carries the rejected e-mail address; its Message fills a {0} placeholder
 * in the stored message with that address.
 */
using System;

namespace Cydemex.TalroZa.Validation
{
    public class InvalidEmailAddressException : ArgumentException
    {
        private string emailAddress;

        /// <summary>
        /// default to localized string
        /// </summary>
        /// <param name="emailaddress"></param>
        public InvalidEmailAddressException(string emailaddress) : this("Felaktig e-postadress {0}", emailaddress) { }

        /// <summary>
        /// The address is stored apart from the message, so the template is filled only when
        /// Message is read.
        /// </summary>
        public InvalidEmailAddressException(string message, string emailAddress) : base(message)
        {
            this.EmailAddress = emailAddress;
        }

        public string EmailAddress
        {
            get
            {
                return this.emailAddress;
            }
            private set
            {
                this.emailAddress = value;
            }
        }

        public override string Message
        {
            get
            {
                // Only a literal "{0}" triggers formatting. The default template with address x
                // yields "Felaktig e-postadress x", and a message without the placeholder comes
                // back unchanged.
                if (base.Message.IndexOf("{0}") >= 0)
                {
                    return String.Format(base.Message, this.EmailAddress);
                }
                else
                {
                    return base.Message;
                }
            }
        }
    }
}
