// Stand-in for the maker's framework: jalriNor.Devs.Logger writes to the log.
namespace jalriNor.Devs
{
    public static class Logger
    {
        public static void D(object message) { UnityEngine.Debug.Log(message); }
    }
}
