/*
 * Collects static helpers for Unity scenes. Some walk the hierarchy: building a name path,
 * gathering active descendants breadth-first, and finding transforms or components by name. Others
 * instantiate and parent prefabs with a reset local transform, build static mesh objects, compute
 * triangle areas, sort objects by distance and fill numbered placeholders in strings.
 */
using System.Collections.Generic;
using UnityEngine;	
using MeshCreatorsGeometry;

public static class Utils
{
	public static string GetFullObjectPathInHierarchy(GameObject go) {
		string result = go.name;
		Transform pt = go.transform;
		while (pt.parent != null) {
			pt = pt.parent;
			// Each parent is prepended, so a Button under Panel under Root gives
			// "Root/Panel/Button".
			result = pt.name + "/" + result;
		}
		return result;
	}

	/// <summary>
	/// Looks only at direct children and checks each child's own active flag, not whether its
	/// parents are active. Children already in the list are skipped.
	/// </summary>
	public static void AddActiveChildsToList(ref List<GameObject> allObjects, GameObject parent) {
		Transform t = parent.transform;
		int count = t.childCount; 
		for (int i = 0; i<count; i++) {
			GameObject go = t.GetChild(i).gameObject;
			if (go.activeSelf) {
				if (!allObjects.Contains(go)) {
					allObjects.Add(t.GetChild(i).gameObject);
				}
			}
		}
	}

	public static GameObject[] GetAllActiveChilds(params GameObject[] parents) {
		List<GameObject> allObjects = new List<GameObject>();
		for (int i = 0; i < parents.Length; i ++) {
			if (!allObjects.Contains(parents[i])) {
				if (parents[i].activeSelf) {
					allObjects.Add(parents[i]);
				}
			}
		}
		// Needed because the do-while below reads allObjects[0] before checking, which would throw
		// on an empty list.
		if (allObjects.Count == 0) {
			return allObjects.ToArray();
		}
		int ind = 0;
		// The list grows while it is walked, so this is a breadth-first walk: it ends when ind
		// catches up with Count because no new active children were added. An inactive object is
		// neither added nor searched, so its whole subtree is left out.
		do {
			AddActiveChildsToList(ref allObjects, allObjects[ind]);
			ind++;
		} while (ind != allObjects.Count);
		
		return allObjects.ToArray();
	}

	public static GameObject LoadPrefabFromResources(string prefabPath, Transform parent) {
		GameObject prefab = Resources.Load(prefabPath) as GameObject;
		// If the path does not load a GameObject, prefab is null and the Instantiate call fails.
		return InstantiatePrefab(prefab, parent);
	}

	public static GameObject InstantiatePrefab(GameObject prefab, Transform parent) {
		GameObject go = Object.Instantiate(prefab) as GameObject;
		AddChild(go.transform, parent);
		return go;
	}

	public static void AddChild(Transform child, Transform parent) {
		// Setting parent keeps the world pose, so the local values are reset afterward to place
		// the child at the parent's origin with unit scale.
		child.parent = parent;
		child.localScale = Vector3.one;
		child.localPosition = Vector3.zero;
		child.localRotation = Quaternion.identity;
	}
	
	public static Transform FindTransform(Transform parent, string name, bool findInactive) {
		if (parent.name == name) {
			return parent;
		}
		// GetComponentsInChildren includes the parent and returns a depth-first order, so the
		// first match in that order wins.
		Transform[] allTransforms = parent.GetComponentsInChildren<Transform>(findInactive);
		foreach (Transform currentTransform in allTransforms) {
			if (currentTransform.name == name) {
				return currentTransform;
			}
		}
		return null;
	}

	public static Transform FindTransform(Transform parent, string name) {
		// This overload searches inactive objects by default, while the FindComponent overloads
		// without the flag default to active only.
		return FindTransform(parent, name, true);
	}

	public static TComponent FindComponent<TComponent>(Transform parent, string name, bool findInactive) where TComponent : UnityEngine.Component {
		Transform t = FindTransform(parent, name, findInactive);
		if (t == null) {
			return null;
		}
		return t.GetComponent<TComponent>();
	}

	public static TComponent FindComponentInScene<TComponent>(string name) where TComponent : UnityEngine.Component {
		// GameObject.Find returns only active objects.
		GameObject go = GameObject.Find(name);
		if (go == null) return null;
		return go.GetComponent<TComponent>();
	}



	public static TComponent FindComponent<TComponent>(Transform parent, string name) where TComponent : UnityEngine.Component {
		return FindComponent<TComponent>(parent, name, false);
	}

	public static TComponent FindComponent<TComponent>(GameObject parent, string name, bool findInactive) where TComponent : UnityEngine.Component {
		return FindComponent<TComponent>(parent.transform, name, findInactive);
	}

