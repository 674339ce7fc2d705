/*
 * Serializable container for one integer Level, so Unity can save it inside other objects.
 */
using System;

[Serializable]
public class AISetting
{
	public int Level;
}
