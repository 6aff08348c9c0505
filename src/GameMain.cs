/*
 * Bootstraps the app. The first GameMain becomes the persistent shared instance holding a
 * SQLite-backed model. It then seeds Unity's random generator, sets the transition duration scale
 * by device profile and enters the main scene.
 */
using UnityEngine;
using System;
using jalriNor.Excel;
using jalriNor.Datas.Sqlites.Orm;
using jalriNor.Cs;

public class GameMain : MonoBehaviour {

	[HideInInspector]
	public static GameMain ins;

	[HideInInspector]
	public Model model;

	private static Generator mGenerator;

	public static GameMain singlton
	{
		get {
			return ins;
		}
	}

	/// <summary>
	/// Model backed by the Carnival.db SQLite file.
	/// </summary>
	public class Model : SqliteOrmModel{
		protected override string GetDbName ()
		{
			return "Carnival.db";
		}

		protected override Generator NewGenerator ()
		{
			if (mGenerator == null) {
				return new CarnivalGenerator();
			}

			return mGenerator;
		}
	}

	void Awake () 
	{
		// Only the first instance is kept across scene loads; any later copy destroys itself and
		// returns before seeding or init.
		if(ins == null)
		{
			ins = this;
			model = new Model ();
			DontDestroyOnLoad(gameObject);
		}else if(ins != this)
		{
			UnityEngine.Debug.LogWarning("tow GameMain is exists delete the second");
			Destroy(gameObject);
			return;
		}

		// Casting the long from ToBinary to int keeps only its low 32 bits as the seed.
		UnityEngine.Random.seed = (int)(DateTime.UtcNow.ToUniversalTime().ToBinary());

		Flurry.Init ();
	}

	void Start () {

		// Duration scale passed to MaskTransfer: 0.1 for the heavy low profile, 0.5 for the normal
		// low profile, 1 otherwise.
		float scale = 1;

		if (Utils.IsLowProfilerHeavy ()) {
			scale = 0.1f;
		}else if(Utils.IsLowerProfilerNormal()){
			scale = 0.5f;
		}

		MaskTransfer.singleton.SetDurtion (scale);

		GameSceneManager.singleton.EnterMainScene ();

		GameBaseData.singleton.mobileModelId = DoodlePlatform.GetModelid ();

		UnityEngine.Debug.Log ("uuid = " + GameBaseData.singleton.mobileModelId);
	}

}
