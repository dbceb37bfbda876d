/*
 * Reveals text in upper case one character at a time, cps characters per real second. It sends
 * TypingComplete upward once the text is fully shown, whether by reaching the end or by ShowAll.
 */
using UnityEngine;

public class TypingText : MonoBehaviour {
	public string text;
	private tk2dTextMesh sprtext;
	private int curIndex;
	public int cps = 5;
	private float accTime;
	
	void Awake()
	{
		sprtext = GetComponent<tk2dTextMesh>();
		sprtext.text = string.Empty;
	}
	
	public void Typing()
	{
		Typing(text);
	}
	
	public void Typing(string s)
	{
		text = s;
		accTime = Time.realtimeSinceStartup;
		curIndex = 0;
		// The first character appears at once.
		++curIndex;
		sprtext.text = text.Substring(0, curIndex).ToUpper ();
	}
	
	public bool IsShowAll()
	{
		return curIndex == text.Length;
	}
	
	public void ShowAll()
	{
		curIndex = text.Length;
		sprtext.text = text.ToUpper();
		gameObject.SendMessageUpwards("TypingComplete",SendMessageOptions.DontRequireReceiver);
	}
	
	// Update is called once per frame
	void Update () {
		float t = Time.realtimeSinceStartup;
		// With cps 5, a character is added every 0.2 real seconds.
		if(t-accTime >= 1.0f/cps && curIndex < text.Length)
		{
			accTime = t;
			++curIndex;
			sprtext.text = text.Substring(0, curIndex).ToUpper();
			if(curIndex == text.Length)
				gameObject.SendMessageUpwards("TypingComplete",SendMessageOptions.DontRequireReceiver);
		}
		if(Input.GetMouseButtonDown(0))
		{
		}
	}
}
