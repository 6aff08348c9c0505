/*
 * Per-level settings row for ClickDuck, keyed by level. It holds time limit, item schedule,
 * starting speed, bullet count, ticket cost and target score.
 */
using jalriNor.Datas.Sqlites.Orm;
using jalriNor.Datas.Sqlites.Orm.Attributes;

namespace jalriNor.Excel
{
[System.Serializable]
		public  class  ClickDuck : IDataItem <int>
		{
					
		      [Column(  IsPrimaryKey = true)]
		      public 				int  level;			/*[Level]1---20*/
		
		      [Column(   Upgrade = true)]
		      public 				float  levelTime;			/*[LevelTime]游戏时间*/
		
		      /// <summary>
		      /// One string holds several comma-separated entries, each an item id and a value
		      /// joined by '|'.
		      /// </summary>
		      [Column(   Upgrade = true)]
		      public 				string  levelInfo;			/*[LevelInfo]道具1ID|出现时间/数量1, 道具2ID|出现时间/数量2, 道具3ID|出现时间/数量3 …*/
		
		      [Column(   Upgrade = true)]
		      public 				float  startSpeed;			/*[StartSpeed]初始速度*/
		
		      [Column(   Upgrade = true)]
		      public 				int  bulletCount;			/*[BuleltCount]子弹数量*/
		
		      [Column(   Upgrade = true)]
		      public 				int  ticket;			/*[Ticket]门票*/
		
		      [Column(   Upgrade = true)]
		      public 				int  targetScore;			/*[TargetScore]目标分数*/
		
		
			#region 主键实现
			/// <summary>
			/// 获取数据的主键
			/// </summary>
			[Column(Ignore = true)]
			public virtual int  DataId 
			{
				get{return level;} 
				set{ level = value;}
			}
			#endregion

	public override  bool  Equals(object obj)
    {
		return   level.Equals((obj as ClickDuck).level);
	}
}

}
