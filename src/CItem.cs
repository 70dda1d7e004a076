/// <summary>
/// A magnet or shield pick-up; _poolName tells which.
/// </summary>
public class CItem : CObject {

    public POOL_NAME _poolName;
}
