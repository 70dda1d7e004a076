/// <summary>
/// A coin: the ball eats it for one coin, and a magnet pulls it.
/// </summary>
public class CCoin : CObject {
}
