public static class ObstacleController {

	// The kinds of obstacle that the ALL_OBSTACLES mission counts, one counter each.
	public enum OBSTACLE_ORDER {
		BOMB,
		COTTON,
		DUSTBIN,
		ICECREAM,
		BUSSTOP,
		PIGGYBANK,
		SAUSAGE,
		SNOWMAN,
		STONE,
		SHROOM,
		TIRE
	}
}
