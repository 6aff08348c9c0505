using System;
using jalriNor.Datas.Sqlites.Orm;
using jalriNor.Datas.Sqlites.Orm.Attributes;

namespace jalriNor.Excel
{
	/// <summary>
	/// A slot reward row keyed by id. The iconIndex column is stored as a String, not as a number.
	/// </summary>
	[Serializable]
	public class SlotReward: IDataItem<String>
	{
		/// <summary>
		/// id
		/// </summary>
		[Column(IsPrimaryKey=true)]
		public String id;
		/// <summary>
		/// reward
		/// </summary>
		[Column(Upgrade=true)]
		public String reward;
		/// <summary>
		/// iconIndex
		/// </summary>
		[Column(Upgrade=true)]
		public String iconIndex;
		/// <summary>
		/// icon
		/// </summary>
		[Column(Upgrade=true)]
		public String icon;
		/// <summary>
		/// Equals
		/// </summary>
		public override bool Equals(object obj)
		{
			// Equality uses id alone. A null id on this row or an argument that is not a
			// SlotReward throws.
			return this.id.Equals(((SlotReward)obj).id);
		}
		/// <summary>
		/// DataId
		/// </summary>
		[Column(Ignore=true)]
		public virtual String DataId{ get{ return id; } set{ id = value; } }
	}
}
