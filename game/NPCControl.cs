using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Patrols back and forth through the sibling Node positions, taken in order of object name.
/// </summary>
public class NPCControl : MonoBehaviour {
    
    public float speed = 0.5f;
    public float ratio = 3f;
    public Vector3[] waypoints;
    public int wp =1;
    
    List<Node> nodes;
    public int d = 1;
    // Use this for initialization
    void Start () {
        GetWaypoints();
    
    }
    
    void GetWaypoints(){

        nodes = new List<Node>(transform.parent.GetComponentsInChildren<Node>());
        nodes.Sort(delegate(Node a,Node b){
            return a.gameObject.name.CompareTo(b.gameObject.name);
        });
        int size = nodes.Count;
        // With no nodes the array still has one entry, so FixedUpdate keeps calling this until
        // nodes appear.
        if(size == 0) size =1;
        waypoints = new Vector3[size];
        waypoints[0] = Vector3.zero;
        for(int i=0;i<nodes.Count;i++){
            waypoints[i] = nodes[i].transform.position;
        }
        
        
        if(size > 1){
            transform.position = waypoints[0];
            
        }
        
        Animation ani = GetComponentInChildren<Animation>();

        // The walk animation speed follows movement speed, e.g. 3 × 0.5 gives 1.5.
        ani["Take 001"].speed = ratio*speed;
        wp = 1;
        d = 1;
    }
    
    void FixedUpdate () {
        

        if(waypoints.Length < 2){
            GetWaypoints();
            return;
        }

        Vector3 p = waypoints[wp];

        // Direction of the current leg, from the previous waypoint (one step against d) to the target.
        Vector3 w = waypoints[wp] - waypoints[wp - d];

        Vector3 newPos=  transform.position+ w.normalized*speed * Time.deltaTime;
        
        // A non-positive dot product means the next step would go past the target, so the object
        // snaps to it, and reverses at the first and last waypoints.
        if(Vector3.Dot(p-newPos,w) <=0){
            transform.position = p - Vector3.forward * 0.1f;
            
            // Reversing d walks the list backwards from the end waypoint instead of wrapping
            // around.
            if(wp + d < 0 || wp + d >= waypoints.Length){
                d = -d;
                Vector3 s = transform.localScale;
                transform.localScale = new Vector3(-s.x,s.y,s.z);
            }
            wp = wp + d;
            
        }else{
            transform.position = newPos;
        }
        
        // Keeps the rotation within ±90° so the sprite never turns upside down; flipping the x
        // scale gives the facing direction.
        if(Vector3.Angle(w , Vector3.up) <= 90f){
            transform.rotation = 
                Quaternion.AngleAxis(Vector3.Angle(w , Vector3.right), Vector3.forward);
                
        }else{
            transform.rotation = 
                Quaternion.AngleAxis(180f - Vector3.Angle(w , Vector3.right), Vector3.forward);
                
        }
        
    }
    

}
