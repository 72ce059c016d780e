/*
 * Plain data record for a menu alert: attacker, target, alert type, time and research text.
 */
using System;

public class MenuSwitcherAlert {
	public string attackAlliance	{ get; set; }
	public string targetContient	{ get; set; }
	public Menuswitcher.AlertTypes type { get; set; }
	public DateTime time			{ get; set; }
	public string research			{ get; set; }
}
