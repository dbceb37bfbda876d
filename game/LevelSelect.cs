/*
 * Runs a level-select screen made of a strip of button pages that the player drags sideways. Start
 * creates the buttons and jumps to the page stored in Game. Update reads touch and mouse input: it
 * moves the strip during a drag, picks a page on release and eases toward that page. A tap on a
 * button loads its level through FadeControl or opens a locked-level popup. BlendBg crossfades the
 * background between page textures and shows only nearby buttons. The tips and loading flags
 * freeze input.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelSelect : MonoBehaviour
{
	public LevelButton levelButton;
	
	public Collider menu;

    private Transform myTrans;
	
	private List<LevelButton> buttons;
	
	public Texture2D texLoading;

    public Texture2D texTitle;

    public Material bgMat1;
    public Material bgMat2;

    public float buttonSize = 1f;
    public float pitchx = 0.1f;
    public float pitchy = 2f;

    public float speed = 7.0f;

	private int init = 0;
	
	public int row = 6;
	public int col = 6;
	
	public float transitionDistance = 10;
	
	public float slideSensitivity = 0.01f;
	public float flipSensitivity = 50f;
	
	private Vector3 lastPos = Vector3.zero;
	private Vector3 startPos = Vector3.zero;
	private Vector3 targetPos = Vector3.zero;
	
	[HideInInspector]
	public static bool loading = false;
	
	private bool dragging = false;
	
	public Vector3[] pagePos;
	
	private float fading = 1f;
	
	public int curPage = 0;
	
	private bool dragged = false;

    private Texture2D[] bgTexs = new Texture2D[4];

    public GameObject arrowleft;
    public GameObject arrowright;

    public Transform[] posMarks;

    public Transform comingSoon;

    public tk2dTextMesh areaScore;
    public tk2dTextMesh totalStar;

    public static LevelSelect instance;

    private void Awake()
    {
        instance = this;
    }

	// Use this for initialization
	void Start () 
	{
		// Creates the game manager from its prefab when this scene opens without one.
		if(Game.instance == null)
		{
			Instantiate(Resources.Load("GameManager", typeof(GameObject)));
		}

        for (int i = 0; i < bgTexs.Length; ++i)
        {
            bgTexs[i] = ResourceManager.instance.GetBgTex(i);
        }
        comingSoon.position = new Vector3(16, 0, 0);
		
		buttons = new List<LevelButton>(Game.Instance.levelCount);
		
		ratio = 1f;

        // Pages needed for all levels, rounded up: 40 levels with 6 × 6 buttons per page give (40
        // - 1) / 36 + 1 = 2 pages.
        int pages = (Game.Instance.levelCount - 1) / (row * col) + 1;
        for (int j = 0; j < pages; j++)
        {
            Vector3 pos = Vector3.zero;
            // Each page starts at its top-left button, centred about this object and shifted 4
            // units along x per page; buttons are added row by row, so each page's buttons sit
            // next to each other in the list.
            pos.y = (row - 1) * (pitchy + buttonSize) / 2;
            for (int i = 0; i < row; i++)
            {
                pos.x = j * 4 - (col - 1) * (pitchx + buttonSize) / 2;
                for (int k = 0; k < col; k++)
                {
                    LevelButton obj = (LevelButton)Instantiate(levelButton, transform.position + pos, transform.rotation);

                    obj.transform.parent = transform;

                    pos.x += pitchx + buttonSize;

                    buttons.Add(obj);
                }
                pos.y -= pitchy + buttonSize;
            }
        }
		loading = false;
		
		myTrans = transform;
		
		targetPos = myTrans.position;
		
		// The start page is used once and then reset, so a later Start reads 0 unless it is set
		// again.
		curPage = Game.instance.startPage;
		Game.instance.startPage = 0;
		
		transform.position = targetPos = pagePos[curPage];
	}

    void updateMarks()
    {
        switch (curPage)
        {
            case 4:
                arrowleft.SetActiveRecursively(true);
                arrowright.SetActiveRecursively(false);
                break;
            case 0:
                arrowleft.SetActiveRecursively(false);
                arrowright.SetActiveRecursively(true);
                break;
            default:
                arrowleft.SetActiveRecursively(true);
                arrowright.SetActiveRecursively(true);
                break;
        }
    }

    void FlipRight()
    {
        if (curPage < (pagePos.Length - 1))
        {
            targetPos = pagePos[++curPage];
            updateMarks();
        }
    }
    void FlipLeft()
    {
        if (curPage > 0)
        {
            targetPos = pagePos[--curPage];
            updateMarks();
        }
    }

    /// <summary>
    /// deltaMouse is the pixel movement since the last frame that moved the strip, so a leftward
    /// flick of more than flipSensitivity pixels turns to the next page. deltaX is the whole drag,
    /// and a drag beyond transitionDistance also turns the page. Otherwise the strip snaps back to
    /// the current page.
    /// </summary>
    void calcuPage()
    {
        float deltaX = lastPos.x - startPos.x;
        float deltaMouse = lastPos.x - Input.mousePosition.x;
        if ((deltaMouse > flipSensitivity * ratio || deltaX < -transitionDistance) && curPage < (pagePos.Length - 1))
        {
            targetPos = pagePos[++curPage];
        }
        else if ((deltaMouse < -flipSensitivity * ratio || deltaX > transitionDistance) && curPage > 0)
        {
            targetPos = pagePos[--curPage];
        }
        else
        {
            targetPos = pagePos[curPage];
        }
        updateMarks();
    }

    int curi = -1, curj = -1;
    float cura = -1;
    float ratio = 1;
    
    /// <summary>
    /// Finds the first page position left of the strip's x and blends from the page before it,
    /// assuming x falls from page to page. With page x values 0, -4 and -8 and the strip at -1, i =
    /// 0, j = 1 and a = (-1 - 0) / (-4 - 0) = 0.25. Right of page 0 gives i = j = 0; left of every
    /// page keeps the defaults 4, 4 and 0.
    /// </summary>
    public void BlendBg()
    {
        int i = 4;
        int j = 4;
        float a = 0;
        Vector3 pos = myTrans.position;
        for (int k = 0; k < pagePos.Length; k++)
        {
            if (pos.x > pagePos[k].x)
            {
                j = k;
                if (k == 0)
                {
                    i = 0;
                }
                else
                {
                    i = k - 1;
                    a = (pos.x - pagePos[i].x) / (pagePos[j].x - pagePos[i].x);
                }
                break;
            }
        }

        // Textures change only when the page pair changes, and alpha only when it moves by more
        // than 0.001. Indices wrap modulo the 4 background textures.
        if (curi != i || curj != j)
        {
            curi = i;
            curj = j;
            bgMat1.SetTexture("_MainTex", bgTexs[i % bgTexs.Length]);
            bgMat1.SetTexture("_SecondTex", bgTexs[j % bgTexs.Length]);
        }
        if (Mathf.Abs(a - cura) > 0.001f)
        {
            bgMat1.SetFloat("_Alpha", a);
            cura = a;
        }
        
        // Buttons from i * 10 up to i * 10 + 20 stay active and are refreshed with lock state,
        // stars and number; all others are deactivated. For example, i = 1 keeps buttons 10 to 29.
        int istart = i * 10;
        int iend = istart + 20;
        for (int k = 0; k < buttons.Count; ++k)
        {
            if (k >= istart && k < iend)
            {
                if (!buttons[k].gameObject.active)
                {
                    buttons[k].gameObject.SetActiveRecursively(true);
                }
                if (k <= Game.instance.unlockedLevel)
                {
                    buttons[k].SetLock(false);
                    buttons[k].SetStarNum(Game.instance.GetRank(k));
                    buttons[k].SetLevelNum(k);
                }
                else
                {
                    buttons[k].SetLock(true);
                }
            }
            else
            {
                if (buttons[k].gameObject.active)
                {
                    buttons[k].gameObject.SetActiveRecursively(false);
                }
            }
        }
    }
    
    /// <summary>
    /// Reached from the popup's OK button through the message name set in Update; it closes the
    /// popup, resumes input and starts the unlock purchase.
    /// </summary>
    private void OnOK()
    {
        UnityEngine.Object.Destroy(lockedLevelTips);
        tips = false;

        Game.Instance.purchaseUnlockAllLevels();
    }

    private void OnCancel()
    {
        UnityEngine.Object.Destroy(lockedLevelTips);
        tips = false;
    }

    /// <summary>
    /// Grows the button by 0.05 per axis for 9 steps and then shrinks it by the same 9 steps,
    /// ending at its starting scale after about 0.9 s.
    /// </summary>
    IEnumerator ScaleButton(int i)
    {
        Transform trans = buttons[i].transform;
        Vector3 dir = new Vector3(0.05f, 0.05f, 0.05f);
        for (int t = 9; t > 0; --t)
        {
            trans.localScale += dir;
            yield return new WaitForSeconds(0.05f);
        }
        for (int t = 9; t > 0; --t)
        {
            trans.localScale -= dir;
            yield return new WaitForSeconds(0.05f);
        }
    }

    private bool tips = false;

    private GameObject lockedLevelTips;

    /// <summary>
    /// A non-negative level goes to Game.LoadLevel; a negative one loads the empty scene and then
    /// scene 0.
    /// </summary>
    void FadeInComplete(int level)
    {
       	if(level >= 0)
        	Game.instance.LoadLevel( level );
        else
        {
            Application.LoadLevel("empty");
            Application.LoadLevel(0);
        }
    }

	void Update () 
	{
        if (tips)
        {
            return;
        }

        if (loading)
        {
            return;
        }

        // Post-increment makes this block run once, on the second Update call, because init keeps
        // growing afterwards.
        if (init++ == 1)
        {
            for (int i = 0; i < buttons.Count; ++i)
            {
                if (i <= Game.instance.unlockedLevel)
                {
                    buttons[i].SetLock(false);
                    buttons[i].SetStarNum(Game.instance.GetRank(i));
                    buttons[i].SetLevelNum(i);
                }
                else
                {
                    buttons[i].SetLock(true);
                }
            }

            BlendBg();
            updateMarks();

            int totalScore = Game.Instance.GetTotalScore();

            // The "N" format adds group separators and two decimals, e.g. 1234 becomes "1,234.00",
            // and cutting three characters drops ".00".
            string score = totalScore.ToString("N");

            areaScore.text = score.Substring(0, score.Length-3);
            areaScore.Commit();


            int sum = Game.Instance.GetTotalStar();
            totalStar.text = sum.ToString() + "/120";
            totalStar.Commit();
        }

        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            Vector3 pos = new Vector3(touch.position.x, touch.position.y, 0f);


            // The start of a touch records the drag origin; lifting or cancelling the touch ends
            // the drag and picks the page.
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    dragging = true;
                    dragged = false;
                    lastPos = pos;
                    startPos = pos;
                    break;

                case TouchPhase.Ended://松手后后进行定位
                case TouchPhase.Canceled:

                    dragging = false;

                    calcuPage();
                    break;

            }

        }

        if (Input.GetMouseButtonDown(0))
        {
            dragging = true;
            dragged = false;
            lastPos = Input.mousePosition;
            startPos = lastPos;
        }


        if (!Input.GetMouseButton(0))
        {
            if (dragging)
            {
                calcuPage();
                dragging = false;

            }
        }


        if (dragging)
        {
            // Both points convert to world space at depth -camera z, so the strip moves by the
            // pointer's world distance and stays under it.
            Vector3 screenMousePos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z));
            Vector3 screenLastPos = Camera.main.ScreenToWorldPoint(new Vector3(lastPos.x, lastPos.y, -Camera.main.transform.position.z));
            Vector3 screenDistance = screenMousePos - screenLastPos;
            // A drag must first exceed slideSensitivity world units on x. After that, every frame
            // moves the strip, and dragged marks the gesture as a slide rather than a tap.
            if (dragged || Mathf.Abs(screenDistance.x) > slideSensitivity)
            {
                myTrans.Translate(new Vector3(screenDistance.x, 0, 0));
                BlendBg();

                lastPos = Input.mousePosition;

                dragged = true;
            }
        }
        else
        {

            // Each frame covers a speed * deltaTime fraction of the remaining gap: at speed 7 and
            // 60 fps that is about 12% per frame. The motion stops within about 0.03 units, where
            // the squared distance falls below 0.001.
            if ((myTrans.position - targetPos).sqrMagnitude > 0.001)
            {

                myTrans.Translate((targetPos - myTrans.position) * speed * Time.deltaTime);
                BlendBg();
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // A tap counts only after the strip has settled and the press was not a slide.
                // Pages above 3 ignore taps. Each of the page's 10 buttons is hit-tested with a
                // square of side buttonSize around its centre.
                if (!dragged)
                {
                    if (curPage > 3)
                        return;

                    int i = curPage * 10;
                    for (int t = i; t < i + 10; ++t)
                    {
                        Vector3 screenPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z));
                        Vector3 pos = buttons[t].transform.position;
                        if (Mathf.Abs(screenPos.x - pos.x) < (buttonSize / 2) && Mathf.Abs((screenPos.y - pos.y)) < (buttonSize / 2))
                        {
                            if (!buttons[t]._locked)
                            {
                                AudioManager.instance.PlayUISound();
                                // loading makes Update return early from now on; the level sent to
                                // FadeControl is offset by Game.startLevel.
                                loading = true;
                                iTween.PunchScale(buttons[t].gameObject, Vector3.one, 0.5f);

                                FadeControl.instance.FadeAndLoadLevel(t + Game.instance.startLevel, 0.5f);

                                break;
                            }
                            else
                            {
                                // A locked button opens the purchase popup 1 unit in front of the
                                // camera and parents it to the camera. The code fills in the price
                                // and points the popup's tk2dButtons at OnOK and OnCancel on this
                                // object. tips blocks input until one of those closes it.
                                tips = true;
                                this.lockedLevelTips = (GameObject)Instantiate(Resources.Load("LockedLevelTips", typeof(GameObject)));
                                this.lockedLevelTips.transform.position = Camera.main.transform.position + new Vector3(0, 0, 1);
                                this.lockedLevelTips.transform.parent = Camera.main.transform;
                                Transform ok = this.lockedLevelTips.transform.Find("OK");
                                Transform cancel = this.lockedLevelTips.transform.Find("Cancel");
                                Transform price = ok.Find("Price");
                                tk2dTextMesh txt = price.GetComponent<tk2dTextMesh>();
                                txt.text = Game.Instance.unlockLevelPrice;
                                txt.Commit();
                                tk2dButton btnOK = ok.GetComponent<tk2dButton>();
                                tk2dButton btnCancel = cancel.GetComponent<tk2dButton>();
                                btnOK.targetObject = this.gameObject;
                                btnOK.messageName = "OnOK";

                                btnCancel.targetObject = this.gameObject;
                                btnCancel.messageName = "OnCancel";

                                iTween.PunchScale(this.lockedLevelTips, new Vector3(0.2f, 0.2f, 0f), 1f);
                            }
                        }
                    }

                }
            }
        }
    }

    IEnumerator OnFadeOutComplete(int i)
    {
        yield return Game.instance.LoadLevel(i);
    }
}
