/*
 * Builds one mesh from an 18 by 12 grid of plates. Every half second it makes one random plate
 * opaque and the rest transparent by rewriting vertex alpha and rebuilding the mesh. Start fills
 * finalPreMesh and onePlateVertCount, which DoMute needs to map plates to color ranges.
 */
using System;
using MeshCreatorsGeometry;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// PERFORMANCE !!! xD
/// </summary>
/// <seealso cref="UnityEngine.MonoBehaviour" />
public class bigmesh : MonoBehaviour
{
    public UIAtlas Atlas;

    private MCG_PreMesh finalPreMesh;
    private int[] startIndexes;

    private int w = 18; 
    private int h = 12;

    int onePlateVertCount;
    
	void Start ()
	{
	    var plates = new MCG_PreMesh[w*h];
	    var plateIndex = 0;

	    startIndexes = new int[w*h];

	    var count = 0;

	    for (var i = 0; i < w; i++)
	    for (var j = 0; j < h; j++)
	    {
	        var upperPlate = MeshConstructor.GetMesh();

            // This centres the grid: i runs 0 to 17, so x runs -9 to 8, and z runs -6 to 5.
            upperPlate.OffsetPreMesh(new Vector3(1f*(i - w/2), 0f, 1f*(j - h/2)));

	        plates[plateIndex++] = upperPlate;

	        onePlateVertCount = upperPlate.vertices.Length;

	        startIndexes[count] = onePlateVertCount*(count + 1);
	        count++;
	    }

	    finalPreMesh = MCG_Base.AccumulateMeshesToPreMesh(plates);
	    finalPreMesh.SetColors(new Color(1f, 1f, 1f, 0f));

        var mRenderer = gameObject.AddComponent<MeshRenderer>();
        mRenderer.material = Atlas.spriteMaterial;

	    mFilter = gameObject.AddComponent<MeshFilter>();
	    mFilter.mesh = finalPreMesh.ConvertToMesh();
	}

    private MeshFilter mFilter;
    private float elapsed;

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed > .5f)
        {
            // Subtracting keeps the leftover time, so the half-second cadence does not drift.
            elapsed -= .5f;

            DoMute();

            // The old mesh is destroyed before each rebuild so it is not left behind.
            Destroy(mFilter.sharedMesh);
            mFilter.mesh = finalPreMesh.ConvertToMesh();
        }
    }

    private void DoMute()
    {
        var plateCount = w*h;
        // Range excludes 1000, and modulo 216 folds the value into a plate index, so indices 0 to
        // 135 get five chances and the rest four.
        var visiblePlate = Random.Range(0, 1000)%plateCount;

        var invisible = new Color(1f, 1f, 1f, 0f);
        var visible = new Color(1f,  1f,  1f,  1f);
       
        var idx = 0;
        // This walks the colors plate by plate, onePlateVertCount entries each, in the order the
        // plates were stored in Start.
        for (var i = 0; i < plateCount; i++)
        {
            for (var j = 0; j < onePlateVertCount; j++)
            {
                finalPreMesh.colors[idx] = visiblePlate != i ? invisible : visible;
                idx++;
            }
        }
    }
}
