// Part of the stand-in for the EF6 PostgreSQL provider (see PostgreSqlProviderServices.cs):
// writes the PostgreSQL text of a command tree. Each relational expression becomes a SELECT
// whose columns carry the names of its row's properties; constants become command parameters.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Globalization;
using System.Linq;

namespace PostgreSqlProvider
{
    internal class PostgreSqlGenerator
    {
        private static readonly Dictionary<DbExpressionKind, string> Operators = new Dictionary<DbExpressionKind, string>
        {
            { DbExpressionKind.Equals, " = " }, { DbExpressionKind.NotEquals, " <> " },
            { DbExpressionKind.LessThan, " < " }, { DbExpressionKind.LessThanOrEquals, " <= " },
            { DbExpressionKind.GreaterThan, " > " }, { DbExpressionKind.GreaterThanOrEquals, " >= " },
            { DbExpressionKind.And, " AND " }, { DbExpressionKind.Or, " OR " },
            { DbExpressionKind.Plus, " + " }, { DbExpressionKind.Minus, " - " },
            { DbExpressionKind.Multiply, " * " }, { DbExpressionKind.Divide, " / " }, { DbExpressionKind.Modulo, " % " }
        };

        private static readonly Dictionary<string, string> CanonicalFunctions = new Dictionary<string, string>
        {
            { "ToLower", "lower({0})" }, { "ToUpper", "upper({0})" }, { "Trim", "trim({0})" },
            { "Length", "char_length({0})" }, { "Concat", "({0} || {1})" }, { "CurrentDateTime", "LOCALTIMESTAMP" }
        };

        private readonly DbCommand command;

        private readonly DbProviderManifest manifest;

        public PostgreSqlGenerator(DbCommand command, DbProviderManifest manifest)
        {
            this.command = command;
            this.manifest = manifest;
        }

        public string Generate(DbCommandTree tree)
        {
            if (tree is DbQueryCommandTree)
            {
                return Sql(((DbQueryCommandTree)tree).Query);
            }
            if (tree is DbInsertCommandTree)
            {
                DbInsertCommandTree insert = (DbInsertCommandTree)tree;
                return "INSERT INTO " + Target(insert.Target)
                    + " (" + string.Join(", ", insert.SetClauses.Cast<DbSetClause>().Select(x => Quote(((DbPropertyExpression)x.Property).Property.Name))) + ")"
                    + " VALUES (" + string.Join(", ", insert.SetClauses.Cast<DbSetClause>().Select(x => Sql(x.Value))) + ")"
                    + Returning(insert.Returning);
            }
            if (tree is DbUpdateCommandTree)
            {
                DbUpdateCommandTree update = (DbUpdateCommandTree)tree;
                return "UPDATE " + Target(update.Target)
                    + " SET " + string.Join(", ", update.SetClauses.Cast<DbSetClause>().Select(x => Quote(((DbPropertyExpression)x.Property).Property.Name) + " = " + Sql(x.Value)))
                    + " WHERE " + Sql(update.Predicate)
                    + Returning(update.Returning);
            }
            if (tree is DbDeleteCommandTree)
            {
                DbDeleteCommandTree delete = (DbDeleteCommandTree)tree;
                return "DELETE FROM " + Target(delete.Target) + " WHERE " + Sql(delete.Predicate);
            }
            EdmFunction function = ((DbFunctionCommandTree)tree).EdmFunction;
            return "SELECT * FROM " + Quote(function.Schema ?? "public") + "." + Quote(function.StoreFunctionNameAttribute ?? function.Name)
                + "(" + string.Join(", ", function.Parameters.Select(x => "@" + x.Name)) + ")";
        }

