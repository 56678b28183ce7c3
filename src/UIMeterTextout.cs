/*
 * Draws a distance label under this object on every OnGUI pass, giving how far the object is from
 * the world origin in metres or kilometres. TextOutDistance checks that the object is visible and
 * in range, reads an opacity from a UI slider unless one of several panels is open, and passes the
 * text to ShadowAndOutline.DrawOutline.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UIMeterTextout : MonoBehaviour {

	public float _distance;
	public float _eggDistance;
	public float _transparent = 1f;

	void OnGUI()
	{
        TextOutDistance();
    }

    IEnumerator UpdateDistance()
    {
        Vector3 screenPoint = Camera.main.WorldToViewportPoint(transform.position);
        bool onScreen = screenPoint.z > 0f && screenPoint.x > 0f && screenPoint.x < 1f && screenPoint.y > 0f && screenPoint.y < 1f;
        while (onScreen)
        {
            TextOutDistance();
            yield return new WaitForSeconds(3);
        }
    }

    public float getEffDistance()
    {
        _eggDistance = GetDistanceFromPlayer();
        return _eggDistance;
    }


	void TextOutDistance()
	{
        // Viewport coordinates run from 0 to 1 inside the view, and z > 0 means the object is in
        // front of the camera, so objects behind it are skipped too.
        Vector3 screenPoint = Camera.main.WorldToViewportPoint(this.transform.position);
        bool onScreen = screenPoint.z > 0f && screenPoint.x > 0f && screenPoint.x < 1f && screenPoint.y > 0f && screenPoint.y < 1f;
        if (onScreen == false)
        {
            return;
        }
        _distance = GetDistanceFromPlayer();
        
        // Only distances from 5 to 50 inclusive get a label.
        if (_distance < 5 || _distance > 50)
            return;

        // When any listed panel is active, or neither slider exists, t stays 0, so the colour c
        // below has zero alpha.
        float t = 0;
        if (GameObject.Find("/MultiPlay/Canvas/UIGame/DialogExit") != null && GameObject.Find("/MultiPlay/Canvas/UIGame/DialogExit").gameObject.activeSelf)
        {

        }else if (GameObject.Find("/MultiPlay/Canvas/UIGame/DialogItemUse") != null && GameObject.Find("/MultiPlay/Canvas/UIGame/DialogItemUse").gameObject.activeSelf)
        {

        }else if (GameObject.Find("/MultiPlay/Canvas/MessageBox") != null && GameObject.Find("/MultiPlay/Canvas/MessageBox").gameObject.activeSelf)
        {

        }else if (GameObject.Find("/MultiPlay/Canvas/UIGame/UIInventory") != null && GameObject.Find("/MultiPlay/Canvas/UIGame/UIInventory").gameObject.activeSelf)
        {

        }
        else if (GameObject.Find("/MultiPlay/Canvas/UILobby") != null && GameObject.Find("/MultiPlay/Canvas/UILobby").gameObject.activeSelf)
        {

        }
        else
        {
            if (GameObject.Find("/MultiPlay/Canvas/UIGame/Slider") != null)
            {
                Slider _slider = GameObject.Find("/MultiPlay/Canvas/UIGame/Slider").gameObject.transform.GetComponent<Slider>();
                t = _slider.value;
            }
            else if(GameObject.Find("/SinglePlay/Canvas/Slider") != null) {
                Slider _slider = GameObject.Find("/SinglePlay/Canvas/Slider").gameObject.transform.GetComponent<Slider>();
                t = _slider.value;
            }
            
        }
        
        
        
        string meter = GetMeterString(_distance);
		GUIStyle _style = new GUIStyle(GUI.skin.label);
		_style.alignment = TextAnchor.UpperCenter;
        Color c = Color.black;
        c.a = t;
        Vector3 point = Camera.main.WorldToScreenPoint(transform.position);
        point.y -= 10;
        float labelWidth = 200;

        // WorldToScreenPoint puts the origin at the bottom left while GUI rects use the top left,
        // hence Screen.height - point.y; the 200-wide rect is centred on the object's x.
        ShadowAndOutline.DrawOutline(new Rect(point.x - labelWidth * 0.5f, Screen.height - point.y, labelWidth, 80), meter, _style, Color.blue, c, 5f, 50, 1-t);
	}

	public float GetDistanceFromPlayer()
	{
		// Measures from world point (0,0,0), not from any player object.
		return Vector3.Distance(Vector3.zero, transform.position);
	}

	public string GetMeterString(float distance)
	{
		// The suffix is chosen before the division, so for example 1234.567 gives 1.23 and "km",
		// while 49.6 rounds to 50 and gives "50m".
		string suffix = distance < 1000 ? "m" : "km";
		
		if (distance >= 1000) {
			distance /= 1000f;
			distance = (float)System.Math.Round (distance, 2);
		} else {
			distance = Mathf.RoundToInt (distance);
		}

		return distance + suffix;
	}

}
