// Stand-in, written for this project, for the XML schemas that Mono's System.Data.Entity lacks
// (Entity Framework checks models and provider manifests against them).

using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Mono's System.Data.Entity.dll was built without the XML schemas Entity Framework checks
    /// models and provider manifests against, so every EntityConnection fails in XmlSchema.Read.
    /// Mono asks AppDomain.ResourceResolve for each missing one; this answers with an assembly
    /// serving a minimal schema per name: the right namespace and root elements whose content
    /// and attributes are skipped. EF's own loaders still read and check the documents.
    /// </summary>
    internal sealed class EntitySchemas : Assembly
    {
        private const string Prefix = "System.Data.Resources.";

        /// <summary>Resource name (after the prefix) → target namespace and root elements.</summary>
        private static readonly Dictionary<string, string[]> Schemas = new Dictionary<string, string[]>
        {
            { "CodeGenerationSchema.xsd", new[] { "http://schemas.microsoft.com/ado/2006/04/codegeneration" } },
            { "AnnotationSchema.xsd", new[] { "http://schemas.microsoft.com/ado/2009/02/edm/annotation" } },
            { "EntityStoreSchemaGenerator.xsd", new[] { "http://schemas.microsoft.com/ado/2007/12/edm/EntityStoreSchemaGenerator" } },
            { "CSDLSchema_1.xsd", new[] { "http://schemas.microsoft.com/ado/2006/04/edm", "Schema" } },
            { "CSDLSchema_1_1.xsd", new[] { "http://schemas.microsoft.com/ado/2007/05/edm", "Schema" } },
            { "CSDLSchema_2.xsd", new[] { "http://schemas.microsoft.com/ado/2008/09/edm", "Schema" } },
            { "CSDLSchema_3.xsd", new[] { "http://schemas.microsoft.com/ado/2009/11/edm", "Schema" } },
            { "SSDLSchema.xsd", new[] { "http://schemas.microsoft.com/ado/2006/04/edm/ssdl", "Schema" } },
            { "SSDLSchema_2.xsd", new[] { "http://schemas.microsoft.com/ado/2009/02/edm/ssdl", "Schema" } },
            { "SSDLSchema_3.xsd", new[] { "http://schemas.microsoft.com/ado/2009/11/edm/ssdl", "Schema" } },
            { "CSMSL_1.xsd", new[] { "urn:schemas-microsoft-com:windows:storage:mapping:CS", "Mapping" } },
            { "CSMSL_2.xsd", new[] { "http://schemas.microsoft.com/ado/2008/09/mapping/cs", "Mapping" } },
            { "CSMSL_3.xsd", new[] { "http://schemas.microsoft.com/ado/2009/11/mapping/cs", "Mapping" } },
            { "ProviderServices.ProviderManifest.xsd", new[] { "http://schemas.microsoft.com/ado/2006/04/edm/providermanifest", "ProviderManifest" } },
        };

        private static readonly EntitySchemas Instance = new EntitySchemas();
        private static bool registered;

        /// <summary>Adds the handler once per application domain.</summary>
        internal static void Register()
        {
            lock (Schemas)
            {
                if (registered)
                    return;
                AppDomain.CurrentDomain.ResourceResolve += (sender, args) => Schemas.ContainsKey(Key(args.Name)) ? Instance : null;
                registered = true;
            }
        }

        public override Stream GetManifestResourceStream(string name)
        {
            string[] schema;
            if (!Schemas.TryGetValue(Key(name), out schema))
                return null;
            StringBuilder xsd = new StringBuilder();
            xsd.AppendFormat("<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema' targetNamespace='{0}' elementFormDefault='qualified'>", schema[0]);
            for (int i = 1; i < schema.Length; i++)
            {
                xsd.AppendFormat("<xs:element name='{0}'><xs:complexType>", schema[i]);
                xsd.Append("<xs:sequence><xs:any namespace='##any' processContents='skip' minOccurs='0' maxOccurs='unbounded'/></xs:sequence>");
                xsd.Append("<xs:anyAttribute namespace='##any' processContents='skip'/></xs:complexType></xs:element>");
            }
            xsd.Append("</xs:schema>");
            return new MemoryStream(Encoding.UTF8.GetBytes(xsd.ToString()));
        }

        private static string Key(string name)
        {
            return name != null && name.StartsWith(Prefix, StringComparison.Ordinal) ? name.Substring(Prefix.Length) : string.Empty;
        }
    }
}
