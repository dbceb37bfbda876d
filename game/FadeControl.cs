/*
 * Full-screen fade for scene changes. The object stays inactive until FadeAndLoadLevel turns it on
 * and starts Fade, which raises the alpha of the black sprite, child animations and loading
 * textures from 0 to 1 over the fade time, loads scene "empty" then the target, lowers alpha back
 * to 0 over the same time, and deactivates the object again.
 */
using UnityEngine;
using System.Collections;

public class FadeControl : MonoBehaviour {

    // Use this for initialization
    private Texture2D blackTex;

    void Awake()
    {
        instance = this;
        // Child animations are cached before the object is hidden, since GetComponentsInChildren
        // skips inactive children by default.
        anims = GetComponentsInChildren<tk2dAnimatedSprite>();
        gameObject.SetActiveRecursively(false);
    }

    public delegate AsyncOperation FadeInCompleteDelegate(int level);


    public GUITexture loading;
    public GUITexture loading1;
    public tk2dAnimatedSprite[] anims;
    public tk2dSprite blackSpr;
    public static FadeControl instance;


    public void FadeAndLoadLevel(int level, float fadeTime)
    {
        // Activated first because a coroutine can't start on an inactive object.
        gameObject.SetActiveRecursively(true);
        StartCoroutine(Fade(level, fadeTime));
    }

    IEnumerator Fade(int level, float t)
    {
        foreach(tk2dAnimatedSprite anim in anims){
            anim.Play();
        }
        float tm = 0;
        Color c1 = Color.white;
        while (tm < t)
        {
            // With t 0.5, at tm 0.25 alpha is 0.5; loading textures get the colour multiplied by
            // 0.5, alpha included.
            c1.a = Mathf.Lerp(0, 1, tm / t);
            blackSpr.color = c1;
            if (loading)
                loading.color = c1 * 0.5f;
            if (loading1)
                loading1.color = c1 * 0.5f;

            foreach (tk2dAnimatedSprite anim in anims)
            {
                anim.color = c1;
            }

            // Kept 1.4 units in front of the camera every frame, so it follows camera moves.
            transform.position = Camera.main.transform.position + Vector3.forward * 1.4f;
            if (loading)
                loading.transform.position = new Vector3(0.5f, 0.5f, 0);
            if (loading1)
                loading1.transform.position = new Vector3(0.5f, 0.8f, 0);
            // Time advances by RealTime.deltaTime rather than Time.deltaTime.
            tm += RealTime.deltaTime;
            yield return 0;
        }

        Application.LoadLevel("empty");
        Application.LoadLevel(level);

        tm = 0;
        while (tm < t)
        {
            c1.a = Mathf.Lerp(1, 0, tm / t);
            blackSpr.color = c1;
            if (loading)
                loading.color = c1 * 0.5f;
            if (loading1)
                loading1.color = c1 * 0.5f;

            foreach (tk2dAnimatedSprite anim in anims)
            {
                anim.color = c1;
            }

            transform.position = Camera.main.transform.position + Vector3.forward * 1.4f;
            if (loading)
                loading.transform.position = new Vector3(0.5f, 0.5f, 0);
            if (loading1)
                loading1.transform.position = new Vector3(0.5f, 0.8f, 0);
            tm += RealTime.deltaTime;
            yield return 0;
        }
        foreach (tk2dAnimatedSprite anim in anims)
        {
            anim.Stop();
        }
        gameObject.SetActiveRecursively(false);
    }
}
