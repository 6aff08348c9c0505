/*
 * One level's settings row with ORM column attributes; Equals and DataId both rest on level alone.
 */
using System;
using jalriNor.Datas.Sqlites.Orm;
using jalriNor.Datas.Sqlites.Orm.Attributes;

namespace jalriNor.Excel
{
    [Serializable]
    public class FrogLeap : IDataItem<int>
    {
        [Column(IsPrimaryKey = true)]
        public int level;
        [Column(Upgrade = true)]
        public float levelTime;
        [Column(Upgrade = true)]
        public string startDirection;
        [Column(Upgrade = true)]
        public string loaderRatio;
        [Column(Upgrade = true)]
        public string missielRatio;
        [Column(Upgrade = true)]
        public float speedRatio;
        [Column(Upgrade = true)]
        public int ticket;
        [Column(Upgrade = true)]
        public int targetScore;

        /// <summary>
        /// Compares level only: rows with different settings but one level count as equal; a
        /// non-FrogLeap argument fails the cast.
        /// </summary>
        public override bool Equals(object obj)
        {
            return this.level.Equals(((FrogLeap)obj).level);
        }

        /// <summary>
        /// Aliases level, so setting DataId changes the key.
        /// </summary>
        [Column(Ignore = true)]
        public virtual int DataId
        {
            get { return level; }
            set { level = value; }
        }
    }
}
