/*
 * Fits text into a text mesh by following a template: it applies the template scale, word-wraps
 * each paragraph to the template width, and shrinks the scale if the wrapped text is taller than
 * the template. A template taken from the mesh's current text makes new text fill the old text's
 * box. With no template, the text is set as given.
 */
using System.Collections.Generic;

namespace peldador.Utils.Text
{
	public static class TextMeshFormatter
	{
		public static TextMeshFormatTemplate GetTemplate(ITextMesh textMesh)
		{
			return new TextMeshFormatTemplate(textMesh.Scale, textMesh.GetEstimatedMeshBoundsForString(textMesh.Text).size);
		}

		public static string FormatTextMeshFollowingTemplate(ITextMesh textMesh, string text, bool useCurrentAsTemplate)
		{
			return FormatTextMeshFollowingTemplate(textMesh, text, useCurrentAsTemplate ? GetTemplate(textMesh) : null);
		}

		public static string FormatTextMeshFollowingTemplate(ITextMesh textMesh, string text, TextMeshFormatTemplate template)
		{
			string formattedText = text;

			if (template != null)
			{
				textMesh.Scale = template.Scale;
				formattedText = template.Size.x > 0f ? BreakLines(textMesh, text, template.Size.x) : text;

				float height = textMesh.GetEstimatedMeshBoundsForString(formattedText).size.y;
				if (height > template.Size.y)
				{
					// Shrinks in proportion: a template height of 2 and a measured height of 4
					// halve the template scale.
					textMesh.Scale = template.Scale * (template.Size.y / height);
				}
			}

			if (textMesh.MaxChars < formattedText.Length)
			{
				textMesh.MaxChars = formattedText.Length;
			}

			textMesh.Text = formattedText;

			return formattedText;
		}

		private static string BreakLines(ITextMesh textMesh, string text, float maxWidth)
		{
			var lines = new List<string>();

			foreach (string paragraph in text.Split('\n'))
			{
				string line = null;

				foreach (string word in paragraph.Split(' '))
				{
					string candidate = line == null ? word : line + " " + word;

					// A line's first word is always kept, so an overlong word sits alone on its
					// own line.
					if (line != null && textMesh.GetEstimatedMeshBoundsForString(candidate).size.x > maxWidth)
					{
						lines.Add(line);
						line = word;
					}
					else
					{
						line = candidate;
					}
				}

				lines.Add(line);
			}

			return string.Join("\n", lines.ToArray());
		}
	}
}
