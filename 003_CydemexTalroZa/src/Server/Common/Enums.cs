/*
 * Option sets for server code: the crypto algorithm and direction, where one time interval lies
 * against another, and the kind of database.
 */
namespace Cydemex.TalroZa.Server.Common
{
    public enum EnumCryptoAlgorithm
    {
        caEmpty,
        caRijndael,
        caDES,
        caTripleDes,
        caRC2
    }

    public enum EnumCryptoDirection
    {
        cdEncrypt,
        cdDecrypt
    }

    /// <summary>
    /// Where one time interval lies in relation to another
    /// </summary>
    public enum EnumTimeIntersection
    {
        etiUndefined,
        etiBefore,
        etiInside,
        etiAfter,
        etiBeforeInside,
        etiAfterInside,
        etiOverlapping
    }

    public enum EnumDatabaseType
    {
        Unknown,
        MSSQL
    }
}
