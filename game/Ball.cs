/*
 * Drives the player bird. It tracks hp, stars, hurts and elapsed seconds, and swaps sprites named
 * by hp to show resting, flying and hit poses. Triggers add stars, apply enemy knockback and
 * damage, and record checkpoints in Game; colliding with a Victory link saves progress and opens
 * the level-clear panel. When hp reaches zero or the ball falls below Game's deadline, Explode
 * destroys it and Restart hands respawn or replay over to Game. Other classes reach the bird
 * through the static instance set in Awake and call AddForce, ShowTrail and Reposition on it.
 */
using UnityEngine;
using System.Collections;

public class Ball : MonoBehaviour {

    //-------------------------------
    // A ball hold hp and collect stars.
    //-------------------------------
	
	// ball is destroyed when hp = 0
	
	public float animTime = 0.5f;
	public float spawnRange = 10f;
	/// <summary>
	/// Body sprite, whose frames are looked up by name as "bird" + hp + a pose digit, so the
	/// resting pose at hp 2 is "bird20", flying "bird21" and hit "bird22".
	/// </summary>
	public tk2dAnimatedSprite spr;
    /// <summary>
    /// Set in Awake, so it points at the most recently awoken ball.
    /// </summary>
    public static Ball instance;
    public GameObject gameManager;
    public GameObject explision;
    public GameObject checkpointAnim;
    public tk2dAnimatedSprite wingSpr;
    /// <summary>
    /// Impulse strength of the knockback that pushes the bird away from an enemy trigger.
    /// </summary>
    public float enemyForce = 5;
    /// <summary>
    /// Collisions at or above this speed play the hit pose and sound; slower ones settle body and
    /// wings into rest.
    /// </summary>
    public float speedLimit = 2f;
	
	// private variables.
    private int star;
    /// <summary>
    /// Hits taken by this ball, handed to the level-clear panel.
    /// </summary>
    private int hurts;
	private bool animating; // whether ball is doing an animation.
    /// <summary>
    /// True while the damage flash runs, so enemy contact then only pushes the bird.
    /// </summary>
    private bool takeDamage;
    /// <summary>
    /// Fraction of a second carried between frames for the seconds counter.
    /// </summary>
    private float ellapseTime = 0f;
    /// <summary>
    /// Set once the Victory link is touched, because Unity still delivers collision callbacks to a
    /// disabled component and the clear must run only once.
    /// </summary>
    private bool levelClearing;
    private GameObject trailInst; // Trail instance.
    private Vector3 originPosition; // For level designing.
 
    public GameObject trail;
    public int hp = 3;
    public int time = 120;
    public LevelClear levelClear;


    void Awake()
    {
        instance = this;
        // The seconds counter starts from zero here, whatever value the inspector holds.
        time = 0;
        
        originPosition = transform.position;
        Game.Instance.checkpoint = false;
    }

    private bool ipad;
    /// <summary>
    /// Every three seconds, only at full hp, with no pose animation and idle wings, plays a 0.2 s
    /// blink and then restores the sprite that was showing.
    /// </summary>
    IEnumerator Wink()
    {
        WaitForSeconds w = new WaitForSeconds(3);

        while (true)
        {
            yield return w;
            if (hp == 3 && !animating && !wingSpr.isPlaying() )
            {
                int originalSpriteId = spr.spriteId;
                // Range(0, 4) gives 0 to 3, so one check in four blinks with the wings hidden and
                // the rest play idle2.
                if (Random.Range(0, 4) == 0)
                {
                    wingSpr.gameObject.active = false;
                    spr.Play("idle1");
                    yield return new WaitForSeconds(0.2f);
                    spr.Stop();
                    spr.spriteId = originalSpriteId;
                    wingSpr.gameObject.active = true;
                }
                else
                {
                    spr.Play("idle2");
                    yield return new WaitForSeconds(0.2f);
                    spr.Stop();
                    spr.spriteId = originalSpriteId;
                }        
            }

        }
    }
	void Start () {
        // Full-hp resting pose, matching hp starting at 3.
        spr.spriteId = spr.collection.GetSpriteIdByName("bird30");
        StartCoroutine(Wink());
	}
	
    public void Reposition()
    {
        Reposition(originPosition);
    }

