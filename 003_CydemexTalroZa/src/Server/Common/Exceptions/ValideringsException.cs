using System;
using System.Runtime.Serialization;
using Cydemex.TalroZa.Server.Common.Utilities;

namespace Cydemex.TalroZa.Server.Common.Exceptions
{
	/// <summary>
	/// A base class for business validation exceptions
	/// </summary>
	[Serializable]
    public class ValideringsException : CydemexServerException
    {
		#region constructors

		/// <summary>
		/// Creates an exceptional case
		/// </summary>
		public ValideringsException()
        {
        }

		/// <summary>
		/// Creates an exceptional case with messages
		/// </summary>
		/// <param name="message">The message</param>
		public ValideringsException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Creates an exceptional case with messages
        /// </summary>
        /// <param name="key">The key the exception was raised for</param>
        /// <param name="message">The message</param>
        public ValideringsException(object key, string message) 
            : this(message)
        {
            // A null key is allowed; the Key getter assigns a Guid on first read.
            m_key = key;
        }

		/// <summary>
		/// Creates an exceptional case with messages and type
		/// as well as a sanebar data error
		/// NOTE: KeyType can be set manually using the property KeyType
		/// </summary>
		/// <param name="message">The message</param>
		/// <param name="type">The type of business validation exception</param>
		public ValideringsException(string message, ValideringsExceptionType type)
			: this(message)
		{
			m_type = type;
		}

        /// <summary>
        /// Creates an exceptional case with messages and type
        /// as well as a sanebar data error
        /// </summary>
        /// <param name="key">The key the exception was raised for</param>
        /// <param name="message">The message</param>
        /// <param name="type">The type of business validation exception</param>
        public ValideringsException(object key, string message, ValideringsExceptionType type)
            : this(key, message)
        {
            m_type = type;
        }
        
		/// <summary>
		/// Constructor required for Serializable
		/// </summary>
		/// <param name="info">The serialization information</param>
		/// <param name="context">The streaming context</param>
		protected ValideringsException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
            // The key comes back as a string. A Guid or other key object therefore returns as its
            // text and no longer Equals the original key.
            m_key = info.GetString("m_key");
            // The type was written as its int value in GetObjectData.
            m_type = EnumUtilities.Parse<ValideringsExceptionType>(info.GetInt32("m_type"));
        }
		#endregion

		#region fields
        /// <summary>
        /// The key
        /// </summary>
        private object m_key;

        /// <summary>
        /// The type of exception
        /// </summary>
        private ValideringsExceptionType m_type;

        #endregion

        #region properties

        /// <summary>
        /// Gets or sets the key
        /// NOTE: The key can only be set once,
        /// hence invalid patterns will set it once, and once only
        /// </summary>
        public object Key
        {
            get
            {
                // A new Guid is assigned lazily, so Key is never null and stays stable once read.
                // The setter still overwrites it at any time, and a null set is replaced on the
                // next read.
                if (m_key == null)
                    m_key = Guid.NewGuid();

                return m_key;
            }
            set
            {
                m_key = value;
            }
        }

        /// <summary>
        /// Gets or sets the business validation exception type
        /// </summary>
        public ValideringsExceptionType Type
        {
            get
            {
                return m_type;
            }
            set
            {
                m_type = value;
            }
        }
        #endregion

        #region methods
		/// <summary>
		/// Serializes this class
		/// </summary>
		/// <param name="info">The serialization information</param>
		/// <param name="context">The streaming context</param>
		[System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{			
			base.GetObjectData(info, context);

            // This writes through the Key getter, so serializing an exception that has no key
            // assigns it a Guid.
            info.AddValue("m_key", this.Key);
            info.AddValue("m_type", (int)this.Type);
        }

        /// <summary>
        /// Two exceptions are equal when their keys are equal. Any other object is compared with
        /// Key itself, so ex.Equals(ex.Key) is true.
        /// </summary>
        public override bool Equals(object obj)
        {
            ValideringsException pKey = obj as ValideringsException;

            if (pKey != null)
            {
                return this.Key.Equals(pKey.Key);
            }

            return this.Key.Equals(obj);
        }

        public override int GetHashCode()
        {
            // Hashes the same Key that Equals compares, so equal exceptions share a hash code.
            return this.Key.GetHashCode();
        }
        #endregion
    }
}
