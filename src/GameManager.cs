using UnityEngine;

public class GameManager : MonoBehaviour
{
	private static GameManager _singleton;

	// Set by the multiplayer game while the local player holds the room's egg.
	public bool _isHaveEgg;

	public static GameManager GetInstance()
	{
		return _singleton;
	}

	void Awake()
	{
		_singleton = this;
	}

	public bool IsHaveEgg()
	{
		return _isHaveEgg;
	}
}
