/*
 * Builds one template mesh for a square cell tile whose raised top rounds off into a flat ledge
 * and a vertical outer wall, and edits plates packed into a larger mesh. A single edge profile is
 * made once, placed at eight corner positions around the cell and stitched into rings of quads; a
 * top quad and an eight-point bottom fan close the shape. CheckTemplate caches the result and
 * GetMesh returns it through MCG_PreMesh.CreateByCopy. The submesh helpers assume a mega mesh made
 * of back-to-back blocks with the template's vertex count and layout, and read that count from the
 * cached template, so the template must exist before they run.
 */
using System.Collections.Generic;
using UnityEngine;

public static class MeshConstructor
{
        /// <summary>
        /// Cell size in x and z, plus depth, pad and radius that shape the edge profile; they are
        /// read only while the template is first built, so later changes do not reach the cached
        /// mesh.
        /// </summary>
        public static float CellWidth = 0.97f;
        public static float CellHeight = 0.97f;
        public static float CellDepth = 0.01f;
        public static float CellPad1 = 0.025f;
        public static float CellPadRadius = 0.05f;
        private static bool _templateCreated = false;
        /// <summary>
        /// Cached template; its vertex count (100 with the current profile: 88 + 4 + 8) is the
        /// block size every submesh helper uses.
        /// </summary>
        private static MeshCreatorsGeometry.MCG_PreMesh _preMesh;
        /// <summary>
        /// The eight bottom-face vertices sit at the end of each block, after the 88 profile
        /// vertices and the 4 top vertices.
        /// </summary>
        private const int BackFaceVerticesCount = 8;
        
        private enum ConerDirection {UpRight, BottomRight, BottomLeft, UpLeft}
        private enum SideDirection {Up, Right, Bottom, Left}
        private enum ConerDirectionEx {RightUp, RightBottom, BottomLeft, BottomRight, LeftBottom, LeftUp, UpLeft, UpRight}

        /// <summary>
        /// Index of the first of the four top-quad vertices (88), set while building the template.
        /// </summary>
        private static int FrontFaceFirstVertice; 
        
        /// <summary>
        /// One edge profile as parallel arrays of positions and normals; the copy constructor
        /// duplicates both element by element so each placed line can be moved without touching the
        /// template.
        /// </summary>
        private class Line
        {
                public Vector3[] vertices;
                public Vector3[] normals;
                public Line() {}
                public Line(Line template)
                {
                    int pcount = template.vertices.Length;
                    vertices = new Vector3[pcount];
                    normals = new Vector3[pcount];

                    for (int i = 0; i < pcount; ++i)
                    {
                        vertices[i] = template.vertices[i];
                        normals[i] = template.normals[i];
                    }
                }
        }
        
        
        
        /// <summary>
        /// Builds the profile in the x-y plane, running outward along +x with y as height: three
        /// points on a quarter arc of radius CellPadRadius from (0, R+D) to (R, D), then the ledge
        /// out to R+P at height D and the wall down to y 0. Points 2-3 and 4-5 share positions but
        /// differ in normals, which gives hard creases. Entries 7 to 10 stay at zero; they still
        /// count toward the line length of 11 but no triangle uses them.
        /// </summary>
        private static Line CreateTemplateLine()
        {
                Line line = new Line();
                line.vertices = new Vector3[11];
                line.normals = new Vector3[11];

                int i = 0;
                for (int j = 0; j < 3; ++j)
                {
                    // The angle goes pi/2, pi/4, 0 for j = 0, 1, 2, so the arc starts straight up
                    // and ends pointing along +x, and each arc normal is that unit direction.
                    float angle = Mathf.PI * .5f * (1 - j * 0.5f);
                    float sinA = Mathf.Sin(angle);
                    float cosA = Mathf.Cos(angle);
                    line.vertices[i] = new Vector3(cosA * CellPadRadius, sinA * CellPadRadius + CellDepth, 0);
                    line.normals[i]  = new Vector3(cosA, sinA);
                    ++i;
                }
                line.vertices[i] = new Vector3(CellPadRadius                , CellDepth, 0);
                line.normals [i] = new Vector3(0                            , 1       );
                ++i;
                line.vertices[i] = new Vector3(CellPadRadius + CellPad1     , CellDepth, 0);
                line.normals [i] = new Vector3(0                            , 1       );
                ++i;
                line.vertices[i] = new Vector3(CellPadRadius + CellPad1     , CellDepth, 0);
                line.normals [i] = new Vector3(1                            , 0       );
                ++i;
                line.vertices[i] = new Vector3(CellPadRadius + CellPad1     , 0, 0);
                line.normals [i] = new Vector3(1                            , 0       );
                ++i;

                return line;
        }
        
        
        
