// Stand-in for SQL Server Compact 4.0's Entity Framework provider: the factory, services, manifest and
// SQL generation that EF calls for this project's queries, inserts, updates and deletes, over SQLite.
using System.Data.Common;
using System.Data.Common.CommandTrees;
using System.Data.Metadata.Edm;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeProviderFactory : DbProviderFactory, IServiceProvider
    {
        public static readonly SqlCeProviderFactory Instance = new SqlCeProviderFactory();

        private const string ManifestSchema = @"<xs:schema xmlns:xs=""http://www.w3.org/2001/XMLSchema"" targetNamespace=""http://schemas.microsoft.com/ado/2006/04/edm/providermanifest"">
  <xs:element name=""ProviderManifest""><xs:complexType><xs:sequence><xs:any processContents=""skip"" minOccurs=""0"" maxOccurs=""unbounded"" /></xs:sequence><xs:anyAttribute processContents=""skip"" /></xs:complexType></xs:element>
</xs:schema>";

        // Mends Mono 6.8's System.Data.Entity.dll, which lacks its embedded XSDs for CSDL, SSDL, MSL and provider
        // manifests: the first metadata load would die reading them. EF finds this factory before it reads the model,
        // so here its schema-set caches get sets of their own: empty ones, whose validation warnings EF ignores,
        // and for the provider manifest, whose warnings are fatal, a schema that accepts it.
        static SqlCeProviderFactory()
        {
            var entity = typeof(DbProviderServices).Assembly;
            var cache = entity.GetType("System.Data.EntityModel.SchemaObjectModel.Schema+SomSchemaSetHelper")
                .GetField("_cachedSchemaSets", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var option = cache.GetType().GetGenericArguments()[0];
            var compute = typeof(SqlCeProviderFactory).GetMethod("SchemaSet", BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(option);
            cache.GetType().GetField("_function", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(cache, Delegate.CreateDelegate(typeof(Func<,>).MakeGenericType(option, typeof(XmlSchemaSet)), compute));
            entity.GetType("System.Data.Mapping.StorageMappingItemLoader")
                .GetField("s_mappingXmlSchema", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new XmlSchemaSet());
        }

        private static XmlSchemaSet SchemaSet<TOption>(TOption option)
        {
            var set = new XmlSchemaSet();
            if (option.ToString() == "ProviderManifestModel")
            {
                set.Add(null, XmlReader.Create(new StringReader(ManifestSchema)));
            }
            return set;
        }

        public override DbConnection CreateConnection() { return new SqlCeConnection(null); }

        public object GetService(Type serviceType)
        {
            return serviceType == typeof(DbProviderServices) ? SqlCeProviderServices.Instance : null;
        }
    }

    internal class SqlCeProviderServices : DbProviderServices
    {
        internal static readonly SqlCeProviderServices Instance = new SqlCeProviderServices();

        protected override string GetDbProviderManifestToken(DbConnection connection) { return "4.0"; }
        protected override DbProviderManifest GetDbProviderManifest(string manifestToken) { return new SqlCeProviderManifest(); }

        /// <summary>
        /// Only each parameter's name is copied from the tree, not its type or size as the real
        /// provider sets them, and the Returning part of insert and update trees is never read, so
        /// values the store generates are not read back as they are with SQL Server Compact.
        /// </summary>
        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var command = new SqlCeCommand(null, null);
            foreach (var parameter in commandTree.Parameters)
            {
                var storeParameter = command.CreateParameter();
                storeParameter.ParameterName = parameter.Key;
                command.Parameters.Add(storeParameter);
            }
            command.CommandText = new SqlGenerator(command).Generate(commandTree);
            return CreateCommandDefinition(command);
        }
    }

    internal class SqlCeProviderManifest : DbXmlEnabledProviderManifest
    {
        /// <summary>
        /// Declares only the int and nvarchar store types, where the real SQL Server Compact
        /// manifest declares many more, so a storage model that uses any other type fails to load
        /// over this stub.
        /// </summary>
        private const string Xml = @"<ProviderManifest Namespace=""SqlServerCe"" xmlns=""http://schemas.microsoft.com/ado/2006/04/edm/providermanifest"">
  <Types>
    <Type Name=""int"" PrimitiveTypeKind=""Int32"" />
    <Type Name=""nvarchar"" PrimitiveTypeKind=""String"">
      <FacetDescriptions>
        <MaxLength Minimum=""1"" Maximum=""4000"" DefaultValue=""4000"" Constant=""false"" />
        <Unicode DefaultValue=""true"" Constant=""true"" />
        <FixedLength DefaultValue=""false"" Constant=""true"" />
      </FacetDescriptions>
    </Type>
  </Types>
</ProviderManifest>";

        public SqlCeProviderManifest() : base(XmlReader.Create(new StringReader(Xml))) { }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            var kind = ((PrimitiveType)storeType.EdmType).PrimitiveTypeKind;
            return TypeUsage.CreateDefaultTypeUsage(PrimitiveType.GetEdmPrimitiveType(kind));
        }

        /// <summary>
        /// Throws for every type, where the real provider maps each EDM primitive type to a SQL
        /// Server Compact store type.
        /// </summary>
        public override TypeUsage GetStoreType(TypeUsage edmType) { throw new NotSupportedException(); }
        /// <summary>
        /// Throws for every information type, where the real provider returns its store schema
        /// definition and mapping.
        /// </summary>
        protected override XmlReader GetDbInformation(string informationType) { throw new NotSupportedException(); }
    }

    // Writes SQLite's SQL for the command trees of these jobs; each constant becomes a parameter.
    internal class SqlGenerator
    {
        private readonly SqlCeCommand command;

        internal SqlGenerator(SqlCeCommand command)
        {
            this.command = command;
        }

        internal string Generate(DbCommandTree tree)
        {
            if (tree is DbQueryCommandTree)
            {
                return Sql(((DbQueryCommandTree)tree).Query);
            }
            var target = ((DbModificationCommandTree)tree).Target;
            string table = ((DbScanExpression)target.Expression).Target.Name + " AS " + target.VariableName;
            if (tree is DbInsertCommandTree)
            {
                var clauses = ((DbInsertCommandTree)tree).SetClauses.Cast<DbSetClause>();
                return "INSERT INTO " + table + " (" + string.Join(", ", clauses.Select(c => Column(c.Property))) + ") VALUES ("
                    + string.Join(", ", clauses.Select(c => Sql(c.Value))) + ")";
            }
            if (tree is DbUpdateCommandTree)
            {
                var update = (DbUpdateCommandTree)tree;
                return "UPDATE " + table + " SET " + string.Join(", ", update.SetClauses.Cast<DbSetClause>().Select(c => Column(c.Property) + " = " + Sql(c.Value)))
                    + " WHERE " + Sql(update.Predicate);
            }
            return "DELETE FROM " + table + " WHERE " + Sql(((DbDeleteCommandTree)tree).Predicate);
        }

        private static string Column(DbExpression property)
        {
            return ((DbPropertyExpression)property).Property.Name;
        }

        private string Sql(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Project:
                    var project = (DbProjectExpression)e;
                    return "SELECT " + Sql(project.Projection) + " FROM (" + Sql(project.Input.Expression) + ") AS " + project.Input.VariableName;
                case DbExpressionKind.NewInstance:
                    return string.Join(", ", ((DbNewInstanceExpression)e).Arguments.Select(Sql));
                case DbExpressionKind.Limit:
                    var limit = (DbLimitExpression)e;
                    return "SELECT * FROM (" + Sql(limit.Argument) + ") LIMIT " + Sql(limit.Limit);
                case DbExpressionKind.Filter:
                    var filter = (DbFilterExpression)e;
                    return "SELECT * FROM (" + Sql(filter.Input.Expression) + ") AS " + filter.Input.VariableName + " WHERE " + Sql(filter.Predicate);
                case DbExpressionKind.Scan:
                    return "SELECT * FROM " + ((DbScanExpression)e).Target.Name;
                case DbExpressionKind.Equals:
                    var comparison = (DbComparisonExpression)e;
                    return Sql(comparison.Left) + " = " + Sql(comparison.Right);
                case DbExpressionKind.Property:
                    var property = (DbPropertyExpression)e;
                    return Sql(property.Instance) + "." + property.Property.Name;
                case DbExpressionKind.VariableReference:
                    return ((DbVariableReferenceExpression)e).VariableName;
                case DbExpressionKind.ParameterReference:
                    return "@" + ((DbParameterReferenceExpression)e).ParameterName;
                case DbExpressionKind.Null:
                    return "NULL";
                case DbExpressionKind.Constant:
                    var parameter = command.CreateParameter();
                    parameter.ParameterName = "p" + command.Parameters.Count;
                    parameter.Value = ((DbConstantExpression)e).Value;
                    command.Parameters.Add(parameter);
                    return "@" + parameter.ParameterName;
            }
            // Any expression kind not handled above ends here, where the real SQL Server Compact
            // generator covers the full set of command tree expressions.
            throw new NotSupportedException(e.ExpressionKind.ToString());
        }
    }
}
