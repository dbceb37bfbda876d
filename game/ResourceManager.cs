/*
 * Singleton holding shared prefabs, sprites and textures assigned in the inspector, set up in
 * Awake. Its object is moved onto the camera every LateUpdate.
 */
using UnityEngine;

public class ResourceManager : MonoBehaviour {
	public GameObject pauseAnim;
	public GameObject transition;
	public Texture2D fadeTexture;
	public tk2dSprite linkSpr;
	public tk2dSprite nodeSpr;
	public GameObject oneSideLinkTrigger;
	public GUITexture progress;

	public static ResourceManager instance;

	Transform myTrans;
	// Use this for initialization
	void Awake () {
		instance = this;
		myTrans = transform;
	}

	Transform camTrans;

	public Texture2D GetBgTex (int i) {
		// Cycles through four backgrounds; i = 6 loads "BgTex/bg2".
		return Resources.Load("BgTex/bg" + i % 4, typeof(Texture2D)) as Texture2D;
	}

	void LateUpdate () {	//	fake background, dont move;
		if (camTrans == null)
			camTrans = Camera.main.transform;
		myTrans.position = camTrans.position;
	}

}
