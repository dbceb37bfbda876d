/*
 * Checkpoint data: higher priority replaces the saved one; flagOffset places its flag.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour {
    public int priority = 1;
    public Vector3 flagOffset = Vector3.zero;
}
