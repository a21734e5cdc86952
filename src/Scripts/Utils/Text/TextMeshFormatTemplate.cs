/*
 * Holds a scale and a size, both fixed at construction; the formatter uses size x as line width
 * and y as height limit.
 */
using UnityEngine;

namespace peldador.Utils.Text
{
	public class TextMeshFormatTemplate
	{
		public TextMeshFormatTemplate(Vector3 scale, Vector3 size)
		{
			Scale = scale;
			Size = size;
		}

		public Vector3 Scale { get; private set; }

		public Vector3 Size { get; private set; }
	}
}
