/*
 * Data row for one achievement, with id as primary key. Along with text, icon, condition and
 * reward fields, it carries the stored flags reward_receive and complete.
 */
using jalriNor.Datas.Sqlites.Orm;
using jalriNor.Datas.Sqlites.Orm.Attributes;

namespace jalriNor.Excel
{
[System.Serializable]
		public  class  AchievementInfo : IDataItem <string>
		{
					
		      [Column(  IsPrimaryKey = true)]
		      public 				string  id;			/*[id]成就ID*/
		
		      [Column(   Upgrade = true)]
		      public 				string  group_id;			/*[group_id]分组ID*/
		
		      [Column(   Upgrade = true)]
		      public 				string  name;			/*[name]名字*/
		
		      [Column(   Upgrade = true)]
		      public 				string  description;			/*[description]成就描述*/
		
		      [Column(   Upgrade = true)]
		      public 				string  icon;			/*[icon]图标*/
		
		      [Column(   Upgrade = true)]
		      public 				string  condition;			/*[condition]完成条件*/
		
		      [Column(   Upgrade = true)]
		      public 				string  reward_id;			/*[reward_id]奖励ID（1-3个，以|分隔）*/
		
		      [Column(   Upgrade = true)]
		      public 				int  reward_count;			/*[reward_count]数值*/
		
		      [Column(   Upgrade = true)]
		      public 				string  reward_icon;			/*[reward_icon]获取的icon预设*/
		
		      /// <summary>
		      /// Stored as columns, so the claimed state and the reached state are kept with the
		      /// row.
		      /// </summary>
		      [Column(   Upgrade = true)]
		      public 				bool  reward_receive;			/*[reward_receive]是否已领取奖励*/
		
		      [Column(   Upgrade = true)]
		      public 				bool  complete;			/*[complete]是否已达成*/
		
		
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

	/// <summary>
	/// Two rows are equal when their ids match. All other fields are ignored.
	/// </summary>
	public override  bool  Equals(object obj)
    {
		return   id.Equals((obj as AchievementInfo).id);
	}
}

}
