/// <summary>
/// The effects GameEffectManager makes, one prefab each.
/// </summary>
public enum EffectType
{
	basketball_goal,
	basketball_lastball,
	balloon_blash,
	duck_blash_N,
	duck_blash_B,
	wave,
	fall_into_water,
	leaf,
	swim,
	into_box,
	into_box_black,
	broke_boat,
	click_waterface,
	coinPusher_special,
	coinPusher_score,
	rollerBall_normal,
	rollerBall_special,
	rollerBall_full,
	glass_broken,
	flash_heavy,
	flash_light,
	wrong,
	gun_smoke,
	frogLeap_star
}
