/*
 * Base for pooled point popups; the defaults do nothing and always report done.
 */
using UnityEngine;

public class PointsEffect : MonoBehaviour 
{
	public virtual void DoPointEffect(int numPoints) {}
	public virtual bool IsDone() { return true; }
}
