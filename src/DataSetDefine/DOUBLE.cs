namespace DataSetDefine
{
    public struct DOUBLE
    {
    }
}