    /// <summary>
    /// Moves both the transform and the rigidbody and clears all linear and angular motion, so the
    /// body doesn't carry its old velocity to the new spot.
    /// </summary>
    public void Reposition(Vector3 pos)
    {
        transform.position = pos;
        rigidbody.position = pos;
        transform.rotation = Quaternion.identity;
        this.rigidbody.rotation = Quaternion.identity;
        this.rigidbody.velocity = Vector3.zero;
        this.rigidbody.angularVelocity = Vector3.zero;
    }

    /// <summary>
    /// Shows the hit pose for animTime seconds, then the resting pose for whatever hp is at that
    /// moment; animating keeps Wink from blinking over it.
    /// </summary>
    IEnumerator CollideAnim()
    {
        if (animating)
            yield return null;
        if (spr.isPlaying())
        {
            spr.Stop();
        }
        animating = true;
        spr.spriteId = spr.collection.GetSpriteIdByName("bird" + hp + "2");
        yield return new WaitForSeconds(animTime);
        spr.spriteId = spr.collection.GetSpriteIdByName("bird" + hp + "0");
        animating = false;
        yield return null;      
    }

    /// <summary>
    /// Same pattern as CollideAnim with the flying pose digit 1.
    /// </summary>
    IEnumerator FlyAnim()
    {
        if (animating)
            yield return null;
        animating = true;
        spr.spriteId = spr.collection.GetSpriteIdByName("bird" + hp + "1");
        yield return new WaitForSeconds(animTime);
        spr.spriteId = spr.collection.GetSpriteIdByName("bird" + hp + "0");
        animating = false;
        yield return null;       
    }

    /// <summary>
    /// Update the ball state when the hp changed.
    /// </summary>
    void updateState()
    {
        // At zero or below the bird explodes instead of looking up a sprite.
        if (hp > 0)
        {
            spr.spriteId = spr.collection.GetSpriteIdByName("bird" + hp + "0"); 
        }
        else
        {
            Explode();
        }
    }

    public void ShowTrail() // Instantiate a trail, called by node.
    {
        // Only one trail at a time: an earlier one is destroyed first.
        if (trailInst)
            Destroy(trailInst);
        trailInst = (GameObject)Instantiate(trail, transform.position, Quaternion.identity);
        // Pushed 2 units back on z and parented to the ball so it follows it.
        trailInst.transform.position = transform.position + new Vector3(0,0,2);
        trailInst.transform.parent = transform;
    }

	public void Respawn() {
        // Rolls the star count and the collected stars back to their state at the saved checkpoint
        // before the UI shows them again.
        star = Game.instance.GetCheckpointStar();
		Star.Restore(Game.instance.starsOnCheckpoint);
		GameUI.instance.UISet.SetActiveRecursively(true);
		GameUI.instance.updateScore(star);
		GameUI.instance.updateUIHP();
		
		// CheckPoint evaluation
		string str = Game.instance.GetCheckpointName();
		// Checkpoints are found by GameObject name, the value SaveCheckpoint stores, so checkpoint
		// names should be unique in the scene.
		GameObject cp = GameObject.Find(str);
		if (cp) {
			// Camera goes to the checkpoint, 2 units toward negative z; the kinematic body then
			// stays put instead of falling.
			CameraControl.instance.transform.position = cp.transform.position - new Vector3(0,0,2);
			this.rigidbody.position = cp.transform.position;
			transform.position = this.rigidbody.position;
			rigidbody.isKinematic = true; // The ball now stays on the checkpoint.
		}
	}
	
	/// <summary>
	/// Waits two frames, hides the whole bird for two seconds, then shows it again and respawns it
	/// at the checkpoint.
	/// </summary>
	private IEnumerator DelayEnable() {
		yield return 0;
        yield return 0;
		gameObject.SetActiveRecursively(false);
		yield return new WaitForSeconds(2.0f);
		gameObject.SetActiveRecursively(true);
		Respawn();
	} 
	
	/// <summary>
    /// Keep to replay, if there is a checkpoint,replay from that point,otherwise from the begin point.
    /// </summary>
	public void Restart() {
        // Nodes are released and the UI hidden first; Respawn switches the UI back on.
        NodeControl.instance.ReleaseAllNodes();
		GameUI.instance.UISet.SetActiveRecursively(false);
		// A cpPriority of zero or more means a checkpoint was reached. The respawn coroutine runs
		// on Game because Explode has already called Destroy on this object, and coroutines on it
		// would stop with it.
		if (Game.instance.cpPriority >= 0) {
			Game.instance.StartCoroutine(Game.instance.RespawnBall());
		} else {
			Game.instance.Replay(true);
		}
	}

