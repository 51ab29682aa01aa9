// Stand-in for the Entity Framework 6 provider for PostgreSQL (EntityFramework6.Npgsql), which
// cannot be had here: it turns EF6 command trees into PostgreSQL and hands them to Npgsql.
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using Npgsql;

namespace PostgreSqlProvider
{
    public class PostgreSqlProviderServices : DbProviderServices
    {
        public const string InvariantName = "Npgsql";

        public static readonly PostgreSqlProviderServices Instance = new PostgreSqlProviderServices();

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            DbCommand command = NpgsqlFactory.Instance.CreateCommand();
            PostgreSqlGenerator generator = new PostgreSqlGenerator(command, providerManifest);
            command.CommandText = generator.Generate(commandTree);
            foreach (var parameter in commandTree.Parameters)
            {
                generator.AddParameter(parameter.Key, parameter.Value, null);
            }
            return CreateCommandDefinition(command);
        }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            // The stub always gives the fixed token and never looks at the connection, whereas the
            // Npgsql provider derives the token from the server version.
            return PostgreSqlProviderManifest.Token;
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return new PostgreSqlProviderManifest();
        }
    }
}
