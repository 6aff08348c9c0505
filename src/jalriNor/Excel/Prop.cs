using System;
using jalriNor.Datas.Sqlites.Orm;
using jalriNor.Datas.Sqlites.Orm.Attributes;

namespace jalriNor.Excel
{
	/// <summary>
	/// A prop row keyed by string id. DataId maps onto id and is excluded from the columns by
	/// Ignore=true.
	/// </summary>
	[Serializable]
	public class Prop: IDataItem<String>
	{
		/// <summary>
		/// id
		/// </summary>
		[Column(IsPrimaryKey=true)]
		public String id;
		/// <summary>
		/// name
		/// </summary>
		[Column(Upgrade=true)]
		public String name;
		/// <summary>
		/// iconName
		/// </summary>
		[Column(Upgrade=true)]
		public String iconName;
		/// <summary>
		/// introduce
		/// </summary>
		[Column(Upgrade=true)]
		public String introduce;
		/// <summary>
		/// price
		/// </summary>
		[Column(Upgrade=true)]
		public Int32 price;
		/// <summary>
		/// Equals
		/// </summary>
		public override bool Equals(object obj)
		{
			// Equality depends on id alone, so two rows with the same id but a different price are
			// treated as equal.
			return this.id.Equals(((Prop)obj).id);
		}
		/// <summary>
		/// DataId
		/// </summary>
		[Column(Ignore=true)]
		public virtual String DataId{ get{ return id; } set{ id = value; } }
	}
}
