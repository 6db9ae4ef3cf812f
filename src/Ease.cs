public static class Ease
{
	public enum Type
	{
		LINEAR = 0,
	}

	/// <summary>
	/// Maps progress t (0..1) through the curve of the given type.
	/// </summary>
	public static float Evaluate(Type type, float t)
	{
		return t;
	}
}
