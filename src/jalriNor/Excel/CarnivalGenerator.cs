/*
 * One part of a partial class extending Generator, with an empty constructor.
 */
using jalriNor.Datas.Sqlites.Orm;

namespace jalriNor.Excel
{
    public partial class CarnivalGenerator : Generator
    {
        /// <summary>
        /// Only Generator's parameterless constructor runs here, called implicitly.
        /// </summary>
        public CarnivalGenerator()
        {
        }
    }
}
