/*
 * Maps row classes to SQLite tables by reflection. Every public read-write instance property
 * becomes a column, typed INTEGER for int, long and bool, REAL for float and double, and TEXT
 * otherwise. All statements go through Execute or Query, which bind arguments as $p0, $p1 and so
 * on. Query returns each row as a name-to-value dictionary, which ToObject copies into a new T.
 * The connection opens in the constructor and stays open until CloseDB.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Data.Sqlite;
using SQLite4Unity3d;
using UnityEngine;

/// <summary>
/// 本地SQLite数据库：每个行类型T一张同名表，T的公共属性为列。
/// UpdateObject、DelObject、GetTableElementList 接收调用者写好的SQL片段。
/// </summary>
public class DataService
{
    private readonly SqliteConnection _connection;

    public DataService(string DatabaseName)
    {
        // Makes sure the folder exists before SQLite creates the file in it.
        Directory.CreateDirectory(Application.persistentDataPath);
        _connection = new SqliteConnection("Data Source=" + Path.Combine(Application.persistentDataPath, DatabaseName));
        _connection.Open();
    }

    public void CloseDB()
    {
        _connection.Close();
    }

    public bool TableExist<T>()
    {
        return Query("SELECT name FROM sqlite_master WHERE type='table' AND name=$p0", typeof(T).Name).Count > 0;
    }

    public void CreateTable<T>()
    {
        Execute("CREATE TABLE IF NOT EXISTS \"" + typeof(T).Name + "\" (" + string.Join(", ", Columns<T>().Select(ColumnDefinition)) + ")");
    }

    /// <summary>
    /// 添加表中还没有的列
    /// </summary>
    public void addcolumn<T>()
    {
        // Column names compare case-insensitively, as SQLite identifiers do, so a property that
        // differs only in case is not added again.
        HashSet<string> names = new HashSet<string>(Query("PRAGMA table_info(\"" + typeof(T).Name + "\")").Select(row => (string)row["name"]), StringComparer.OrdinalIgnoreCase);
        foreach (PropertyInfo p in Columns<T>().Where(p => !names.Contains(p.Name)))
        {
            Execute("ALTER TABLE \"" + typeof(T).Name + "\" ADD COLUMN \"" + p.Name + "\" " + SqlType(p.PropertyType));
        }
    }

    public int InserNewObject<T>(T obj)
    {
        // Autoincrement columns are left out so that SQLite assigns them. The result is the count
        // of rows inserted, not the new id.
        PropertyInfo[] columns = Columns<T>().Where(p => !p.IsDefined(typeof(AutoIncrementAttribute))).ToArray();
        return Execute("INSERT INTO \"" + typeof(T).Name + "\" (" + string.Join(", ", columns.Select(p => "\"" + p.Name + "\"")) + ") VALUES (" +
            string.Join(", ", columns.Select((p, i) => "$p" + i)) + ")", columns.Select(p => p.GetValue(obj)).ToArray());
    }

    public bool UpdateObject<T>(string set, string where)
    {
        // Returns true when at least one row changed. The set and where texts are used exactly as
        // given.
        return Execute("UPDATE \"" + typeof(T).Name + "\" SET " + set + " WHERE " + where) > 0;
    }

    public bool DelObject<T>(string where)
    {
        return Execute("DELETE FROM \"" + typeof(T).Name + "\" WHERE " + where) > 0;
    }

    public List<T> GetTableElementList<T>(string where) where T : new()
    {
        return Query("SELECT * FROM \"" + typeof(T).Name + "\" WHERE " + where).Select(ToObject<T>).ToList();
    }

    public List<T> TableList<T>(SortEnum sort) where T : new()
    {
        return Query("SELECT * FROM \"" + typeof(T).Name + "\" ORDER BY rowid " + (sort == SortEnum.desc ? "DESC" : "ASC")).Select(ToObject<T>).ToList();
    }

    public houselistData GetHouseListBylocalthumbnailPath(string localthumbnailPath)
    {
        return Query("SELECT * FROM houselistData WHERE localthumbnailPath = $p0", localthumbnailPath).Select(ToObject<houselistData>).FirstOrDefault();
    }

    private static PropertyInfo[] Columns<T>()
    {
        // Properties without both a getter and a setter are not columns, so they are neither
        // stored nor read back.
        return typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.CanWrite).ToArray();
    }

    private static string ColumnDefinition(PropertyInfo p)
    {
        return "\"" + p.Name + "\" " + SqlType(p.PropertyType) + (p.IsDefined(typeof(PrimaryKeyAttribute)) ? " PRIMARY KEY" : string.Empty) +
            (p.IsDefined(typeof(AutoIncrementAttribute)) ? " AUTOINCREMENT" : string.Empty);
    }

    private static string SqlType(Type type)
    {
        // bool is stored as INTEGER. When read back, Convert.ChangeType turns a stored 0 or 1 into
        // false or true.
        return type == typeof(int) || type == typeof(long) || type == typeof(bool) ? "INTEGER" : type == typeof(float) || type == typeof(double) ? "REAL" : "TEXT";
    }

    private static T ToObject<T>(Dictionary<string, object> row) where T : new()
    {
        T obj = new T();
        foreach (PropertyInfo p in Columns<T>())
        {
            object value;
            // NULL values, and columns with no matching property, leave the property at its
            // default.
            if (row.TryGetValue(p.Name, out value) && value != DBNull.Value)
            {
                // Converts SQLite's storage types, for example a long read from an INTEGER column
                // into an int property.
                p.SetValue(obj, Convert.ChangeType(value, p.PropertyType));
            }
        }
        return obj;
    }

    private SqliteCommand Command(string sql, object[] args)
    {
        SqliteCommand command = _connection.CreateCommand();
        command.CommandText = sql;
        for (int i = 0; i < args.Length; i++)
        {
            // A null argument binds as SQL NULL.
            command.Parameters.AddWithValue("$p" + i, args[i] ?? DBNull.Value);
        }
        return command;
    }

    private int Execute(string sql, params object[] args)
    {
        using (SqliteCommand command = Command(sql, args))
        {
            return command.ExecuteNonQuery();
        }
    }

    private List<Dictionary<string, object>> Query(string sql, params object[] args)
    {
        List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
        using (SqliteCommand command = Command(sql, args))
        using (SqliteDataReader reader = command.ExecuteReader())
        {
            while (reader.Read())
            {
                // Case-insensitive keys let ToObject find a column whatever case it was stored in.
                Dictionary<string, object> row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    row[reader.GetName(i)] = reader.GetValue(i);
                }
                rows.Add(row);
            }
        }
        return rows;
    }
}
