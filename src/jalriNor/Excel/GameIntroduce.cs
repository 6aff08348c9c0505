/*
 * Introduction text row keyed by the string id, which Equals and DataId both use.
 */
using System;
using jalriNor.Datas.Sqlites.Orm;
using jalriNor.Datas.Sqlites.Orm.Attributes;

namespace jalriNor.Excel
{
    [Serializable]
    public class GameIntroduce : IDataItem<string>
    {
        [Column(IsPrimaryKey = true)]
        public string id;
        [Column(Upgrade = true)]
        public string introduce;

        /// <summary>
        /// Compares ids only; a null id on this instance throws, and the argument must be a
        /// GameIntroduce.
        /// </summary>
        public override bool Equals(object obj)
        {
            return this.id.Equals(((GameIntroduce)obj).id);
        }

        [Column(Ignore = true)]
        public virtual string DataId
        {
            get { return id; }
            set { id = value; }
        }
    }
}
