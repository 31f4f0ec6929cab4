// Stand-in for outside code: the Dot.StreamObject ORM, a small working replacement on PostgreSQL.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Ixlelin.Framework.Util;
using Npgsql;

namespace Dot.StreamObject
{
    /// <summary>Maps an entity property to TABLE.COLUMN; also names a column of a query.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class AttributeMapping : Attribute
    {
        public string TableName { get; set; }
        public string ColumnName { get; set; }
        public string Name { get; set; }
    }

    public class EntityObject
    {
        /// <summary>True once the entity was read from, or written to, the database.</summary>
        public bool Verified { get; set; }
    }

    static class EntityMap
    {
        internal static List<(PropertyInfo Property, AttributeMapping Mapping)> Of(Type type)
        {
            return type.GetProperties()
                .Select(p => (p, p.GetCustomAttribute<AttributeMapping>()))
                .Where(m => m.Item2 != null).ToList();
        }

        internal static string Table(List<(PropertyInfo Property, AttributeMapping Mapping)> map)
        {
            return map[0].Mapping.TableName;
        }

        internal static string Columns(List<(PropertyInfo Property, AttributeMapping Mapping)> map)
        {
            return string.Join(", ", map.Select(m => m.Mapping.ColumnName));
        }
    }

    /// <summary>
    /// One connection to the database named in the settings. A writeable context holds one
    /// transaction, begun at first use and again after Commit or RollBack; any other context opens
    /// and closes its connection around each call.
    /// </summary>
    public class StreamContext
    {
        static readonly Dictionary<string, List<string>> _Keys = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        readonly string _ConnectionString;
        NpgsqlConnection _Connection;
        NpgsqlTransaction _Transaction;

        /// <summary>The values of the statement that the next QueryRows opens (set by ZZQLite.Make).</summary>
        internal List<object> Values = new List<object>();

        public StreamContext(string dbName)
        {
            _ConnectionString = ZZGeneral.ConnectionString(dbName);
        }

        public bool Writeable { get; set; }

        public void Commit()
        {
            if (_Transaction != null) _Transaction.Commit();
            _Transaction = null;
        }

        public void RollBack()
        {
            if (_Transaction != null) _Transaction.Rollback();
            _Transaction = null;
        }

        public void Close()
        {
            if (_Transaction != null) _Transaction.Dispose();
            if (_Connection != null) _Connection.Dispose();
            _Transaction = null;
            _Connection = null;
        }

        internal static string Parameter(List<object> values, object value)
        {
            values.Add(value);
            return "@p" + (values.Count - 1);
        }

        List<T> Read<T>(string sql, IList<object> values, int top, Func<NpgsqlDataReader, T> row)
        {
            var connection = _Connection ?? new NpgsqlConnection(_ConnectionString);
            try
            {
                if (connection.State != ConnectionState.Open) connection.Open();
                if (Writeable && _Transaction == null) _Transaction = connection.BeginTransaction();
                using (var command = new NpgsqlCommand(sql, connection, _Transaction))
                {
                    for (int i = 0; i < values.Count; i++) command.Parameters.AddWithValue("p" + i, values[i] ?? DBNull.Value);
                    var rows = new List<T>();
                    using (var reader = command.ExecuteReader())
                        while ((top <= 0 || rows.Count < top) && reader.Read()) rows.Add(row(reader));
                    return rows;
                }
            }
            finally
            {
                if (Writeable) _Connection = connection;
                else connection.Dispose();
            }
        }

        internal List<object[]> Query(string sql, IList<object> values, int top = 0)
        {
            return Read(sql, values, top, reader =>
            {
                var row = new object[reader.FieldCount];
                reader.GetValues(row);
                return row;
            });
        }

        /// <summary>Each row as values by column name; NULL reads as "".</summary>
        internal List<VContexts> QueryValues(string sql, params object[] values)
        {
            return Read(sql, values, 0, reader =>
            {
                var row = new VContexts();
                for (int i = 0; i < reader.FieldCount; i++) row[reader.GetName(i)] = Convert.ToString(reader.GetValue(i));
                return row;
            });
        }

