/*
 * Divides the level's children into grid cells and keeps only the cells around the camera switched
 * on. LoadGrids measures the level bounds, builds the cells, assigns each child to one and marks
 * them all inactive. Each frame, _Update finds the camera's cell; when it changes, _Update turns
 * that cell's neighbourhood on and the previous one off. UpdateObjects does the switching, either
 * at once or spread over frames by a coroutine, and Grid objects call into it through the static
 * instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GridManager : MonoBehaviour 
{

    public bool debug = false;
    
	public static GridManager instance;
	
	private Grid[] grids = null;

    public float gridx = 3f;
    public float gridy = 3f;

    public int spawnFrame = 10;

    [HideInInspector]
    public float minx = 0;
    [HideInInspector]
    public float miny = 0;
    [HideInInspector]
    public float maxx = 0;
    [HideInInspector]
    public float maxy = 0;

    private int row = 0;
    private int col = 0;
	
	private int lastgridi = -1, lastgridj = -1;

    IEnumerator _UpdateObjects(List<Transform> objs, bool active)
    {
        int count = objs.Count;
        if (count > 0)
        {
            // Objects per frame, plus one so the work ends within about spawnFrame frames: 25
            // objects with spawnFrame 10 give 3 per frame, taking 9 frames.
            int spawnCount = count / spawnFrame + 1;
            int total = 0;
            while (total < count)
            {
                int i = 0;
                // A destroyed object is passed over, so the objects after it are still switched.
                while (i < spawnCount && total < objs.Count)
                {
                    if (objs[total] != null)
                        objs[total].gameObject.SetActiveRecursively(active);
                    total++;
                    i++;
                }
                yield return 0;
            }
        }
    }

    public void UpdateObjects(List<Transform> objs, bool active, bool sync)
    {
        if (sync)
        {
            for (int i = 0; i < objs.Count; i++)
            {
                if (objs[i] != null)
                    objs[i].gameObject.SetActiveRecursively(active);
            }
        }
        else
        {
            StartCoroutine(_UpdateObjects(objs, active));
        }
    }
    public void LoadGrids()
    {
        grids = null;
        minx = System.Single.MaxValue;
        miny = System.Single.MaxValue;
        maxx = System.Single.MinValue;
        maxy = System.Single.MinValue;

        GameObject level = GameObject.Find("Level");
        
        if (!level || level.transform.childCount == 0)
            return;

        NodeControl nc = level.GetComponent<NodeControl>();
        foreach (Transform child in level.transform)
        {
            // Stars and checkpoints do not widen the bounds; checkpoints are still put into cells
            // further down.
            if (child.CompareTag("Star"))
            {
                continue;
            }
            if (child.CompareTag("Checkpoint"))
            {
                continue;
            }
            Vector3 pos = child.position;

            minx = Mathf.Min(pos.x, minx);
            maxx = Mathf.Max(pos.x, maxx);
            miny = Mathf.Min(pos.y, miny);
            maxy = Mathf.Max(pos.y, maxy);
        }

        // row counts cells along x and col along y; for example, minx 0, maxx 7 and gridx 3 give
        // row = (int)(7 / 3) + 1 = 3.
        row = (int)((maxx - minx) / gridx) + 1;
        col = (int)((maxy - miny) / gridy) + 1;
        grids = new Grid[row * col];

        // x grows by gridx before each column, so the first centre is at minx + gridx / 2; y
        // restarts at the top for each column and steps down, because j grows downwards from maxy.
        // Cell (i, j) is stored at index i + j * row.
        float x = minx - gridx / 2;
        float y = maxy - gridy / 2;
        for (int i = 0; i < row; i++)
        {
            x += gridx;
            y = maxy - gridy / 2;
            for (int j = 0; j < col; j++)
            {
                int k = i + j * row;
                grids[k] = new Grid();
                grids[k].active = false;
                grids[k].nc = nc;
                grids[k].w = gridx;
                grids[k].h = gridy;
                grids[k].x = x;
                grids[k].y = y;
                y -= gridy;
            }
        }

        foreach (Transform child in level.transform)
        {
            if (child.CompareTag("Star"))
            {
                continue;
            }
            Vector3 vec = child.position;
            // Clamping puts children outside the measured bounds, such as checkpoints, into the
            // nearest edge cell.
            int i = Mathf.Clamp((int)((vec.x - minx) / gridx), 0, row-1);
            int j = Mathf.Clamp((int)((maxy - vec.y) / gridy), 0, col-1);
            Grid grid = grids[i + j*row];
            grid.Add(child);
        }

        // Every cell is marked inactive at this point, so any cell whose first object is active is
        // switched off over the following frames.
        foreach (Grid grid in grids)
        {
            grid.Update();
        }

        if (Ball.instance)
        {
            Refresh(false);
        }
    }



	// Use this for initialization
	void Awake () 
	{
		instance = this;

    }

	public void ClearGrids()
	{
        grids = null;
    }

    /// <summary>
    /// Requires LoadGrids to have built the cells; every object is switched immediately.
    /// </summary>
    public void EnableAllGrids(bool active)
    {
        for (int i = 0; i < grids.Length; i++)
        {
            grids[i].active = active;
            grids[i].Update(true);
        }
    }
	
	/// <summary>
	/// Returns the indices of cell (i, j) and its neighbours, trimmed at the edges: 9 inside, 6
	/// along a side and 4 in a corner, e.g. {0, 1, row, row + 1} for (0, 0). Callers skip indices
	/// past the array end.
	/// </summary>
	private int[] GetNearestGrids(int i, int j)
	{
        int k = i + j * row;
		if (i == 0)
		{
			if (j == 0)
			{
				return new int[4] {0, 1, row, row + 1};
			}
			else if(j == col-1)
			{
				return new int[4] { k - row, k - row + 1, k, k+1 };
			}
			else
			{
				return new int[6] { k - row, k - row + 1, k, k + 1, k + row, k + row + 1 };
			}
		}
		else if (i == row - 1)
		{
			if (j == 0)
			{
				return new int[4] { k - 1, k, k - 1 + row, k + row };
			}
			else if (j == col - 1)
			{
				return new int[4] { k - 1 - row, k - row, k - 1, k };
			}
			else
			{
				return new int[6] { k - 1 - row, k - row, k - 1, k, k - 1 + row, k + row };
			}
		}
		else
		{
			if (j == 0)
			{
				return new int[6] { k - 1, k, k+ 1, k - 1 + row, k + row, k + 1 + row };
			}
			else if (j == col - 1)
			{
				return new int[6] { k - 1 - row, k - row, k + 1 - row, k - 1, k, k + 1 };
			}
			else
			{
				return new int[9] {k - 1 - row, k - row, k + 1 - row, k - 1, k, k + 1, k - 1 + row, k + row, k + 1 + row};
			}
		}
	}
	
	void OnDrawGizmos()
	{
        if (grids == null) return;
        if (!debug) return;
		Gizmos.color = new Color(1, 0, 0, 0.4f);
		for(int i=0;i<grids.Length;++i)
		{
			Grid grid = grids[i];
			Gizmos.DrawCube(new Vector3(grid.x, grid.y, 0), new Vector3(grid.w, grid.h, 1));
		}
	}

    public void Refresh(bool sync)
    {
        // Forgetting the last cell makes _Update treat the camera as newly arrived and switch its
        // neighbourhood on without switching an old one off.
        lastgridi = -1;
        lastgridj = -1;
        _Update(sync);
    }

    void _Update(bool sync)
    {
        if (!Ball.instance)
        {
            return;
        }
        if (grids == null)
        {
            return;
        }
        // The camera position picks the cell, using the same clamped mapping as LoadGrids.
        Vector3 v = Camera.main.transform.position;
        int i = Mathf.Clamp((int)((v.x - minx) / gridx), 0, row - 1);
        int j = Mathf.Clamp((int)((maxy - v.y) / gridy), 0, col - 1);
        if (lastgridi != i || lastgridj != j)
        {
            int[] newIds = GetNearestGrids(i, j);
            if (lastgridi >= 0)
            {
                int[] oldIds = GetNearestGrids(lastgridi, lastgridj);
                List<int> ids = new List<int>(newIds.Length + oldIds.Length);
                ids.AddRange(newIds);
                ids.AddRange(oldIds);

                // Old cells are marked off before new ones are marked on, so cells in both
                // neighbourhoods end up on. Updating the union then changes only cells whose
                // objects differ. Moving from (2, 2) to (3, 2) switches column 1 off, switches
                // column 4 on and leaves columns 2 and 3 alone.
                foreach (int id in oldIds)
                {
                    if (id > grids.Length - 1)
                        continue;
                    grids[id].active = false;
                }
                foreach (int id in newIds)
                {
                    if (id > grids.Length - 1)
                        continue;
                    grids[id].active = true;
                }
                foreach(int id in ids)
                {
                    if (id > grids.Length-1)
                        continue;
                    grids[id].Update(sync);
                }
            }
            else
            {
                foreach (int id in newIds)
                {
                    if (id > grids.Length - 1)
                        continue;
                    grids[id].active = true;
                    grids[id].Update(sync);
                }
            }
            lastgridi = i;
            lastgridj = j;
            
        }
    }

	// Update is called once per frame
	void Update () 
	{
        _Update(false);
	}
}
