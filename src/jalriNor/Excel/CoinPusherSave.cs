/*
 * Saved placement row keyed by id. It holds a name plus position, rotation and scale, each
 * transform value stored as a string.
 */
using jalriNor.Datas.Sqlites.Orm;
using jalriNor.Datas.Sqlites.Orm.Attributes;

namespace jalriNor.Excel
{
[System.Serializable]
		public  class  CoinPusherSave : IDataItem <int>
		{
					
		      [Column(  IsPrimaryKey = true)]
		      public 				int  id;			/*[id]ID*/
		
		      [Column(   Upgrade = true)]
		      public 				string  name;			/*[name]名字*/
		
		      /// <summary>
		      /// Vectors are kept as text, so the code that writes these and the code that reads
		      /// them must agree on one format.
		      /// </summary>
		      [Column(   Upgrade = true)]
		      public 				string  position;			/*[position]位置*/
		
		      [Column(   Upgrade = true)]
		      public 				string  rotation;			/*[rotation]角度*/
		
		      [Column(   Upgrade = true)]
		      public 				string  scale;			/*[scale]缩放*/
		
		
			#region 主键实现
			/// <summary>
			/// 获取数据的主键
			/// </summary>
			[Column(Ignore = true)]
			public virtual int  DataId 
			{
				get{return id;} 
				set{ id = value;}
			}
			#endregion

	public override  bool  Equals(object obj)
    {
		return   id.Equals((obj as CoinPusherSave).id);
	}
}

}
