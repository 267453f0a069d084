namespace CoreSystem.AdvSystem
{
    public class InformationCutinControl
    {
        // Queues a notice (type "cut2", "cutwin" or "cutwins") on the user's dialog queue for display.
        public static void QueueInfo(int id, string data, string type)
        {
            UnityEngine.Debug.Log("notice " + type + ": " + data);
            GameDataSaveSet.Instance.userControlDataSet.DialogQueue.Add(new InformationCutinQueueData { index = id, data = data, type = type });
        }
    }
}
