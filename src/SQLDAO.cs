/*
 * Reads and writes a local SQLite database through static helpers that each open their own
 * connection from GetConnection, run parameterized queries and dispose it, so calls share no open
 * connection. Settings live in a _cfg key/value table: TryReadconfig and Readconfig read it, and
 * WriteConfig updates or inserts. Pack rows are inserted once per name by UpdateHandle and checked
 * by request URL in ExistRemoteFile. GetRelativePathOfFile, GetThumbnailData and
 * ExistRemoteSkyFile read their own tables.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Vision.RRRP;
using Vision.Assets;
/// <summary>
/// Local asset sqlite manager
/// </summary>
public class SQLDAO
{
	/// <summary>
	/// The database file name is a relative path, so its location depends on the process working
	/// directory.
	/// </summary>
	const string Conncetion = "Data Source=dataPlain.db";

	static readonly string managedPacksTableName = "ManagedPack";
	/// <summary>
	/// Returns a new, unopened connection each time; callers open it and dispose it with using.
	/// </summary>
	internal static SQLiteConnection GetConnection()
	{
		return new SQLiteConnection(Conncetion);
	}

	public static void UpdateLocalFilesInformation()
	{
		
	}

	/// <summary>
	/// Used by GetUpdateString to decide which property values are wrapped in single quotes.
	/// </summary>
	static readonly Type type_string = typeof(string);
	public static void QueryItemByName(string itemName)
	{
		
	}

	public static bool ExistTable(string tableName)
	{
		return GetTables().Contains(tableName);
	}
	static List<string> GetTables()
	{
		return Get("table");
	}
	static List<string> GetViews()
	{
		return Get("view");
	}


	static List<string> Get(string match= "table")
	{
		List<string> _tables = new List<string>();
		using (var sqlConnection = GetConnection())
		{
			sqlConnection.Open();
			using (var command = new SQLiteCommand(sqlConnection))
			{
				command.CommandText = " SELECT name FROM sqlite_master WHERE type IN (@match) AND name NOT LIKE 'sqlite_%';";
				command.Parameters.AddWithValue("@match", match);
				using (var dataReader = command.ExecuteReader())
				{
					while (dataReader.Read())
					{
						_tables.Add(dataReader.GetString(0));
					}
				}
			}
		}
		return _tables;
	}


	public static bool TryReadconfig(string key, out string value)
	{
		value = string.Empty;
		using (var sqlConnection = GetConnection())
		{
			sqlConnection.Open();
			using (var command = new SQLiteCommand("select * from _cfg where key = @key", sqlConnection))
			{
				command.Parameters.AddWithValue("@key", key);
				using (var dataReader = command.ExecuteReader())
				{
					if (dataReader.Read())
					{
						// Column index 1 is read as the value, so the second column of _cfg must
						// hold it.
						value = dataReader.GetString(1);
						return true;
					}
				}
			}
			sqlConnection.Close();
		}
		return false;
	}

	/// <summary>
	/// Returns the request_url of a ManagedPack row with this name if one exists, otherwise the
	/// path from localbundlefiles, and an empty string when neither table has the name.
	/// </summary>
	internal static string GetRelativePathOfFile(string filename)
	{
		string path = string.Empty;
		using (var sqlConnection = GetConnection())
		{
			sqlConnection.Open();
			using (var command = new SQLiteCommand(sqlConnection))
			{
				var isDanamicLoaded = false;
				command.CommandText = "select request_url from managedpack where name = @name";
				command.Parameters.AddWithValue("@name", filename);
				using (var dataReader = command.ExecuteReader())
				{
					if (dataReader.Read())
					{
						path = dataReader.GetString(0);
						isDanamicLoaded = true;
						Debug.LogFormat("Found file {0} with {1} in DB", filename, path);
					}
				}
				if (!isDanamicLoaded)
				{
					// The command is reused, so the @name parameter added above still applies to
					// this second query.
					command.CommandText = "select path from localbundlefiles where name = @name";
					using (var dataReader = command.ExecuteReader())
					{
						if (dataReader.Read())
						{
							path = dataReader.GetString(0);
							Debug.LogFormat("Found file {0} with {1} in DB", filename, path);
						}
					}
				}
			}
			sqlConnection.Close();
		}
		return path;
	}

	/// <summary>
	/// Returns null and logs a warning when no _assets row matches both the object name and the
	/// bundle file name.
	/// </summary>
	internal static byte[] GetThumbnailData(AssetInfo info)
	{
		byte[] data = null;
		using (var sqlConnection = GetConnection())
		{
			sqlConnection.Open();
			using (var command = new SQLiteCommand(sqlConnection))
			{
				var sql = "select thumbnail from _assets where objectname = @objectname and bundleName = @bundleName;";
				command.CommandText = sql;
				command.Parameters.AddWithValue("@objectname", info.ObjectName);
				command.Parameters.AddWithValue("@bundleName", info.BundleFileName);
				using (var dataReader = command.ExecuteReader())
				{
					if (dataReader.Read())
					{
						// The thumbnail column is cast directly, so it must hold a blob.
						data = (byte[])dataReader.GetValue(0);
					}
					else
					{
						Debug.LogWarningFormat("Unable to load thumbnail from {0}",info.ObjectName);
					}
				}
			}
			sqlConnection.Close();
		}
		return data;
	}

	internal static string Readconfig(string key)
	{
		if(TryReadconfig(key , out string value)) return value;
		return string.Empty;
	}

	/// <summary>
	/// The select decides between update and insert, so each key has at most one row written
	/// through here; both statements run inside one transaction.
	/// </summary>
	public static void WriteConfig(string key , string value , bool print = false)
	{
		using (var sqlConnection = GetConnection())
		{
			sqlConnection.Open();

			using (var trans = sqlConnection.BeginTransaction())
			{
				string sql = "select * from _cfg where key = @key";
				using (var command = new SQLiteCommand(sql, sqlConnection))
				{
					command.Parameters.AddWithValue("@key", key);
					using (var read = command.ExecuteReader())
					{
						if (read.Read())
							sql = "update _cfg set value = @value where key = @key";
						else
						{
							sql = "insert into _cfg (key,value) values(@key,@value);";
						}

						// After closing the reader, waits in 100 ms steps for up to 1000 ms and
						// throws "timeout" if it still reports open.
						read.Close();
						int i = 1000;
						while (!read.IsClosed)
						{
							Thread.Sleep(100);
							i -= 100;
							if (i <= 0) throw new Exception("timeout");
						}
					}
					// @key from the select stays on the command, so only @value has to be added
					// for the update or insert.
					command.CommandText = sql;
					command.Parameters.AddWithValue("@value", value);
					command.ExecuteNonQuery();
				}
				trans.Commit();
			}
			sqlConnection.Close();
		}
	}

	/// <summary>
	/// Inserts a ManagedPack row only when no row has the same name; an existing row is left
	/// unchanged, not updated.
	/// </summary>
	internal static void UpdateHandle(RRDItem bi)
	{
		using (var sqlConnection = GetConnection())
		{
			sqlConnection.Open();
			
			var where = string.Format(" where {0} = @name ", "name");
			string sql = string.Format("select * from {0} {1}", managedPacksTableName, where);
			using (var command = new SQLiteCommand(sql, sqlConnection))
			{
				command.Parameters.AddWithValue("@name", bi.Name);
				using (var read = command.ExecuteReader())
				{
					if (read.Read())
					{
						//Have the same data , nothing need to do
						return;
					}
					else
					{
						// The @name parameter from the select is reused by this insert; the other
						// nine values are added below.
						sql = "insert into ManagedPack(name,sha_1,request_url,version,type,tags,access,uid,thumbnail,append) values(@name,@sha_1,@request_url,@version,@type,@tags,@access,@uid,@thumbnail,@append) ";
					}

					read.Close();
				}
				command.CommandText = sql;
				command.Parameters.AddWithValue("@sha_1", bi.SHA_1);
				command.Parameters.AddWithValue("@request_url", bi.RequestURL);
				command.Parameters.AddWithValue("@version", bi.Version);
				command.Parameters.AddWithValue("@type", bi.Type);
				command.Parameters.AddWithValue("@tags", bi.Tags);
				command.Parameters.AddWithValue("@access", bi.Access);
				command.Parameters.AddWithValue("@uid", bi.uid);
				command.Parameters.AddWithValue("@thumbnail", bi.Thumbnail);
				command.Parameters.AddWithValue("@append", bi.Append);
				command.ExecuteNonQuery();
			}
			sqlConnection.Close();
		}
	}

	internal static bool ExistRemoteSkyFile(string referenceFile)
	{
		bool result = false;
		using (var sqlConnection = GetConnection())
		{
			sqlConnection.Open();
			// The lookup uses the name returned by VisionHelper.RemoveExtension with ".pskinf"
			// appended, matched against skybox.request_url.
			referenceFile = VisionHelper.RemoveExtension(referenceFile) + ".pskinf";
			
			string sql = "select tags from skybox where request_url = @request_url";
			using (var command = new SQLiteCommand())
			{
				command.Connection = sqlConnection;
				command.CommandText = sql;
				command.Parameters.AddWithValue("@request_url", referenceFile);
				using (var read = command.ExecuteReader())
				{
					if (read.Read())
					{
						result = true;
					}
					else
					{
						result = false;
					}
				}
			}
			sqlConnection.Close();
		}
		return result;
	}

	/// <summary>
	/// Joins every public property as name = value with commas; string properties are quoted, so a
	/// Name of "a" and a Version of 2 give " Name = 'a', Version = 2".
	/// </summary>
	public static string GetUpdateString(object bundleitem) {
		var piis = bundleitem.GetType().GetProperties();
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < piis.Length; i++)
		{
			builder.Append(string.Format(piis[i].PropertyType.Equals(type_string) ? " {0} = '{1}'" : " {0} = {1}", piis[i].Name, piis[i].GetValue(bundleitem)));
			if (i + 1 < piis.Length)
				builder.Append(',');
		}
		return builder.ToString();
	}

	internal static bool ExistRemoteFile(string referenceFile)
	{
		bool result = false;
		using (var sqlConnection = GetConnection())
		{
			sqlConnection.Open();
			// Regex.Replace swaps every "pskinf" in the name, so "pack.pskinf" is looked up as
			// "pack.vskf".
			if (referenceFile.EndsWith(".pskinf")) {
				referenceFile = Regex.Replace(referenceFile, "pskinf", "vskf");
			}
			string sql = $"select sha_1 from {managedPacksTableName} where request_url = @request_url";
			using (var command = new  SQLiteCommand())
			{
				command.Connection = sqlConnection;
				command.CommandText = sql;
				command.Parameters.AddWithValue("@request_url", referenceFile);
				using (var read = command.ExecuteReader())
				{
					if (read.Read())
					{
						result = true;
					}
					else
					{
						result = false;
					}
				}
			}
			sqlConnection.Close();
		}
		return result;
	}
}
