using System;
using System.Collections;
using System.Configuration;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

namespace torrelio
{
    /// <summary>
    /// データベース・設定・スクリプトのユーティリティです
    /// </summary>
    public class DbUtil
    {
        /// <summary>
        /// Loaded on the first getSetting call and never reloaded, so changes to the file take
        /// effect only after a restart.
        /// </summary>
        private static Configuration config = null;

        /// <summary>
        /// App.config(BASV.exe.config)の設定値(ファイルは最初の1回だけ読みます)
        /// </summary>
        public static string getSetting(string key)
        {
            if (config == null)
                config = ConfigurationManager.OpenExeConfiguration(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BASV.exe"));
            KeyValueConfigurationElement element = config.AppSettings.Settings[key];
            // A missing key gives "", which callers such as getOutputPath treat as unset.
            return element == null ? "" : element.Value;
        }

        public static string getDbString(object value)
        {
            return (value == null || value is DBNull) ? "" : value.ToString();
        }

        /// <summary>
        /// Scripts/(name).sql の「--[section]」で始まる区分を取り出します
        /// </summary>
        public static string getScript(string name, string section)
        {
            StringBuilder sql = null;
            // The file is read on every call. A header is a line starting with --[, and it is
            // compared after trimming.
            foreach (string line in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scripts", name + ".sql")))
            {
                if (line.StartsWith("--["))
                {
                    // The next header after the wanted section ends it, and headers before it are
                    // skipped. For example, --[grdList] followed by two lines and then --[other]
                    // returns those two lines.
                    if (sql != null)
                        break;
                    if (line.Trim() == "--[" + section + "]")
                        sql = new StringBuilder();
                }
                else if (sql != null)
                    sql.AppendLine(line);
            }
            // A section that is found but empty returns ""; only a missing section throws.
            if (sql == null)
                throw new ArgumentException(name + ".sql: " + section);
            return sql.ToString();
        }

        /// <summary>
        /// SQL中の@名前パラメータを値から設定して実行します(検索結果は列名→値のHashtableのリスト)
        /// </summary>
        public static ArrayList selectList(string sql, Hashtable values)
        {
            ArrayList list = new ArrayList();
            // Each call opens its own connection and transaction, which is committed after all
            // rows are read. If an exception is thrown, the commit is skipped and disposal rolls
            // the transaction back.
            using (NpgsqlConnection conn = new NpgsqlConnection(getSetting("connection")))
            {
                conn.Open();
                using (NpgsqlTransaction tran = conn.BeginTransaction())
                using (NpgsqlCommand cmd = new NpgsqlCommand(sql, conn, tran))
                {
                    // Each distinct @name is bound once as text. A missing or non-string value
                    // becomes NULL.
                    foreach (Match m in Regex.Matches(sql, @"@(\w+)"))
                    {
                        if (!cmd.Parameters.Contains(m.Groups[1].Value))
                            cmd.Parameters.AddWithValue(m.Groups[1].Value, NpgsqlDbType.Text, (object)(values[m.Groups[1].Value] as string) ?? DBNull.Value);
                    }
                    using (NpgsqlDataReader reader = cmd.ExecuteReader())
                    {
                        // Rows from every result set of a multi-statement script go into one list,
                        // keyed by column name.
                        do
                        {
                            while (reader.Read())
                            {
                                Hashtable row = new Hashtable();
                                for (int i = 0; i < reader.FieldCount; i++)
                                    row[reader.GetName(i)] = reader.GetValue(i);
                                list.Add(row);
                            }
                        } while (reader.NextResult());
                    }
                    tran.Commit();
                }
            }
            return list;
        }
    }
}
