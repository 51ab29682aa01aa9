namespace GiftCardTransaction.Entities
{
    using System.Data.Entity;
    using Npgsql;
    using PostgreSqlProvider;

    /// <summary>
    /// Registers the PostgreSQL provider under Npgsql's invariant name; the database exists
    /// already (db/schema.sql), so Entity Framework does not try to create it.
    /// </summary>
    public class GiftCardDbConfiguration : DbConfiguration
    {
        public GiftCardDbConfiguration()
        {
            // Factory and services are registered under the same invariant name, which is how
            // Entity Framework pairs them for this provider.
            SetProviderFactory(PostgreSqlProviderServices.InvariantName, NpgsqlFactory.Instance);
            SetProviderServices(PostgreSqlProviderServices.InvariantName, PostgreSqlProviderServices.Instance);
            SetDatabaseInitializer<GiftCardDataContextEntities>(null);
        }
    }
}
