/*
 * One cell of GridManager's spatial grid. It holds the transforms placed in it and a desired
 * active state. Update hands the list to GridManager only when the first object's state differs
 * from that state, so the first object stands for the whole cell.
 */
using UnityEngine;
using System.Collections.Generic;

public class Grid
{
    public float x;
    public float y;
    public float w;
    public float h;
    public bool active;
    public NodeControl nc;

    private List<Transform> objs = new List<Transform>(20);

    public void Add(Transform t)
    {
        objs.Add(t);
    }

    public void Remove(Transform t)
    {
        objs.Remove(t);
    }

    public void Clear()
    {
        objs.Clear();
    }

    public void Update()
    {
        Update(false);
    }

    public void Update(bool sync)
    {
        if (objs == null || objs.Count == 0)
            return;
        if (objs[0].gameObject.active == active)
            return;
        GridManager.instance.UpdateObjects(objs, active, sync);
    }
}
