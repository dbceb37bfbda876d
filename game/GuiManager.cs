/*
 * Keeps one camera-following holder for at most one UI object, picked by currentUIType. ShowUI
 * changes the type and rebuilds; only GameUI loads a prefab from Resources, and the other types
 * leave the holder empty.
 */
using UnityEngine;

public class GuiManager : MonoBehaviour {
    public enum UIType{
        MenuUI,
        GameUI,
        LevelSelectUI,
        None
    }
    
    public static GuiManager instance;
    GameObject activeUI;
    Transform myTrans;
    Transform camTrans;
    
    public UIType currentUIType;
   
    void Awake () {
        instance = this;
        myTrans = transform;
        camTrans = Camera.main.transform;
    }
    
    void Start () {
        updateState();
    }
    
    void updateState(){
        // The previous UI is destroyed before the switch, so switching never stacks two UIs.
        if(activeUI!=null){
            Destroy(activeUI);
        }

        switch(currentUIType){
        case UIType.MenuUI:
            activeUI = null;
            break;
        case UIType.LevelSelectUI:
            activeUI = null;
            break;
        case UIType.GameUI:
            activeUI = (GameObject)Instantiate(Resources.Load("GameUI", typeof(GameObject)));
            activeUI.transform.parent = transform;
            activeUI.transform.localPosition = Vector3.zero;
            break;
        case UIType.None:
            activeUI = null;
            break;
        }
    }
    
    public void ShowUI(UIType type){
        // Asking for the type already shown does nothing, so repeated calls keep the live UI.
        if(currentUIType != type){
            currentUIType = type;
            updateState();
        }
    }
    
    void LateUpdate () {
        if(camTrans == null){
            camTrans = Camera.main.transform;
        }
        // LateUpdate runs after every Update, so the holder ends each frame on the camera's latest
        // position.
        myTrans.position = camTrans.position;
    }
}
