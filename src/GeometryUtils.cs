/*
 * Finds the deepest transform that is an ancestor of every given GameObject. Each object's
 * ancestor chain is built root-first, the chains are intersected pairwise while keeping that
 * order, and the last entry left is the nearest shared ancestor.
 */
using UnityEngine;
using System.Collections.Generic;
using MeshCreatorsGeometry;

public static class GeometryUtils
{

    public static List<Transform> GetParentList(Transform trans){        
        List<Transform> parentTransforms = new List<Transform>();      
        Transform parent = trans.parent;
		while(null != parent){
			// Inserting at index 0 keeps the list root-first, and the starting transform itself is
			// never included.
			parentTransforms.Insert (0,parent);
            parent = parent.parent;
        }
        return parentTransforms;
    }

    /// <summary>
    /// select the parent and child from the list of two transform which parent transform of all child found    
    /// </summary>
    public static List<Transform> ExtractGeneralParents(List<Transform> list1, List<Transform> list2){
        List<Transform> parents = new List<Transform>();
        // Keeps list1's order, so root-first input stays root-first.
        foreach (Transform par in list1){
            if (list2.Contains(par))
                parents.Add(par);
        }        
        return parents;
    }

    public static Transform FindMinorGeneralParent(params GameObject[] objects)
    {
        List<Transform> parents = null;
        foreach (GameObject obj in objects){
            List<Transform> currentListParent = GeometryUtils.GetParentList(obj.transform);
            if (parents == null)
            {
                parents = currentListParent;
            }
            else{
                parents = GeometryUtils.ExtractGeneralParents(parents, currentListParent);
            }
        }
        // Null when no objects are passed or their chains share no ancestor, for example two
        // separate scene roots.
        if (parents == null || parents.Count == 0)
        {
            return null;
        }
        else{
            return parents[parents.Count-1];
        }
    }

}