    void Explode()
    {
        // In testMode, the ball is repositioned.
        if (Game.Instance.testMode)
        {
            transform.position = originPosition;
            CameraControl.instance.transform.position = originPosition + CameraControl.instance.offset;
            if (LevelDesigner.instance)
                LevelDesigner.instance.ToggleMode();
            return;
        }
		// Explosion effect removed after one second. Destroy takes effect at the end of the frame,
		// so Restart below still runs.
		GameObject e = (GameObject)Instantiate(explision,transform.position, Quaternion.identity);
		Destroy(e, 1.0f);
		Destroy(gameObject);
		Restart();
	}
	
    void Update()
    {
        if (Game.Instance.editMode)
            return;

        // Whole seconds are counted with the remainder carried: 0.98 plus a 0.05 frame gives 1.03,
        // time goes up by one and 0.03 stays.
        ellapseTime += Time.deltaTime;

        if (ellapseTime >= 1.0f){
            ellapseTime -= 1.0f;
            time++;
        }
        // Falling below Game.deadline counts as death whatever hp remains.
        if (transform.position.y < Game.instance.deadline ) {
			Explode();
            return;
		}
    }

    public void AddForce(Vector3 force, ForceMode mode)
    {
        
        // A squared magnitude above 2 means a push stronger than about 1.41; only then do the
        // wings flap, and at full hp the body switches to "bird31".
        if (force.sqrMagnitude > 2.0f)
        {
            if (hp == 3)
            {
                spr.spriteId = spr.collection.GetSpriteIdByName("bird31");
            }
            wingSpr.Play();
        }
        rigidbody.AddForce(force, mode);
    }

    IEnumerator TakeDamage()
    {
        // hp drops before updateState, so a hit taken at hp 1 reaches Explode.
        takeDamage = true;
        hp--;
        hurts++;
        updateState();
        GameUI.instance.updateUIHP();
        AudioManager.instance.PlayHitSound();

        // Display animation
        tk2dSprite[] sprs = gameObject.GetComponentsInChildren<tk2dSprite>();
        // c from 20 with c-- > 0 gives 20 steps of 0.03 s, about 0.6 s of flashing, ending on white;
        // takeDamage blocks more damage meanwhile.
        int c = 20;
        bool red = true;

        while (c-- > 0)
        {
            if (red)
            {
                foreach (tk2dSprite spr in sprs)
                    spr.color = Color.red;
                    
            }
            else
            {
                foreach (tk2dSprite spr in sprs)
                    spr.color = Color.white;
            }
            red = !red;
            yield return new WaitForSeconds(0.03f);
        } 
   
        takeDamage = false;
        yield return null;
    }
    

    void OnCollisionEnter(Collision col)
    {
        // In edit mode, Ball doesn't handle any collision.
        if (Game.Instance.editMode)
            return;
        
        // Fast impacts show the hit pose; slow ones reset the body to rest and put the wing sprite
        // back on the first frame of its current clip.
        if (rigidbody.velocity.magnitude >= speedLimit) {
            StartCoroutine(CollideAnim());
            AudioManager.instance.PlayHitSound();
        } else if (!spr){
            print("no spr");
        } else {
            spr.spriteId = spr.collection.GetSpriteIdByName("bird" + hp + "0");
            
            if (wingSpr.CurrentClip != null)
                wingSpr.spriteId = wingSpr.CurrentClip.frames[0].spriteId;
            wingSpr.Stop();
        }

        // Check if the level is cleared.
        HardLink hardLink = col.gameObject.GetComponent<HardLink>();
        // Any collider whose object has a HardLink and the Victory tag clears the level; saving
        // under "nocheckpoint" stores the final stars and time.
        if (hardLink && !levelClearing && hardLink.CompareTag("Victory")) {
            AudioManager.instance.PlayVictorySound();
            Game.instance.SaveCheckpoint("nocheckpoint", star, time);
            Game.instance.UnlockNextLevel();
            levelClearing = true;

            GameObject level = GameObject.Find("Level");

            // Nodes under the "Level" object and this component are disabled, which also stops
            // Update from counting time.
            Node[] nodes = level.GetComponentsInChildren<Node>();
            foreach (Node node in nodes)
                node.enabled = false;

            this.enabled = false;

            // The level-clear panel appears 1 unit in front of the camera, is parented to the UI
            // at unit scale and gets this run's hurts and stars plus Game's totals.
            LevelClear lc = (LevelClear)Instantiate(levelClear, Camera.main.transform.position + new Vector3(0,0,1), Quaternion.identity);
            lc.transform.parent = GameUI.instance.transform;
            lc.transform.localScale = Vector3.one;
            lc.hurts = hurts;
            lc.star = star;
            lc.totalStar = Game.instance.totalStar;
            // Elapsed time here comes from Time.time since levelStartTime, not from the time
            // counter.
            lc.time = (int)(Time.time - Game.Instance.levelStartTime);
            lc.totaltime = Game.instance.totalTime;
        }

        flying = false;
	}


