/*
 * Checks after every frame whether the logo sprite animation has ended.
 */
using UnityEngine;
using Prime31;


public class UILogo : MonoBehaviour
{
    public UISpriteAnimation _sprAni;
    
    void LateUpdate()
    {
        if (_sprAni.IsEndAni())
        {
        }
    }
}
