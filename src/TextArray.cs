/// <summary>
/// テキストを行列に分ける
/// </summary>
public class TextArray
{
	private char[]		rowToken ;					// 列を分けるためのトークン
	private char[]		colToken ;					// 行を分けるためのトークン
	private string[][]	textArray = null ;				// 行列データ

	// コンストラクタ
	public TextArray( string coltoken = null, string rowtoken = null  )
	{
		// A null or empty token string leaves its array null, and Split then keeps the whole text
		// as one piece.
		if ( coltoken != null && coltoken.Length > 0 ){
			colToken = new char[coltoken.Length] ;
			for ( int i = 0 ; i < coltoken.Length ; ++ i )
			{
				colToken[i] = coltoken[i] ;
			}
		}
		if ( rowtoken != null && rowtoken.Length > 0 ){
			rowToken = new char[rowtoken.Length] ;
			for ( int i = 0 ; i < rowtoken.Length ; ++ i )
			{
				rowToken[i] = rowtoken[i] ;
			}
		}
	}

	/// <summary>
	/// With no token the source comes back as a single element; otherwise it splits on any one of
	/// the token characters.
	/// </summary>
	private string[] Split( string textSource, char[] token )
	{
		if ( token == null ){
			return new string[]{ textSource } ;
		}
		return textSource.Split( token ) ;
	}

	/// <summary>
	/// テキスト登録
	/// 空は登録しない
	/// </summary>
	public void SetText( string textSource )
	{
		// Resetting first means a null or empty text leaves no data, rather than the data from an
		// earlier call.
		textArray = null ;
		if ( textSource == null || textSource.Length == 0 ){
			return ;
		}
		
		// 行ごとに配列に分ける
		string[] rows = Split( textSource, rowToken ) ;

		// 有効な行の数を数える
		int maxRow = 0 ;
		// This count sizes the outer array and is only an upper bound, because rows made only of
		// separators are dropped below.
		foreach( string s0 in rows )
		{
			if ( s0.Length != 0 ){
				maxRow ++ ;
			}
		}
		if ( maxRow == 0 ){
			// 有効な値がなかったので生成しない
			return ;
		}

		// 照合用テーブル
		textArray = new string[maxRow][] ;

		// i advances only for kept rows. A row whose cells are all empty is dropped: with "," and
		// "\n", "a,b\n,\nc" gives [[a,b],[c]], and GetMaxRow is 2.
		int i = 0 ;
		foreach( string s in rows )
		{
			// 空の行は除く
			if ( s.Length == 0 ){
				continue ;
			}
			// 列ごとに分ける
			string[] tokens = Split( s, colToken ) ;
			if ( tokens.Length == 0 ){
				continue ;
			}

			// 有効な列を数える
			maxRow = 0 ;
			foreach( string s0 in tokens )
			{
				if ( s0.Length != 0 ){
					maxRow ++ ;
				}
			}
			if ( maxRow == 0 ){
				// 有効な値がなかったので除く
				continue ;
			}

			// 列確保
			textArray[i] = new string[maxRow] ;

			// 列に値をコピーする
			maxRow = 0 ;
			foreach (string s0 in tokens)
			{
				if ( s0.Length != 0 ){
					textArray[i][maxRow] = s0 ;
					maxRow ++ ;
				}
			}
			++ i ;
		}
		// Trims the outer array down to the rows actually kept.
		System.Array.Resize( ref textArray, i ) ;
	}


	public string GetString( int col, int row = 0, string default_value = "" )
	{
		// A missing table, row or cell past the end all give default_value.
		if ( textArray == null || row >= textArray.Length || textArray[row] == null || col >= textArray[row].Length || textArray[row][col] == null ){
			return default_value ;
		}
		return textArray[row][col] ;
	}

	public int GetInt( int col, int row = 0, int default_value = 0 )
	{
		// GetString is called with its own empty default, so a missing cell shows up as empty here
		// and becomes default_value, as does text that is not an integer.
		string s = GetString( col, row ) ;
		if ( string.IsNullOrEmpty( s ) ){
			return default_value ;
		}

		int i ;
		if ( !int.TryParse( s, out i ) ){
			return default_value ;
		}
		return i ;
	}


	
	public float GetFloat( int col, int row, float default_value = 0.0f )
	{
		string s = GetString( col, row ) ;
		if ( string.IsNullOrEmpty( s ) ){
			return default_value ;
		}

		float f ;
		// Parsing takes the invariant culture's decimal point, as the data has it.
		if ( !float.TryParse( s, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out f ) ){
			return default_value ;
		}
		return f ;
	}


	public bool Strcmp( int col, int row, string text, bool ignoreCase = true )
	{
		// A missing cell compares as an empty string, so comparing against "" past the data is
		// true; case is ignored by default.
		return string.Compare( GetString( col, row, string.Empty ), text, ignoreCase ) == 0 ;
	}

	public int GetMaxRow()
	{
		if ( textArray == null ){
			return 0 ;
		}
		return textArray.Length ;
	}


	public int GetMaxCol( int row )
	{
		// Counts only the non-empty cells kept for that row, or 0 when the row is out of range.
		if ( textArray == null || row >= textArray.Length || textArray[row] == null ){
			return 0 ;
		}
		
		return textArray[row].Length ;
	}


	public string[] GetRowData( int row )
	{
		// Returns null past the last row.
		if ( textArray == null || row >= textArray.Length ){
			return null ;
		}
		
		// Returns the stored row array itself, so changing it changes what later getters return.
		return textArray[row] ;
	}


	public string[][] GetData()
	{
		// Returns the internal jagged array itself; it is null when no text was set or no cell
		// survived filtering.
		return textArray ;
	}
}
