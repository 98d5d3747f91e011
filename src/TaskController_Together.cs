/*
 * Runs timed tasks side by side. Each TaskBase advances its own time through Run, which stops at
 * timeMax unless the loop flag is set. TaskController_Together steps every pooled task by the same
 * delta on each Update, then calls End and drops any task whose end flag is set. AddTask calls
 * Start at once, and Clear and Dispose call End on every task left in the pool.
 */
using System.Collections.Generic;
using System ;

public class TaskBase
{
	public float	time ;
	public float	timeMax = 1.0f ;
	StatusChecker	status = StatusChecker.Zero ;

	public enum _STATUS
	{
		_End = 0,
		_Loop = 1 ,
	} ;

	public TaskBase(){}
	public virtual void Start(){}
	public virtual void Update( float fDelta ){}
	public virtual void End(){}


	// Run は　タイマー上限を超えて処理されるのをはねる
	// 超えた分はreturn する
	public float Run( float fDelta )
	{
		// ループ時は上限を突破できる仕様として、突破する前に終わった場合は余剰値を返す
		if ( CheckStatus( _STATUS._Loop ) == false )
		{
			// With timeMax 1.0, time 0.8 and fDelta 0.5, fRest is 0.2, so Update gets 0.2, time
			// lands on 1.0, the task is marked ended and 0.3 is returned.
			float fRest = timeMax - time ;
			if ( fDelta >= fRest )
			{
				time += fRest ;
				Update( fRest ) ;
				SetStatus( _STATUS._End, true ) ;			// 終了にする
				return fDelta - fRest ;						//　残り値ができたら返す
			}
		}
		time += fDelta ;
		Update( fDelta ) ;
		return 0.0f ;
	}

	public void SetStatus( _STATUS e, bool b )
	{
		status.SetByBit( (int)e, b ) ;
	}

	public bool CheckStatus( _STATUS e )
	{
		return status.CheckByBit( (int)e ) ;
	}

	public void SetEnd()
	{
		SetStatus( _STATUS._End, true ) ;
	}
} ;


/// <summary>
/// 生成順に同時に処理を流す
/// </summary>
public class TaskController_Together : IDisposable
{
	// 処理テーブル
	List<TaskBase>	taskBasePool = new List<TaskBase>() ;

	public TaskController_Together()
	{
	}

	public void AddTask( TaskBase taskBase )
	{
		taskBasePool.Add( taskBase ) ;
		taskBase.Start() ;
	}

	public void Update( float fDelta )
	{
		// Walking backwards lets RemoveAt drop the current task without skipping the one after it.
		for ( int i = taskBasePool.Count - 1 ; i >= 0 ; -- i )
		{
			var task = taskBasePool[i] ;
			task.Run( fDelta ) ;

			// 終了していたら消す
			if ( task.CheckStatus( TaskBase._STATUS._End ))
			{
				task.End() ;
				taskBasePool.RemoveAt( i ) ;
			}
		}
	}

	public int GetCount(){
		return taskBasePool.Count ;
	}

	public void Clear()
	{
		foreach( var task in taskBasePool )
		{
			task.End() ;
		}
		taskBasePool.Clear() ;
	}

	public void Dispose()
	{
		Clear() ;
	}
}
