/// <summary>
/// Sign-in methods: one guest kind and three linked account kinds.
/// </summary>
public enum LoginType
{
	Guest,
	FaceBook,
	Google,
	GameCenter
}
