using System;
using System.Security.Cryptography;

/// <summary>
///     Används internt för att skydda viss oskuldsfull data under överföring i klient-remotingen 
/// </summary>
internal class ClientConnectionInfo : IDisposable
{
    private Guid transactID;
    private System.Security.Cryptography.SymmetricAlgorithm provider;
    private DateTime lastUsed;
    private bool disposed;

    /// <summary>
    /// Creates an instance of Client properties with the 'provider' for encryption/decryption used and a unique 'transacID'
    /// </summary>
    /// <param name="transactID">A unique transaction ID for each client session, this is also send back to server for verifcation.
    /// Identification nr of client instance to all the methods directly without the need of passing this in the client code!</param>
    /// <param name="provider">The SymmetricAlgorithm provider to use for encryption/decryption of data, based on the abstract 
    /// System.Security.Cryptography.SymmetricAlgorithm.</param>
    public ClientConnectionInfo(Guid transactID, System.Security.Cryptography.SymmetricAlgorithm provider)
    {
        this.transactID = transactID;
        this.provider = provider;
        // Kept in UTC, so idle-time comparisons are unaffected by time zone or daylight-saving
        // changes.
        lastUsed = DateTime.UtcNow;
    }

    /// <summary>
    /// Runs only if Dispose was never called, since Dispose suppresses finalization.
    /// </summary>
    ~ClientConnectionInfo()
    {
        ReleaseResources(false);
    }

    /// <summary>
    /// Updates the Client LastUsed datetime, saying this connection is alive
    /// </summary>
    public void Touch()
    {
        CheckDisposed();
        this.lastUsed = DateTime.UtcNow;
    }

    #region Clean Up
    /// <summary>
    /// Explicit implementation: callers reach Dispose only through an IDisposable reference or a
    /// using block.
    /// </summary>
    void IDisposable.Dispose()
    {
        ReleaseResources(true);
    }

    protected void ReleaseResources(bool disposing)
    {
        if (!this.disposed)
        {
            // This object owns the provider. Disposing it also disposes the provider given to the
            // constructor, so callers must not keep using that provider afterwards. A null
            // provider is skipped.
            if (provider != null)
                ((IDisposable)provider).Dispose();

            // Later calls find the flag set and do nothing, so the provider is never disposed
            // twice.
            this.disposed = true;

            if (disposing)
            {
                // Call SuppressFinalize in case a subclass 
                // implements a finalizer.
                GC.SuppressFinalize(this);
            }
        }
    }
    #endregion

    #region IClientProperties Members
    /// <summary>
    /// A unique transaction ID for each client session, this is also send back to server for verifcation.
    /// </summary>
    /// <exception cref="ObjectDisposedException"/>
    public Guid TransactID
    {
        get 
        {
            CheckDisposed();
            return this.transactID;
        }
    }
    /// <summary>
    /// The SymmetricAlgorithm provider to use for encryption/decryption of data, based on the abstract 
    /// System.Security.Cryptography.SymmetricAlgorithm.
    /// </summary>
    public System.Security.Cryptography.SymmetricAlgorithm Provider
    {
        get 
        {
            CheckDisposed();
            return this.provider; 
        }
    }
    /// <summary>
    /// Gets the time when the client was last seen on the server = the time of this object Touch();
    /// </summary>
    /// <exception cref="ObjectDisposedException"/>
    public DateTime LastUsed
    {
        get 
        {
            CheckDisposed();
            return this.lastUsed;
        }
    }
    #endregion
    #region Checks
    /// <summary>
    /// Internal check
    /// </summary>
    /// <exception cref="ObjectDisposedException"/>
    private void CheckDisposed()
    {
        // Every getter and Touch pass through here, so any use after disposal throws
        // ObjectDisposedException.
        if (disposed)
            throw new ObjectDisposedException("ClientConnectionInfo");
    }
    #endregion
}
