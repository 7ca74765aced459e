/*
 * Inverts the camera's rendered frame. Start builds a material from inline shader source whose
 * combiner outputs one minus the texture. OnRenderImage then draws the source through that
 * material onto dest as a full-screen quad.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class Invert : MonoBehaviour  {
	private Material mat;

	public virtual void Start () {
		mat = new Material("Shader \"Hidden/Invert\" {"+"SubShader {"+"    Pass {"+"        ZTest Always Cull Off ZWrite Off"+"        SetTexture [_RenderTex] { combine one-texture }"+"    }"+"}"+"}");
	}

	public virtual void OnRenderImage (RenderTexture source, RenderTexture dest ) {
		RenderTexture.active = dest;
		// This exposes the frame under the name that the shader's SetTexture reads. Start must
		// already have created mat.
		source.SetGlobalShaderProperty("_RenderTex");
		GL.PushMatrix();
		GL.LoadOrtho();
		mat.SetPass(0);
		// One quad: four vertices in 0..1 ortho space cover the whole target.
		GL.Begin(GL.QUADS);
		GL.TexCoord2(0, 0);
		GL.Vertex3(0, 0, 0.1f);
		GL.TexCoord2(1, 0);
		GL.Vertex3(1, 0, 0.1f);
		GL.TexCoord2(1, 1);
		GL.Vertex3(1, 1, 0.1f);
		GL.TexCoord2(0, 1);
		GL.Vertex3(0, 1, 0.1f);
		GL.End();
		GL.PopMatrix();
	}

	public virtual void Main () {
	}
}
