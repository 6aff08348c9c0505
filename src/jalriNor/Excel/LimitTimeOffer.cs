using System;
using jalriNor.Datas.Sqlites.Orm;
using jalriNor.Datas.Sqlites.Orm.Attributes;

namespace jalriNor.Excel
{
	/// <summary>
	/// A limited-time offer row keyed by the string id. Note that good_count is a Single, not an
	/// integer.
	/// </summary>
	[Serializable]
	public class LimitTimeOffer: IDataItem<String>
	{
		/// <summary>
		/// id
		/// </summary>
		[Column(IsPrimaryKey=true)]
		public String id;
		/// <summary>
		/// good_id
		/// </summary>
		[Column(Upgrade=true)]
		public String good_id;
		/// <summary>
		/// good_count
		/// </summary>
		[Column(Upgrade=true)]
		public Single good_count;
		/// <summary>
		/// good_icon
		/// </summary>
		[Column(Upgrade=true)]
		public String good_icon;
		/// <summary>
		/// Equals
		/// </summary>
		public override bool Equals(object obj)
		{
			// Compares only id. A null id on this row throws, and an argument that is null or not
			// a LimitTimeOffer fails the cast.
			return this.id.Equals(((LimitTimeOffer)obj).id);
		}
		/// <summary>
		/// DataId
		/// </summary>
		[Column(Ignore=true)]
		public virtual String DataId{ get{ return id; } set{ id = value; } }
	}
}
