/*
 * Daily reward row holding a string id, the reward item id and its count. DataId reads and writes
 * id, and Equals compares id only.
 */
using jalriNor.Datas.Sqlites.Orm;
using jalriNor.Datas.Sqlites.Orm.Attributes;

namespace jalriNor.Excel
{
[System.Serializable]
		public  class  DaliyReward : IDataItem <string>
		{
					
		      [Column(  IsPrimaryKey = true)]
		      public 				string  id;			/*[id]id*/
		
		      [Column(   Upgrade = true)]
		      public 				string  reward_id;			/*[reward_id]奖品*/
		
		      [Column(   Upgrade = true)]
		      public 				int  reward_num;			/*[reward_num]数目*/
		
		
			#region 主键实现
			/// <summary>
			/// 获取数据的主键
			/// </summary>
			[Column(Ignore = true)]
			public virtual string  DataId 
			{
				get{return id;} 
				set{ id = value;}
			}
			#endregion

	public override  bool  Equals(object obj)
    {
		return   id.Equals((obj as DaliyReward).id);
	}
}

}
