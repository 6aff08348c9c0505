/*
 * Per-level settings row for DartBalloon, keyed by level. Besides time, dart count, ticket cost
 * and target score, it describes balloon layout and the moving plates. Most layout fields are
 * strings that can pack several '|'-separated values into one column.
 */
using jalriNor.Datas.Sqlites.Orm;
using jalriNor.Datas.Sqlites.Orm.Attributes;

namespace jalriNor.Excel
{
[System.Serializable]
		public  class  DartBalloon : IDataItem <int>
		{
					
		      [Column(  IsPrimaryKey = true)]
		      public 				int  level;			/*[Level]1---20*/
		
		      [Column(   Upgrade = true)]
		      public 				int  Mode;			/*[Mode]模式（0纵向 1横向）*/
		
		      [Column(   Upgrade = true)]
		      public 				int  Orbit;			/*[Orbit]轨道（0 上位置 1 中位置  2 下位置）*/
		
		      [Column(   Upgrade = true)]
		      public 				string  BalloonRatio;			/*[BalloonRatio]时间内气球的行和列的比例1|2|2*/
		
		      [Column(   Upgrade = true)]
		      public 				float  OrbitRatio;			/*[OrbitRatio]轨道间隔比例范围（1的方块之间的间隔，0.01—2）*/
		
		      [Column(   Upgrade = true)]
		      public 				string  PlatePosition;			/*[PlatePosition]板子位置1|板子位置2|板子位置3*/
		
		      [Column(   Upgrade = true)]
		      public 				string  PlateType;			/*[PlateType]板子类型（0X方向，1Z方向）*/
		
		      [Column(   Upgrade = true)]
		      public 				string  PlateOrbit;			/*[PlateOrbit]板子轨道（1左固定 2右固定 3双向来回 4中固定 5左右交叉运动）*/
		
		      [Column(   Upgrade = true)]
		      public 				string  PlateOrbitSpeed;			/*[PlateOrbitSpeed]板子轨道速度*/
		
		      [Column(   Upgrade = true)]
		      public 				string  Offset;			/*[Offset]本关卡飞镖偏移纵向飞的真实像素位置（示例150|350|350)*/
		
		      /// <summary>
		      /// Kept as a string and read as a balloon-to-dart speed ratio. For example, 0.25 with
		      /// a dart speed of 80 gives a balloon speed of 20.
		      /// </summary>
		      [Column(   Upgrade = true)]
		      public 				string  TargetSpeed;			/*[TargetSpeed]当关卡气球与飞镖的速度比，如0.125，就是气球速度9，飞镖速度72*/
		
		      [Column(   Upgrade = true)]
		      public 				string  BalloonType;			/*[BalloonType]气球能飞的类型（0所有类型，其它参考枚举）*/
		
		      /// <summary>
		      /// BalloonScaling and Offset are strings too, so like Offset's sample they can carry
		      /// several values.
		      /// </summary>
		      [Column(   Upgrade = true)]
		      public 				string  BalloonScaling;			/*[BalloonScaling]气球缩放*/
		
		      [Column(   Upgrade = true)]
		      public 				float  levelTime;			/*[LevelTime]游戏时间*/
		
		      [Column(   Upgrade = true)]
		      public 				int  dartCount;			/*[DartCount]飞镖数量*/
		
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
		return   level.Equals((obj as DartBalloon).level);
	}
}

}
