/*
 * Turns UTF-8 text holding tab-separated tables into BBDataTable objects kept by the single
 * Instance. Each row is an instance of a BBDataRow class found by reflection. ReadData walks the
 * lines once: a bracketed line opens a table and the line after it gives the column names, other
 * lines become rows keyed by their n_ID value, and a blank line closes the table. Tables stay
 * across ReadData calls, so a later file replaces a table of the same name. Clear drops the tables
 * but keeps the cached row types until CleanRegistedTables. Generic lookups use typeof(T).Name, so
 * they find a table only when its bracket name equals the class's simple name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace TorroRix
{
	/// <summary>
	/// Column type, told by the field prefix: n_ int, s_ string, f_ float.
	/// </summary>
	public enum ConstDataType
	{
		Int,
		String,
		Float,
	}

	/// <summary>
	/// One constant table: its columns and its rows keyed by n_ID, in file order.
	/// </summary>
	public class BBDataTable
	{
		private string name;
		private List<ConstDataColumn> columns = new List<ConstDataColumn>();
		private Dictionary<int, BBDataRow> rows = new Dictionary<int, BBDataRow>();

		public BBDataTable(string name)
		{
			this.name = name;
		}

		public string Name
		{
			get {return name;}
		}

		public List<ConstDataColumn> Columns
		{
			get {return columns;}
		}

		public Dictionary<int, BBDataRow> Rows
		{
			get {return rows;}
		}

		/// <summary>
		/// Gives null, not an exception, when no row has this id.
		/// </summary>
		public BBDataRow GetRow(int id)
		{
			BBDataRow row = null;
			rows.TryGetValue(id, out row);
			return row;
		}

		public T GetRow<T>(int id) where T : BBDataRow
		{
			// Gives null both when the id is absent and when the row is not a T.
			return GetRow(id) as T;
		}

		/// <summary>
		/// Rows that are not a T are skipped rather than failing the cast.
		/// </summary>
		public List<T> ListRows<T>() where T : BBDataRow
		{
			List<T> list = new List<T>();
			foreach(var row in rows.Values)
			{
				T wk = row as T;
				if(wk != null)
				{
					list.Add(wk);
				}
			}
			return list;
		}
	}

	/// <summary>
	/// Holds the constant tables read from the .pcz files, each under its row class name.
	/// A file is UTF-8 text: "[CLASS_NAME]", a tab-separated line of column names, one
	/// tab-separated line per row, and a blank line to end the table.
	/// </summary>
	public class ConstDataManager
	{
		private static ConstDataManager instance = new ConstDataManager();
		private Dictionary<string, BBDataTable> tables = new Dictionary<string, BBDataTable>();
		private Dictionary<string, Type> registedTables = new Dictionary<string, Type>();

		public static ConstDataManager Instance
		{
			get {return instance;}
		}

		public static void DebugLog(string message)
		{
			UnityEngine.Debug.Log(message);
		}

		public void Clear()
		{
			tables.Clear();
		}

		public void CleanRegistedTables()
		{
			registedTables.Clear();
		}

		public BBDataTable GetTable(string className)
		{
			BBDataTable table = null;
			tables.TryGetValue(className, out table);
			return table;
		}

		public BBDataTable GetTable<T>() where T : BBDataRow
		{
			return GetTable(typeof(T).Name);
		}

		public T GetRow<T>(int halfId) where T : BBDataRow
		{
			BBDataTable table = GetTable<T>();
			return table != null ? table.GetRow<T>(halfId) : null;
		}

		// The TorroRix row class of that name, else DefaultDataRow.
		private Type RegistTable(string className)
		{
			Type type = null;
			if(!registedTables.TryGetValue(className, out type))
			{
				// Searches this assembly only; GetType gives null for an unknown name, which takes
				// the fallback below.
				type = typeof(ConstDataManager).Assembly.GetType("TorroRix." + className);
				if(type == null || !typeof(BBDataRow).IsAssignableFrom(type))
				{
					type = typeof(DefaultDataRow);
				}
				registedTables.Add(className, type);
			}
			return type;
		}

		public void ReadData(byte[] data)
		{
			// The BOM is trimmed and CRs are removed so that CRLF files split like LF ones. A
			// trailing newline only yields a final empty line, which closes the table.
			string[] lines = Encoding.UTF8.GetString(data).TrimStart('\uFEFF').Replace("\r", "").Split('\n');
			BBDataTable table = null;
			Type rowType = null;
			for(int i = 0; i < lines.Length; i++)
			{
				string line = lines[i];
				if(line.Length == 0)
				{
					table = null;
					continue;
				}
				if(table == null)
				{
					// Text outside a table that is not a [NAME] header is logged with its 1-based
					// line number and skipped.
					if(!line.StartsWith("[") || !line.EndsWith("]"))
					{
						DebugLog("ConstData: no table for line " + (i + 1));
						continue;
					}
					table = new BBDataTable(line.Substring(1, line.Length - 2));
					rowType = RegistTable(table.Name);
					tables[table.Name] = table;
					// The next line is taken as the header even if it is blank, which gives one
					// unnamed String column. At the end of input the table keeps no columns.
					if(++i < lines.Length)
					{
						foreach(string name in lines[i].Split('\t'))
						{
							// For example, n_ID gives Int, f_Rate gives Float, and s_Name or any
							// other prefix gives String.
							table.Columns.Add(new ConstDataColumn(name, name.StartsWith("n_") ? ConstDataType.Int : name.StartsWith("f_") ? ConstDataType.Float : ConstDataType.String));
						}
					}
					continue;
				}

				string[] cells = line.Split('\t');
				BBDataRow row = (BBDataRow)Activator.CreateInstance(rowType);
				// Cells beyond the columns are dropped, and a short line leaves its later fields
				// as the new row has them.
				for(int c = 0; c < cells.Length && c < table.Columns.Count; c++)
				{
					ConstDataColumn column = table.Columns[c];
					if(!row.ContainField(column.Name))
					{
						continue;
					}
					switch(column.DataType)
					{
						case ConstDataType.Int:
							// An empty cell reads as 0. Text that is not an invariant-culture
							// number makes Parse throw, which ends ReadData with the earlier
							// tables and rows kept.
							row[column.Name] = cells[c].Length > 0 ? int.Parse(cells[c], CultureInfo.InvariantCulture) : 0;
							break;
						case ConstDataType.Float:
							row[column.Name] = cells[c].Length > 0 ? float.Parse(cells[c], CultureInfo.InvariantCulture) : 0f;
							break;
						default:
							row[column.Name] = cells[c];
							break;
					}
				}
				// A later row with the same n_ID replaces the earlier one.
				table.Rows[row.Field<int>("n_ID")] = row;
			}
		}
	}
}
