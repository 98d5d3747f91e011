/*
 * Packs up to 32 on/off flags into one uint, so they can be set or tested by mask or by bit index.
 */
using UnityEngine;

/// <summary>
///  32種類までのステータスを一度に管理するチェッカー
/// </summary>
public struct StatusChecker
{
	// 32bitの状態
	public uint status ;

	// コンストラクタ
	public StatusChecker( uint ui = 0 )
	{
		status = ui ;
	}

	// Zero定義
	public static StatusChecker Zero = new StatusChecker( 0 ) ;

	//********************************************
	// セット・チェック
	//********************************************
	public void Set( uint ui, bool b )
	{
		if ( b == true )
		{
			status |= ui ;
		}
		else
		{
			// Clears only the bits in ui and keeps the rest, so clearing 0b0110 from 0b0111 leaves
			// 0b0001.
			status = ~ui & status ;
		}
	}

	public void SetByBit( int index, bool b )
	{
		// C# masks a uint shift count to its low 5 bits, so index 32 reaches bit 0 again.
		Set( 1U << index, b ) ;
	}

	public bool Check( uint ui )
	{
		// True only when every bit of ui is set, so a mask of 0 always checks true.
		return (( status & ui ) == ui ) ;
	}

	public bool CheckByBit( int index )
	{
		return Check( 1U << index ) ;
	}
}
