using System;
using jalriNor.Datas.Sqlites.Orm;
using jalriNor.Datas.Sqlites.Orm.Attributes;

namespace jalriNor.Excel
{
	/// <summary>
	/// A claw machine level row keyed by level. The toys and targetToys columns are plain strings.
	/// </summary>
	[Serializable]
	public class ToyMachine: IDataItem<int>
	{
		/// <summary>
		/// level
		/// </summary>
		[Column(IsPrimaryKey=true)]
		public Int32 level;
		/// <summary>
		/// pawTicket
		/// </summary>
		[Column(Upgrade=true)]
		public Int32 pawTicket;
		/// <summary>
		/// toys
		/// </summary>
		[Column(Upgrade=true)]
		public String toys;
		/// <summary>
		/// ticket
		/// </summary>
		[Column(Upgrade=true)]
		public Int32 ticket;
		/// <summary>
		/// targetToys
		/// </summary>
		[Column(Upgrade=true)]
		public String targetToys;
		/// <summary>
		/// Equals
		/// </summary>
		public override bool Equals(object obj)
		{
			// Compares level only. Null or a non-ToyMachine argument throws when it is cast.
			return this.level.Equals(((ToyMachine)obj).level);
		}
		/// <summary>
		/// DataId
		/// </summary>
		[Column(Ignore=true)]
		public virtual Int32 DataId{ get{ return level; } set{ level = value; } }
	}
}
