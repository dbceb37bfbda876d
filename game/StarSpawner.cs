/*
 * Computes starNum offsets on a parabola, circle or line chosen by shape. On Awake it instantiates
 * the Elements/Star resource at each offset as a child, and the gizmo callbacks recompute the same
 * offsets to preview them. The parabola case steps outward from the center with a bisection
 * search, so that neighbouring stars are pitch apart along the curve.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarSpawner : MonoBehaviour {
	public enum StarShape
	{
		Parabole,
		Circle,
		Line,
	}
	
	public float p = 0.3f;
	public float a;
	public float b;
	public int starNum = 5;
	public float pitch = 0.3f;
	private float e = 0.01f;
	public float d = 10;
	public StarShape shape = StarShape.Parabole;
	
	private List<Vector3> xlist;
	
	private float func(float x)
	{
		switch(shape)
		{
			case StarShape.Parabole:
				// y = -(x+a)²/(2p) - b, so with a = b = 0 and p = 0.3, x = 0.3 gives y = -0.15.
				return -(x+a)*(x+a)/(2f*p)-b;
			case StarShape.Circle:
				return Mathf.Sqrt(p*p-x*x);
			case StarShape.Line:
				return p*x;
			default:
				return p;
		}
	}
	
	public static int depth = 0;
	/// <summary>
	/// Bisects the step from x0 over [d0, d1] until the squared chord from (x0, func(x0)) differs
	/// from pitch² by less than e. A chord that is too long narrows the range toward d0. With d0 =
	/// 0 and d1 = 10 the first try is x0 + 5. depth is static and reset only in SampleParabole, so
	/// the 100-call limit covers a whole sampling; past it the method prints a message and returns
	/// 0.
	/// </summary>
	private float solve(float x0, float d0, float d1)
	{
		depth++;
		if(depth > 100) {print("没找到星星位置，将参数d设大一些再试");return 0;}
		float x = x0 + (d0+d1)/2;
		float y =func(x);
		float y0 = func(x0);
		float dd = (x-x0)*(x-x0)+(y-y0)*(y-y0);
		float ee = dd-pitch*pitch;
		if(Mathf.Abs(ee) < e) return x;
		if(ee > 0)
			return solve(x0, d0,(d0+d1)/2);
		else
		{
			return solve(x0, (d0+d1)/2,d1);
		}
	}
	
	private void SampleParabole()
	{
		if(xlist == null)
			xlist = new List<Vector3>(starNum);
		xlist.Clear();
		depth = 0;
		float min = 0;
		float max = 0;
		// Five stars give one at x = 0 and two per side; four give two at ±pitch/2 and one per
		// side.
		int n = (starNum-1)/2;
		if(starNum%2 == 0)	//处理星星数为偶数的情况
		{
			min = pitch/2;
			max = -min;
			n = (starNum-2)/2;
			xlist.Add(new Vector3(min, func(min),0));
			xlist.Add(new Vector3(max, func(max),0));
		}
		else
		{
			xlist.Add(new Vector3(0,func(0),0));
		}
		
		float x = min;
		for(int i = 0; i < n; i++)
		{
			x = solve(x, 0, d);
			xlist.Add(new Vector3(x,func(x),0));
		}
		x = max;
		for(int i = 0; i < n; i++)
		{
			x = solve(x, 0, -d);
			xlist.Add(new Vector3(x,func(x),0));
		}
	}

	private void SampleCircle()
	{
		if(xlist == null)
			xlist = new List<Vector3>(starNum);
		xlist.Clear();
		float ang = Mathf.PI*2/starNum;
		for(int i = 0; i < starNum; i++)
		{
			// Angles step by 2π/starNum on a circle of radius p, so four stars land at 0°, 90°,
			// 180° and 270°.
			xlist.Add(new Vector3(p*Mathf.Cos(ang*i),p*Mathf.Sin(ang*i),0));
		}
	}

	private void SampleLine()
	{
		if(xlist == null)
			xlist = new List<Vector3>(starNum);
		xlist.Clear();
		float l = pitch*(starNum-1);
		// The row is centered on zero, so five stars with pitch 0.3 get x from -0.6 to 0.6.
		float minx = -l*0.5f;
		for(int i = 0; i < starNum; i++)
		{
			xlist.Add(new Vector3(minx,p*minx,0));
			minx += pitch;
		}
	}
	
	private void CalcuPosition()
	{
		switch(shape)
		{
			case StarShape.Parabole:
				SampleParabole();
				break;
			case StarShape.Circle:
				SampleCircle();
				break;
			case StarShape.Line:
				SampleLine();
				break;
			default:
				SampleParabole();
				break;
		}
	}

	// Use this for initialization
	void Awake () {
		xlist = new List<Vector3>(starNum);
		
		//星星gameobject要打上Star标签
		gameObject.tag = "Star";
		CalcuPosition();
		foreach(Vector3 v in xlist)
		{
			GameObject star = (GameObject)Instantiate(Resources.Load("Elements/Star"),transform.position+v,Quaternion.identity);
			star.transform.parent = transform;
		}
	}
	
	void OnDrawGizmosSelected()
	{
		CalcuPosition();
	}

	void OnDrawGizmos()
	{
		CalcuPosition();
		Gizmos.color = Color.yellow;
		foreach(Vector3 v in xlist)
		{	
			Gizmos.DrawSphere(transform.position+v, 0.05f);
		}
	}
}
