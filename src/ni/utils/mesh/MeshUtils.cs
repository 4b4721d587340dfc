/*
 * Recycles Unity meshes through one static pool and builds flat meshes in the XY plane.
 * createPlaneMesh attaches a pooled quad to an object and returns it to the pool when the object
 * is destroyed. createCircleMesh returns its mesh and leaves freeing to the caller.
 */
using System.Collections.Generic;
using ni.events;
using ni.game.based;
using ni.utils.material;
using UnityEngine;

namespace ni.utils.mesh
{
	//! Пул мешей и построение простых мешей
	public static class MeshUtils
	{
		private static readonly Stack<Mesh> myFreeMeshes = new Stack<Mesh>();

		//! Пустой меш из пула (вернуть его freeMesh)
		public static Mesh getMesh()
		{
			Mesh mesh = null;
			// Destroyed meshes compare equal to null in Unity, so they are popped and dropped.
			while (myFreeMeshes.Count > 0 && mesh == null)
			{
				mesh = myFreeMeshes.Pop();
			}
			if (mesh == null)
			{
				mesh = new Mesh();
			}
			return mesh;
		}

		//! Вернуть меш в пул
		public static void freeMesh(this Mesh mesh)
		{
			if (mesh == null || myFreeMeshes.Contains(mesh))
			{
				return;
			}
			// Clearing on free means getMesh always returns an empty mesh.
			mesh.Clear();
			mesh.name = string.Empty;
			myFreeMeshes.Push(mesh);
		}

		//! Прямоугольник с центром в начале координат объекта: halfWidth, halfHeight - половины его сторон
		public static void createPlaneMesh(this BaseObject baseObject, float halfWidth, float halfHeight)
		{
			Mesh mesh = getMesh();
			mesh.name = "plane: " + baseObject.name;
			mesh.vertices = new Vector3[]
			{
				new Vector3(-halfWidth, -halfHeight, 0f),
				new Vector3(halfWidth, -halfHeight, 0f),
				new Vector3(halfWidth, halfHeight, 0f),
				new Vector3(-halfWidth, halfHeight, 0f)
			};
			mesh.uv = new Vector2[]
			{
				new Vector2(0f, 0f),
				new Vector2(1f, 0f),
				new Vector2(1f, 1f),
				new Vector2(0f, 1f)
			};
			// The winding 0,2,1 and 0,3,2 runs clockwise with x to the right and y up, which Unity
			// renders as the front face for a camera looking along +z.
			mesh.triangles = new int[] { 0, 2, 1, 0, 3, 2 };
			mesh.RecalculateNormals();
			mesh.RecalculateBounds();

			MeshFilter meshFilter = baseObject.gameObject.GetOrCreate<MeshFilter>();
			meshFilter.mesh = mesh;
			MeshRenderer meshRenderer = baseObject.gameObject.GetOrCreate<MeshRenderer>();
			// An existing material is kept; a new one is created only when none is set.
			if (meshRenderer.sharedMaterial == null)
			{
				meshRenderer.sharedMaterial = new Material(MaterialUtils.shaderUnlitTransparent);
			}

			baseObject.addDestroyHandler(new HookHandler(() => freeMesh(mesh)));
		}

		//! Круг из segments секторов с центром в начале координат
		public static Mesh createCircleMesh(int segments, float radius)
		{
			Vector3[] vertices = new Vector3[segments + 1];
			Vector2[] uv = new Vector2[segments + 1];
			int[] triangles = new int[segments * 3];

			vertices[0] = Vector3.zero;
			uv[0] = new Vector2(0.5f, 0.5f);
			for (int i = 0; i < segments; ++i)
			{
				float angle = 2f * Mathf.PI * i / segments;
				float cos = Mathf.Cos(angle);
				float sin = Mathf.Sin(angle);
				vertices[i + 1] = new Vector3(cos * radius, sin * radius, 0f);
				uv[i + 1] = new Vector2(0.5f + cos * 0.5f, 0.5f + sin * 0.5f);

				triangles[i * 3] = 0;
				// Each sector joins the center to two neighboring rim vertices, and the last wraps
				// to the first: with 4 segments the triangles are 0,2,1, 0,3,2, 0,4,3 and 0,1,4.
				triangles[i * 3 + 1] = (i + 1) % segments + 1;
				triangles[i * 3 + 2] = i + 1;
			}

			Mesh mesh = getMesh();
			mesh.name = "circle";
			mesh.vertices = vertices;
			mesh.uv = uv;
			mesh.triangles = triangles;
			mesh.RecalculateNormals();
			mesh.RecalculateBounds();
			return mesh;
		}
	}
}
