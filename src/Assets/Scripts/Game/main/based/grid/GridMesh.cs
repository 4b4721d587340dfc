/*
 * Builds a grid of skewed four-vertex quads into one mesh that is reused across rebuilds.
 * buildMesh computes the corner positions and two triangles for each cell, then writes them into
 * the mesh. getMesh and getUV return what the last build produced, and both are null before the
 * first build.
 */
using UnityEngine;
using ni.utils.mesh;

namespace ni.game.based.grid
{
	public class GridMesh
	{
		private Mesh myMesh;
		private Vector2[] myUV;

		public GridMesh()
        {
        }

		public Mesh getMesh()
		{
			return myMesh;
		}

		public Vector2[] getUV()
        {
            return myUV;
        }

		public void buildMesh(int xSize, int ySize, float tileSizeX, float tileSizeY, float offset)
		{
			var index = xSize * ySize;

			int trisLength = index * 6;
			int vertsLength = index * 4;
			Vector3[] vers = new Vector3[vertsLength];
			Vector3[] n = new Vector3[vertsLength];//Normals
			Vector2[] uvs = new Vector2[vertsLength];
			int[] tris = new int[trisLength];
			int vertIndex = 0;
			for (int y = 0; y < ySize; y++)
			{
				for (int x = 0; x < xSize; x++)
				{
					// Coordinates are shifted by half the grid size so the grid is centred on the
					// origin; with xSize 4, column 0 spans -2 to -1.
					float lt_x = x - xSize/2f;
					float lt_y = y - ySize/2f;
					float lt_z = lt_x + lt_y;
					float rb_x = x + 1 - xSize/2f;
					float rb_y = y + 1 - ySize/2f;
					float rb_z = rb_x + rb_y;

					// Each corner moves by (x+y)*offset on both axes. For xSize=ySize=2, tile size
					// 1 and offset 0.1, cell (0,0) gets corners (-1.2,-1.2), (-0.1,-1.1), (0,0)
					// and (-1.1,0.1).
					float left = lt_x * tileSizeX + lt_z * offset;
					float bottom = lt_y * tileSizeY + lt_z * offset;
					float right = rb_x * tileSizeX + rb_z * offset;
					float top = rb_y * tileSizeY + rb_z * offset;

					vers[vertIndex] = new Vector3(left, bottom);
                    vers[vertIndex + 1] = new Vector3(right - offset, bottom + offset);
                    vers[vertIndex + 2] = new Vector3(right, top);
                    vers[vertIndex + 3] = new Vector3(left + offset, top - offset);

					vertIndex += 4;
				}
			}

			int triOffset = 0;
			vertIndex = 0;
			for (int i = 0; i < index; i++)
			{
				// The zero-filled array makes += act as plain assignment. The triangles are
				// (v0,v2,v1) and (v0,v3,v2), and this winding sets which side of the quad faces
				// out.
				tris[triOffset] += vertIndex;
				tris[triOffset + 2] += vertIndex + 1;
				tris[triOffset + 1] += vertIndex + 2;
				tris[triOffset + 3] += vertIndex;
				tris[triOffset + 5] += vertIndex + 2;
				tris[triOffset + 4] += vertIndex + 3;

				vertIndex += 4;
				triOffset += 6;
			}

			if(myMesh == null)
			{
				myMesh = MeshUtils.getMesh();
			}
			myMesh.name = "grid.mesh";
			// Clear runs before the new vertices are assigned so that old triangle indices never
			// point past a shorter vertex array.
			myMesh.Clear();
			myMesh.vertices = vers;
			myMesh.triangles = tris;
			myMesh.normals = n;
			myMesh.uv = uvs;

			myUV = uvs;
		}
	}
}
