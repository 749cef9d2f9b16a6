/// <summary>
/// Values that outlive a scene load. modelID is the chosen avatar model, 0 to 3.
/// </summary>
public class StaticVar
{
    public static int modelID = 0;
}
