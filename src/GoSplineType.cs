public enum GoSplineType
{
	/// <summary>
	/// StraightLine is zero and therefore the default spline type.
	/// </summary>
	StraightLine, // 2 nodes
	QuadraticBezier,
	CubicBezier, // 3 control nodes (first, last and 1 for each bezier curve) IMPORTANT: only CubicBezier works with NextPathNode Lookat mode!
	CatmullRom // 4 control nodes (first, last and 1 for each curve start/end)
}
