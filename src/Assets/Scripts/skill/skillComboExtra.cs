/*
 * When a knife ends with a combo at or above param1, skill 3 grants 2 coins and skill 4 adds 5
 * score; other ids do nothing.
 */
using UnityEngine;

public class SkillComboExtra : SkillBase {
    private int comboCount;
	private int bonus;

	public SkillComboExtra(int id){
		this.id = id;
		comboCount = (int)Global.Singleton.configManager.skillConfigs[id].param1;
	}

	public override bool OnWeaponEnd(Knife knife){
		if (knife.GetCombo () >= comboCount) {
			if (id == 3) {
				Global.Singleton.saveManager.ChangeCoin (2, "unknown");
			}
			if (id == 4) {
				Global.Singleton.gameManager.AddScore (5);
			}
		}
		return false;
	}
}