        /// <summary>
        /// Places a copy of the profile at one corner of the cell. The corner enum picks both the
        /// offset (plus or minus dx, dy in x-z) and how the profile's x is turned: kept, mirrored
        /// to -x, or moved onto +z or -z; the height y never changes. With the defaults dx = dy =
        /// 0.485 - 0.075 = 0.41, so template point 6 at x 0.075 lands at x 0.485 for RightUp,
        /// exactly half the cell width.
        /// </summary>
        private static Line CreateLine(Line template, ConerDirectionEx cDir, SideDirection sDir)
        {
                Line line = new Line(template);
                int pcount = line.vertices.Length;
                float pPad = CellPadRadius + CellPad1;
                float dx = CellWidth  * 0.5f - pPad;
                float dy = CellHeight * 0.5f - pPad;
            
                for (int i = 0; i < pcount; ++i)
                {
                    Vector3 t = line.vertices[i];
                    
                    switch (cDir)
                    {
                        case ConerDirectionEx.RightUp:      
                            t.x +=  dx; 
                            t.z +=  dy;
                            break;
                                            
                        case ConerDirectionEx.RightBottom:  
                            t.x +=  dx; 
                            t.z += -dy;
                            break;
                        
                        case ConerDirectionEx.BottomLeft:   
                            t.z = -t.x; 
                            t.x = 0;
                            
                            t.x += -dx; 
                            t.z += -dy;
                            break;

                        case ConerDirectionEx.BottomRight:   
                            t.z = -t.x; 
                            t.x = 0;

                            t.x +=  dx; 
                            t.z += -dy;
                            break;
                        
                        case ConerDirectionEx.LeftBottom:   
                            t.x = -t.x; 
                            t.z = 0;
                            
                            t.x += -dx; 
                            t.z += -dy;
                            break;

                        case ConerDirectionEx.LeftUp:       
                            t.x = -t.x; 
                            t.z = 0;

                            t.x += -dx; 
                            t.z +=  dy;
                            break;

                        case ConerDirectionEx.UpLeft:       
                            t.z =  t.x; 
                            t.x = 0;
                            
                            t.x += -dx; 
                            t.z +=  dy;
                            break;

                        case ConerDirectionEx.UpRight:      
                            t.z =  t.x; 
                            t.x = 0;

                            t.x +=  dx; 
                            t.z +=  dy;
                            break;
                    }
                
                    line.vertices[i] = t;
                }
                
                
                // Normals are turned by the side enum rather than the corner one, with the same
                // mappings: Right keeps them, Left mirrors x, Up moves x onto +z, Bottom onto -z.
                // The side passed must match the corner's turn for normals to face the way the
                // profile runs.
                switch (sDir)
                {
                        case SideDirection.Right: 
                        {
                            
                        }
                        break;
                        
                        
                        case SideDirection.Left: 
                        {
                            for (int i = 0; i < pcount; ++i)
                            {
                                Vector3 t = line.normals[i];
                                t.x = -t.x;
                                line.normals[i] = t;
                            }
                        }
                        break;

                
                        case SideDirection.Up: 
                        {
                            for (int i = 0; i < pcount; ++i)
                            {
                                Vector3 t = line.normals[i];
                                t.z =  t.x; 
                                t.x = 0;
                                line.normals[i] = t;
                            }
                        }
                        break;
                        
                        
                        case SideDirection.Bottom: 
                        {
                            for (int i = 0; i < pcount; ++i)
                            {
                                Vector3 t = line.normals[i];
                                t.z = -t.x; 
                                t.x = 0;
                                line.normals[i] = t;
                            }
                        }
                        break;
                }
            
                return line;
        }
        
        
        
