// Stand-in for Microsoft SQL Server Compact 3.5 (System.Data.SqlServerCe), written for this
// project. It hands the work to SQLite through Mono.Data.Sqlite; the .sdf file is a SQLite file.

using System.Collections.Generic;
using System.Data.Common.CommandTrees;
using System.Data.Metadata.Edm;
using System.Globalization;
using System.Linq;
using System.Text;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Writes SQLite SQL for Entity Framework's command trees: queries (scan, filter, project,
    /// sort, limit, distinct, joins, union all, and the scalar expressions in them) and
    /// insert, update and delete. Every relational expression becomes a SELECT; a value of
    /// the tree is either a SQL expression (string) or a Row of values (an entity, a row or a
    /// join's pair of inputs). Constants other than numbers and booleans are passed as
    /// parameters, so they are stored and compared exactly as parameter values are.
    /// </summary>
    internal sealed class SqlGenerator
    {
        internal sealed class Parameter
        {
            public string Name;
            public DbType DbType;
            public object Value;
        }

        internal sealed class Result
        {
            public string Text;
            public List<Parameter> Parameters;
            public Type[] ColumnTypes;
        }

        private sealed class Row : List<KeyValuePair<string, object>>
        {
            public void Add(string name, object value) => Add(new KeyValuePair<string, object>(name, value));

            public object this[string name] => this.First(m => m.Key == name).Value;
        }

        /// <summary>A SELECT in the making. Row is the FROM clause's row; Output names the selected columns.</summary>
        private sealed class Query
        {
            public string From;
            public bool IsJoin;
            public object Row;
            public readonly List<string> Where = new List<string>();
            public string GroupBy, OrderBy, Limit;
            public bool Distinct;
            public List<KeyValuePair<string, string>> Columns;
            public object Output;
        }

        private readonly List<Parameter> parameters = new List<Parameter>();
        private readonly Dictionary<string, object> scope = new Dictionary<string, object>();
        private int aliases;

        /// <summary>
        /// Unlike SQL CE's provider, which writes its own dialect, this emits SQLite SQL. It also
        /// returns ColumnTypes: the CLR type of each primitive leaf of the result row, in member
        /// order, taken from the query's element type or the Returning expression.
        /// </summary>
        internal static Result Generate(DbCommandTree tree)
        {
            SqlGenerator generator = new SqlGenerator();
            foreach (KeyValuePair<string, TypeUsage> p in tree.Parameters)
                generator.parameters.Add(new Parameter { Name = p.Key, DbType = SqlCeProviderServices.DbTypeOf(p.Value) });
            Result result = new Result { Parameters = generator.parameters };
            TypeUsage resultType = null;
            switch (tree)
            {
                case DbQueryCommandTree query:
                    object output;
                    result.Text = generator.Render(generator.Compile(query.Query), out output);
                    resultType = ((CollectionType)query.Query.ResultType.EdmType).TypeUsage;
                    break;
                case DbInsertCommandTree insert:
                    result.Text = generator.Insert(insert);
                    resultType = insert.Returning?.ResultType;
                    break;
                case DbUpdateCommandTree update:
                    result.Text = generator.Update(update);
                    resultType = update.Returning?.ResultType;
                    break;
                case DbDeleteCommandTree delete:
                    result.Text = generator.Delete(delete);
                    break;
                default:
                    throw new NotSupportedException("Command trees of type " + tree.GetType().Name + " are not supported.");
            }
            if (resultType != null)
            {
                List<Type> types = new List<Type>();
                LeafTypes(resultType, types);
                result.ColumnTypes = types.ToArray();
            }
            return result;
        }

        #region Insert, update, delete

        private string Insert(DbInsertCommandTree tree)
        {
            string table = Table(tree.Target);
            List<DbSetClause> clauses = tree.SetClauses.Cast<DbSetClause>().ToList();
            string sql = clauses.Count == 0
                ? "INSERT INTO " + table + " DEFAULT VALUES"
                : With(tree.Target.VariableName, Columns(tree.Target), () => "INSERT INTO " + table + " (" +
                    string.Join(", ", clauses.Select(c => Quote(((DbPropertyExpression)c.Property).Property.Name))) + ") VALUES (" +
                    string.Join(", ", clauses.Select(c => Sql(c.Value))) + ")");
            // The new row is read back by matching SQLite's rowid against last_insert_rowid(), a
            // SQLite function with no counterpart of that name in SQL CE, whose dialect offers
            // @@IDENTITY instead.
            return sql + Returning(tree.Target, tree.Returning, "rowid = last_insert_rowid()");
        }

        private string Update(DbUpdateCommandTree tree)
        {
            return With(tree.Target.VariableName, Columns(tree.Target), () =>
            {
                List<string> sets = tree.SetClauses.Cast<DbSetClause>()
                    .Select(c => Quote(((DbPropertyExpression)c.Property).Property.Name) + " = " + Sql(c.Value)).ToList();
                if (sets.Count == 0)
                {
                    // Nothing to change, but EF still counts the row: touch its first column.
                    string first = (string)((Row)Columns(tree.Target))[0].Value;
                    sets.Add(first + " = " + first);
                }
                string predicate = Sql(tree.Predicate);
                return "UPDATE " + Table(tree.Target) + " SET " + string.Join(", ", sets) + " WHERE " + predicate +
                    Returning(tree.Target, tree.Returning, predicate);
            });
        }

        private string Delete(DbDeleteCommandTree tree)
        {
            return With(tree.Target.VariableName, Columns(tree.Target), () => "DELETE FROM " + Table(tree.Target) + " WHERE " + Sql(tree.Predicate));
        }

        /// <summary>Server-made values are read back by a SELECT after the change, if it changed a row.</summary>
        private string Returning(DbExpressionBinding target, DbExpression returning, string predicate)
        {
            if (returning == null)
                return string.Empty;
            Query query = new Query { From = Table(target) };
            query.Where.Add("changes() > 0");
            query.Where.Add(predicate);
            Select(query, With(target.VariableName, Columns(target), () => Value(returning)));
            object output;
            return "; " + Render(query, out output);
        }

        private static string Table(DbExpressionBinding target) => Quote(TableName(((DbScanExpression)target.Expression).Target));

        private static object Columns(DbExpressionBinding target)
        {
            Row row = new Row();
            foreach (EdmProperty p in Properties(((DbScanExpression)target.Expression).Target.ElementType))
                row.Add(p.Name, Quote(p.Name));
            return row;
        }

        #endregion

        #region Relational expressions

        private Query Compile(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Scan:
                    {
                        EntitySetBase set = ((DbScanExpression)e).Target;
                        string alias = Alias();
                        Row row = new Row();
                        foreach (EdmProperty p in Properties(set.ElementType))
                            row.Add(p.Name, alias + "." + Quote(p.Name));
                        return new Query { From = Quote(TableName(set)) + " AS " + alias, Row = row };
                    }
                case DbExpressionKind.NewInstance:
                    {
                        // A one-row table, such as {1} under Any() and Count().
                        IList<DbExpression> rows = ((DbNewInstanceExpression)e).Arguments;
                        if (rows.Count != 1)
                            throw new NotSupportedException("Only one-row collection constructors are supported.");
                        return new Query { Row = Value(rows[0]) };
                    }
                case DbExpressionKind.Filter:
                    {
                        DbFilterExpression filter = (DbFilterExpression)e;
                        Query q = Compile(filter.Input.Expression);
                        if (q.Columns != null || q.Limit != null || q.Distinct)
                            q = Wrap(q);
                        q.Where.Add(With(filter.Input.VariableName, q.Row, () => Sql(filter.Predicate)));
                        return q;
                    }
                case DbExpressionKind.Project:
                    {
                        DbProjectExpression project = (DbProjectExpression)e;
                        Query q = Compile(project.Input.Expression);
                        if (q.Columns != null || q.Distinct)
                            q = Wrap(q);
                        Select(q, With(project.Input.VariableName, q.Row, () => Value(project.Projection)));
                        return q;
                    }
                case DbExpressionKind.Sort:
                    {
                        DbSortExpression sort = (DbSortExpression)e;
                        Query q = Compile(sort.Input.Expression);
                        if (q.Columns != null || q.Limit != null || q.Distinct)
                            q = Wrap(q);
                        q.OrderBy = With(sort.Input.VariableName, q.Row, () => string.Join(", ",
                            sort.SortOrder.Select(s => Sql(s.Expression) + (s.Ascending ? " ASC" : " DESC"))));
                        return q;
                    }
                case DbExpressionKind.Limit:
                    {
                        DbLimitExpression limit = (DbLimitExpression)e;
                        Query q = Compile(limit.Argument);
                        if (q.Limit != null)
                            q = Wrap(q);
                        // The row count becomes a trailing LIMIT clause, SQLite's form, where SQL
                        // CE 3.5 writes a row limit as TOP (n) after SELECT.
                        q.Limit = Sql(limit.Limit);
                        return q;
                    }
                case DbExpressionKind.Distinct:
                    {
                        Query q = Compile(((DbDistinctExpression)e).Argument);
                        if (q.Limit != null || q.Distinct)
                            q = Wrap(q);
                        if (q.Columns == null)
                            Select(q, q.Row);
                        q.Distinct = true;
                        return q;
                    }
                case DbExpressionKind.GroupBy:
                    {
                        DbGroupByExpression group = (DbGroupByExpression)e;
                        Query q = Compile(group.Input.Expression);
                        if (q.Columns != null || q.Limit != null || q.Distinct)
                            q = Wrap(q);
                        List<EdmProperty> properties = Properties(((CollectionType)e.ResultType.EdmType).TypeUsage.EdmType).ToList();
                        List<string> values = With(group.Input.VariableName, q.Row, () => With(group.Input.GroupVariableName, q.Row, () =>
                            group.Keys.Select(Sql).Concat(group.Aggregates.Select(Aggregate)).ToList()));
                        Row row = new Row();
                        for (int i = 0; i < values.Count; i++)
                            row.Add(properties[i].Name, values[i]);
                        Select(q, row);
                        if (group.Keys.Count > 0)
                            q.GroupBy = string.Join(", ", values.Take(group.Keys.Count));
                        return q;
                    }
                case DbExpressionKind.InnerJoin:
                case DbExpressionKind.LeftOuterJoin:
                case DbExpressionKind.FullOuterJoin:
                    {
                        DbJoinExpression join = (DbJoinExpression)e;
                        Query left = Source(Compile(join.Left.Expression)), right = Source(Compile(join.Right.Expression));
                        string on = With(join.Left.VariableName, left.Row, () => With(join.Right.VariableName, right.Row, () => Sql(join.JoinCondition)));
                        string kind = e.ExpressionKind == DbExpressionKind.InnerJoin ? " INNER JOIN " :
                            e.ExpressionKind == DbExpressionKind.LeftOuterJoin ? " LEFT OUTER JOIN " : " FULL OUTER JOIN ";
                        return new Query
                        {
                            From = left.From + kind + Nested(right) + " ON " + on,
                            IsJoin = true,
                            Row = new Row { { join.Left.VariableName, left.Row }, { join.Right.VariableName, right.Row } },
                        };
                    }
                case DbExpressionKind.CrossJoin:
                    {
                        Row row = new Row();
                        List<string> from = new List<string>();
                        foreach (DbExpressionBinding input in ((DbCrossJoinExpression)e).Inputs)
                        {
                            Query q = Source(Compile(input.Expression));
                            from.Add(Nested(q));
                            row.Add(input.VariableName, q.Row);
                        }
                        return new Query { From = string.Join(" CROSS JOIN ", from), IsJoin = true, Row = row };
                    }
                case DbExpressionKind.UnionAll:
                    {
                        DbUnionAllExpression union = (DbUnionAllExpression)e;
                        object output, unused;
                        string left = Render(Member(Compile(union.Left)), out output);
                        string right = Render(Member(Compile(union.Right)), out unused);
                        string alias = Alias();
                        return new Query { From = "(" + left + " UNION ALL " + right + ") AS " + alias, Row = Qualify(output, alias) };
                    }
                default:
                    throw new NotSupportedException("The expression " + e.ExpressionKind + " is not supported by the SQL Server Compact stand-in.");
            }
        }

        /// <summary>A query usable as a join's input: a bare FROM clause, or else a subquery.</summary>
        private Query Source(Query q)
        {
            return q.From != null && q.Columns == null && q.Where.Count == 0 && q.OrderBy == null && q.Limit == null && !q.Distinct ? q : Wrap(q);
        }

        /// <summary>A query usable in UNION ALL, which takes no ORDER BY or LIMIT in its members.</summary>
        private Query Member(Query q)
        {
            return q.OrderBy == null && q.Limit == null ? q : Wrap(q);
        }

        private static string Nested(Query q) => q.IsJoin ? "(" + q.From + ")" : q.From;

        private Query Wrap(Query q)
        {
            object output;
            string sql = Render(q, out output);
            string alias = Alias();
            return new Query { From = "(" + sql + ") AS " + alias, Row = Qualify(output, alias) };
        }

        private string Render(Query q, out object output)
        {
            if (q.Columns == null)
                Select(q, q.Row);
            output = q.Output;
            StringBuilder sql = new StringBuilder("SELECT ");
            if (q.Distinct)
                sql.Append("DISTINCT ");
            sql.Append(string.Join(", ", q.Columns.Select(c => c.Key + " AS " + Quote(c.Value))));
            if (q.From != null)
                sql.Append(" FROM ").Append(q.From);
            if (q.Where.Count > 0)
                sql.Append(" WHERE ").Append(string.Join(" AND ", q.Where));
            if (q.GroupBy != null)
                sql.Append(" GROUP BY ").Append(q.GroupBy);
            if (q.OrderBy != null)
                sql.Append(" ORDER BY ").Append(q.OrderBy);
            if (q.Limit != null)
                sql.Append(" LIMIT ").Append(q.Limit);
            return sql.ToString();
        }

        /// <summary>Makes the value the query's select list, one column per leaf, named uniquely.</summary>
        private static void Select(Query q, object value)
        {
            q.Columns = new List<KeyValuePair<string, string>>();
            q.Output = Flatten(value, "C1", q.Columns, new HashSet<string>(StringComparer.OrdinalIgnoreCase));
        }

        private static object Flatten(object value, string name, List<KeyValuePair<string, string>> columns, HashSet<string> names)
        {
            Row row = value as Row;
            if (row == null)
            {
                string unique = name;
                for (int n = 1; !names.Add(unique); n++)
                    unique = name + n.ToString(CultureInfo.InvariantCulture);
                columns.Add(new KeyValuePair<string, string>((string)value, unique));
                return unique;
            }
            Row output = new Row();
            foreach (KeyValuePair<string, object> member in row)
                output.Add(member.Key, Flatten(member.Value, member.Key, columns, names));
            return output;
        }

        private static object Qualify(object output, string alias)
        {
            Row row = output as Row;
            if (row == null)
                return alias + "." + Quote((string)output);
            Row qualified = new Row();
            foreach (KeyValuePair<string, object> member in row)
                qualified.Add(member.Key, Qualify(member.Value, alias));
            return qualified;
        }

        #endregion

        #region Scalar expressions

        private string Sql(DbExpression e)
        {
            object value = Value(e);
            Row row = value as Row;
            // A whole row stands for its first column where a scalar is wanted (IS NULL on a row).
            while (row != null)
            {
                value = row[0].Value;
                row = value as Row;
            }
            return (string)value;
        }

        private object Value(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.VariableReference:
                    return scope[((DbVariableReferenceExpression)e).VariableName];
                case DbExpressionKind.Property:
                    {
                        DbPropertyExpression property = (DbPropertyExpression)e;
                        return ((Row)Value(property.Instance))[property.Property.Name];
                    }
                case DbExpressionKind.NewInstance:
                    {
                        DbNewInstanceExpression instance = (DbNewInstanceExpression)e;
                        Row row = new Row();
                        List<EdmProperty> properties = Properties(instance.ResultType.EdmType).ToList();
                        for (int i = 0; i < properties.Count; i++)
                            row.Add(properties[i].Name, Value(instance.Arguments[i]));
                        return row;
                    }
                case DbExpressionKind.Constant:
                    return Constant((DbConstantExpression)e);
                case DbExpressionKind.Null:
                    return "NULL";
                case DbExpressionKind.ParameterReference:
                    return "@" + ((DbParameterReferenceExpression)e).ParameterName;
                case DbExpressionKind.Cast:
                    return Sql(((DbCastExpression)e).Argument);
                case DbExpressionKind.Equals:
                    return Binary((DbBinaryExpression)e, " = ");
                case DbExpressionKind.NotEquals:
                    return Binary((DbBinaryExpression)e, " <> ");
                case DbExpressionKind.LessThan:
                    return Binary((DbBinaryExpression)e, " < ");
                case DbExpressionKind.LessThanOrEquals:
                    return Binary((DbBinaryExpression)e, " <= ");
                case DbExpressionKind.GreaterThan:
                    return Binary((DbBinaryExpression)e, " > ");
                case DbExpressionKind.GreaterThanOrEquals:
                    return Binary((DbBinaryExpression)e, " >= ");
                case DbExpressionKind.And:
                    return Binary((DbBinaryExpression)e, " AND ");
                case DbExpressionKind.Or:
                    return Binary((DbBinaryExpression)e, " OR ");
                case DbExpressionKind.Not:
                    return "(NOT " + Sql(((DbNotExpression)e).Argument) + ")";
                case DbExpressionKind.IsNull:
                    return "(" + Sql(((DbIsNullExpression)e).Argument) + " IS NULL)";
                case DbExpressionKind.Like:
                    {
                        DbLikeExpression like = (DbLikeExpression)e;
                        return "(" + Sql(like.Argument) + " LIKE " + Sql(like.Pattern) +
                            (like.Escape.ExpressionKind == DbExpressionKind.Null ? ")" : " ESCAPE " + Sql(like.Escape) + ")");
                    }
                case DbExpressionKind.Case:
                    {
                        DbCaseExpression c = (DbCaseExpression)e;
                        StringBuilder sql = new StringBuilder("CASE");
                        for (int i = 0; i < c.When.Count; i++)
                            sql.Append(" WHEN ").Append(Sql(c.When[i])).Append(" THEN ").Append(Sql(c.Then[i]));
                        return sql.Append(" ELSE ").Append(Sql(c.Else)).Append(" END").ToString();
                    }
                case DbExpressionKind.Plus:
                case DbExpressionKind.Minus:
                case DbExpressionKind.Multiply:
                case DbExpressionKind.Divide:
                case DbExpressionKind.Modulo:
                    {
                        IList<DbExpression> arguments = ((DbArithmeticExpression)e).Arguments;
                        string op = e.ExpressionKind == DbExpressionKind.Plus ? " + " : e.ExpressionKind == DbExpressionKind.Minus ? " - " :
                            e.ExpressionKind == DbExpressionKind.Multiply ? " * " : e.ExpressionKind == DbExpressionKind.Divide ? " / " : " % ";
                        return "(" + Sql(arguments[0]) + op + Sql(arguments[1]) + ")";
                    }
                case DbExpressionKind.UnaryMinus:
                    return "(-" + Sql(((DbArithmeticExpression)e).Arguments[0]) + ")";
                case DbExpressionKind.Element:
                    return "(" + Subquery(((DbElementExpression)e).Argument) + ")";
                case DbExpressionKind.IsEmpty:
                    return "(NOT EXISTS (" + Subquery(((DbIsEmptyExpression)e).Argument) + "))";
                default:
                    // Every DbFunctionExpression, such as a string, date or math function, lands
                    // here and throws, as does any other kind not listed above. SQL CE's provider
                    // translates EF's canonical functions instead.
                    throw new NotSupportedException("The expression " + e.ExpressionKind + (e is DbFunctionExpression f ? " " + f.Function.FullName : "") + " is not supported by the SQL Server Compact stand-in.");
            }
        }

        private string Aggregate(DbAggregate aggregate)
        {
            string name = ((DbFunctionAggregate)aggregate).Function.Name;
            string function = name == "BigCount" ? "COUNT" : name == "Average" ? "AVG" : name.ToUpperInvariant();
            return function + "(" + (((DbFunctionAggregate)aggregate).Distinct ? "DISTINCT " : "") + Sql(aggregate.Arguments[0]) + ")";
        }

        private string Binary(DbBinaryExpression e, string op) => "(" + Sql(e.Left) + op + Sql(e.Right) + ")";

        private string Subquery(DbExpression e)
        {
            object output;
            return Render(Compile(e), out output);
        }

        private string Constant(DbConstantExpression e)
        {
            switch (e.Value)
            {
                case bool b:
                    return b ? "1" : "0";
                case byte _:
                case short _:
                case int _:
                case long _:
                    return Convert.ToString(e.Value, CultureInfo.InvariantCulture);
                default:
                    Parameter p = new Parameter
                    {
                        Name = "sqlce" + parameters.Count.ToString(CultureInfo.InvariantCulture),
                        DbType = SqlCeProviderServices.DbTypeOf(e.ResultType),
                        Value = e.Value,
                    };
                    parameters.Add(p);
                    return "@" + p.Name;
            }
        }

        #endregion

        private T With<T>(string variable, object value, Func<T> action)
        {
            object saved;
            bool shadowed = scope.TryGetValue(variable, out saved);
            scope[variable] = value;
            try
            {
                return action();
            }
            finally
            {
                if (shadowed)
                    scope[variable] = saved;
                else
                    scope.Remove(variable);
            }
        }

        private string Alias() => "[t" + (++aliases).ToString(CultureInfo.InvariantCulture) + "]";

        private static string Quote(string name) => "[" + name.Replace("]", "]]") + "]";

        private static IEnumerable<EdmProperty> Properties(EdmType type) => ((StructuralType)type).Members.OfType<EdmProperty>();

        private static string TableName(EntitySetBase set)
        {
            MetadataProperty table;
            return set.MetadataProperties.TryGetValue("Table", false, out table) && table.Value is string name && name.Length > 0 ? name : set.Name;
        }

        private static void LeafTypes(TypeUsage type, List<Type> types)
        {
            PrimitiveType primitive = type.EdmType as PrimitiveType;
            if (primitive != null)
                types.Add(primitive.ClrEquivalentType);
            else
                foreach (EdmProperty p in Properties(type.EdmType))
                    LeafTypes(p.TypeUsage, types);
        }
    }
}
