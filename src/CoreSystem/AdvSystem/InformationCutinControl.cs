namespace CoreSystem.AdvSystem
{
    public class InformationCutinControl
    {
    }
}
