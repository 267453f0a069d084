namespace CoreSystem
{
    public abstract class ViewCueBase : ComponentsBase
    {
        public abstract void OnExecCue(string[] tag);

        public abstract void SetInitialize(object obj);

        public abstract void DrawUpdate();
    }
}
