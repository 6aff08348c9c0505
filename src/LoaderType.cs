/// <summary>
/// Frog Leap's targets (the data's loaderRatio gives leaf_nest, ship takes the rest).
/// </summary>
public enum LoaderType
{
	Lotu_leaf,
	Bird_nest,
	Ship
}