    /// <summary>
    /// Puts the tip under the camera, punch-scales it, waits three seconds, then fades sprite and
    /// text to transparent over one second of real time and destroys it; Commit applies the new
    /// text colour.
    /// </summary>
    IEnumerator ShowCheckpointTip()  // It's after the first checkpoint that this message is shown
    {
        GameObject tip = (GameObject)Instantiate(Resources.Load("CheckpointTip", typeof(GameObject)));
        tip.transform.parent = Camera.main.transform;
        tip.transform.position = Camera.main.transform.position + new Vector3(0, -1, 0.5f);
        iTween.PunchScale(tip, iTween.Hash("amount", new Vector3(0.2f, 0.2f, 0), "time", 1f, "ignoretimescale", true));
        
        yield return new WaitForSeconds(3);
        
        tk2dSprite spr = tip.GetComponentInChildren<tk2dSprite>();
        tk2dTextMesh text = tip.GetComponentInChildren<tk2dTextMesh>();
        float tm = Time.realtimeSinceStartup;
        float t = 1;
        while(Time.realtimeSinceStartup - tm < t){
            spr.color = Color.Lerp(Color.white, new Color(1,1,1,0), (Time.realtimeSinceStartup - tm)/t);
            text.color = Color.Lerp(Color.white, new Color(1,1,1,0), (Time.realtimeSinceStartup - tm)/t);
            text.Commit();
            yield return 0;
        }
        Destroy(tip);
    }

	void OnTriggerEnter(Collider col) {
        // In edit mode, Ball doesn't handle any trigger
        if (Game.Instance.editMode)
            return;


        if (col.gameObject.layer == 10) {  // Star
            star++;
            AudioManager.instance.PlayStarSound();
            GameUI.instance.updateScore(star);
		}
        
        if (col.gameObject.CompareTag("Enemy"))
        {
            // Knockback pushes along the line from the enemy's centre to the bird, even while
            // damage is blocked.
            Vector3 force = (transform.position - col.transform.position).normalized;
            rigidbody.AddForce(force * enemyForce, ForceMode.Impulse);

            if (!takeDamage)
                StartCoroutine(TakeDamage());
        }

        if (col.gameObject.CompareTag("Checkpoint")) {
            Checkpoint cp = col.gameObject.GetComponent<Checkpoint>();
            // A checkpoint is saved only if its priority beats the last one: with 2 saved,
            // touching priority 1 or 2 does nothing and priority 3 saves.
            if (cp.priority > Game.instance.cpPriority) {
                // The tip coroutine runs on Game so it survives this bird being destroyed.
                if (Game.Instance.FirstCheckpoint())
                    Game.Instance.StartCoroutine(ShowCheckpointTip());
                Instantiate(checkpointAnim, col.transform.position + cp.flagOffset + new Vector3(0,0,2), Quaternion.identity);
                Game.instance.cpPriority = cp.priority;
                Game.instance.starsOnCheckpoint.Clear(); // Always replace it with a newer one.
                // Stars used so far are copied so Respawn can restore them later.
                Game.instance.starsOnCheckpoint.AddRange(Star.usedStars);
                Game.instance.SaveCheckpoint(col.gameObject.name, star, time);
            }
        }
	}
	
    private bool flying;
    void OnDrawGizmos()
    {

    }
}
