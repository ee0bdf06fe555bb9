/*
 * Animates a sprite sheet by moving this renderer's main texture offset one grid cell at a time.
 * Start validates the clips, derives the cell size from _FramesX and _FramesY, and rolls each
 * clip's loop count. Update then steps through the current clip's frame list each _FrameTime,
 * moves to the next clip once its loops are spent, and applies _EndAnimAction after the last clip.
 * Each frame change ends in the overridable MoveTexture, which reads the protected _CurrentFrame
 * and scale fields.
 */
using UnityEngine;

public class ZALNORIA_SpriteAnimations : MonoBehaviour
{
	public int _FramesX = 1;
	public int _FramesY = 1;
	public FrameClipData[] _Clips;

	public bool _Autoplay = true;
	public EAnimEndAction _EndAnimAction = EAnimEndAction.LOOP;

	protected int _CurrentFrame;
	private int _CurrentFrameIndex;
	private int _ClipIndex;
	private int _ClipLoop;
	private float _NextFrameAt = 1.0f;
	protected float _ScaleX = 1.0f;
    protected float _ScaleY = 1.0f;


	[System.Serializable]
	public class FrameClipData
	{
		public int[] _Frames;
		public string _Name = string.Empty;
		public int _MinLoops = 1;
		public int _MaxLoops = 1;
		public float _FrameTime = 0.1f;

		[HideInInspector]
		public int _Loops = 1;
	}

	public enum EAnimEndAction
	{
		NOTHING,
		DISABLE,
		LOOP
	}

	protected virtual void Start ()
	{
		if(_Clips.Length == 0 || _Clips[_ClipIndex]._Frames.Length == 0)
		{
			Debug.LogWarning("Empty clips detected!");
			enabled = false;
			return;
		}

		_ScaleX = 1.0f / _FramesX;
		_ScaleY = 1.0f / _FramesY;

		_NextFrameAt = Time.time + _Clips[_ClipIndex]._FrameTime;
		_CurrentFrame = _Clips[_ClipIndex]._Frames[0];

		for(int i = 0; i < _Clips.Length; i++)
		{
			if(_Clips[i]._Frames == null || _Clips[i]._Frames.Length == 0)
			{
				Debug.LogWarning("Empty clips detected!");
				enabled = false;
				return;
			}

			// Integer Random.Range excludes its maximum, so _MinLoops 1 and _MaxLoops 3 yield 1 or
			// 2 loops.
			_Clips[i]._Loops = Random.Range(_Clips[i]._MinLoops, _Clips[i]._MaxLoops);
		}

		MoveTexture();
	}

	public void Play()
	{
		_Autoplay = true;
	}

	public void Reset(bool play = false)
	{
		_Autoplay = play;
		_CurrentFrameIndex = 0;
		_ClipIndex = 0;
		_ClipLoop = 0;
		_NextFrameAt = Time.time + _Clips[_ClipIndex]._FrameTime;
		_CurrentFrame = _Clips[_ClipIndex]._Frames[0];
	}

	private void Update ()
	{
		if(!_Autoplay)
			return;

		if(_Clips.Length == 0 || _Clips[_ClipIndex]._Frames.Length == 0)
			return;

		if(Time.time > _NextFrameAt)
		{
			// With three frames and one loop, ticks show indices 1 and 2; reaching index 2, the
			// last one, sets _ClipLoop to 1, so the next tick fails this test and switches clip.
			if(_ClipLoop < _Clips[_ClipIndex]._Loops)
			{
				_CurrentFrameIndex++;

				if(_CurrentFrameIndex >= _Clips[_ClipIndex]._Frames.Length-1)
					_ClipLoop++;

				_CurrentFrameIndex %= _Clips[_ClipIndex]._Frames.Length;
			}
			else
			{
				_ClipLoop = 0;
				_Clips[_ClipIndex]._Loops = Random.Range(_Clips[_ClipIndex]._MinLoops, _Clips[_ClipIndex]._MaxLoops);
				_ClipIndex++;
				_CurrentFrameIndex = 0;

				if(_ClipIndex >= _Clips.Length)
				{
					switch(_EndAnimAction)
					{
						// Reset clears _Autoplay, so the lines after the switch still show frame 0
						// of clip 0, and the animation then stops.
						case EAnimEndAction.NOTHING:
							Reset();
							break;

						case EAnimEndAction.DISABLE:
							_ClipIndex = _Clips.Length - 1;
							_CurrentFrameIndex = _Clips[_ClipIndex]._Frames.Length-1;
							enabled = false;
							break;

						case EAnimEndAction.LOOP:
							_ClipIndex = 0;
							_CurrentFrameIndex = 0;
							_Clips[_ClipIndex]._Loops = Random.Range(_Clips[_ClipIndex]._MinLoops, _Clips[_ClipIndex]._MaxLoops);
							break;
					}
				}
			}

			_CurrentFrame = _Clips[_ClipIndex]._Frames[_CurrentFrameIndex];
			_NextFrameAt = Time.time + _Clips[_ClipIndex]._FrameTime;

			MoveTexture();
		}
	}

	protected virtual void MoveTexture()
	{
		// With _FramesX 4 and _FramesY 2, frame 5 is column 1, row 1, giving an offset of (0.25,
		// 0.5).
		float x = (_CurrentFrame % _FramesX) * _ScaleX;
		float y = ((_CurrentFrame / _FramesX) % _FramesY) * _ScaleY;

		GetComponent<Renderer>().material.mainTextureOffset = new Vector2(x, y);
	}
}
