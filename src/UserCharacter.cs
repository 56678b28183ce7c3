/*
 * Each Update, after the base update, faces the world origin and then resets rotation to identity,
 * leaving the character unrotated.
 */
using UnityEngine;
using System.Security.Cryptography;

public class UserCharacter : GameObjectBase {

	public UserCharacter(): base()
	{}
	

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();

		transform.LookAt(Vector3.zero);
		transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
	}
}
