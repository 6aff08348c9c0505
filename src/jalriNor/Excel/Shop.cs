using System;
using jalriNor.Datas.Sqlites.Orm;
using jalriNor.Datas.Sqlites.Orm.Attributes;

namespace jalriNor.Excel
{
	/// <summary>
	/// A shop row keyed by id. Its price is a Single, whereas Prop.price is an Int32.
	/// </summary>
	[Serializable]
	public class Shop: IDataItem<String>
	{
		/// <summary>
		/// id
		/// </summary>
		[Column(IsPrimaryKey=true)]
		public String id;
		/// <summary>
		/// icon
		/// </summary>
		[Column(Upgrade=true)]
		public String icon;
		/// <summary>
		/// num
		/// </summary>
		[Column(Upgrade=true)]
		public Int32 num;
		/// <summary>
		/// price
		/// </summary>
		[Column(Upgrade=true)]
		public Single price;
		/// <summary>
		/// Equals
		/// </summary>
		public override bool Equals(object obj)
		{
			// Compares only id. It throws when this id is null or the argument is not a Shop.
			return this.id.Equals(((Shop)obj).id);
		}
		/// <summary>
		/// DataId
		/// </summary>
		[Column(Ignore=true)]
		public virtual String DataId{ get{ return id; } set{ id = value; } }
	}
}
