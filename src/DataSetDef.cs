public static class DataSetDef
{
}
