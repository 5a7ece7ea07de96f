/*
 * Collects GameObjects along with a MaxDistance value. AddGoMat skips objects already in the list,
 * and ListGoMat returns a new deduplicated copy, so callers cannot change the stored list through
 * it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class AlteredMatInfo
{
    public AlteredMatInfo()
    {
        lstGoMat = new List<GameObject>();
    }

    private List<GameObject> lstGoMat { get; set; }

    public float MaxDistance { get; set; }

    public List<GameObject> ListGoMat { get { return lstGoMat.Distinct().ToList(); } }

    public void AddGoMat(GameObject go)
    {
        if (!lstGoMat.Contains(go))
        {
            lstGoMat.Add(go);
        }
    }
}
