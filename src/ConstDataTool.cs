/*
 * Static helpers for const data: UI text lookup with "$V" placeholder substitution, ID reduction,
 * lazily cached friend sort and filter label lists, and a coroutine that reloads the named data
 * files into TorroRix.ConstDataManager in order. The label lists call GetUIText, so they keep
 * whatever text it returned on first use.
 */
using System.Collections.Generic;
using UnityEngine;
using TorroRix;



public static class ConstDataTool 
{
		public static List<SorterFilterItem> friendSorterList;
		public static List<SorterFilterItem> friendFilterList = null;
		public static string GetUIText(int halfID)
		{
			return string.Empty;
		}
		public static string GetUIText(int halfID, params object[] args)
		{
			string wk = GetUIText(halfID);
			// With null args the text is returned unchanged; each non-null argument i replaces
			// every "$V(i+1)", so args {5, "x"} turn "$V1/$V2" into "5/x", while a null argument
			// leaves its placeholder.
			if(wk != null && args != null)
			{
				int i = 0;
				for( i = 0; i < args.Length; i++)
				{
					if(args[i] != null)
					{
						wk = wk.Replace("$V" + (i + 1), args[i].ToString());		// "$V1", "$V2"みたいなのを置換処理
					}
				}
			}
		return wk;
		}

		public static int FullToHalf(int fullID)
		{
			// Keeps the lower five decimal digits, e.g. 1200311 gives 311.
			return fullID % 100000;
		}

		public static List<SorterFilterItem> GetFriendSorterList() {
			// Built on first call and cached in the public field, so later calls return the same
			// list.
			if(friendSorterList == null) {
				friendSorterList = new List<SorterFilterItem>();
				friendSorterList.Add( new SorterFilterItem(){LabelName = GetUIText(311),} );		//LABEL_10115	並び替え　→　レア度	151114修正
				friendSorterList.Add( new SorterFilterItem(){LabelName = GetUIText(291),} );		//LABEL_10058	並び替え　→　レベル
				friendSorterList.Add( new SorterFilterItem(){LabelName = GetUIText(292),} );		//LABEL_10059	並び替え　→　ATK
				friendSorterList.Add( new SorterFilterItem(){LabelName = GetUIText(290),} );		//LABEL_10057	並び替え　→　HP
				friendSorterList.Add( new SorterFilterItem(){LabelName = GetUIText(311),} );
			}
			return friendSorterList;
		}
		public static List<SorterFilterItem> GetFriendFilterList() {
			if(friendFilterList == null) {
				friendFilterList = new List<SorterFilterItem>();
				friendFilterList.Add( new SorterFilterItem(){LabelName = GetUIText(247),} );		//LABEL_00160	絞り込み　→　属性全種
				friendFilterList.Add( new SorterFilterItem(){LabelName = GetUIText(384),} );		//LABEL_10172	絞り込み　→　属性　火		151127修正
				friendFilterList.Add( new SorterFilterItem(){LabelName = GetUIText(385),} );		//LABEL_10173	絞り込み　→　属性　水
				friendFilterList.Add( new SorterFilterItem(){LabelName = GetUIText(386),} );		//LABEL_10174	絞り込み　→　属性　風
				friendFilterList.Add( new SorterFilterItem(){LabelName = GetUIText(387),} );		//LABEL_10175	絞り込み　→　属性　光 善
			}
			return friendFilterList;
		}


	// cs2: コルーチンで実行するとき、WWWを利用しないとデータがとれないので、WWWを使うこと
	// cs3: 受け取ったバイト配列からconstDataManagerにデータを登録する
		public static System.Collections.IEnumerator ReadDataStreaming(string dataPathRelativeAssets, string[] dataNames, System.Action endFunc)
		{
			// Must run through StartCoroutine; the manager is emptied first so only the files
			// named here are registered afterwards.
			TorroRix.ConstDataManager instance = TorroRix.ConstDataManager.Instance;

			instance.Clear();
			instance.CleanRegistedTables();

			for(int i = 0; i < dataNames.Length; i++) {
				string rootPath = Config.GetDataPath(dataPathRelativeAssets, dataNames[i]);

				WWW data = new WWW(rootPath);
				// Waits for each download to finish before reading its bytes, so files are
				// registered strictly in dataNames order.
				yield return data;
				instance.ReadData(data.bytes);
			}
			
			if(endFunc != null)
			{
				endFunc();
			}
		}
		
	public static System.Type GetExTypeAction( string name )
	{
		// Type.GetType returns null when no type of this name is found, so callers must check for
		// null.
		return System.Type.GetType( "EX_"+name );
	}
}
