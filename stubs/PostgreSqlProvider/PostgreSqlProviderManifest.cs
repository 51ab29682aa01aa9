// Part of the stand-in for the EF6 PostgreSQL provider (see PostgreSqlProviderServices.cs):
// the store types that the model uses and their Entity Framework counterparts.
using System;
using System.Data.Entity.Core;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Metadata.Edm;
using System.IO;
using System.Linq;
using System.Xml;

namespace PostgreSqlProvider
{
    public class PostgreSqlProviderManifest : DbXmlEnabledProviderManifest
    {
        public const string Token = "15";

        /// <summary>
        /// The manifest in this stub declares only seven store types (bool, int2, int4, int8,
        /// float8, numeric, text, timestamp), whereas the Npgsql provider's manifest also covers
        /// types such as varchar, bytea, uuid and timestamptz.
        /// </summary>
        private const string Manifest =
            "<ProviderManifest Namespace=\"Npgsql\" xmlns=\"http://schemas.microsoft.com/ado/2006/04/edm/providermanifest\"><Types>" +
            "<Type Name=\"bool\" PrimitiveTypeKind=\"Boolean\" />" +
            "<Type Name=\"int2\" PrimitiveTypeKind=\"Int16\" />" +
            "<Type Name=\"int4\" PrimitiveTypeKind=\"Int32\" />" +
            "<Type Name=\"int8\" PrimitiveTypeKind=\"Int64\" />" +
            "<Type Name=\"float8\" PrimitiveTypeKind=\"Double\" />" +
            "<Type Name=\"numeric\" PrimitiveTypeKind=\"Decimal\"><FacetDescriptions>" +
            "<Precision Minimum=\"1\" Maximum=\"38\" DefaultValue=\"18\" Constant=\"false\" />" +
            "<Scale Minimum=\"0\" Maximum=\"38\" DefaultValue=\"2\" Constant=\"false\" /></FacetDescriptions></Type>" +
            "<Type Name=\"text\" PrimitiveTypeKind=\"String\"><FacetDescriptions>" +
            "<MaxLength DefaultValue=\"1073741823\" Constant=\"true\" />" +
            "<Unicode DefaultValue=\"true\" Constant=\"true\" />" +
            "<FixedLength DefaultValue=\"false\" Constant=\"true\" /></FacetDescriptions></Type>" +
            "<Type Name=\"timestamp\" PrimitiveTypeKind=\"DateTime\"><FacetDescriptions>" +
            "<Precision Minimum=\"0\" Maximum=\"6\" DefaultValue=\"6\" Constant=\"false\" /></FacetDescriptions></Type>" +
            "</Types></ProviderManifest>";

        public PostgreSqlProviderManifest()
            : base(XmlReader.Create(new StringReader(Manifest)))
        {
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            PrimitiveType edmType = PrimitiveType.GetEdmPrimitiveType(((PrimitiveType)storeType.EdmType).PrimitiveTypeKind);
            switch (edmType.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.String:
                    return TypeUsage.CreateStringTypeUsage(edmType, true, false);
                case PrimitiveTypeKind.Decimal:
                    return Facet(storeType, "Precision") == null
                        ? TypeUsage.CreateDecimalTypeUsage(edmType)
                        : TypeUsage.CreateDecimalTypeUsage(edmType, (byte)Facet(storeType, "Precision"), (byte)Facet(storeType, "Scale"));
                case PrimitiveTypeKind.DateTime:
                    return TypeUsage.CreateDateTimeTypeUsage(edmType, null);
                default:
                    return TypeUsage.CreateDefaultTypeUsage(edmType);
            }
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            PrimitiveTypeKind kind = ((PrimitiveType)edmType.EdmType).PrimitiveTypeKind;
            PrimitiveType storeType = GetStoreTypes().FirstOrDefault(x => x.PrimitiveTypeKind == kind);
            if (storeType == null)
            {
                throw new ProviderIncompatibleException("PostgreSQL has no store type for " + kind);
            }
            switch (kind)
            {
                case PrimitiveTypeKind.String:
                    return TypeUsage.CreateStringTypeUsage(storeType, true, false);
                case PrimitiveTypeKind.Decimal:
                    return Facet(edmType, "Precision") == null
                        ? TypeUsage.CreateDecimalTypeUsage(storeType, 18, 2)
                        : TypeUsage.CreateDecimalTypeUsage(storeType, (byte)Facet(edmType, "Precision"), (byte)Facet(edmType, "Scale"));
                case PrimitiveTypeKind.DateTime:
                    return TypeUsage.CreateDateTimeTypeUsage(storeType, null);
                default:
                    return TypeUsage.CreateDefaultTypeUsage(storeType);
            }
        }

        /// <summary>
        /// Every information type gets null here, whereas the Npgsql provider returns the store
        /// schema definition and mapping XML that Entity Framework uses to read database metadata.
        /// </summary>
        protected override XmlReader GetDbInformation(string informationType)
        {
            return null;
        }

        private static object Facet(TypeUsage type, string name)
        {
            Facet facet;
            return type.Facets.TryGetValue(name, false, out facet) && !facet.IsUnbounded ? facet.Value : null;
        }
    }
}
