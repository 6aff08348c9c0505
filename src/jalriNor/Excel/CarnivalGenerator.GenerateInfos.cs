/*
 * Supplies this generator's list of generate infos and a version number that subclasses can
 * override.
 */
using System.Collections.Generic;
using jalriNor.Datas.Sqlites.Orm;

namespace jalriNor.Excel
{
    public partial class CarnivalGenerator : Generator
    {
        public override List<GenerateInfo> GetGenerateInfos()
        {
            // Callers get null rather than an empty list, so they must check before iterating.
            return null;
        }

        public virtual int GetVersion()
        {
            return 2;
        }
    }
}
