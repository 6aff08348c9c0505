using System;
using jalriNor.Datas.Sqlites.Orm;
using jalriNor.Datas.Sqlites.Orm.Attributes;

namespace jalriNor.Excel
{
	/// <summary>
	/// A skee-ball level row keyed by level. DataId maps onto that level field.
	/// </summary>
	[Serializable]
	public class SkeeBall: IDataItem<int>
	{
		/// <summary>
		/// level
		/// </summary>
		[Column(IsPrimaryKey=true)]
		public Int32 level;
		/// <summary>
		/// ticket
		/// </summary>
		[Column(Upgrade=true)]
		public Int32 ticket;
		/// <summary>
		/// targetScore
		/// </summary>
		[Column(Upgrade=true)]
		public Int32 targetScore;
		/// <summary>
		/// Equals
		/// </summary>
		public override bool Equals(object obj)
		{
			// Equality uses level only, and the direct cast throws on null or on an object of
			// another type.
			return this.level.Equals(((SkeeBall)obj).level);
		}
		/// <summary>
		/// DataId
		/// </summary>
		[Column(Ignore=true)]
		public virtual Int32 DataId{ get{ return level; } set{ level = value; } }
	}
}