        private static void AddFace(List<int> inds, int baseIndex, int linelen)
        {
                for (int lineID = 0; lineID < 7; ++lineID)
                {
                    int bIndex = lineID * linelen + baseIndex;
                    inds.Add(bIndex);
                    inds.Add(bIndex + linelen + 1);
                    inds.Add(bIndex + linelen);
                    
                    inds.Add(bIndex);
                    inds.Add(bIndex + 1);
                    inds.Add(bIndex + linelen + 1);
                }
        
                int vcount     = linelen * 8;
                int lastLine   = 7 * linelen + baseIndex;
                
                inds.Add(lastLine         % vcount);
                inds.Add((lastLine + linelen + 1) % vcount);
                inds.Add((lastLine + linelen    ) % vcount);
                
                inds.Add(lastLine          % vcount);
                inds.Add((lastLine +  1         ) % vcount);
                inds.Add((lastLine +  linelen + 1) % vcount);
        }        
        
        
        
        
        public static void CheckTemplate()
        {
            if (_templateCreated) return;
            
                Line line = CreateTemplateLine();
                Line[] layers = new Line[8];
            
                // Lines run around the cell as right side top to bottom, bottom side right to
                // left, left side bottom to top, top side left to right, so each neighbouring
                // pair, including 7 and 0, spans either one side or one corner of the ring.
                layers[0] = CreateLine(line, ConerDirectionEx.RightUp,      SideDirection.Right);
                layers[1] = CreateLine(line, ConerDirectionEx.RightBottom,  SideDirection.Right);
                
                layers[2] = CreateLine(line, ConerDirectionEx.BottomRight,  SideDirection.Bottom);
                layers[3] = CreateLine(line, ConerDirectionEx.BottomLeft,   SideDirection.Bottom);
                
                layers[4] = CreateLine(line, ConerDirectionEx.LeftBottom,   SideDirection.Left);
                layers[5] = CreateLine(line, ConerDirectionEx.LeftUp,       SideDirection.Left);

                layers[6] = CreateLine(line, ConerDirectionEx.UpLeft,       SideDirection.Up);
                layers[7] = CreateLine(line, ConerDirectionEx.UpRight,      SideDirection.Up);
            
                //Create 3d mesh
                _preMesh = new MeshCreatorsGeometry.MCG_PreMesh();

                int linelen  = line.vertices.Length;
                int vcount   = linelen * 8;
                _preMesh.vertices = new Vector3[vcount + 4 + BackFaceVerticesCount];
                _preMesh.normals  = new Vector3[vcount + 4 + BackFaceVerticesCount];
            

                for (int lineID = 0; lineID < 8; ++lineID)
                {
                    int pos = lineID * linelen;
                    for (int i = 0; i < linelen; ++i)
                    {
                        _preMesh.vertices[pos + i] = layers[lineID].vertices[i];
                        _preMesh.normals [pos + i] = layers[lineID].normals[i];
                    }
                }
            
                List<int> indIndexes = new List<int>();
                // Rings are stitched for point pairs 0-1 and 1-2 (the arc), 3-4 (the ledge) and
                // 5-6 (the wall); pairs 2-3 and 4-5 are skipped because their points coincide and
                // would give zero-width strips.
                AddFace(indIndexes, 0, linelen);
                AddFace(indIndexes, 1, linelen);
                AddFace(indIndexes, 3, linelen);
                AddFace(indIndexes, 5, linelen);

                int nextVertexIndex = vcount;
                int indStartIndex = vcount;

                _preMesh.vertices[nextVertexIndex] = layers[0].vertices[0];
                _preMesh.normals [nextVertexIndex] = new Vector3(0,1,0);
                ++nextVertexIndex;
                    
                _preMesh.vertices[nextVertexIndex] = layers[2].vertices[0];
                _preMesh.normals [nextVertexIndex] = new Vector3(0,1,0);
                ++nextVertexIndex;

                _preMesh.vertices[nextVertexIndex] = layers[4].vertices[0];
                _preMesh.normals [nextVertexIndex] = new Vector3(0,1,0);
                ++nextVertexIndex;

                _preMesh.vertices[nextVertexIndex] = layers[6].vertices[0];
                _preMesh.normals [nextVertexIndex] = new Vector3(0,1,0);
                ++nextVertexIndex;

                // FrontFaceFirstVertice becomes 88 here; triangles 88-89-90 and 88-90-91 cover the
                // top.
                FrontFaceFirstVertice = indStartIndex;
                indIndexes.Add(indStartIndex);
                indIndexes.Add(indStartIndex + 1);
                indIndexes.Add(indStartIndex + 2);

                indIndexes.Add(indStartIndex);
                indIndexes.Add(indStartIndex + 2);
                indIndexes.Add(indStartIndex + 3);

                indStartIndex += 4;

                // The bottom takes point 6 of every line, the wall's lower edge at y 0, and fans
                // it from the first of these vertices (92) with reversed winding so it faces down.
                for (int lineID = 0; lineID < 8; ++lineID)
                {
                    _preMesh.vertices[nextVertexIndex] = layers[lineID].vertices[6];
                    _preMesh.normals [nextVertexIndex] = new Vector3(0, -1, 0);
                    ++nextVertexIndex;
                }

                indIndexes.Add(indStartIndex);
                indIndexes.Add(indStartIndex + 2);
                indIndexes.Add(indStartIndex + 1);	

                indIndexes.Add(indStartIndex);
                indIndexes.Add(indStartIndex + 3);
                indIndexes.Add(indStartIndex + 2);

                indIndexes.Add(indStartIndex);
                indIndexes.Add(indStartIndex + 4);
                indIndexes.Add(indStartIndex + 3);

                indIndexes.Add(indStartIndex);
                indIndexes.Add(indStartIndex + 5);
                indIndexes.Add(indStartIndex + 4);

                indIndexes.Add(indStartIndex);
                indIndexes.Add(indStartIndex + 6);
                indIndexes.Add(indStartIndex + 5);
                
                indIndexes.Add(indStartIndex);
                indIndexes.Add(indStartIndex + 7);
                indIndexes.Add(indStartIndex + 6);
                
                _preMesh.indexes = indIndexes.ToArray();
            
                int vc = _preMesh.vertices.Length;
                Vector4 tangent = new Vector4(0,0,0,0);
            
                _preMesh.texcoords  = new Vector2[vc];
                _preMesh.texcoords2 = new Vector2[vc];
                _preMesh.tangents   = new Vector4[vc];
            
                // texcoords start at (1, 1) everywhere except the top corners; texcoords2 is a
                // planar x-z projection scaled to the cell, so x 0.485 maps to u 1.0 and x -0.485
                // to u 0. Tangents start at zero, and SetVisiblePlateSubmesh later writes their w.
                for (int i = 0; i < vc; ++i)
                {
                        Vector2 t = new Vector2(0.5f + _preMesh.vertices[i].x / CellWidth, 0.5f + _preMesh.vertices[i].z / CellHeight);
                        _preMesh.texcoords [i] = Vector2.one;
                        _preMesh.texcoords2[i] = t;
                        _preMesh.tangents  [i] = tangent;
                }
            
                // Top corners map u along x and v growing toward -z: the (+x, +z) corner gets (1,
                // 0) and the (-x, -z) corner gets (0, 1).
                _preMesh.texcoords[FrontFaceFirstVertice    ] = new Vector2(1, 0);
                _preMesh.texcoords[FrontFaceFirstVertice + 1] = new Vector2(1, 1);
                _preMesh.texcoords[FrontFaceFirstVertice + 2] = new Vector2(0, 1);
                _preMesh.texcoords[FrontFaceFirstVertice + 3] = new Vector2(0, 0);
                
                
            
                // Set last, so later calls return at once and reuse _preMesh.
                _templateCreated = true;
        }
        
        
        
        
        /// <summary>
        /// Ensures the template exists, then returns MCG_PreMesh.CreateByCopy of it rather than the
        /// cached instance.
        /// </summary>
        public static MeshCreatorsGeometry.MCG_PreMesh GetMesh()
        {
            CheckTemplate();
            return MeshCreatorsGeometry.MCG_PreMesh.CreateByCopy(_preMesh);
        }
        
        
        
        
        /// <summary>
        /// Sets the UVs of plate number submeshIndex inside megaMesh, whose blocks are 100 vertices
        /// each; submesh 2 spans 200 to 291 inclusive, leaving out its bottom vertices 292 to 299.
        /// The STATE_HACK sprite gets the stored vertex x and z plus 0.5, unscaled by cell size,
        /// over the whole span; any other sprite shows only on the top quad (288 to 291) while
        /// every other vertex in the span gets UV zero. The span then goes to
        /// CorrectTexcoordsForAtlasSprite with the sprite.
        /// </summary>
        public static void CorrectImageForPlateSubmesh(Texture2D atlasTexture, UIAtlas.Sprite sprite, MeshCreatorsGeometry.MCG_PreMesh megaMesh, int submeshIndex) {
            // The block size is read from _preMesh without calling CheckTemplate, so the template
            // must already have been built.
            int pcount = _preMesh.vertices.Length;
            int startSubmeshVertex = pcount * submeshIndex;
            int endSubmeshVertex = startSubmeshVertex + pcount - BackFaceVerticesCount - 1;

            if (sprite.name == Plate.STATE_HACK.ToString()) {
                for (int vertexIndex = startSubmeshVertex; vertexIndex <= endSubmeshVertex; ++vertexIndex) {
                    Vector3 v = megaMesh.vertices[vertexIndex];
                    megaMesh.texcoords[vertexIndex] = new Vector2(v.x + 0.5f, v.z + 0.5f);
                }
            }
            else {
                int frontFaceFirstVertice = _preMesh.vertices.Length * submeshIndex + MeshConstructor.FrontFaceFirstVertice;

                megaMesh.texcoords[frontFaceFirstVertice]     = new Vector2(1, 0);
                megaMesh.texcoords[frontFaceFirstVertice + 1] = new Vector2(1, 1);
                megaMesh.texcoords[frontFaceFirstVertice + 2] = new Vector2(0, 1);
                megaMesh.texcoords[frontFaceFirstVertice + 3] = new Vector2(0, 0);
                
                for (int vertexIndex = startSubmeshVertex; vertexIndex <= endSubmeshVertex; ++vertexIndex) {
                    if (vertexIndex != frontFaceFirstVertice &&
                        vertexIndex != frontFaceFirstVertice + 1 &&
                        vertexIndex != frontFaceFirstVertice + 2 &&
                        vertexIndex != frontFaceFirstVertice + 3) {
                        megaMesh.texcoords[vertexIndex] = Vector2.zero;
                    }
                }
            }



            megaMesh.CorrectTexcoordsForAtlasSprite(atlasTexture, sprite, startSubmeshVertex, endSubmeshVertex);
            
        }
        
        
        
        
        
        /// <summary>
        /// Marks a whole plate block, bottom vertices included (submesh 2: 200 to 299), as shown or
        /// hidden by writing w = 0 or -1000 into every tangent. The xyz of the first vertex's
        /// tangent is copied to all vertices in the block, which matches the template's all-zero
        /// tangents.
        /// </summary>
        public static void SetVisiblePlateSubmesh(MeshCreatorsGeometry.MCG_PreMesh megaMesh, int submeshIndex, bool visible) {
            int pcount = _preMesh.vertices.Length;
            int startSubmeshVertex = pcount * submeshIndex;
            int endSubmeshVertex = startSubmeshVertex + pcount;
            
            float toHide = visible ? 0 : -1000;
            


                Vector4 t = megaMesh.tangents[startSubmeshVertex];
                t.w = toHide;
                
                for (int vertexIndex = startSubmeshVertex; vertexIndex < endSubmeshVertex; ++vertexIndex)
                    megaMesh.tangents[vertexIndex] = t;
        }
}