        /// <summary>The primary key columns of a table, from the database catalog.</summary>
        internal List<string> Keys(string table)
        {
            List<string> keys;
            lock (_Keys)
                if (_Keys.TryGetValue(table, out keys)) return keys;
            keys = Query("select a.attname from pg_index i join pg_attribute a on a.attrelid = i.indrelid and a.attnum = any(i.indkey)"
                + " where i.indisprimary and i.indrelid = to_regclass(@p0)", new object[] { table })
                .Select(r => (string)r[0]).ToList();
            lock (_Keys) _Keys[table] = keys;
            return keys;
        }

        public List<T> RetrieveEntitys<T>(CriteriaRetrieve criteria) where T : EntityObject
        {
            return Retrieve(criteria).Cast<T>().ToList();
        }

        public EntityObject RetrieveEntity(CriteriaRetrieve criteria)
        {
            return Retrieve(criteria).FirstOrDefault();
        }

        List<EntityObject> Retrieve(CriteriaRetrieve criteria)
        {
            var map = EntityMap.Of(criteria.EntityType);
            return Query(criteria.Sql(), criteria.Values)
                .Select(row => Fill((EntityObject)Activator.CreateInstance(criteria.EntityType), map, row)).ToList();
        }

        /// <summary>Fills the entity from the row with its key values; Verified tells whether it exists.</summary>
        public void RetrieveEntity(EntityObject entity)
        {
            var map = EntityMap.Of(entity.GetType());
            var values = new List<object>();
            var row = Query("select " + EntityMap.Columns(map) + " from " + EntityMap.Table(map) + " where " + KeyWhere(entity, map, values), values)
                .FirstOrDefault();
            if (row != null) Fill(entity, map, row);
            entity.Verified = row != null;
        }

        /// <summary>Updates the row by key when the entity is Verified, else inserts it.</summary>
        public void SaveChanges(EntityObject entity)
        {
            var map = EntityMap.Of(entity.GetType());
            var keys = Keys(EntityMap.Table(map));
            var values = new List<object>();
            string sql;
            if (entity.Verified)
            {
                var sets = map.Where(m => !keys.Contains(m.Mapping.ColumnName, StringComparer.OrdinalIgnoreCase))
                    .Select(m => m.Mapping.ColumnName + " = " + Parameter(values, m.Property.GetValue(entity))).ToList();
                sql = "update " + EntityMap.Table(map) + " set " + string.Join(", ", sets) + " where " + KeyWhere(entity, map, values);
            }
            else
            {
                sql = "insert into " + EntityMap.Table(map) + " (" + EntityMap.Columns(map) + ") values ("
                    + string.Join(", ", map.Select(m => Parameter(values, m.Property.GetValue(entity)))) + ")";
            }
            Read(sql, values, 0, reader => 0);
            entity.Verified = true;
        }

        public void DeleteEntity(EntityObject entity)
        {
            var map = EntityMap.Of(entity.GetType());
            var values = new List<object>();
            Read("delete from " + EntityMap.Table(map) + " where " + KeyWhere(entity, map, values), values, 0, reader => 0);
            entity.Verified = false;
        }

        string KeyWhere(EntityObject entity, List<(PropertyInfo Property, AttributeMapping Mapping)> map, List<object> values)
        {
            var keys = Keys(EntityMap.Table(map));
            return string.Join(" and ", map.Where(m => keys.Contains(m.Mapping.ColumnName, StringComparer.OrdinalIgnoreCase))
                .Select(m => m.Mapping.ColumnName + " = " + Parameter(values, m.Property.GetValue(entity))));
        }

        static EntityObject Fill(EntityObject entity, List<(PropertyInfo Property, AttributeMapping Mapping)> map, object[] row)
        {
            for (int i = 0; i < map.Count; i++)
            {
                var type = map[i].Property.PropertyType;
                var value = row[i] is DBNull ? (type == typeof(string) ? "" : Activator.CreateInstance(type)) : row[i];
                map[i].Property.SetValue(entity, Convert.ChangeType(value, type));
            }
            entity.Verified = true;
            return entity;
        }
    }