        public string AddParameter(string name, TypeUsage type, object value)
        {
            if (!command.Parameters.Contains(name))
            {
                DbParameter parameter = command.CreateParameter();
                parameter.ParameterName = name;
                parameter.DbType = DbTypeOf(((PrimitiveType)type.EdmType).PrimitiveTypeKind);
                parameter.Value = value ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
            return "@" + name;
        }

        private string Sql(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Scan:
                    return "SELECT * FROM " + Table((DbScanExpression)e);
                case DbExpressionKind.Filter:
                    DbFilterExpression filter = (DbFilterExpression)e;
                    return "SELECT * FROM " + From(filter.Input) + " WHERE " + Sql(filter.Predicate);
                case DbExpressionKind.Project:
                    DbProjectExpression project = (DbProjectExpression)e;
                    return "SELECT " + Columns(project.Projection) + " FROM " + From(project.Input);
                case DbExpressionKind.Limit:
                    DbLimitExpression limit = (DbLimitExpression)e;
                    return "SELECT * FROM (" + Sql(limit.Argument) + ") AS " + Quote("limit") + " LIMIT " + Sql(limit.Limit);
                case DbExpressionKind.Element:
                    return "(" + Sql(((DbElementExpression)e).Argument) + ")";
                case DbExpressionKind.IsEmpty:
                    return "NOT EXISTS (" + Sql(((DbIsEmptyExpression)e).Argument) + ")";
                case DbExpressionKind.NewInstance:
                    DbNewInstanceExpression instance = (DbNewInstanceExpression)e;
                    return instance.ResultType.EdmType is CollectionType
                        ? string.Join(" UNION ALL ", instance.Arguments.Select(x => "SELECT " + Columns(x)))
                        : Columns(e);
                case DbExpressionKind.Property:
                    DbPropertyExpression property = (DbPropertyExpression)e;
                    return Sql(property.Instance) + "." + Quote(property.Property.Name);
                case DbExpressionKind.VariableReference:
                    return Quote(((DbVariableReferenceExpression)e).VariableName);
                case DbExpressionKind.ParameterReference:
                    return "@" + ((DbParameterReferenceExpression)e).ParameterName;
                case DbExpressionKind.Constant:
                    return AddParameter("p" + command.Parameters.Count, e.ResultType, ((DbConstantExpression)e).Value);
                case DbExpressionKind.Null:
                    return "CAST(NULL AS " + StoreTypeName(e.ResultType) + ")";
                case DbExpressionKind.IsNull:
                    return "(" + Sql(((DbIsNullExpression)e).Argument) + " IS NULL)";
                case DbExpressionKind.Not:
                    return "(NOT " + Sql(((DbNotExpression)e).Argument) + ")";
                case DbExpressionKind.UnaryMinus:
                    return "(-" + Sql(((DbArithmeticExpression)e).Arguments[0]) + ")";
                case DbExpressionKind.Plus:
                case DbExpressionKind.Minus:
                case DbExpressionKind.Multiply:
                case DbExpressionKind.Divide:
                case DbExpressionKind.Modulo:
                    DbArithmeticExpression arithmetic = (DbArithmeticExpression)e;
                    return "(" + Sql(arithmetic.Arguments[0]) + Operators[e.ExpressionKind] + Sql(arithmetic.Arguments[1]) + ")";
                case DbExpressionKind.And:
                case DbExpressionKind.Or:
                case DbExpressionKind.Equals:
                case DbExpressionKind.NotEquals:
                case DbExpressionKind.LessThan:
                case DbExpressionKind.LessThanOrEquals:
                case DbExpressionKind.GreaterThan:
                case DbExpressionKind.GreaterThanOrEquals:
                    DbBinaryExpression binary = (DbBinaryExpression)e;
                    return "(" + Sql(binary.Left) + Operators[e.ExpressionKind] + Sql(binary.Right) + ")";
                case DbExpressionKind.Case:
                    DbCaseExpression caseExpression = (DbCaseExpression)e;
                    return "CASE" + string.Concat(caseExpression.When.Select((x, i) => " WHEN " + Sql(x) + " THEN " + Sql(caseExpression.Then[i])))
                        + " ELSE " + Sql(caseExpression.Else) + " END";
                case DbExpressionKind.Cast:
                    return "CAST(" + Sql(((DbCastExpression)e).Argument) + " AS " + StoreTypeName(e.ResultType) + ")";
                case DbExpressionKind.Function:
                    return Function((DbFunctionExpression)e);
                default:
                    // This stub translates only the expression kinds listed above and throws
                    // NotSupportedException for the rest, such as sorts, joins, grouping and skip,
                    // which the EF6 PostgreSQL provider it imitates does translate.
                    throw new NotSupportedException("The PostgreSQL provider cannot translate " + e.ExpressionKind + " expressions.");
            }
        }

        private string Function(DbFunctionExpression e)
        {
            string[] arguments = e.Arguments.Select(Sql).ToArray();
            string pattern;
            if (e.Function.NamespaceName == "Edm" && CanonicalFunctions.TryGetValue(e.Function.Name, out pattern))
            {
                return string.Format(CultureInfo.InvariantCulture, pattern, arguments);
            }
            if (e.Function.NamespaceName == "Edm")
            {
                // Only six canonical functions are mapped here, and any other Edm function throws.
                // The provider it imitates also translates canonical functions such as Substring,
                // IndexOf and date parts.
                throw new NotSupportedException("The PostgreSQL provider cannot translate the function " + e.Function.Name + ".");
            }
            return (e.Function.Schema == null ? string.Empty : Quote(e.Function.Schema) + ".") + Quote(e.Function.StoreFunctionNameAttribute ?? e.Function.Name)
                + "(" + string.Join(", ", arguments) + ")";
        }

        private string Columns(DbExpression e)
        {
            DbNewInstanceExpression row = e as DbNewInstanceExpression;
            if (row == null || !(row.ResultType.EdmType is RowType))
            {
                return Sql(e) + " AS " + Quote("value");
            }
            RowType type = (RowType)row.ResultType.EdmType;
            return string.Join(", ", row.Arguments.Select((x, i) => Sql(x) + " AS " + Quote(type.Properties[i].Name)));
        }

        private string From(DbExpressionBinding binding)
        {
            return (binding.Expression is DbScanExpression ? Table((DbScanExpression)binding.Expression) : "(" + Sql(binding.Expression) + ")")
                + " AS " + Quote(binding.VariableName);
        }

        private string Target(DbExpressionBinding target)
        {
            return Table((DbScanExpression)target.Expression) + " AS " + Quote(target.VariableName);
        }

        private string Returning(DbExpression returning)
        {
            return returning == null ? string.Empty : " RETURNING " + Columns(returning);
        }

        private static string Table(DbScanExpression scan)
        {
            return Quote(scan.Target.Schema ?? "public") + "." + Quote(scan.Target.Table ?? scan.Target.Name);
        }

        private string StoreTypeName(TypeUsage type)
        {
            return manifest.GetStoreType(type).EdmType.Name;
        }

        private static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        private static DbType DbTypeOf(PrimitiveTypeKind kind)
        {
            switch (kind)
            {
                case PrimitiveTypeKind.Boolean: return DbType.Boolean;
                case PrimitiveTypeKind.Int16: return DbType.Int16;
                case PrimitiveTypeKind.Int32: return DbType.Int32;
                case PrimitiveTypeKind.Int64: return DbType.Int64;
                case PrimitiveTypeKind.Decimal: return DbType.Decimal;
                case PrimitiveTypeKind.Double: return DbType.Double;
                case PrimitiveTypeKind.DateTime: return DbType.DateTime;
                default: return DbType.String;
            }
        }
    }
}
