/*
 * Per-level row for CoinPusher holding ticket cost and experience, keyed by level through DataId.
 * Equals compares level only, so rows with the same level are equal whatever their other values.
 */
using jalriNor.Datas.Sqlites.Orm;
using jalriNor.Datas.Sqlites.Orm.Attributes;

namespace jalriNor.Excel
{
[System.Serializable]
		public  class  CoinPusher : IDataItem <int>
		{
					
		      [Column(  IsPrimaryKey = true)]
		      public 				int  level;			/*[Level]1---20*/
		
		      [Column(   Upgrade = true)]
		      public 				int  ticket;			/*[Ticket]门票*/
		
		      [Column(   Upgrade = true)]
		      public 				int  exp;			/*[exp]经验*/
		
		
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
		return   level.Equals((obj as CoinPusher).level);
	}
}

}
