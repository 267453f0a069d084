namespace ExtraScene
{
    public static class ExtraControl
    {
    }
}
