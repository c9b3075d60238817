// Stand-in for the PlayStation Mobile runtime (Sce.PlayStation.Core.Graphics): vertex buffer.
// Holds the counts and formats; the data is checked against them and not kept.

using System;

namespace Sce.PlayStation.Core.Graphics
{
	public class VertexBuffer : IDisposable
	{
		private readonly int vertexCount;
		private readonly int indexCount;
		private readonly VertexFormat[] formats;

		public VertexBuffer(int vertexCount, params VertexFormat[] formats)
			: this(vertexCount, 0, formats)
		{
		}

		public VertexBuffer(int vertexCount, int indexCount, params VertexFormat[] formats)
		{
			if (vertexCount < 0 || indexCount < 0)
			{
				throw new ArgumentOutOfRangeException(vertexCount < 0 ? "vertexCount" : "indexCount");
			}
			this.vertexCount = vertexCount;
			this.indexCount = indexCount;
			this.formats = formats ?? new VertexFormat[0];
		}

		public int VertexCount
		{
			get { return vertexCount; }
		}

		public int IndexCount
		{
			get { return indexCount; }
		}

		/// <summary>
		/// Sets count vertices of one stream, starting at vertex "to" in the buffer and at vertex
		/// "from" in the array. A float array holds 2, 3 or 4 floats a vertex, as the stream's format.
		/// </summary>
		public void SetVertices(int stream, Array vertices, int to, int from, int count)
		{
			if (vertices == null)
			{
				throw new ArgumentNullException("vertices");
			}
			if (stream < 0 || stream >= formats.Length)
			{
				throw new ArgumentOutOfRangeException("stream");
			}
			int perVertex = 1;
			if (vertices is float[])
			{
				perVertex = formats[stream] == VertexFormat.Float2 ? 2 : formats[stream] == VertexFormat.Float3 ? 3 : 4;
			}
			if (to < 0 || from < 0 || count < 0 || to + count > vertexCount
				|| (long)(from + count) * perVertex > vertices.Length)
			{
				throw new ArgumentOutOfRangeException("count");
			}
		}

		/// <summary>Sets count indices, starting at index "to" in the buffer and "from" in the array.</summary>
		public void SetIndices(ushort[] indices, int to, int from, int count)
		{
			if (indices == null)
			{
				throw new ArgumentNullException("indices");
			}
			if (to < 0 || from < 0 || count < 0 || to + count > indexCount || from + count > indices.Length)
			{
				throw new ArgumentOutOfRangeException("count");
			}
		}

		public void Dispose()
		{
		}
	}
}
