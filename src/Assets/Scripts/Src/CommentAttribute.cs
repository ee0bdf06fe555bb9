using System;
using UnityEngine;

// A note for the designer shown in the inspector in place of a dummy field; tooltip and height (0: as the text
// needs) are optional. Inspector metadata only.
[AttributeUsage(AttributeTargets.Field)]
public class CommentAttribute : PropertyAttribute
{
	public readonly string comment;
	public readonly string tooltip;
	public readonly int height;

	public CommentAttribute(string comment, string tooltip = "", int height = 0)
	{
		this.comment = comment;
		this.tooltip = tooltip;
		this.height = height;
	}
}
