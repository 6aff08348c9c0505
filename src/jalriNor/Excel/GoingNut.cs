using System;
using jalriNor.Datas.Sqlites.Orm;
using jalriNor.Datas.Sqlites.Orm.Attributes;

namespace jalriNor.Excel
{
	/// <summary>
	/// A row of the nut catching table, keyed by level. DataId reads and writes the same level
	/// field, so setting either one changes the key.
	/// </summary>
	[Serializable]
	public class GoingNut: IDataItem<int>
	{
		/// <summary>
		/// level
		/// </summary>
		[Column(IsPrimaryKey=true)]
		public Int32 level;
		/// <summary>
		/// levelTime
		/// </summary>
		[Column(Upgrade=true)]
		public Single levelTime;
		/// <summary>
		/// levelHeart
		/// </summary>
		[Column(Upgrade=true)]
		public Int32 levelHeart;
		/// <summary>
		/// Species
		/// </summary>
		[Column(Upgrade=true)]
		public String Species;
		/// <summary>
		/// NutRatio
		/// </summary>
		[Column(Upgrade=true)]
		public String NutRatio;
		/// <summary>
		/// SpecialNutRatio
		/// </summary>
		[Column(Upgrade=true)]
		public String SpecialNutRatio;
		/// <summary>
		/// AppearTime
		/// </summary>
		[Column(Upgrade=true)]
		public String AppearTime;
		/// <summary>
		/// Speed
		/// </summary>
		[Column(Upgrade=true)]
		public Single Speed;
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
			// Casts without a type check: a non-GoingNut argument throws InvalidCastException and
			// null throws NullReferenceException. Equality uses only level, and GetHashCode is not
			// overridden to match.
			return this.level.Equals(((GoingNut)obj).level);
		}
		/// <summary>
		/// DataId
		/// </summary>
		[Column(Ignore=true)]
		public virtual Int32 DataId{ get{ return level; } set{ level = value; } }
	}
}
