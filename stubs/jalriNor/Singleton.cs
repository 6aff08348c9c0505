// Stand-in for the maker's framework: jalriNor.Cs.Singleton<T>, one new T() made on first use.
namespace jalriNor.Cs
{
    public class Singleton<T> where T : class, new()
    {
        static T instance;

        public static T Instance
        {
            get { return instance ?? (instance = new T()); }
        }
    }
}
