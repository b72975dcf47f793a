// Stand-in for an Entity Framework 6 provider for SQLite: turns the command trees that the site's
// queries and SaveChanges make into SQLite SQL over Mono.Data.Sqlite, every value as a command
// parameter. Any other kind of tree or expression throws NotSupportedException.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.IO;
using System.Linq;
using System.Xml;
using Mono.Data.Sqlite;

namespace FenleTix.Stubs
{
    public class SqliteProviderServices : DbProviderServices
    {
        public static readonly SqliteProviderServices Instance = new SqliteProviderServices();

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return "sqlite3";
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return new Manifest();
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var cmd = new SqliteCommand();
            foreach (var p in commandTree.Parameters)
            {
                cmd.Parameters.AddWithValue(p.Key, null);
            }
            cmd.CommandText = new SqlGen { cmd = cmd }.Tree(commandTree);
            return CreateCommandDefinition(cmd);
        }
    }

    class Manifest : DbXmlEnabledProviderManifest
    {
        /// <summary>
        /// Declares only two store types, integer as Int32 and text as String, where a full SQLite
        /// provider for EF6 maps more kinds; because of this, GetStoreType's Single throws for any
        /// other property type.
        /// </summary>
        public Manifest()
            : base(XmlReader.Create(new StringReader("<ProviderManifest Namespace='SQLite' xmlns='http://schemas.microsoft.com/ado/2006/04/edm/providermanifest'><Types>"
                + "<Type Name='integer' PrimitiveTypeKind='Int32'/><Type Name='text' PrimitiveTypeKind='String'><FacetDescriptions><MaxLength DefaultValue='2147483647' Constant='true'/>"
                + "<Unicode DefaultValue='true' Constant='true'/><FixedLength DefaultValue='false' Constant='true'/></FacetDescriptions></Type></Types></ProviderManifest>")))
        {
        }

        protected override XmlReader GetDbInformation(string informationType)
        {
            // Throws for every information type, where a full provider returns its store schema
            // definition and mapping XML.
            throw new NotSupportedException(informationType);
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            return TypeUsage.CreateDefaultTypeUsage(PrimitiveType.GetEdmPrimitiveType(((PrimitiveType)storeType.EdmType).PrimitiveTypeKind));
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            return TypeUsage.CreateDefaultTypeUsage(GetStoreTypes().Single(t => t.PrimitiveTypeKind == ((PrimitiveType)edmType.EdmType).PrimitiveTypeKind));
        }
    }

    class SqlGen
    {
        public SqliteCommand cmd;
        string groupVar, groupAlias;

        public string Tree(DbCommandTree tree)
        {
            switch (tree)
            {
                case DbQueryCommandTree q:
                    return Select(q.Query);
                case DbInsertCommandTree i:
                    return "INSERT INTO " + Table(i.Target.Expression) + " (" + Join(i.SetClauses, s => Name(s.Property)) + ") VALUES (" + Join(i.SetClauses, s => Sql(s.Value))
                        + "); SELECT " + Columns(i.Returning) + " FROM " + From(i.Target.Expression, i.Target.VariableName) + " WHERE rowid = last_insert_rowid()";
                case DbUpdateCommandTree u:
                    return "UPDATE " + From(u.Target.Expression, u.Target.VariableName) + " SET " + Join(u.SetClauses, s => Name(s.Property) + " = " + Sql(s.Value)) + " WHERE " + Sql(u.Predicate);
                case DbDeleteCommandTree d:
                    return "DELETE FROM " + From(d.Target.Expression, d.Target.VariableName) + " WHERE " + Sql(d.Predicate);
            }
            throw new NotSupportedException(tree.CommandTreeKind.ToString());
        }

        static string Join(IEnumerable<DbModificationClause> clauses, Func<DbSetClause, string> sql)
        {
            return string.Join(", ", clauses.Cast<DbSetClause>().Select(sql));
        }

        static string Name(object name)
        {
            return "[" + ((name as DbPropertyExpression)?.Property.Name ?? name) + "]";
        }

        static string Table(DbExpression scan)
        {
            var set = (EntitySet)((DbScanExpression)scan).Target;
            return Name(set.Table ?? set.Name);
        }

        string From(DbExpression e, string variable)
        {
            return (e is DbScanExpression ? Table(e) : "(" + Select(e) + ")") + " AS " + Name(variable);
        }

        string Columns(DbExpression e)
        {
            var n = e as DbNewInstanceExpression ?? throw new NotSupportedException(e.ExpressionKind.ToString());
            var members = ((StructuralType)n.ResultType.EdmType).Members;
            return string.Join(", ", n.Arguments.Select((a, i) => Sql(a) + " AS " + Name(members[i].Name)));
        }

        string Select(DbExpression e)
        {
            switch (e)
            {
                case DbScanExpression s:
                    return "SELECT * FROM " + Table(s);
                case DbFilterExpression f:
                    return "SELECT * FROM " + From(f.Input.Expression, f.Input.VariableName) + " WHERE " + Sql(f.Predicate);
                case DbProjectExpression p:
                    return "SELECT " + Columns(p.Projection) + " FROM " + From(p.Input.Expression, p.Input.VariableName);
                case DbLimitExpression l:
                    return Select(l.Argument) + " LIMIT " + Sql(l.Limit);
                // Only whole-set aggregates without GROUP BY keys are translated; any keyed
                // grouping throws here, unlike a full provider.
                case DbGroupByExpression g when g.Keys.Count == 0:
                    var names = ((RowType)((CollectionType)g.ResultType.EdmType).TypeUsage.EdmType).Properties;
                    groupVar = g.Input.GroupVariableName;
                    groupAlias = g.Input.VariableName;
                    return "SELECT " + string.Join(", ", g.Aggregates.Cast<DbFunctionAggregate>().Select((a, i) => Aggregate(a.Function.Name) + "(" + Sql(a.Arguments[0]) + ") AS " + Name(names[i].Name)))
                        + " FROM " + From(g.Input.Expression, g.Input.VariableName);
            }
            throw new NotSupportedException(e.ExpressionKind.ToString());
        }

        static string Aggregate(string function)
        {
            // Only COUNT and MAX are translated; Sum, Min, Average and the rest throw
            // NotSupportedException here.
            return function == "Count" || function == "Max" ? function.ToUpperInvariant() : throw new NotSupportedException(function);
        }

        string Sql(DbExpression e)
        {
            switch (e)
            {
                case DbPropertyExpression p when p.Instance is DbVariableReferenceExpression v:
                    return Name(v.VariableName == groupVar ? groupAlias : v.VariableName) + "." + Name(p);
                case DbParameterReferenceExpression r:
                    return "@" + r.ParameterName;
                case DbConstantExpression c:
                    return "@" + cmd.Parameters.AddWithValue("c" + cmd.Parameters.Count, c.Value).ParameterName;
                case DbNullExpression n:
                    return "NULL";
                case DbIsNullExpression i:
                    return "(" + Sql(i.Argument) + " IS NULL)";
                case DbAndExpression a:
                    return "(" + Sql(a.Left) + " AND " + Sql(a.Right) + ")";
                case DbOrExpression o:
                    return "(" + Sql(o.Left) + " OR " + Sql(o.Right) + ")";
                case DbComparisonExpression q when q.ExpressionKind == DbExpressionKind.Equals:
                    return "(" + Sql(q.Left) + " = " + Sql(q.Right) + ")";
            }
            throw new NotSupportedException(e.ExpressionKind.ToString());
        }
    }
}
