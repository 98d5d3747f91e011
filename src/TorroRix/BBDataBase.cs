/*
 * Data rows read columns by name: ConstDataRow maps names onto public fields of its concrete row
 * class through cached reflection, DefaultDataRow keeps arbitrary values in a dictionary, and
 * ConstDataColumn pairs a column name with its data type. Field<T> gives typed access over either
 * row kind.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace TorroRix
{
	public abstract class BBDataRow
	{
		public abstract object this[string name]
		{
			get; set;
		}

		public abstract bool ContainField(string fieldName);

		public T Field<T>(string columnName)
		{
			try
			{
				// A failed cast, such as a missing column's null read as int, is logged and yields
				// default(T), here 0.
				return (T)this[columnName];
			}
			catch(Exception e)
			{
				ConstDataManager.DebugLog(e.Message);
				return default(T);
			}
		}
	}


	public class ConstDataRow<T> : BBDataRow
	{
		private static Dictionary<string, FieldInfo> fieldInfos;
		public static Dictionary<string, FieldInfo> FieldInfos
		{
			get
			{
				// Built once per closed type T from its public fields and shared by all rows of
				// that type.
				if (fieldInfos == null)
				{
					fieldInfos = new Dictionary<string, FieldInfo>();
					Type type = typeof(T);
					FieldInfo[] fs = type.GetFields();
					foreach(var f in fs)
					{
						fieldInfos.Add(f.Name, f);
					}
				}
				return fieldInfos;
			}
		}

		public override bool ContainField(string fieldName)
		{
			return FieldInfos.ContainsKey(fieldName);
		}

		public override object this[string columnName]
		{
			get
			{
				FieldInfo f = null;
				FieldInfos.TryGetValue(columnName, out f);
				// GetValue reads from this, so T must be the row's own class, as TABLE_LIST does;
				// unknown names return null.
				return f != null ? f.GetValue(this) : null;
			}

			set
			{
				FieldInfo f = null;
				FieldInfos.TryGetValue(columnName, out f);

				// Setting an unknown column is silently ignored.
				if(f != null)
				{
					f.SetValue(this, value);
				}
			}
		}
	}

	public class DefaultDataRow : BBDataRow
	{
		private Dictionary<string, object> columnDatas;

		public override bool ContainField(string fieldName)
		{
			// Any name is accepted because values live in the dictionary, which is created on the
			// first set.
			return true;
		}

		public override object this[string name]
		{
			get
			{
				if(columnDatas == null)
				{
					return null;
				}
				object wk = null;
				columnDatas.TryGetValue(name, out wk);
				return wk;
			}
			set
			{
				if(columnDatas == null)
				{
					columnDatas = new Dictionary<string, object>();
				}
				if(!columnDatas.ContainsKey(name))
				{
					columnDatas.Add(name, value);
				}
				else
				{
					columnDatas[name] = value;
				}
			}
		}
	}




	public class ConstDataColumn
	{
		private string columnName;
		private ConstDataType dataType;
 
		public ConstDataColumn(string columnName, ConstDataType dataType)
		{
			this.columnName = columnName;
			this.dataType = dataType;
		}

		public string Name
		{
			get {return columnName;}
		}

		public ConstDataType DataType
		{
			get {return dataType;}
		}

	}
}
