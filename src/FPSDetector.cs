using UnityEngine;

//-------------------------------------------------------------------------------
//  FPSDetector to compute FPS(Frames Per Second) in game
//-------------------------------------------------------------------------------
public sealed class FPSDetector
{
	//-------------------------------------------------------------------------------
	//  Define
	//-------------------------------------------------------------------------------
	private float	timeLeft;				// time left for current interval
	private int		fps;					// calculated frame per second	
	private int		frameCount;				// frame count within interval
	
	// public methods
	public void Clean()
	{
		// After Clean, FPS reads 0 until a full second has passed.
		timeLeft	= 0.0f;
		fps			= 0;
		frameCount	= 0;
	}
	
	/// <summary>
	/// Call this once per frame. About once a second, fps becomes the number of frames in that
	/// window. For example, 58 frames over 1.01 s gives 58.
	/// </summary>
	public void EnterFrame()
	{
		++frameCount;
		timeLeft += RealTime.deltaTime;
		
		if( timeLeft >= 1.0f )
		{
			fps				= frameCount;
			frameCount		= 0;
			// Time past the 1 s mark is dropped, not carried into the next window.
			timeLeft		= 0;
		}
	}
	
	public int FPS
	{
		get{ return fps; }
	}
	
	public int TargetFPS
	{
		get { return Application.targetFrameRate; }
	}
}
