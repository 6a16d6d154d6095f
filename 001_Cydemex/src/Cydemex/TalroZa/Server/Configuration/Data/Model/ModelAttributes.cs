using System.Data.Metadata.Edm;
using System.Data.Objects.DataClasses;
using Cydemex.TalroZa.Server.Configuration.Data.Model;

// The assembly-level attributes Entity Framework reads to find the entity classes of the
// configuration model and the relationships between them. The names, roles and multiplicities
// are those of the embedded model (EdmGen/ConfigurationDatabaseModel.*.csdl) and of the
// navigation properties in Model.Designer.cs and ConfigurationDatabaseModel.Extended.cs.
[assembly: EdmSchema]
[assembly: EdmRelationship("Cydemex.TalroZa.Server.Configuration.Data.Model", "FK_ConfigurationsSettings_Configurations",
    "Configurations", RelationshipMultiplicity.One, typeof(Configurations),
    "ConfigurationsSettings", RelationshipMultiplicity.Many, typeof(ConfigurationsSettings))]
[assembly: EdmRelationship("Cydemex.TalroZa.Server.Configuration.Data.Model", "FK_Connections_Configurations",
    "Configurations", RelationshipMultiplicity.One, typeof(Configurations),
    "Connections", RelationshipMultiplicity.ZeroOrOne, typeof(Connections))]
[assembly: EdmRelationship("Cydemex.TalroZa.Server.Configuration.Data.Model", "FK_Connections_Customers",
    "Customers", RelationshipMultiplicity.One, typeof(Customers),
    "Connections", RelationshipMultiplicity.Many, typeof(Connections))]
[assembly: EdmRelationship("Cydemex.TalroZa.Server.Configuration.Data.Model", "FK_CustomConfigurations_Configurations",
    "Configurations", RelationshipMultiplicity.One, typeof(Configurations),
    "CustomConfigurations", RelationshipMultiplicity.ZeroOrOne, typeof(CustomConfigurations))]
[assembly: EdmRelationship("Cydemex.TalroZa.Server.Configuration.Data.Model", "FK_Customers_Configurations",
    "Configurations", RelationshipMultiplicity.One, typeof(Configurations),
    "Customers", RelationshipMultiplicity.ZeroOrOne, typeof(Customers))]
