/// <summary>
/// Abstract base whose subclasses implement LoadConfig to fill themselves from a path.
/// </summary>
public abstract class BaseDataConfig
{
    public class BaseData
    {
    }
	
    public abstract void LoadConfig(string path);
}