    /// <summary>A select of the mapped columns of one entity type, with a condition, an order and a row limit.</summary>
    public class CriteriaRetrieve
    {
        internal readonly Type EntityType;
        internal readonly List<object> Values = new List<object>();
        readonly Condition _Condition;
        readonly List<string> _Orders = new List<string>();

        public CriteriaRetrieve(Type entityType)
        {
            EntityType = entityType;
            _Condition = new Condition(this);
        }

        /// <summary>0 takes every row.</summary>
        public int Top { get; set; }

        public Condition NewCondition()
        {
            return _Condition;
        }

        public void OrderBy(string column, bool ascending)
        {
            var name = Column(column);
            if (name != null) _Orders.Add(name + (ascending ? " asc" : " desc"));
        }

        /// <summary>The mapped column for COLUMN or TABLE.COLUMN; null for any other name.</summary>
        internal string Column(string column)
        {
            if (string.IsNullOrEmpty(column)) return null;
            var name = column.Substring(column.LastIndexOf('.') + 1);
            return EntityMap.Of(EntityType).Select(m => m.Mapping.ColumnName)
                .FirstOrDefault(c => string.Equals(c, name, StringComparison.OrdinalIgnoreCase));
        }

        internal string Sql()
        {
            var map = EntityMap.Of(EntityType);
            var where = _Condition.Sql();
            return "select " + EntityMap.Columns(map) + " from " + EntityMap.Table(map)
                + (where == "" ? "" : " where " + where)
                + (_Orders.Count == 0 ? "" : " order by " + string.Join(", ", _Orders))
                + (Top > 0 ? " limit " + StreamContext.Parameter(Values, Top) : "");
        }
    }

    /// <summary>
    /// Terms that are ANDed, and child groups that are ORed with each other; that OR is ANDed with
    /// the terms. An empty group is left out.
    /// </summary>
    public class Condition
    {
        internal const string Contains = "strpos(lower({0}::text), lower({1})) > 0";

        readonly CriteriaRetrieve _Criteria;
        readonly List<string> _Terms = new List<string>();
        readonly List<Condition> _Groups = new List<Condition>();

        internal Condition(CriteriaRetrieve criteria)
        {
            _Criteria = criteria;
        }

        public void Equals(string column, object value)
        {
            Add(column, "{0} = {1}", value);
        }

        public void GreaterThan(string column, object value)
        {
            Add(column, "{0} > {1}", value);
        }

        public void LessThan(string column, object value)
        {
            Add(column, "{0} < {1}", value);
        }

        /// <summary>The column's text contains the text, ignoring case.</summary>
        public void Expression(string column, string text)
        {
            Add(column, Contains, text);
        }

        public Condition NewCondition()
        {
            var group = new Condition(_Criteria);
            _Groups.Add(group);
            return group;
        }

        void Add(string column, string format, object value)
        {
            var name = _Criteria.Column(column);
            if (name != null) _Terms.Add(string.Format(format, name, StreamContext.Parameter(_Criteria.Values, value)));
        }

        internal string Sql()
        {
            var parts = new List<string>(_Terms);
            var groups = _Groups.Select(g => g.Sql()).Where(s => s != "").ToList();
            if (groups.Count > 0) parts.Add("(" + string.Join(" or ", groups) + ")");
            return parts.Count == 0 ? "" : "(" + string.Join(" and ", parts) + ")";
        }
    }

    /// <summary>The rows of a statement, read when it is opened: Top rows at most (0 = all).</summary>
    public class QueryRows
    {
        readonly StreamContext _Context;
        List<object[]> _Rows = new List<object[]>();
        int _Position;

        public QueryRows(StreamContext context)
        {
            _Context = context;
        }

        public string CommandText { get; set; }

        public int Top { get; set; }

        public void Open()
        {
            var values = _Context.Values;
            _Context.Values = new List<object>();
            _Rows = _Context.Query(CommandText, values, Top);
            _Position = 0;
        }

        public bool EOF
        {
            get { return _Position >= _Rows.Count; }
        }

        public object this[int index]
        {
            get { return _Rows[_Position][index]; }
        }

        public void MoveNext()
        {
            _Position++;
        }

        public void Close()
        {
            _Rows = new List<object[]>();
        }
    }
}
