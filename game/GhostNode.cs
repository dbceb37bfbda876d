/*
 * Draws a see-through copy of a node at 30% opacity, plus link sprites toward its previous and
 * next nodes, all parented to this object.
 */
using UnityEngine;

public class GhostNode : MonoBehaviour
{
	[HideInInspector]
	public Node	prevNode;
	[HideInInspector]
	public Node nextNode;
	public tk2dSprite	nodePrefab;
	public tk2dSprite	linkPrefab;

	private float	w=0.1f;
	
	void Start( )
	{
		tk2dSprite newNode=(tk2dSprite)Instantiate(nodePrefab);
		
		newNode.transform.position=transform.position;
		newNode.transform.parent=transform; 
		newNode.color=new Color(1.0f,1.0f,1.0f,0.3f);
		
		if(prevNode)
		{
			AddGhostLink(transform.position,prevNode.transform.position);
		}
		if(nextNode)
		{
			AddGhostLink(nextNode.transform.position,transform.position);
		}
	}
	
	void AddGhostLink(Vector3 pos1, Vector3 pos2)
	{
		tk2dSprite link=(tk2dSprite)Instantiate(linkPrefab);
		
		link.transform.position=(pos1+pos2)/2;
		// Each link sits at the midpoint and is turned so the sprite's x axis runs from pos1 to
		// pos2.
		link.transform.rotation=Quaternion.FromToRotation(Vector3.right,pos2-pos1);
		link.transform.parent=transform;
		link.color=new Color(1.0f,1.0f,1.0f,0.3f);
	}
}
