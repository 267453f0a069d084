namespace DataSet
{
    public class GameData
    {
    }
}
