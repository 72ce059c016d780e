/*
 * Plain data holder pairing an alliance name with a destroyed flag.
 */
using AI;

public class GiveUpAlert {
	public Models.UsedAlliances.AllianceName theAlliance	{ get; set; }
	public bool destroyed				{ get; set; }
}
