/*
 * Records this object's movement as points and draws them on the optional LineRenderer, which is
 * refreshed in full after each addition.
 */
using System.Collections.Generic;
using UnityEngine;

public class PositionsGetterScript : MonoBehaviour
{
    public LineRenderer LineRenderer;

    private List<Vector3> _PositionList = new List<Vector3>();

    // Update is called once per frame
    void Update()
    {
		// The first point waits until the child "Model" has children; later points need a move of
		// more than 0.1 units from the last recorded point.
		if ((_PositionList.Count == 0 && transform.Find("Model").childCount > 0) || 
			(_PositionList.Count > 0 &&
            Vector3.Distance(_PositionList[_PositionList.Count - 1], transform.position) > 0.1f))
        {
            _PositionList.Add(transform.position);

			if (	LineRenderer != null	) 
			{
				LineRenderer.positionCount = _PositionList.Count;
				LineRenderer.SetPositions (_PositionList.ToArray ());
			}
        }
    }
}
