/*
 * Helpers on Entity Framework contexts and queries: one starts a transaction on the context's own
 * connection, the other gets the store SQL of a query.
 */
using System;
using System.Linq;
using System.Data.Objects;
using System.Data.Common;
using System.Data;


internal static class DatabaseExtensions
{
    public static DbTransaction BeginTransaction(this ObjectContext context)
    {
        // Opens the connection only if it is not already open, because a transaction needs an open
        // connection.
        if (context.Connection.State != ConnectionState.Open)
            context.Connection.Open();
        return context.Connection.BeginTransaction();
    }

    public static string GetTraceString(this IQueryable objectQuery)
    {
        ObjectQuery internalQuery = objectQuery as ObjectQuery;
        if (internalQuery != null)
            return internalQuery.ToTraceString();
        return String.Empty;
    }
}
