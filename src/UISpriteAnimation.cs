using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows its frames one after another on the Image beside it, once.
/// </summary>
public class UISpriteAnimation : MonoBehaviour
{
	public Sprite[] _frames;
	public float _frameTime = 0.1f;

	private int _frame;
	private float _elapsed;
	private bool _isEnd;

	void Start()
	{
		Run();
	}

	void Update()
	{
		if (_isEnd)
		{
			return;
		}

		_elapsed += Time.deltaTime;
		while (!_isEnd && _elapsed >= _frameTime)
		{
			_elapsed -= _frameTime;
			ShowFrame(_frame + 1);
		}
	}

	// 처음부터 다시 재생
	public void Run()
	{
		_elapsed = 0f;
		ShowFrame(0);
	}

	public void Load()
	{
		Run();
	}

	public bool IsEndAni()
	{
		return _isEnd;
	}

	// 마지막 프레임에서 멈춤
	public void EndAni()
	{
		ShowFrame(_frames.Length - 1);
	}

	private void ShowFrame(int frame)
	{
		_frame = System.Math.Max(frame, 0);
		_isEnd = _frame >= _frames.Length - 1;
		Image image = GetComponent<Image>();
		if (image != null && _frame < _frames.Length)
		{
			image.sprite = _frames[_frame];
		}
	}
}
