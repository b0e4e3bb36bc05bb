/// <summary>
/// 0 is the player's stack, 1 to 4 the cones and customers, 5 the off-screen store.
/// </summary>
public enum Direction
{
	center = 0,
	down = 1,
	up = 2,
	left = 3,
	right = 4,
	stored = 5
}
