/*
 * Per-level settings row for BasketballMachine, keyed by level. It holds time, net count, scores
 * and positions, swing track, speed, ticket cost and target score.
 */
using jalriNor.Datas.Sqlites.Orm;
using jalriNor.Datas.Sqlites.Orm.Attributes;

namespace jalriNor.Excel
{
[System.Serializable]
		public  class  BasketballMachine : IDataItem <int>
		{
					
		      [Column(  IsPrimaryKey = true)]
		      public 				int  level;			/*[Level]1---20*/
		
		      [Column(   Upgrade = true)]
		      public 				float  levelTime;			/*[LevelTime]游戏时间*/
		
		      [Column(   Upgrade = true)]
		      public 				int  frameNum;			/*[FrameNum]球网数量*/
		
		      /// <summary>
		      /// score and position each pack a '|'-separated list into one string column.
		      /// </summary>
		      [Column(   Upgrade = true)]
		      public 				string  score;			/*[Score]分数1|分数2|分数3。。*/
		
		      [Column(   Upgrade = true)]
		      public 				string  position;			/*[Position]位置1|位置2|位置3…*/
		
		      [Column(   Upgrade = true)]
		      public 				int  oribit;			/*[Oribit]摆动轨道*/
		
		      [Column(   Upgrade = true)]
		      public 				float  speedRatio;			/*[SpeedRatio]速度*/
		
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

	/// <summary>
	/// Equality compares level only.
	/// </summary>
	public override  bool  Equals(object obj)
    {
		return   level.Equals((obj as BasketballMachine).level);
	}
}

}
