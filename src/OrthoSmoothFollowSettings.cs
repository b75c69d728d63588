/*
 * Switches to a named preset by turning OrthoSmoothFollow off and blending position and rotation
 * toward the preset over shiftTime seconds in a coroutine. Parented presets attach the object to
 * the target and blend local position; others blend in world space and then hand control back to
 * the follower with the new offset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent (typeof(OrthoSmoothFollow))]
public class OrthoSmoothFollowSettings : MonoBehaviour
{
	public List<OSFParams> paramoptions;

    public float shiftTime;
    private float _shiftingTime;

	public void SetNewParameters(string name)
	{
        // Requests are ignored while a blend is still counting down; unknown names also do
        // nothing.
        if(_shiftingTime > 0)
        {
            return;
        }

		foreach(OSFParams t in paramoptions)
		{
			if(t.name == name)
			{
				StartCoroutine(ChangeParams(t));
				return;
			}
		}
	}

	private IEnumerator ChangeParams(OSFParams param)
	{
		OrthoSmoothFollow os = GetComponent<OrthoSmoothFollow>();
		os.enabled = false;

		_shiftingTime = shiftTime;

		Vector3 sourcePos = transform.position;
		Quaternion source = transform.rotation;

        if(param.parented)
        {
            transform.parent = os.target;
            // Reading local position after reparenting starts the blend where the object already
            // sits.
            sourcePos = transform.localPosition;
        }

		while(_shiftingTime > 0)
		{
			// pct rises from 0 at the start toward 1 as _shiftingTime counts down; with shiftTime
			// 2 and 0.5 left it gives 0.75.
			float pct = (_shiftingTime - shiftTime) / -shiftTime;

            if(param.parented)
            {
                transform.localPosition = Vector3.Lerp(sourcePos, param.offset, pct);
            }
            else
            {
                transform.position = Vector3.Lerp(sourcePos, (os.target.position + param.offset), pct);
            }

			transform.rotation = Quaternion.Lerp(source, Quaternion.Euler(os.target.eulerAngles + param.rotation), pct);

            _shiftingTime -= Time.deltaTime;

			yield return new WaitForEndOfFrame();
		}

		os.offset = param.offset;

        if(param.parented)
        {
            transform.localPosition = param.offset;
        }
        else
        {
            // A parented camera already moves with the target, so following stays off; a camera left
            // parented by an earlier set is freed first, so it is not moved twice.
            transform.parent = null;
            os.enabled = true;
        }
	}
}

[System.Serializable]
public class OSFParams
{
	public string name;
	public Vector3 offset;
	public Vector3 rotation;
	public bool parented;
}
