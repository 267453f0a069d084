public class UserDataSet
{
}
