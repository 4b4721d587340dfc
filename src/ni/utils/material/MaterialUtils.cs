/*
 * alloc reuses a pooled material or creates one, then resets its shader, name, color and texture,
 * and the public wrappers set shader-specific defaults on top. free clears the texture and pools
 * the material for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ni.utils.material
{
	//! Шейдеры движка и пулы материалов на них: материалы берутся alloc* и возвращаются free*
	public static class MaterialUtils
	{
		//! Оттенок/насыщенность/яркость/прозрачность (_HSLAAdjust) и подкраска (_Tint)
		public static readonly Shader shaderHSBA = Shader.Find("NI/HSBA");
		//! То же, с повтором текстуры (_TilesX, _TilesY)
		public static readonly Shader shaderHSBAWithTiling = Shader.Find("NI/HSBAWithTiling");
		//! Текстура как есть, с прозрачностью
		public static readonly Shader shaderUnlitTransparent = Shader.Find("Unlit/Transparent");
		//! Цвет (_Color) и сдвиг цвета (_CustomColorOffset)
		public static readonly Shader shaderComplexTint = Shader.Find("NI/ComplexTint");

		/// <summary>
		/// Separate pools; alloc reassigns the shader anyway, but each wrapper resets only its own
		/// shader's properties.
		/// </summary>
		private static readonly Stack<Material> myFreeHSBA = new Stack<Material>();
		private static readonly Stack<Material> myFreeComplexTint = new Stack<Material>();

		public static Material allocMaterialHSBA(string name)
		{
			Material material = alloc(myFreeHSBA, shaderHSBA, name);
			// Neutral defaults: no hue, saturation or brightness change, full alpha, and a white
			// tint with alpha 0.
			material.SetVector("_HSLAAdjust", new Vector4(0, 0, 0, 1));
			material.SetVector("_Tint", new Vector4(1, 1, 1, 0));
			return material;
		}

		public static void freeMaterialHSBA(Material material)
		{
			free(myFreeHSBA, material);
		}

		public static Material allocMaterialComplexTint(string name)
		{
			Material material = alloc(myFreeComplexTint, shaderComplexTint, name);
			material.SetVector("_CustomColorOffset", Vector4.zero);
			return material;
		}

		public static void freeMaterialComplexTint(Material material)
		{
			free(myFreeComplexTint, material);
		}

		private static Material alloc(Stack<Material> pool, Shader shader, string name)
		{
			Material material = null;
			// Destroyed materials compare equal to null in Unity, so they are discarded until a
			// live one turns up or the pool is empty.
			while (pool.Count > 0 && material == null)
			{
				material = pool.Pop();
			}
			if (material == null)
			{
				material = new Material(shader);
			}
			// Pooled materials keep any other properties set by earlier users; only these and the
			// wrapper's defaults are reset.
			material.shader = shader;
			material.name = name;
			material.color = Color.white;
			material.mainTexture = null;
			return material;
		}

		private static void free(Stack<Material> pool, Material material)
		{
			// The Contains check ignores a second free of the same material, at a cost linear in
			// the pool size.
			if (material == null || pool.Contains(material))
			{
				return;
			}
			material.mainTexture = null;
			pool.Push(material);
		}
	}
}
