/*
 * Freezes the game at timeScale 0 with the ball kinematic, then steps through the tips, typing
 * each one through TypingText while playing a matching clip. A click either completes the typing
 * or moves to the next tip. After the last tip a closing message is typed, and its TypingComplete
 * starts a 1.5-second real-time delay. Exit then restores time, the ball and the pause, skip and
 * roam buttons.
 */
using UnityEngine;
using System.Collections;

public class Tutorial : MonoBehaviour {
	string[] tips = new string[]{"The outline of links can be \nchanged by touching and dragging \nnodes.Like this.",
		"The links will restore as you \nrelease.",
		"The ball will be bounced or pushed \nforward by links.",
		"Drag a node, hold on until the \nball approach the node, then \nrelease.The further you drag the \nnode away from its original position, \nthe further the ball will be \nbounced away.",
		"You can even drag multiple nodes \nat the same time.",
		"Give this button a press, you are \nfree to look around the level by \nsweeping screen.",
		"Press it again, everything will be \nrestored."};
	public Animation anim;
	AnimationState[] animStates;
	public TypingText text;
	
	float tm;	//time
	int curIndex;
	public float speed = 1.0f;

	// Use this for initialization
	void Awake () {
		animStates = new AnimationState[tips.Length];
		// Clip names run from anim1 to anim7 to match the seven tips, so anim must hold each of
		// them. The clips start disabled and are driven by Update.
		for(int i = 1; i <= tips.Length; i++)
		{
			animStates[i-1] = anim["anim"+i];
			animStates[i-1].speed = speed;
			animStates[i-1].enabled = false;
		}
	}
	
	void Start () {
		Ball.instance.rigidbody.isKinematic = true;
		anim.gameObject.SetActiveRecursively(false);
		Vector3 cpos = Camera.main.transform.position;
		++cpos.z;
		transform.position = cpos;
		//change time scale
		Time.timeScale = 0;
		tm = Time.realtimeSinceStartup;
		// Starting at -1 lets the first NextStep show tip 0 without disabling any clip.
		curIndex = -1;
		NextStep();
	}

	void NextStep()
	{
		// Index tips.Length is the closing message; past it, clicks do nothing.
		if(curIndex >= tips.Length) return;
		if(curIndex >= 0)
			animStates[curIndex].enabled = false;
		++curIndex;
		anim.gameObject.SetActiveRecursively(false);
		if(curIndex >= tips.Length)
		{
			text.Typing("You can relaunch the tutorial \nthrough pause menu. \nHave fun!");
			return;
		}
		text.text = tips[curIndex];
		text.Typing();
		anim.gameObject.SetActiveRecursively(true);
		anim.Play("anim"+(curIndex+1));
		animStates[curIndex].enabled = true;
		animStates[curIndex].wrapMode = WrapMode.ClampForever ;
		tm = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Reached through SendMessageUpwards from TypingText, so the text must sit on this object or
	/// below it. Only the closing message leads to exit.
	/// </summary>
	void TypingComplete()
	{
		if(curIndex >= tips.Length)
		{
			StartCoroutine(DelayExit());
		}else
		{
		}
	}

	IEnumerator DelayExit()
	{
		float t = Time.realtimeSinceStartup;
		// Polls real time because WaitForSeconds follows the scaled clock, which stands still at
		// timeScale 0.
		while(Time.realtimeSinceStartup-t < 1.5f)
		{
			yield return 0;
		}
		Exit();
	}
	
	void Exit()
	{
		Ball.instance.rigidbody.isKinematic = false;
		Time.timeScale = 1.0f;
		AudioManager.instance.PlayUISound();
		gameObject.SetActiveRecursively(false);
		Destroy(gameObject,1.0f);
		
		GameUI.instance.pauseBtn.gameObject.SetActiveRecursively(true);
		GameUI.instance.skipBtn.gameObject.SetActiveRecursively(true);
		GameUI.instance.roamBtn.gameObject.SetActiveRecursively(true);
		GameUI.instance.pauseBtn.enabled = true;
		GameUI.instance.skipBtn.enabled = true;
		GameUI.instance.roamBtn.enabled = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(curIndex < tips.Length && animStates[curIndex].enabled)
		{
			// With time frozen, the clip is positioned by hand: 2 real seconds at speed 1.5 put it
			// at time 3, and ClampForever holds the last frame.
			animStates[curIndex].time = (Time.realtimeSinceStartup-tm)*speed;
			if(animStates[curIndex].time >= animStates[curIndex].length+1)
			{
			}
		}
		if(Input.GetMouseButtonDown(0))
		{
			if(text.IsShowAll())
			{
				NextStep();
			}
			else
			{
				text.ShowAll();
			}
		}
	}
}
