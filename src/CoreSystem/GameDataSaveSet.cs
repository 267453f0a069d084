namespace CoreSystem
{
    public class GameDataSaveSet
    {
    }
}
