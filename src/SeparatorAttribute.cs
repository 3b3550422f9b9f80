/*
 * Property attribute that carries a title for an inspector separator, empty by default.
 */
using UnityEngine;

public class SeparatorAttribute : PropertyAttribute
{
	public readonly string title;

	public SeparatorAttribute()
	{
		this.title = string.Empty;
	}

	public SeparatorAttribute(string _title)
	{
		this.title = _title;
	}
}
