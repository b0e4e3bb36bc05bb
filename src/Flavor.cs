/// <summary>
/// Power-up flavours; the plain flavours are the ints 0 to 4, cast.
/// </summary>
public enum Flavor
{
	rush = 100,
	trendy = 101,
	golden = 102
}
