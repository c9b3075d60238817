// Stand-in for the PlayStation Mobile runtime (Sce.PlayStation.Core.Graphics): the enums the
// graphics calls take. Only the members the code names; nothing is drawn, so the values carry no meaning.

using System;

namespace Sce.PlayStation.Core.Graphics
{
	public enum PixelFormat
	{
		None,
		Rgba,
	}

	public enum MultiSampleMode
	{
		None,
	}

	public enum PixelBufferOption
	{
		Renderable,
	}

	public enum TextureWrapMode
	{
		ClampToEdge,
		Repeat,
	}

	public enum VertexFormat
	{
		Float2,
		Float3,
		Float4,
	}

	public enum DrawMode
	{
		Triangles,
	}

	[Flags]
	public enum ClearMask
	{
		Color = 1,
		Depth = 2,
	}

	public enum EnableMode
	{
		Blend,
		CullFace,
		DepthTest,
	}

	public enum BlendFuncMode
	{
		Add,
		ReverseSubtract,
	}

	public enum BlendFuncFactor
	{
		Zero,
		One,
		SrcAlpha,
		OneMinusSrcAlpha,
		DstColor,
	}

	public enum CullFaceMode
	{
		None,
	}

	public enum CullFaceDirection
	{
		Ccw,
	}

	public enum DepthFuncMode
	{
		LEqual,
	}
}