	public static TComponent FindComponent<TComponent>(GameObject parent, string name) where TComponent : UnityEngine.Component {
		return FindComponent<TComponent>(parent, name, false);
	}

	public static T FindObjectOfType<T>() where T : UnityEngine.Object {
		return UnityEngine.Object.FindObjectOfType(typeof(T)) as T;
	}

	public static Transform FindMajorParentTransform(Transform child) {
		while (null != child.parent) {
			child = child.parent;
		}
		return child;
	}

	public static T[] FindAllComponents<T>(Transform parent, bool findInactive) where T : UnityEngine.Component {
		return parent.GetComponentsInChildren<T>(findInactive);
	}

	public static float GetTriangleArea (Vector3 pnt0, Vector3 pnt1, Vector3 pnt2) {
		float a = Vector3.Magnitude(pnt1 - pnt0);
		float b = Vector3.Magnitude(pnt2 - pnt1);
		float c = Vector3.Magnitude(pnt0 - pnt2);
		float s = 0.5f * (a + b + c);
		// Heron's formula from the three side lengths: for sides 3, 4 and 5, s is 6 and the area
		// is sqrt(6·3·2·1) = 6.
		return Mathf.Sqrt(s * (s - a) * (s - b) * (s - c));
	}

    public static GameObject CreateMeshObject(MCG_PreMesh visualPreMesh, MCG_PreMesh collidePreMesh, Material material, string name, Transform parent) {
        GameObject result = new GameObject(name);
        result.transform.parent = parent;
        result.transform.localPosition = Vector3.zero;
        result.transform.localRotation = Quaternion.identity;
        result.transform.localScale = Vector3.one;
        // Each component is added only when its argument is non-null, so any combination of
        // renderer, filter and collider can result.
        result.isStatic = true;

        if (null != material) {
            MeshRenderer mr = result.AddComponent<MeshRenderer>();
            mr.castShadows = true;
            mr.receiveShadows = true;
            mr.material = material;
        }

        if (null != visualPreMesh) {
            MeshFilter mf = result.AddComponent<MeshFilter>();
            mf.mesh = visualPreMesh.ConvertToMesh();
        }

        if (null != collidePreMesh) {
            MeshCollider meshCollider = result.AddComponent<MeshCollider>();
            meshCollider.sharedMesh = collidePreMesh.ConvertToMesh();
        }

        return result;
    }

    /**
    <summary>
    Sorts the game objects by distance.
    </summary>
    <returns> Ordered list with closest first</returns>
    <param name="objects"> Objects.</param>
    <param name="fromPoint"> From point.</param>
    */
    public static List<GameObject> SortObjectsByDistance(GameObject[] objects, Vector3 fromPoint) {
        // Working on a copy leaves the caller's array in its original order.
        List<GameObject> list = new List<GameObject>(objects);

        int count = list.Count, remaining = list.Count;
        GameObject[] sorted = new GameObject[list.Count];
        float[] sqrDistances = new float[list.Count];
        for (int i = 0; i < list.Count; i++) {
            // Squared distances give the same order as true distances without a square root.
            sqrDistances[i] = (fromPoint - list[i].transform.position).sqrMagnitude;
        }

        // Selection sort: each pass takes the nearest of the remaining candidates, and ties go to
        // the lower index. For sqr distances A 9, B 1, C 4, the result is B, C, A; an empty array
        // returns an empty list.
        for (int i = 0; i < count; i++) {
            float min = sqrDistances[0];
            int minIndex = 0;

            for (int j = 1; j < remaining; j++) {
                if (min > sqrDistances[j]) {
                    min = sqrDistances[j];
                    minIndex = j;
                }
            }

            //swap
            sorted[i] = list[minIndex];
            // The last candidate fills the chosen slot, so the unsorted candidates stay in the
            // first remaining entries.
            list[minIndex] = list[remaining - 1];
            sqrDistances[minIndex] = sqrDistances[remaining - 1];

            remaining--;
        }
        return new List<GameObject>(sorted);
    }

	/// <summary>
	/// Replaces "{0}", "{1}" and so on with the matching argument's ToString: FormatString("{0} of
	/// {1}", 3, 10) gives "3 of 10". Placeholders beyond the argument count are left as text, and
	/// format specifiers such as "{0:F2}" are not recognized.
	/// </summary>
	public static string FormatString(string str, params object[] objs) {
		int len = objs.Length;
		for (int i = 0; i < len; i ++) {
			string curr = "{" + i.ToString() + "}";
			if (str.Contains(curr)) {
				str = str.Replace(curr, objs[i].ToString());
			}
		}
		return str;
	}
}
