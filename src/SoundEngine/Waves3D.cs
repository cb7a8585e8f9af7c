namespace SoundEngine {
	/// <summary>
	/// 3D sounds that Sound3D loads; none plays nothing.
	/// </summary>
	public enum Waves3D {
		none,
		rainlightning,
		carboom,
		coin,
		fuelup,
		birdsfield,
		klaxon1,
		klaxon2,
		klaxon3,
		copflashing,
		bump_bumper,
		bump_roadcone,
		speedarrow,
		bump_shiny,
		dropcoin,
		refill
	}
}
