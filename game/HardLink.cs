/*
 * Keeps a link segment between two nodes. Start places it at their midpoint, sizes the box
 * collider, registers it with both nodes, spawns the sprite and applies the type. Update lays out
 * the transform, sprite and collider again whenever the node distance changes; with fixedLink it
 * stops after the first layout. ChangeType swaps the sprite and adds or removes pieces that belong
 * to a type: the Victory tag, a one-side trigger child or a FadeLink component. Bounce pushes the
 * ball only when it sits just above the segment.
 */
using UnityEngine;

public class HardLink : MonoBehaviour
{
	public	enum LinkType
	{
		ComboChild=0,
		Fade,
		Fixed,
		Move,
		Normal,
		OneSide,
		Route,
		Snap,
		Victory,
		Combo
	}

	public	Node		node1=null;
	public	Node		node2=null;
	public	float		thickness=0.1f;
	public	Color		gizmosColor=Color.blue;
	private	Rigidbody 	ball;
	public	bool		fixedLink=false;
	public	LinkType	linkType=LinkType.Fixed;
	private	tk2dSprite	spr;
	/// <summary>
	/// Starting at -1 makes the first Update always lay out the link, since no real length matches
	/// it.
	/// </summary>
	private	float		lastLen=-1;
	private	BoxCollider	bc;
	private	GameObject	trigger;
	
	public	void	BindNodes(Node n1,Node n2)
	{
		node1=n1;
		node2=n2;
		
		// The link registers as node1's link2 and node2's link1.
		node1.link2=this;
		node2.link1=this;
	}
	
	public	void	SwapNodes()
	{
	    Node     tmp=node1;
		node1=node2;
		node2=tmp;
	}
	
	public	void	AttachBall(Rigidbody b)
	{
	}

	
	public	Vector3	Dir
	{
		get
		{
			return (node2.transform.position-node1.transform.position).normalized;
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		bc=gameObject.GetComponent<BoxCollider>();
		ball=Ball.instance.rigidbody;
		float len=0;
		if(node1 && node2)
		{
			transform.position=(node1.transform.position+node2.transform.position)/2;
			transform.rotation=Quaternion.FromToRotation(Vector3.right, node2.transform.position-node1.transform.position);
			len=(node1.transform.position-node2.transform.position).magnitude;
			bc.size=new Vector3(len, thickness, 0.01f);
			// This offset keeps the collider's top edge 0.025 above the line at any thickness, so
			// extra thickness grows downward: thickness 0.1 gives a box from -0.075 to 0.025.
			bc.center=new Vector3(0, -(thickness-0.05f)/2, 0);
			BindNodes(node1,node2);
		}
		
		spr=(tk2dSprite)Instantiate(ResourceManager.instance.linkSpr,transform.position+Vector3.forward,transform.rotation);
		spr.transform.parent=transform;
		int t=(int)linkType;
		// linkType is first parked on a different value, since (t+1)%9 never equals t, so the
		// guard in ChangeType passes and setup runs: Fixed (2) is parked at 3 and then changed to
		// 2.
		linkType=(LinkType)((t+1)%9);
		ChangeType(t);
	}
	
	public	void	ChangeType(int t)
	{
		if((int)linkType!=t)
		{
			if(trigger)
				Destroy(trigger);
				
			linkType=(LinkType)t;
			
			// Sprite names follow the enum number, so type 2 uses link2.
			spr.spriteId=spr.collection.GetSpriteIdByName("link"+t);
			if(linkType==LinkType.Victory)
			{
				gameObject.tag="Victory";
			}			
			if(linkType==LinkType.OneSide)
			{
				// An existing child named trigger is reused before a new one is instantiated.
				Transform tr=transform.Find("trigger");
				if(tr)
				{
					trigger=tr.gameObject;
				}
				else
				{
					trigger=(GameObject)Instantiate(ResourceManager.instance.oneSideLinkTrigger,transform.position,transform.rotation);
					trigger.transform.parent=transform;
					trigger.name="trigger";
				}
			}
			if(linkType==LinkType.Fade)
			{
				FadeLink fl=gameObject.GetComponent<FadeLink>();
				if(fl==null)
				{
					gameObject.AddComponent<FadeLink>();
				}
				
			}
			else
			{
				FadeLink fl=gameObject.GetComponent<FadeLink>();
				if(fl)
					Destroy(fl);
			}			
		}
	}
	
	public	bool	Bounce(Vector3 force)
	{
		if(ball)
		{
			Vector3	A=node1.transform.position;
			Vector3	B=node2.transform.position;
			Vector3	U=transform.TransformDirection(Vector3.up).normalized;
			Vector3	AB=(B-A).normalized;
			float len=(B-A).magnitude;
			
			// t is the ball's distance from node1 along the segment; outside (0, len] there is no
			// bounce.
			float t=Vector3.Dot(ball.position-A,AB);
		
			if(t>len || t<=0) 
				return false;
			
			float h=Vector3.Dot(ball.position-A,U);
			
			// h is the height along the link's local up axis: with len 4 and t 2, h 0.3 gets the
			// impulse and h 0.6 does not. The return value tells whether the force was applied.
			if(h>0 && h<0.5f)
			{
				Debug.Log("force="+force);
				ball.AddForce(force,ForceMode.Impulse);
				return true;
			}
		}
		return false;
	}
	
	public	void Update()
	{
		// A positive lastLen means the link has been laid out once, after which fixed links stop
		// updating.
		if(lastLen>0 && fixedLink)
			return;
		if( !node1 || !node2 )
			return;
		float len=(node1.transform.position-node2.transform.position).magnitude;
		if(Mathf.Abs(len-lastLen)<0.00001f)
			return;
		transform.rotation=Quaternion.FromToRotation(Vector3.right, node2.transform.position-node1.transform.position);
		transform.position=(node1.transform.position+node2.transform.position)/2;
		// The sprite is shortened by half of each node's width so that it ends at the node edges:
		// len 3 with two widths of 0.5 gives scale 2.5.
		spr.transform.localScale=new Vector3(len-node1.width/2-node2.width/2,1,1);
		bc.size=new Vector3(len,thickness,0.01f);
		bc.center=new Vector3(0,-(thickness-0.05f)/2,0);
		lastLen=len;
	}
	
	private void FixedUpdate11()
	{
		if( !node1 || !node2 )
			return;
		float len=(node1.transform.position-node2.transform.position).magnitude;
		if(Mathf.Abs(len-lastLen)<0.00001f)
			return;
		lastLen=len;
		if(!fixedLink)
		{
			bc.size=new Vector3(len,thickness,0.01f);
			bc.center=new Vector3(0,-(thickness-0.05f)/2,0);
		}
	}

	void	OnCollisionStay(Collision col)
	{
		if(col.gameObject.CompareTag("Player"))
		{
			AttachBall(col.rigidbody);
		}
	}
	
	void	OnCollisionExit(Collision col)
	{
		if(col.gameObject.CompareTag("Player"))
		{
			AttachBall(null);
		}
	}
	
	void OnDrawGizmos() {
		Gizmos.color = Color.yellow;
		if (node1 != null)
			Gizmos.DrawLine (node1.transform.position, transform.position);
		if (node2 != null)
			Gizmos.DrawLine (node2.transform.position, transform.position);
		if (node1 != null && node2 != null) {
			Gizmos.color = gizmosColor;
			Gizmos.DrawLine (node1.transform.position, node2.transform.position);
		}
		Gizmos.DrawCube (transform.position, new Vector3(0.05f, 0.05f, 0.05f));
	}
}
