/*
 * Base for behaviours, with empty overridable Start and Update hooks.
 */
using UnityEngine;

public class GameObjectBase : MonoBehaviour
{
	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
	}
}
