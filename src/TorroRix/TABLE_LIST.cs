/*
 * Row of the constant table list, mapping an ID to a table name through reflection-filled fields.
 */
using TorroRix;


namespace TorroRix
{
	//	定数テーブルリスト
	public class TABLE_LIST : ConstDataRow<TABLE_LIST>
	{
		public const int TableID = 499;
		public const int DigitBase = 5;
		public int					n_ID;															//	ID
		public string				s_NAME;															//	定数テーブル名
	};
}
