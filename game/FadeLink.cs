/*
 * Makes a link fade out and back in on a cycle and lets the ball pass through while it is faint.
 * Update drives the cycle, taking alpha from 1 to endAlpha and back, and each time alpha crosses
 * 0.5 it turns collision between this collider and the ball's off or on.
 */
using UnityEngine;
using System.Collections;

public class FadeLink : MonoBehaviour {

	// Use this for initialization
	
	public float fadeTime = 1f;
	public float activeTime = 1f;
	public float endAlpha = 0.15f;
	private bool fade;
	private float accTime;
    private bool ignoreCollision;
    private Collider ballCollider;
    tk2dSprite spr;

    void Start () {
    }

    /// <summary>
    /// Coroutine variant: waits for a child sprite, then after each activeTime pause steps alpha
    /// every 0.05 s and flips ball collision at alpha 0.5.
    /// </summary>
    IEnumerator StartFade()
    {
        HardLink link = GetComponent<HardLink>();
        tk2dSprite spr;
        while (true)
        {
            spr = gameObject.GetComponentInChildren<tk2dSprite>();
            if (spr != null)
                break;
            yield return 0;
        }

        Collider ballCollider = null;
        if (Ball.instance)
            ballCollider = Ball.instance.GetComponentInChildren<Collider>();
        if (link)
        {
            float t = 0.05f;
            bool ignoreCollision = false;
            // initial state
            if (ballCollider)
                Physics.IgnoreCollision(collider, ballCollider, ignoreCollision);
            spr.color = new Color(1, 1, 1, 1);
            while (true)
            {
                yield return new WaitForSeconds(activeTime);
                bool flag = ignoreCollision;
                int count = (int)(fadeTime / t);
                float step = -(1.0f - endAlpha) / count;
                if (flag)
                    step = -step;
                while (count-- >= 0)
                {
                    Color c = spr.color;
                    c.a += step;
                    if (c.a < 0.5f && flag == ignoreCollision) {// change
                        flag = !ignoreCollision;
                        if(ballCollider)
                            Physics.IgnoreCollision(collider, ballCollider, flag);
                    }
                    spr.color = c;
                    yield return new WaitForSeconds(t);
                }
                ignoreCollision = !ignoreCollision;
            }
        }
    }

	
    void OnEnable()
    {
        fade = true;
        // Starts half way through the solid phase, so the first fade-out begins at once.
        accTime = activeTime * 0.5f;
        spr = GetComponentInChildren<tk2dSprite>();
    }

	// Update is called once per frame
	void Update () {
        if (!spr)
        {
            spr = GetComponentInChildren<tk2dSprite>();
        }

        // Fetched lazily, and again after the ball is destroyed, since a destroyed object compares
        // equal to null.
        if(ballCollider == null && Ball.instance != null)
            ballCollider = Ball.instance.GetComponentInChildren<Collider>();
       
        if (!spr) 
            return;
        
		accTime += Time.deltaTime;
		if(accTime < fadeTime + activeTime ){
			// With fadeTime 1 and activeTime 1: accTime 0.5 to 1.5 fades 1 to 0.15, it stays faint
			// until 2, the reset to -1.5 starts a fade back in that reaches 1 at -0.5, and Lerp's
			// clamp keeps it solid until 0.5.
			float a = Mathf.Lerp(1.0f, endAlpha, (Mathf.Abs(accTime) - activeTime * 0.5f) / fadeTime);
            if (ballCollider)
            {
                // Acts only when alpha crosses 0.5 between last frame and this one, so collision
                // isn't reset every frame.
                if (spr.color.a >= 0.5f && a < 0.5f)  {
                    Physics.IgnoreCollision(collider, ballCollider, true);
                }
                else if(spr.color.a <= 0.5f && a > 0.5f ){
                    Physics.IgnoreCollision(collider, ballCollider, false);
                }
            }
            spr.color = new Color(1, 1, 1, a);
		}
		else {
			accTime = -fadeTime - activeTime * 0.5f;
		}
	}
}
