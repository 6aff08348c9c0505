// Stand-in for the maker's framework: the SQLite ORM (jalriNor.Datas.Sqlites.Orm), handing on to
// Microsoft.Data.Sqlite. A table is named as its row class; its columns are the fields marked
// [Column] and not Ignore. The database file is created from the data file named like it (.sql)
// that ships in StreamingAssets beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Data.Sqlite;
using jalriNor.Datas.Sqlites.Orm.Attributes;

namespace jalriNor.Datas.Sqlites.Orm.Attributes
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ColumnAttribute : Attribute
    {
        public bool IsPrimaryKey;
        public bool Ignore;
        public bool Upgrade;
    }
}

namespace jalriNor.Datas.Sqlites.Orm
{
    public interface IDataItem<T> { }

    public class GenerateInfo { }

    public abstract class Generator
    {
        public abstract List<GenerateInfo> GetGenerateInfos();
    }

    public abstract class SqliteOrmModel
    {
        readonly string connectionString;

        protected abstract string GetDbName();

        protected abstract Generator NewGenerator();

        protected SqliteOrmModel()
        {
            string file = Path.Combine(UnityEngine.Application.persistentDataPath, GetDbName());
            connectionString = new SqliteConnectionStringBuilder { DataSource = file }.ToString();
            if (!File.Exists(file))
            {
                string data = Path.Combine(AppContext.BaseDirectory, "StreamingAssets", Path.ChangeExtension(GetDbName(), ".sql"));
                using (SqliteConnection db = Open())
                using (SqliteCommand cmd = db.CreateCommand())
                {
                    cmd.CommandText = File.ReadAllText(data);
                    cmd.ExecuteNonQuery();
                }
            }
            // A null list means there is nothing more to generate.
            NewGenerator().GetGenerateInfos();
        }

        SqliteConnection Open()
        {
            SqliteConnection db = new SqliteConnection(connectionString);
            db.Open();
            return db;
        }

        static List<FieldInfo> Columns(Type type)
        {
            return type.GetFields(BindingFlags.Instance | BindingFlags.Public)
                .Where(f => f.GetCustomAttribute<ColumnAttribute>() is ColumnAttribute c && !c.Ignore).ToList();
        }

        static FieldInfo Key(Type type)
        {
            return Columns(type).First(f => f.GetCustomAttribute<ColumnAttribute>().IsPrimaryKey);
        }

        static object ToDb(object value) { return value is bool b ? (b ? 1 : 0) : value ?? DBNull.Value; }

        /// <summary>The rows of table T in the order the data file lists them.</summary>
        public List<T> SelectAll<T>()
        {
            List<FieldInfo> columns = Columns(typeof(T));
            List<T> rows = new List<T>();
            using (SqliteConnection db = Open())
            using (SqliteCommand cmd = db.CreateCommand())
            {
                cmd.CommandText = "SELECT * FROM \"" + typeof(T).Name + "\" ORDER BY rowid";
                using (SqliteDataReader reader = cmd.ExecuteReader())
                    while (reader.Read())
                    {
                        T row = Activator.CreateInstance<T>();
                        foreach (FieldInfo f in columns)
                        {
                            object v = reader[f.Name];
                            if (v is DBNull) continue;
                            Type t = f.FieldType;
                            f.SetValue(row, t == typeof(bool) ? Convert.ToInt64(v) != 0 : Convert.ChangeType(v, t, System.Globalization.CultureInfo.InvariantCulture));
                        }
                        rows.Add(row);
                    }
            }
            return rows;
        }

        int Execute<T>(string sql, T item)
        {
            using (SqliteConnection db = Open())
            using (SqliteCommand cmd = db.CreateCommand())
            {
                cmd.CommandText = sql;
                foreach (FieldInfo f in Columns(typeof(T))) cmd.Parameters.AddWithValue("@" + f.Name, ToDb(f.GetValue(item)));
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>Writes every column of the row whose primary key the item holds.</summary>
        public void Update<T>(T item)
        {
            FieldInfo key = Key(typeof(T));
            string sets = string.Join(", ", Columns(typeof(T)).Where(f => f != key).Select(f => "\"" + f.Name + "\" = @" + f.Name));
            Execute("UPDATE \"" + typeof(T).Name + "\" SET " + sets + " WHERE \"" + key.Name + "\" = @" + key.Name, item);
        }

        /// <summary>Updates the row in place when its key exists, else adds it at the end.</summary>
        public void InsertOrUpdate<T>(T item)
        {
            FieldInfo key = Key(typeof(T));
            string sets = string.Join(", ", Columns(typeof(T)).Where(f => f != key).Select(f => "\"" + f.Name + "\" = @" + f.Name));
            List<FieldInfo> columns = Columns(typeof(T));
            Execute("INSERT INTO \"" + typeof(T).Name + "\" (" + string.Join(", ", columns.Select(f => "\"" + f.Name + "\"")) + ") VALUES ("
                + string.Join(", ", columns.Select(f => "@" + f.Name)) + ") ON CONFLICT(\"" + key.Name + "\") DO UPDATE SET " + sets, item);
        }

        public void DeleteAll<T>()
        {
            using (SqliteConnection db = Open())
            using (SqliteCommand cmd = db.CreateCommand())
            {
                cmd.CommandText = "DELETE FROM \"" + typeof(T).Name + "\"";
                cmd.ExecuteNonQuery();
            }
        }
    }
}
