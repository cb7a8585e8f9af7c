/*
 * Builds and edits mesh data held as parallel per-vertex arrays plus a flat triangle index list,
 * and converts it to and from Unity meshes. A premesh can be made from a rectangle, a mesh, a
 * submesh, a prefab or a raw vertex list, then transformed in place, remapped onto atlas sprites,
 * merged or split. Merging appends each mesh's channels and shifts its indices by the vertex count
 * gathered so far. Splitting walks triangles and renumbers each piece's vertices through
 * CreateBySubmesh. Normals and tangents are summed per triangle, then normalized per vertex.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MeshCreatorsGeometry
{
	/// <summary>
	/// Every channel array is indexed by vertex, and indexes holds three entries per triangle.
	/// Tangents, texcoords2 and colors may be null, and several builders leave them so.
	/// </summary>
	public class MCG_PreMesh
	{
		public Vector3[] vertices;
		public Vector3[] normals;
		public Vector2[] texcoords;
		public Vector2[] texcoords2;
		public Vector4[] tangents;
		public Color[] colors;
		public int[] indexes;

		public MCG_PreMesh() {}


		/// <summary>
		/// Builds a flat quad in the XZ plane centred on the origin, with normals up and white
		/// colours. Both UV sets run 0..1 across it. For example, width 2 and length 4 give corners
		/// at x = ±1 and z = ±2.
		/// </summary>
		public static MCG_PreMesh CreateRect(float width, float length)
		{
			MCG_PreMesh preMesh = new MCG_PreMesh();
			
			float halfWidth = 0.5f * width;
			float halfLength = 0.5f * length;
			
			preMesh.vertices = new Vector3[4];
			preMesh.vertices[0] = new Vector3(-halfWidth, 0, -halfLength);
			preMesh.vertices[1] = new Vector3(-halfWidth, 0, halfLength);
			preMesh.vertices[2] = new Vector3(halfWidth, 0, halfLength);
			preMesh.vertices[3] = new Vector3(halfWidth, 0, -halfLength);
			
			preMesh.texcoords = new Vector2[4];
			preMesh.texcoords[0] = new Vector2(0.0f, 0.0f);
			preMesh.texcoords[1] = new Vector2(0.0f, 1.0f);
			preMesh.texcoords[2] = new Vector2(1.0f, 1.0f);
			preMesh.texcoords[3] = new Vector2(1.0f, 0.0f);

			preMesh.texcoords2 = new Vector2[4];
			preMesh.texcoords2[0] = new Vector2(0.0f, 0.0f);
			preMesh.texcoords2[1] = new Vector2(0.0f, 1.0f);
			preMesh.texcoords2[2] = new Vector2(1.0f, 1.0f);
			preMesh.texcoords2[3] = new Vector2(1.0f, 0.0f);
			
			preMesh.SetNormals(Vector3.up);
			preMesh.SetColors(Color.white);
			
			// Two triangles, (0,1,3) and (3,1,2), share the diagonal between vertices 1 and 3.
			preMesh.indexes = new int[6];
			preMesh.indexes[0] = 0;
			preMesh.indexes[1] = 1;
			preMesh.indexes[2] = 3;			
			preMesh.indexes[3] = 3;
			preMesh.indexes[4] = 1;
			preMesh.indexes[5] = 2;

			preMesh.tangents = null;
			
			return preMesh;
		}

		
		public static MCG_PreMesh CreateByMesh(Mesh mesh)
		{
			return new MCG_PreMesh { vertices = mesh.vertices, normals = mesh.normals, texcoords = mesh.uv, texcoords2 = mesh.uv2, indexes = mesh.triangles, colors = mesh.colors, tangents = mesh.tangents };
		}

		
		/// <summary>
		/// Treats each consecutive three vertices as one unshared triangle with indices 0..n-1, so
		/// the count should be a multiple of three. Because no vertex is shared, each one ends up
		/// with its own triangle's face normal.
		/// </summary>
		public static MCG_PreMesh CreateByVerticesList(List<Vector3> vertices)
		{
			MCG_PreMesh preMesh = new MCG_PreMesh();
			preMesh.vertices = vertices.ToArray();
			preMesh.indexes = new int[preMesh.vertices.Length];
			for(int i=0; i<preMesh.indexes.Length; i++)	preMesh.indexes[i] = i;

			preMesh.texcoords = null;
			preMesh.texcoords2 = null;
			preMesh.colors = null;
			preMesh.tangents = null;

			MCG_Base.AutocalcNormalsForMesh(preMesh);

			return preMesh;
		}

		
		/// <summary>
		/// Copies every array, so edits to the copy leave the source untouched. Vertices and
		/// indexes must be non-null, while the other channels may be null and stay null.
		/// </summary>
		public static MCG_PreMesh CreateByCopy(MCG_PreMesh copyFrom)
		{
			return new MCG_PreMesh {	vertices = (copyFrom.vertices.Clone() as Vector3[]),
										normals = (copyFrom.normals == null)?null:(copyFrom.normals.Clone() as Vector3[]),
										texcoords = (copyFrom.texcoords == null)?null:(copyFrom.texcoords.Clone() as Vector2[]),
										texcoords2 = (copyFrom.texcoords2 == null)?null:(copyFrom.texcoords2.Clone() as Vector2[]),
										indexes = (copyFrom.indexes.Clone() as int[]),
										tangents = (copyFrom.tangents == null)?null:(copyFrom.tangents.Clone() as Vector4[]),
										colors = (copyFrom.colors == null)?null:(copyFrom.colors.Clone() as Color[])
								};
		}


		/// <summary>
		/// Copies the whole mesh first, then keeps only the given submesh's triangles, renumbered
		/// to the vertices they use.
		/// </summary>
		public static MCG_PreMesh CreateBySubmesh(Mesh mesh, int submesh)
		{
			return CreateBySubmesh(MCG_PreMesh.CreateByMesh(mesh), mesh.GetTriangles(submesh));
		}


		/// <summary>
		/// Splits a mesh into pieces of about 60000 distinct vertices by walking whole triangles
		/// and cutting once the piece's distinct-vertex count reaches that limit or the indices run
		/// out. A vertex used by triangles in two pieces is copied into both. The index list is
		/// read three at a time, so its length must be a multiple of three.
		/// </summary>
		public List<MCG_PreMesh> DivideMegamesh()
		{
			MCG_PreMesh originalMesh = this;
			List<MCG_PreMesh> dividedMeshes = new List<MCG_PreMesh>();
			
			// Small meshes come back as a one-element list holding this same instance, not a copy.
			if (originalMesh.vertices.Length <= 60000)		{	dividedMeshes.Add(originalMesh);	return dividedMeshes;	}
			
			MCG_PreMesh dividedMesh = new MCG_PreMesh();
			
			HashSet<int> vertexesIndexes = new HashSet<int>();
			// Collects the current piece's original indices. Only the first pieceIndexCount
			// entries are valid, and the counter is reset after each flush.
			int[] submeshIndexes = new int[1000000];          // points to original's meshes indexes
			
			int triangleIndex = 0, pieceIndexCount = 0, verticeCount = 0;
			
			while(true)
			{
				int v1 = originalMesh.indexes[triangleIndex ++];
				int v2 = originalMesh.indexes[triangleIndex ++];
				int v3 = originalMesh.indexes[triangleIndex ++];
				
				submeshIndexes[pieceIndexCount ++] = v1;
				submeshIndexes[pieceIndexCount ++] = v2;
				submeshIndexes[pieceIndexCount ++] = v3;
				
				if(!vertexesIndexes.Contains(v1))	{	++ verticeCount;	vertexesIndexes.Add(v1);	}
				if(!vertexesIndexes.Contains(v2))	{	++ verticeCount;	vertexesIndexes.Add(v2);	}
				if(!vertexesIndexes.Contains(v3))	{	++ verticeCount;	vertexesIndexes.Add(v3);	}
				
				// A piece can exceed 60000 vertices by up to two, because the check runs only
				// after a whole triangle is added.
				if(verticeCount >= 60000 || triangleIndex == originalMesh.indexes.Length)
				{
					List<int> indexes = new List<int>(submeshIndexes);   indexes = indexes.GetRange(0, pieceIndexCount);
					dividedMesh = CreateBySubmesh(originalMesh, indexes.ToArray());
					
					pieceIndexCount = 0;
					vertexesIndexes.Clear();
					verticeCount = 0;
					
					dividedMeshes.Add(dividedMesh);
				}
				
				if(triangleIndex == originalMesh.indexes.Length)
				{
					break;
				}
			}
			
			return dividedMeshes;
		}


		/// <summary>
		/// Extracts the vertices referenced by inds and rewrites inds against them in first-use
		/// order. For example, inds {5,7,5,9} gives min 5, span 5 and three distinct vertices.
		/// These are remapped 5→0, 7→1 and 9→2, so the new indexes are {0,1,0,2}.
		/// </summary>
		public static MCG_PreMesh CreateBySubmesh(MCG_PreMesh mesh, int[] inds)
		{
			int indsLength = inds.Length;
			int minIndex = Mathf.Min(inds);
			int maxIndex = Mathf.Max(inds);

			int span = maxIndex - minIndex + 1;
			// The flag array is offset by minIndex, so its size depends on the index range rather
			// than the largest index.
			bool[] presented = new bool[span];
			int verticesCount = 0;

			for(int i = 0; i < indsLength; i ++)
			{
				int zeroedIndex = inds[i] - minIndex;

				if(presented[zeroedIndex])
					continue;
				
				presented[zeroedIndex] = true;
				verticesCount ++;
			}

			Dictionary<int, int> indexesReplacement = new Dictionary<int, int>();
			
			MCG_PreMesh subMesh = new MCG_PreMesh();
			subMesh.vertices = new Vector3[verticesCount];
			subMesh.normals = new Vector3[verticesCount];
			subMesh.tangents = new Vector4[verticesCount];
			subMesh.texcoords = new Vector2[verticesCount];
			subMesh.texcoords2 = new Vector2[verticesCount];
			subMesh.colors = new Color[verticesCount];
			subMesh.indexes = new int[indsLength];
			
			Vector3[] vertices = mesh.vertices;
			Vector3[] normals = mesh.normals;
			Vector4[] tangents = mesh.tangents;
			Vector2[] texcoords = mesh.texcoords;
			Vector2[] texcoords2 = mesh.texcoords2;
			Color[] colors = mesh.colors;

			bool hasColors = (colors != null) && (colors.Length > 0);
			bool hasTexcoords2 = (texcoords2 != null) && (texcoords2.Length > 0);
			bool hasTangents = (tangents != null) && (tangents.Length > 0);

			int insertIndex = 0;
			
			for(int i = 0; i < indsLength; i ++)
			{
				int preIndex = inds[i];
				int replIndex = -1;

				// Each original vertex is copied on its first use only. Later uses reuse the new
				// slot recorded in the dictionary.
				if(!indexesReplacement.TryGetValue(preIndex, out replIndex))
				{
					replIndex = insertIndex;
					indexesReplacement.Add(preIndex, insertIndex);

					subMesh.vertices[insertIndex] = vertices[preIndex];
					subMesh.normals[insertIndex] = normals[preIndex];
					subMesh.texcoords[insertIndex] = texcoords[preIndex];

					// Channels the source lacks stay as default zero values in the new arrays, so
					// the submesh always has full-length tangents, uv2 and colors.
					if (hasTangents) {
						subMesh.tangents[insertIndex] = tangents[preIndex];
					}
					if (hasTexcoords2) {
						subMesh.texcoords2[insertIndex] = texcoords2[preIndex];
					}
					if (hasColors) {
						subMesh.colors[insertIndex] = colors[preIndex];
					}

					++insertIndex;
				}

				subMesh.indexes[i] = replIndex;
			}

			return subMesh;
		}


		public void AutocalcNormals()
		{
			MCG_Base.AutocalcNormalsForMesh(this);
		}


		/// <summary>
		/// Remaps the whole texcoords array, 0..1 across the sprite's inner rect, into atlas UV
		/// space.
		/// </summary>
		public void CorrectTexcoordsForAtlasSprite(Texture2D atlasTexture, UIAtlas.Sprite sprite)
		{
			CorrectTexcoordsForAtlasSprite(atlasTexture, sprite, 0, this.texcoords.Length - 1);
		}
		

		public void CorrectTexcoordsForAtlasSprite(Texture2D atlasTexture, UIAtlas.Sprite sprite, int firstVertice, int lastVertice)
		{
			float wx = 1.0f/atlasTexture.width;
			float hy = 1.0f/atlasTexture.height;
			float tx = wx * sprite.inner.xMin;
			float wxpad = wx * sprite.inner.width;
			float ty = hy * sprite.inner.yMin;
			float hypad = hy * sprite.inner.height;
			
			for(int i = firstVertice; i <= lastVertice; i ++)
			{
				// U is offset by inner.xMin/width and scaled by inner.width/width, while V is
				// computed the same way and then flipped. For example, in a 256-pixel texture with
				// inner xMin 64 and width 32, u = 0.5 maps to 0.25 + 0.0625 = 0.3125.
				texcoords[i] = new Vector2(tx + texcoords[i].x * wxpad, 1-(ty + texcoords[i].y * hypad));
			}
		}


		public void CorrectTexcoords2ForAtlasSprite(UIAtlas atlas, UIAtlas.Sprite sprite)
		{
			CorrectTexcoords2ForAtlasSprite(atlas, sprite, 0, this.texcoords2.Length - 1);
		}
		

		/// <summary>
		/// Maps the second UV set into the sprite's inner rect using that rect's values directly,
		/// with no division by texture size and no V flip. The last index is inclusive.
		/// </summary>
		public void CorrectTexcoords2ForAtlasSprite(UIAtlas atlas, UIAtlas.Sprite sprite, int firstVertice, int lastVertice)
		{
			// The atlas's coordinate mode is switched to TexCoords only for the loop, then
			// restored so callers see it unchanged.
			UIAtlas.Coordinates savedCoords = atlas.coordinates;
			atlas.coordinates = UIAtlas.Coordinates.TexCoords;
			
			for(int i = firstVertice; i <= lastVertice; i ++)
			{
				texcoords2[i] = new Vector2(sprite.inner.xMin + texcoords2[i].x * sprite.inner.width, sprite.inner.yMin + texcoords2[i].y * sprite.inner.height);
			}
			
			atlas.coordinates = savedCoords;
		}

		
		/// <summary>
		/// Copies every channel through lists, with a null check on each. Unlike CreateByCopy, it
		/// also accepts null vertices and indexes.
		/// </summary>
		public MCG_PreMesh CreateClon()
		{
			return new MCG_PreMesh { vertices = this.vertices == null ? null : (new List<Vector3>(this.vertices)).ToArray(), normals = this.normals == null ? null : (new List<Vector3>(this.normals)).ToArray(),
									 tangents = this.tangents == null ? null : (new List<Vector4>(this.tangents)).ToArray(),
									 texcoords = this.texcoords == null ? null : (new List<Vector2>(this.texcoords)).ToArray(), texcoords2 = this.texcoords2 == null ? null : (new List<Vector2>(this.texcoords2)).ToArray(),
									 colors = this.colors == null ? null : (new List<Color>(this.colors)).ToArray(), indexes = this.indexes == null ? null : (new List<int>(this.indexes)).ToArray()};
		}


		/// <summary>
		/// Sums the area of every triangle via Utils.GetTriangleArea. Any trailing indices short of
		/// a full triangle are ignored.
		/// </summary>
		public float GetTotalSurfaceArea()
		{
			float a = 0F;
			int numTriangles = this.indexes.Length / 3;
			for (int i=0; i<numTriangles; i++)
			{
				int ix = i * 3;
				a += Utils.GetTriangleArea(this.vertices[this.indexes[ix + 0]],
				                           this.vertices[this.indexes[ix + 1]], 
				                           this.vertices[this.indexes[ix + 2]]);
			}
			// The sum is multiplied by 0.001 before it is returned.
			return a * 0.001F;
		}


		/// <summary>
		/// Only vertex positions are swapped. Normals and tangents keep their old axes.
		/// </summary>
		public void SwitchYZ()
		{
			if (this.vertices == null) return;

			int vertexCount = this.vertices.Length;
			for(int i=0; i<vertexCount; i++)
			{
				float z = this.vertices[i].z;
				this.vertices[i].z = this.vertices[i].y;
				this.vertices[i].y = z;
			}
		}


		/// <summary>
		/// Drops the UV sets and colours but keeps positions, normals, tangents and triangles.
		/// </summary>
		public void PrepareForCollider()
		{
			this.texcoords = null;
			this.texcoords2 = null;
			this.colors = null;
		}


		/// <summary>
		/// Swaps the first and third index of each triangle to reverse its winding; for example,
		/// (0,1,3) becomes (3,1,0). Normals are not recomputed.
		/// </summary>
		public void InvertFaces()
		{
			if (this.indexes == null) return;

			int numTriangles = this.indexes.Length / 3;
			for (int i=0; i<numTriangles; i++)
			{
				int ix = i*3;
				int temp = this.indexes[ix+2];
				this.indexes[ix+2] = this.indexes[ix];
				this.indexes[ix] = temp;
			}
		}


		/// <summary>
		/// Returns null if the prefab is null, instantiation fails, there is no MeshFilter or the
		/// MeshFilter has no shared mesh. The temporary instance is destroyed on every path after
		/// it is created.
		/// </summary>
		public static MCG_PreMesh CreateByPrefab(GameObject prefab, bool needInvertFaces)
		{
			if (null == prefab) return null;
			
			GameObject prefabInst = UnityEngine.Object.Instantiate(prefab) as GameObject;
			if (null == prefabInst) return null;
			
			MeshFilter mf = prefabInst.GetComponent<MeshFilter>();
			if (null == mf)
			{
				UnityEngine.Object.DestroyImmediate(prefabInst);
				return null;
			}
			
			if (null == mf.sharedMesh)
			{
				UnityEngine.Object.DestroyImmediate(prefabInst);
				return null;
			}


			MCG_PreMesh preMesh = MCG_PreMesh.CreateByMesh(mf.sharedMesh);


			if (needInvertFaces)	preMesh.InvertFaces();


			UnityEngine.Object.DestroyImmediate(prefabInst);


			// Runs after the instance is gone so assets that only it referenced can be released.
			Resources.UnloadUnusedAssets();


			return preMesh;
		}


		/// <summary>
		/// Null channels are replaced with empty arrays so the merge treats this mesh as present. A
		/// channel that ends up with no entries comes back null after the merge; when there are no
		/// vertices at all, the empty arrays stay.
		/// </summary>
		public void AddPremesh(MCG_PreMesh preMesh)
		{
			if (this.vertices == null) this.vertices = new Vector3[0];
			if (this.normals == null) this.normals = new Vector3[0];
			if (this.tangents == null) this.tangents = new Vector4[0];
			if (this.texcoords == null) this.texcoords = new Vector2[0];
			if (this.texcoords2 == null) this.texcoords2 = new Vector2[0];
			if (this.colors == null) this.colors = new Color[0];
			if (this.indexes == null) this.indexes = new int[0];


			// This mesh comes first in the merge, so its indices stay as they are and preMesh's
			// indices are shifted by this mesh's vertex count.
			MCG_PreMesh res = MCG_Base.AccumulateMeshesToPreMesh(this, preMesh);
			if (null == res) return;
			this.vertices = res.vertices;
			this.normals = res.normals;
			this.tangents = res.tangents;
			this.texcoords = res.texcoords;
			this.texcoords2 = res.texcoords2;
			this.colors = res.colors;
			this.indexes = res.indexes;
		}


		public Mesh ConvertToMesh()
		{
			Mesh res = new Mesh();
			// Vertices are assigned before triangles so the index list is checked against the new
			// vertex count.
			res.vertices = this.vertices;
			res.normals = this.normals;
			if (this.tangents != null)	res.tangents = this.tangents;
			res.uv = this.texcoords;
			if (this.texcoords2 != null) res.uv2 = this.texcoords2;
			if (this.colors != null) res.colors = this.colors;
			res.triangles = this.indexes;

			return res;
		}


		/// <summary>
		/// Reallocates the tangent array when it is missing or its length differs from the vertex
		/// count, then fills every entry with the same value.
		/// </summary>
		public void SetTangents(Vector4 tangent)
		{
			int vertexCount = this.vertices.Length;

			if ((this.tangents == null) || (this.tangents.Length != vertexCount))
			{
				this.tangents = new Vector4[vertexCount];
			}
			
			for(int i=0; i<vertexCount; i++) {
				this.tangents[i] = tangent;
			}
		}


		public void OffsetPreMesh(Vector3 offset)
		{
			int numVertices = this.vertices.Length;
			for(int i=0; i<numVertices; i++)
			{
				this.vertices[i] += offset;
			}		
		}


		/// <summary>
		/// Positions go through MultiplyPoint and therefore pick up translation. Normals go through
		/// MultiplyVector, so they ignore translation and are not renormalized, which means any
		/// scale in the matrix changes their length. Tangents are left as they are.
		/// </summary>
		public void OffsetPreMesh(Matrix4x4 offset)
		{
			int numVertices = this.vertices.Length;
			for(int i=0; i<numVertices; i++)
			{
				this.vertices[i] = offset.MultiplyPoint(this.vertices[i]);
			}

			numVertices = this.normals.Length;
			for(int i=0; i<numVertices; i++)
			{
				this.normals[i] = offset.MultiplyVector(this.normals[i]);
			}
		}


		/// <summary>
		/// Allocates a colour array only when none exists. An existing array of any length is kept
		/// and filled across its own length.
		/// </summary>
		public void SetColors(Color color)
		{
			if (this.colors == null)
			{
				this.colors = new Color[this.vertices.Length];
			}
			
			int numVertices = this.colors.Length;
			for(int i=0; i<numVertices; i++)
				this.colors[i] = color;
		}


		public void Scale(Vector3 scale)
		{
			int vcount = this.vertices.Length;
			for(int i=0; i<vcount; i++)
			{		
				this.vertices[i] = new Vector3(	this.vertices[i].x * scale.x,
				                             	this.vertices[i].y * scale.y,
				                             	this.vertices[i].z * scale.z );
			}		
		}


		/// <summary>
		/// Allocates a normal array only when none exists, sized to the vertices. An existing array
		/// keeps its length.
		/// </summary>
		public void SetNormals(Vector3 normal)
		{
			if (this.normals == null)
			{
				this.normals = new Vector3[this.vertices.Length];
			}

			int ncount = this.normals.Length;
			for(int i=0; i<ncount; i++)
				this.normals[i] = normal;
		}


		public Vector3 GetGeometryCenter()
		{
			Vector3 res = Vector3.zero;
			if (this.vertices == null) return res;
			
			int vcount = this.vertices.Length;
			for(int i=0; i<vcount; i++)
			{
				res = res + this.vertices[i];
			}
			
			// The result is the plain average of the positions. An empty vertex array gives 0/0
			// and therefore NaN components.
			res = res / vcount;

			return res;
		}

	}

	
	public class MCG_Base
	{
		public MCG_Base() {}


		/// <summary>
		/// Drops null entries and returns the rest in their original order.
		/// </summary>
		public static MCG_PreMesh[] PremeshesToArray(params MCG_PreMesh[] preMeshes)
		{
			List<MCG_PreMesh> res = new List<MCG_PreMesh>();
			for(int i=0; i<preMeshes.Length; i++)
			{
				if (preMeshes[i] != null)	res.Add(preMeshes[i]);
			}
			
			return res.ToArray();
		}


		protected static int[] CreateRectNetIndexes(int xSegsCount, int ySegsCount) {
			return CreateRectNetIndexes(xSegsCount, ySegsCount, false);
		}
		/// <summary>
		/// Builds triangles for a grid of xSegsCount by ySegsCount quads over rows of xSegsCount +
		/// 1 vertices. Quads are emitted column by column because x is the outer loop.
		/// </summary>
		protected static int[] CreateRectNetIndexes(int xSegsCount, int ySegsCount, bool inverted)
		{
			int quadCounter = 0;
			int[] edgesIndex = new int[xSegsCount * ySegsCount * 6];
			for (int x=0; x<xSegsCount; x++)
			for (int z=0; z<ySegsCount; z++)
			{
				// ins0 is the quad's lower-left vertex. For example, with xSegsCount 2, x 1 and z
				// 0, ins0 is 1 and the triangles are (1,2,4) and (1,4,3).
				int ins0 = z*(xSegsCount+1) + x;
				int insIndex = 6 * quadCounter;
				
				// The inverted branch writes the same six indices in reverse order, which flips
				// the facing of both triangles.
				if (inverted) {
					edgesIndex[insIndex + 5] = ins0;
					edgesIndex[insIndex + 4] = ins0+1;
					edgesIndex[insIndex + 3] = ins0+2+xSegsCount;
					edgesIndex[insIndex + 2] = ins0;
					edgesIndex[insIndex + 1] = ins0+2+xSegsCount;
					edgesIndex[insIndex + 0] = ins0+1+xSegsCount;
				}
				else
				{
					edgesIndex[insIndex + 0] = ins0;
					edgesIndex[insIndex + 1] = ins0+1;
					edgesIndex[insIndex + 2] = ins0+2+xSegsCount;
					edgesIndex[insIndex + 3] = ins0;
					edgesIndex[insIndex + 4] = ins0+2+xSegsCount;
					edgesIndex[insIndex + 5] = ins0+1+xSegsCount;
				}
				
				quadCounter ++;
			}
			
			return edgesIndex;
		}


		public static Vector3[] CreateNormalsArray(int vertexCount, Vector3 normal)
		{
			Vector3[] res = new Vector3[vertexCount];
			for(int i=0; i<vertexCount; i++)	res[i] = normal;
			
			return res;
		}


		/// <summary>
		/// Appends one premesh's channels to the shared lists and does nothing for a null mesh.
		/// Optional channels are skipped when null, so those lists line up with the vertices only
		/// if every merged mesh has them or none does.
		/// </summary>
		public static void AddMeshToVertices(ref List<Vector3> vertices, ref List<Vector3> normals, ref List<Vector4> tangents, ref List<Vector2> texcoords, ref List<Vector2> texcoords2, ref List<Color> colors, ref List<int> indexes, MCG_PreMesh mesh)
		{
			if (mesh == null)	return;
			
			int coordsOffset = vertices.Count;
			
			vertices.AddRange(mesh.vertices);
			normals.AddRange(mesh.normals);

			if (mesh.tangents != null) {
				tangents.AddRange(mesh.tangents);
			}
			if (mesh.texcoords != null) {
				texcoords.AddRange(mesh.texcoords);
			}
			if (mesh.texcoords2 != null) {
				texcoords2.AddRange(mesh.texcoords2);
			}
			if (mesh.colors != null) {
				colors.AddRange(mesh.colors);
			}

			int indexesOffset = indexes.Count;
			indexes.AddRange(mesh.indexes);
			int numIndices = mesh.indexes.Length;
			
			// Shifts the copied indices by the vertices already gathered. For example, after a
			// 4-vertex mesh, (0,1,2) becomes (4,5,6).
			for(int t=0; t<numIndices; t++) {
				indexes[indexesOffset + t] += coordsOffset;
			}
		}


		/// <summary>
		/// Merges premeshes into a new Mesh, returning null when none contributes a vertex.
		/// Tangents and uv2 are assigned even when empty, while colours are assigned only if any
		/// were gathered.
		/// </summary>
		public static Mesh AccumulateMeshes(params MCG_PreMesh[] meshes)
		{
			List<Vector3> vertices = new List<Vector3>();
			List<Vector3> normals = new List<Vector3>();
			List<Vector4> tangents = new List<Vector4>();
			List<Vector2> texcoords = new List<Vector2>();
			List<Vector2> texcoords2 = new List<Vector2>();
			List<Color> colors = new List<Color>();
			List<int> indexes = new List<int>();
			
			for(int i=0; i<meshes.Length; i++)	AddMeshToVertices(ref vertices, ref normals, ref tangents, ref texcoords, ref texcoords2, ref colors, ref indexes, meshes[i]);
			
			if(vertices.Count == 0)	return null;
			
			Mesh res = new Mesh();
			res.vertices = vertices.ToArray();
			res.normals = normals.ToArray();
			res.tangents = (tangents == null) ? null : tangents.ToArray();
			res.uv = texcoords.ToArray();
			res.uv2 = (texcoords2 == null) ? null : texcoords2.ToArray();
			
			if(colors.Count > 0)	res.colors = colors.ToArray();
			
			res.triangles = indexes.ToArray();
			
			return res;
		}


		public static MCG_PreMesh AccumulateMeshesToPreMesh(params MCG_PreMesh[] meshes)
		{
			List<Vector3> vertices = new List<Vector3>();
			List<Vector3> normals = new List<Vector3>();
			List<Vector4> tangents = new List<Vector4>();
			List<Vector2> texcoords = new List<Vector2>();
			List<Vector2> texcoords2 = new List<Vector2>();
			List<Color> colors = new List<Color>();
			List<int> indexes = new List<int>();
			
			for(int i=0; i<meshes.Length; i++)	AddMeshToVertices(ref vertices, ref normals, ref tangents, ref texcoords, ref texcoords2, ref colors, ref indexes, meshes[i]);
			
			if(vertices.Count == 0)	return null;
			
			MCG_PreMesh outputMesh = new MCG_PreMesh();
			outputMesh.vertices = vertices.ToArray();
			outputMesh.normals = normals.ToArray();
			// Empty tangent, uv2 and colour lists come back as null, but texcoords is always an
			// array, possibly empty.
			outputMesh.tangents = ((tangents == null)||(tangents.Count == 0)) ? null : tangents.ToArray();
			outputMesh.texcoords = texcoords.ToArray();
			outputMesh.texcoords2 = ((texcoords2 == null) || (texcoords2.Count == 0)) ? null : texcoords2.ToArray();
			
			if(colors.Count > 0)	outputMesh.colors = colors.ToArray();
			
			outputMesh.indexes = indexes.ToArray();
			
			return outputMesh;
		}


		/// <summary>
		/// Null meshes are skipped. Only submesh 0 of each input is taken, with an identity
		/// transform.
		/// </summary>
		public static Mesh CombineMeshes(params Mesh[] meshes)
		{
			int numNotNullMeshes = 0;
			for(int i=0; i<meshes.Length; i++) if(null != meshes[i])	numNotNullMeshes ++;
			
			CombineInstance[] combine = new CombineInstance[numNotNullMeshes];
			
			int numMeshes = 0;
			
			for(int i=0; i<meshes.Length; i++)	if(null != meshes[i])	
			{
				combine[numMeshes].mesh = meshes[i];
				combine[numMeshes].subMeshIndex = 0;
				combine[numMeshes].transform = Matrix4x4.identity;
				
				numMeshes ++;
			}
			
			Mesh result = new Mesh();
			
			// With mergeSubMeshes false, each input becomes its own submesh. With useMatrices
			// false, the transforms are ignored.
			result.CombineMeshes(combine, false, false);
			
			return result;
		}


		/// <summary>
		/// Reads vertices and triangles once into local arrays rather than calling the mesh getters
		/// inside the loop.
		/// </summary>
		public static void AutocalcNormalsForMesh(Mesh mesh)
		{
			int vCount = mesh.vertices.Length;
			int fCount = mesh.triangles.Length / 3;
			
			Vector3[] normals = CreateNormalsArray(vCount, Vector3.zero);
			Vector3[] vertices = mesh.vertices;
			int[] indexes = mesh.triangles;
			
			for(int i=0; i<fCount; i++)
			{
				int i1 = indexes[i * 3 + 0];
				int i2 = indexes[i * 3 + 1];
				int i3 = indexes[i * 3 + 2];
				
				Vector3 v1 = vertices[i1];
				Vector3 v2 = vertices[i2];
				Vector3 v3 = vertices[i3];
				
				Vector3 v1v = v1 - v2;
				Vector3 v2v = v2 - v3;
				
				// The cross product's length is twice the triangle's area, so larger faces weigh
				// more in the summed vertex normal. Its direction follows the winding order.
				Vector3 normal = Vector3.Cross(v1v, v2v);
				normals[i1] += normal;
				normals[i2] += normal;
				normals[i3] += normal;
			}
			
			// A vertex used by no triangle sums to zero, and Vector3.Normalize leaves that as
			// zero.
			for(int i=0; i<vCount; i++)	normals[i] = Vector3.Normalize(normals[i]);
			
			mesh.normals = normals;
		}


		/// <summary>
		/// Uses the same area-weighted accumulation as the Mesh overload but reads from and writes
		/// to the premesh arrays.
		/// </summary>
		public static void AutocalcNormalsForMesh(MCG_PreMesh mesh)
		{
			int vCount = mesh.vertices.Length;
			int fCount = mesh.indexes.Length / 3;
			
			Vector3[] normals = CreateNormalsArray(vCount, Vector3.zero);
			
			for(int i=0; i<fCount; i++)
			{
				int i1 = mesh.indexes[i * 3 + 0];
				int i2 = mesh.indexes[i * 3 + 1];
				int i3 = mesh.indexes[i * 3 + 2];
				
				Vector3 v1 = mesh.vertices[i1];
				Vector3 v2 = mesh.vertices[i2];
				Vector3 v3 = mesh.vertices[i3];
				
				Vector3 v1v = v1 - v2;
				Vector3 v2v = v2 - v3;
				
				Vector3 normal = Vector3.Cross(v1v, v2v);

				normals[i1] += normal;
				normals[i2] += normal;
				normals[i3] += normal;
			}
			
			for(int i=0; i<vCount; i++)	normals[i] = Vector3.Normalize(normals[i]);
			
			mesh.normals = normals;
		}


		/// <summary>
		/// Requires uv and normals with one entry per vertex. Each triangle adds its u and v
		/// directions to its three vertices, and each vertex tangent is then made perpendicular to
		/// its normal.
		/// </summary>
		public static void calculateMeshTangents(Mesh mesh) {
			int[] triangles = mesh.triangles;
			Vector3[] vertices = mesh.vertices;
			Vector2[] uv = mesh.uv;
			Vector3[] normals = mesh.normals;

			 //variable definitions
			int tcount = triangles.Length;
			int vcount = vertices.Length;
			Vector3[] tan1 = new Vector3[vcount];
			Vector3[] tan2 = new Vector3[vcount];
			Vector4[] tangents = new Vector4[vcount];

			for (long a = 0; a < tcount; a += 3) {
				long i1 = triangles[a + 0];
				long i2 = triangles[a + 1];
				long i3 = triangles[a + 2];
				
				Vector3 v1 = vertices[i1];
				Vector3 v2 = vertices[i2];
				Vector3 v3 = vertices[i3];

				Vector2 w1 = uv[i1];
				Vector2 w2 = uv[i2];
				Vector2 w3 = uv[i3];
				
				float x1 = v2.x - v1.x;
				float x2 = v3.x - v1.x;
				float y1 = v2.y - v1.y;
				float y2 = v3.y - v1.y;
				float z1 = v2.z - v1.z;
				float z2 = v3.z - v1.z;
				
				float s1 = w2.x - w1.x;
				float s2 = w3.x - w1.x;
				float t1 = w2.y - w1.y;
				float t2 = w3.y - w1.y;
				
				// r is the inverse of the determinant of the two UV edges. A triangle with zero UV
				// area makes it infinite.
				float r = 1.0f / (s1 * t2 - s2 * t1);
				
				Vector3 sdir = new Vector3((t2 * x1 - t1 * x2) * r, (t2 * y1 - t1 * y2) * r, (t2 * z1 - t1 * z2) * r);
				Vector3 tdir = new Vector3((s1 * x2 - s2 * x1) * r, (s1 * y2 - s2 * y1) * r, (s1 * z2 - s2 * z1) * r);
				
				tan1[i1] += sdir;
				tan1[i2] += sdir;
				tan1[i3] += sdir;
				
				tan2[i1] += tdir;
				tan2[i2] += tdir;
				tan2[i3] += tdir;
			}
			
			for (long a = 0; a < vcount; ++a) {
				Vector3 n = normals[a];
				Vector3 t = tan1[a];
				
				// OrthoNormalize normalizes n and removes from t its component along n, leaving a
				// unit tangent.
				Vector3.OrthoNormalize(ref n, ref t);
				tangents[a].x = t.x;
				tangents[a].y = t.y;
				tangents[a].z = t.z;
				
				// w records handedness: -1 when the summed v direction points opposite to n × t,
				// otherwise 1.
				tangents[a].w = (Vector3.Dot(Vector3.Cross(n, t), tan2[a]) < 0.0f) ? -1.0f : 1.0f;
			}
			
			mesh.tangents = tangents;
		}
	}
}
