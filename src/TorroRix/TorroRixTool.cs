/*
 * Reads global integer and float variables from constant data tables and shortens long IDs.
 * Variables can be looked up by row ID or by the row's name. ID lookups query ConstDataManager on
 * every call. Name lookups keep a static cache and a resume index for each value type, and fill
 * the cache lazily while scanning the table. A missing row yields the caller's default value, and
 * a message goes to Debug_LogError when that callback is set.
 */
using System;
using System.Collections.Generic;

namespace TorroRix
{
	public static class TorroRixTool
	{
        /// <summary>
        /// Index n holds 10 to the power n, except index 0, which holds 0. FullToHalf uses these
        /// values as modulo divisors.
        /// </summary>
        static int[] baseLongID = new int[] {
            0,
            10,
            100,
            1000,
            10000,
            100000,
            1000000,
            10000000,
            100000000,
            1000000000
        };

        static readonly byte MaxNameLength = 6;
        /// <summary>
        /// Optional error sink. When it is null, missing rows and bad conversions fall back
        /// silently.
        /// </summary>
        public static Action<string> Debug_LogError = null;
        public static string NAME_REGEX = @"^[0-9A-Za-zぁ-ゖァ-ヶㄅ-ㄩ㐀-䶵一-鿋豈-舘]*$";

        #region 取得全域變數 VARIABLE_INTEGER

        /// <summary>
        /// Position in the integer table where the next name scan resumes. The value -1 means the
        /// whole table has already been cached.
        /// </summary>
        static int IVarLoopedIndex = 0;
        static Dictionary<string, VARIABLE_INTEGER> IVarMap_Name_Row = new Dictionary<string, VARIABLE_INTEGER>();

        static TVal GetVariableValue<TVal, TRow>(int halfID, TVal defaultVal, string valueColumnName)
            where TRow : BBDataRow
        {
            var row = ConstDataManager.Instance.GetRow<TRow>(halfID);

            // A missing ID logs a message and returns defaultVal instead of throwing.
            if (row == null)
            {
                if (Debug_LogError != null)
                {
                    Debug_LogError("要求取得不存在的 " + typeof(TRow).Name + ", ID: " + halfID + ", 使用預設值: " + defaultVal);
                }

                return defaultVal;
            }

            return row.Field<TVal>(valueColumnName);
        }

        public static int GetValueInt(int halfID)
        {
            return GetValueInt(halfID, 0);
        }

        public static int GetValueInt(int halfID, int defaultVal)
        {
            return GetVariableValue<int, VARIABLE_INTEGER>(halfID, defaultVal, "n_VALUE_VARIABLE");
        }

        #endregion

        #region 取得全域變數 VARIABLE_FLOT

        public static float GetValueFloat(int halfID)
        {
            return GetValueFloat(halfID, 0f);
        }

        public static float GetValueFloat(int halfID, float defaultVal)
        {
            return GetVariableValue<float, VARIABLE_FLOT>(halfID, defaultVal, "f_VALUE_VARIABLE");
        }

        #endregion

        #region 常用取得 Row

        public static bool TryGetRowData<T>(out T uiRow, int halfID)
			where T : BBDataRow
		{
			uiRow = ConstDataManager.Instance.GetRow<T>(halfID);

			return uiRow != null;
		}

		#endregion

        #region 以名稱取得全域變數 VARIABLE_INTEGER

        static int FVarLoopedIndex = 0;
        static Dictionary<string, VARIABLE_FLOT> FVarMap_Name_Row = new Dictionary<string, VARIABLE_FLOT>();

        /// <summary>
        /// Checks the cache first. Otherwise it scans onward from loopedIndex and caches every row
        /// it passes, so later lookups of those names skip the table.
        /// </summary>
        static TVal GetVariableValue<TVal, TRow>(string name, TVal defaultVal, string valueColumnName, Dictionary<string, TRow> varMap_name_row, ref int loopedIndex)
            where TRow : BBDataRow
        {
            if (varMap_name_row.ContainsKey(name))
            {
                return varMap_name_row[name].Field<TVal>(valueColumnName);
            }

            // Once the scan has reached the end, an uncached name goes straight to the default
            // without rescanning.
            if (loopedIndex != -1)
            {
                var table = ConstDataManager.Instance.GetTable<TRow>();
                var rows = table.ListRows<TRow>();
                var count = rows.Count;

                for (int i = loopedIndex; i < count; i++)
                {
                    var row = rows[i];
                    var vName = row.Field<string>("s_NAME_VARIABLE");

                    // When a name repeats, the first row keeps the cache entry and each later
                    // duplicate is only logged.
                    if (varMap_name_row.ContainsKey(vName))
                    {
                        if (Debug_LogError != null)
                        {
                            Debug_LogError("重複的變數名: " + vName);
                        }
                    }
                    else
                    {
                        varMap_name_row.Add(vName, row);
                    }

                    if (vName == name)
                    {
                        // With rows A, B and C, asking for B caches A and B and sets the index to
                        // 2. Asking for C next caches C, and since 3 >= 3 the index becomes -1.
                        loopedIndex = i + 1 >= count ? -1 : i + 1;
                        return row.Field<TVal>(valueColumnName);
                    }
                }
                // The whole scan ended without a match, so every row is now cached and the scan is
                // marked finished.
                loopedIndex = -1;
            }

            if (Debug_LogError != null)
            {
                Debug_LogError("要求取得不存在的 " + typeof(TRow).Name + ", Name: " + name + ", 使用預設值: " + defaultVal);
            }

            return defaultVal;
        }

        public static int GetValueInt(string name)
        {
            return GetValueInt(name, 0);
        }

        public static int GetValueInt(string name, int defaultVal)
        {
            return GetVariableValue<int, VARIABLE_INTEGER>(name, defaultVal,
                "n_VALUE_VARIABLE", IVarMap_Name_Row, ref IVarLoopedIndex);
        }

        #endregion

        #region 以名稱取得全域變數 VARIABLE_FLOT

        public static float GetValueFloat(string name)
        {
            return GetValueFloat(name, 0f);
        }

        public static float GetValueFloat(string name, float defaultVal)
        {
            return GetVariableValue<float, VARIABLE_FLOT>(name, defaultVal,
                "f_VALUE_VARIABLE", FVarMap_Name_Row, ref FVarLoopedIndex);
        }

        #endregion

        /// <summary>
        /// 將長id轉換為半id
        /// </summary>
        public static int FullToHalf(int digitNum, int fullID)
        {
            // This stays 0 whenever the lookup or modulo throws.
            var id = 0;

            try
            {
                // The modulo keeps the last digitNum digits, so digitNum 3 and fullID 1234567 give
                // 567. A digitNum of 0 divides by zero, and a digitNum outside 0..9 is out of
                // range; both are caught and the method returns 0.
                id = fullID % baseLongID[digitNum];
            }
            catch (Exception e)
            {
                if (Debug_LogError != null)
                {
                    Debug_LogError(e.ToString());
                }
            }

            return id;
        }
	}
}
