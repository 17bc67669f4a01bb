/*
 * Keeps the player's grid rows in a list that starts empty.
 */
using System.Collections.Generic;

public class PlayerPage
{
	public List<PlayerLevelInGrid> levels = new List<PlayerLevelInGrid>();
}
