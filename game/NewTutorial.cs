/*
 * Runs an interactive tutorial as one coroutine chain. Start freezes two animation states so their
 * time works as a frame selector, shows a welcome panel and waits for a release over cols[3]. Each
 * step then waits for a press on a knot, tracks the drag against the target cols[0], and ends when
 * the ball reaches a goal. A wrong release shows the retry panel, waits for a release, and calls
 * Reset with that step's ball position. The shared succeed flag carries each step's result to its
 * caller, and Step4's exit ends the tutorial.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NewTutorial : MonoBehaviour {
    /// <summary>
    /// Tip(i) shows entry i and also sets the clip time to i seconds, so each entry pairs with one
    /// second of "new_tutorial"; e.g. Tip(11) shows the push-down hint.
    /// </summary>
    string[] tipText = new string[]{
    "Great! Let's now try to \nmake Dodo jump! Hold \nyour finger here.",
    "Slide it here.","Release your finger.",
    
    "Amazing! Now let's move \ntowards the end of the level. \nHold your finger here.",
    "Slide it here.","Release your finger.",
    
    "You've learned the basics,\nnow try to reach the end of \nthe level so you can advance!",
    "Slide it here.","Release your finger.",
    
    "Slide it here.","Release your finger.",
    
    "Hold your finger here and \npush the elastic rope down \nto see it moving.","Slide it here."
            };
    
    /// <summary>
    /// This array is read by Tip0 and OnFrame0 and paired with the "new_tutorial0" state.
    /// </summary>
    public string[] tipText0;
       
    public Node node0;
    public Node node1;
    public Node node2;
    /// <summary>
    /// Each step loop clears this every frame, so it is true only on the frame a goal is met.
    /// </summary>
    bool succeed;
    
    public Animation anim;
    AnimationState state;
    AnimationState state0;
    public tk2dTextMesh sprText;
    public tk2dTextMesh sprText0;
    public GameObject touchTip;
    
    public Collider[] cols;	
    
    public GameObject centerTip;
    
    public GameObject obstacle;
    Node draggedNode;

    /// <summary>
    /// A value of -1 means no tip has been shown, so the first Tip call always runs. Step loops
    /// call Tip every frame, and the equality guard stops each call from restarting the fade.
    /// </summary>
    int curFrame0 = -1;
    int curFrame = -1;
    public Material planeMat;
    
    /// <summary>
    /// These are ball start positions indexed by Reset mode: 0 for the first jump, 1 for
    /// Step1/Step2 and 2 for Step3/Step4, so at least three entries are needed.
    /// </summary>
    public Vector3[] pos;
    
    /// <summary>
    /// Restores every child hidden by CenterTip and hides both tip panels before the ball is
    /// repositioned.
    /// </summary>
    void Reset(int mode){
        centerTip.SetActiveRecursively(false);
        touchTip.SetActiveRecursively(false);
        foreach(Transform t in transform){
            t.gameObject.SetActiveRecursively(true);
        }

        anim.transform.position = new Vector3(-3.1f,-1.8f,0f);
        // Once detached, the animation object is no longer touched by the child loops that hide or
        // show this object's children.
        anim.transform.parent = null;
        

        Ball.instance.Reposition(pos[mode]);
    }
    
    /// <summary>
    /// This is the failure feedback. Every child is hidden, and the next Reset brings them back.
    /// </summary>
    void CenterTip(){
        CenterTip("Oops! Please try again!",true);
        touchTip.SetActiveRecursively(true);
    }
    
    void CenterTip(string text, bool hideother){
        centerTip.SetActiveRecursively(true);
        tk2dTextMesh[] labels = centerTip.GetComponentsInChildren<tk2dTextMesh>();
        


        foreach(tk2dTextMesh label in labels){
            label.text = text;
            label.Commit();
        }	
        // Passing true hides all children, including the knots and target, until Reset runs.
        if(hideother){
            foreach(Transform t in transform){
                t.gameObject.SetActiveRecursively(false);
            }
        }	
    }
    
    IEnumerator Fade(GameObject obj){
        print("Fade");
        yield return new WaitForSeconds(0.2f);
    }
    
    /// <summary>
    /// This coroutine works like Tip, but it uses state0, curFrame0 and tipText0.
    /// </summary>
    IEnumerator Tip0(int i){
        if(curFrame0 == i)yield break;
        // The fade uses real time, so it still runs when Time.timeScale is zero.
        float t = Time.realtimeSinceStartup;
        float tm = 0.3f;
            state0.time = i;
            curFrame0 = i;
            OnFrame0();
            t = Time.realtimeSinceStartup;
            while(Time.realtimeSinceStartup - t < tm){
                sprText0.color = Color.Lerp(new Color(1f,1f,1f,0f),Color.white,(Time.realtimeSinceStartup - t)/tm);
                sprText0.Commit();
                
                planeMat.color = Color.Lerp(new Color(1f,1f,1f,0f),Color.white,(Time.realtimeSinceStartup - t)/tm);
                sprText.color = Color.Lerp(new Color(1f,1f,1f,0f),Color.white,(Time.realtimeSinceStartup - t)/tm);
                sprText.Commit();
                yield return 0;
            }
            sprText0.color = Color.white;
            sprText0.Commit();
            
            planeMat.color = Color.white;
            sprText.color = Color.white;
            sprText.Commit();
    }
    
    /// <summary>
    /// Jumps the frozen clip to second i, shows tipText[i], and fades text and plane from
    /// transparent to white over 0.3 s of real time; at 0.15 s the alpha is 0.5.
    /// </summary>
    IEnumerator Tip(int i){
        if(curFrame == i)yield break;
        // This turns the tip panel back on after a step has hidden it on release.
        sprText.transform.parent.gameObject.SetActiveRecursively(true);
        float t = Time.realtimeSinceStartup;
        float tm = 0.3f;
        
             // The state's speed is 0, so setting its time selects a still frame.
             state.time = i;
            curFrame = i;
            OnFrame();
            
            t = Time.realtimeSinceStartup;
            while(Time.realtimeSinceStartup - t < tm){
                sprText0.color = Color.Lerp(new Color(1f,1f,1f,0f),Color.white,(Time.realtimeSinceStartup - t)/tm);
                sprText0.Commit();
                
                planeMat.color = Color.Lerp(new Color(1f,1f,1f,0f),Color.white,(Time.realtimeSinceStartup - t)/tm);
                sprText.color = Color.Lerp(new Color(1f,1f,1f,0f),Color.white,(Time.realtimeSinceStartup - t)/tm);
                sprText.Commit();
                yield return 0;
            }
            sprText0.color = Color.white;
            sprText0.Commit();
            
            planeMat.color = Color.white;
            sprText.color = Color.white;
            sprText.Commit();
    }
    

    bool flag = false;
    void Update(){
    }
    IEnumerator Start () {
        // Knot dragging stays off during the welcome panel and is turned back on before the first
        // step.
        NodeControl.instance.enabled = false;
        
        state = anim["new_tutorial"];
        // A speed of 0 stops the clip from advancing, so only explicit time changes move it.
        state.speed = 0f;
        state.time = 0f;
        
        state.enabled = false;
        
        state0 = anim["new_tutorial0"];
        state0.speed = 0f;
        state0.time = 0f;
        state0.enabled = true;
        
        Reset(0);
        
        touchTip.SetActiveRecursively(true);

        anim.Play("new_tutorial");
        // Only the "new_tutorial" state stays enabled and drives the animation.
        state0.enabled = false;
        state.enabled = true;

         CenterTip("Welcome to DragIt!You can move the elastic \n\nropes by dragging and pushing their nots.",true);
        yield return StartCoroutine(WaitForRelease(cols[3]));

        
        Reset(0);
       
        
        anim.transform.parent = null;

        
        NodeControl.instance.enabled = true;
        
        bool f;

        // Each failure breaks out of the inner loop, and this loop restarts the first step from
        // the press.
        while(true){
            f = false;

            StartCoroutine(Tip(11));
            
            yield return StartCoroutine(WaitForClick(node0.collider));
            
            while(true){
                succeed = false;
                
                if(!f){
                    // A knot within 0.1 of the target counts as placed. The Release hint is then
                    // shown and further checks are skipped until a new press.
                    if(Vector3.Distance(node0.transform.position,cols[0].transform.position) < 0.1f){
                        StartCoroutine(Tip(2));
                        f = true;
                    }else{
                        StartCoroutine(Tip(12));
                    
                        // Letting go before reaching the target counts as a failure.
                        if(Input.GetMouseButtonUp(0)){
                        
                            CenterTip();
                            yield return StartCoroutine(WaitForRelease(cols[3]));
                        
                            print("ssssss");
                            Reset(0);
                            break;
                        }
                    }
                }else{
                    // The hint panel is hidden once the finger lifts, while the ball is still
                    // moving.
                    if(!Input.GetMouseButton(0)){
                        sprText.transform.parent.gameObject.SetActiveRecursively(false);
                    }
                    // A new press after a missed jump starts the drag again.
                    if(Input.GetMouseButtonDown(0)) f = false;
                }
                
                // The ball's goal is checked every frame, whatever the drag state.
                if(Vector3.Distance(Ball.instance.transform.position,node1.transform.position) < 0.3f){
                    
                    succeed = true;
                    break;
                }
                yield return 0;
            }
            
            // A successful first step hands over to the rest of the chain. Otherwise the retry
            // loop starts again.
            if(succeed){
                yield return StartCoroutine(Step1());
            }
            else continue;
           
                
            // Step4 leaves only with succeed true, so the loop ends here.
            if(succeed)break;
        }
        
        // Deactivates the whole tutorial once every step has finished.
        gameObject.SetActiveRecursively(false);
    }
    
    /// <summary>
    /// This must run after curFrame0 is set. Every index passed to Tip0 must be within tipText0.
    /// </summary>
    void OnFrame0(){
        
        sprText.text = tipText0[curFrame0];
        sprText.Commit();
        sprText0.text=tipText0[curFrame0];
        sprText0.Commit();
    }
    
    /// <summary>
    /// Tip indices go up to 12, so tipText needs 13 entries.
    /// </summary>
    void OnFrame(){
        sprText.text = tipText[curFrame];
        sprText.Commit();
        sprText0.text=tipText[curFrame];
        sprText0.Commit();
    }
    
    /// <summary>
    /// The player must drag node1 to within 0.3 of the target and release there. Releasing anywhere
    /// else resets the ball to pos[1] and retries.
    /// </summary>
    IEnumerator Step1(){

        while(true){
            
            StartCoroutine(Tip(0));
            
            yield return StartCoroutine(WaitForClick(node1.collider));
            
            while(true){
                succeed = false;
                
                if(Vector3.Distance(node1.transform.position,cols[0].transform.position) < 0.3f){
                    
                    StartCoroutine(Tip(2));
                    // Here success is the release inside the radius; the ball's motion is not
                    // checked.
                    if(Input.GetMouseButtonUp(0)){
                        succeed = true;
                        break;
                    }
                }else{

                    StartCoroutine(Tip(1));
                    
                    if(Input.GetMouseButtonUp(0)){
                        CenterTip();
                        
                        yield return StartCoroutine(WaitForRelease(cols[3]));
                        
                        Reset(1);
                        break;
                    }
                }
                yield return 0;
            }
            
            if(succeed){
                yield return StartCoroutine(Step2());
                break;
            }
        }
        
    }
    
    /// <summary>
    /// The player drags node1 to the target and releases there, then waits until the ball comes
    /// within 0.5 of node2. A release elsewhere resets to pos[1].
    /// </summary>
    IEnumerator Step2(){

        while(true){
            
            StartCoroutine(Tip(3));
            
            yield return StartCoroutine(WaitForClick(node1.collider));
            
            bool f = false;
            while(true){
                
                succeed = false;
                if(!f){
                    if(Vector3.Distance(node1.transform.position,cols[0].transform.position) < 0.3f){
                        
                        StartCoroutine(Tip(5));
                        if(Input.GetMouseButtonUp(0)){
                            // f marks a finished drag. The ball check below keeps running while
                            // the tip panel stays hidden.
                            f=true;
                            
                            sprText.transform.parent.gameObject.SetActiveRecursively(false);
                        }
                    }else{

                        StartCoroutine(Tip(4));
                        
                        if(Input.GetMouseButtonUp(0)){
                            CenterTip();
                            yield return StartCoroutine(WaitForRelease(cols[3]));
                            
                            Reset(1);
                            break;
                        }
                    }
                    
                }else if(Input.GetMouseButtonDown(0)){
                    // A new press after a missed jump starts the drag again.
                    f = false;
                }
                if(Vector3.Distance(Ball.instance.transform.position,node2.transform.position) < 0.5f){
                    succeed = true;
                    break;
                }
                
                yield return 0;
            }
            
            if(succeed){
                // flag is set just before it is tested, so the else branch runs and Step2 goes on
                // to Step4.
                flag = true;
                if(!flag){
                    flag = true;
                    yield return StartCoroutine(Step3());
                }else{
                    yield return StartCoroutine(Step4());
                }
                break;
            }
        }
        
    }
    
    /// <summary>
    /// The player drags node2 to within 0.3 of the target and releases there, then the chain
    /// returns to Step2. A release elsewhere resets to pos[2].
    /// </summary>
    IEnumerator Step3(){

        while(true){
            
            Tip(6);
            
            yield return StartCoroutine(WaitForClick(node2.collider));
            
            while(true){
                
                succeed = false;
                
                if(Vector3.Distance(node2.transform.position,cols[0].transform.position) < 0.3f){
                    Tip(8);
                    
                    
                    if(Input.GetMouseButtonUp(0)){
                        succeed = true;
                        break;
                    }
                }else{

                    Tip(7);
                    if(Input.GetMouseButtonUp(0)){
                        CenterTip();
                        
                        yield return StartCoroutine(WaitForRelease(cols[3]));
                        
                        Reset(2);
                        break;
                    }
                }
                
                yield return 0;
            }
            
            if(succeed){
                yield return StartCoroutine(Step2());
                break;
            }
        }
        
    }
    
    /// <summary>
    /// The obstacle is deactivated first. The player drags node2 to the target, and the step ends
    /// once the ball passes the level's end.
    /// </summary>
    IEnumerator Step4(){
        obstacle.SetActiveRecursively(false);
        succeed = false;
        while(!succeed){

            
            StartCoroutine(Tip(6));
            yield return StartCoroutine(WaitForClick(node2.collider));
            
            bool f=false;
            while(true){

                if(!f){
                    if(Vector3.Distance(node2.transform.position,cols[0].transform.position) < 0.3f){
                        StartCoroutine(Tip(10));
                        
                        
                        if(Input.GetMouseButtonUp(0)){
                            f = true;
                            sprText.transform.parent.gameObject.SetActiveRecursively(false);
                        }
                    }else{
                        StartCoroutine(Tip(9));
                        
                        if(Input.GetMouseButtonUp(0)){
                            CenterTip();
                            
                            yield return StartCoroutine(WaitForRelease(cols[3]));
                            
                            Reset(2);
                            break;
                        }
                    }
                }else if(Input.GetMouseButtonDown(0)){
                    // A new press after a missed jump starts the drag again.
                    f = false;
                }
                // Any ball world x beyond 0.8 counts as reaching the end of the level.
                if(Ball.instance.transform.position.x > 0.8f){
                    succeed = true;
                    break;
                }
                
                yield return 0;
            }
            
            if(succeed){
                break;
            }
        }
        
    }
    
    /// <summary>
    /// Finishes on the frame the button goes down while the cursor ray hits col within 100 units.
    /// </summary>
    System.Collections.IEnumerator WaitForClick(Collider col){
		RaycastHit hit = new RaycastHit();
		while(true){
			if(Input.GetMouseButtonDown(0) && col.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100.0f)){
				yield break;
			}
			yield return 0;
		}   
    }
    
    System.Collections.IEnumerator WaitForRelease(Collider col){
		// GetMouseButtonUp stays true for the whole frame of a release. Without this yield, the
		// release that ended the caller's wait would end this one at once.
		yield return 0; // for the release

		RaycastHit hit = new RaycastHit();
		while(true){
			if(Input.GetMouseButtonUp(0)&& col.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100.0f)){
				yield break;
			}
			yield return 0;
		}         
    }
    
    /// <summary>
    /// Sets succeed true if the held cursor moves over col, and false if the button is released
    /// first.
    /// </summary>
    System.Collections.IEnumerator WaitForDragTo(Collider col){
		RaycastHit hit = new RaycastHit();
		succeed = false;
		while(true){
			if(!Input.GetMouseButton(0)){
                succeed = false;
				yield break;
			}else if(col.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100.0f)){
                succeed = true;
				yield break;
			}
			yield return 0;
		}
    }
}
