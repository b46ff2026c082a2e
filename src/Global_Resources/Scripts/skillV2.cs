/*
 * Holds the equipped weapon's skill and its energy meter. Each AddEnergy call adds one unit up to
 * the skill's configured maximum; a full meter shows the ready effect and raises OnSkillReady, and
 * UseSkill empties it. InitWeapon runs at construction and on every weapon change, and it tells
 * the previous skill object it was unequipped before swapping. Game start, failure and level
 * finish events show or hide the skill board, and OnRemove must be called to drop the four
 * subscriptions.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Skill {
    public SkillBase skill;
    public SkillBase lastSkill;

    private bool enabled = false;
    private FakeInt energy;
    private FakeInt max;
    private List<UnityEngine.UI.Image> blocks = new List<UnityEngine.UI.Image>();

    public Skill(GameManager gameManager) {
        InitWeapon(Global.Singleton.saveManager.GetWeaponEquiped());
        EventManager.StartListening(EVENT_TYPE.OnGameStart, OnStartGame);
        EventManager.StartListening (EVENT_TYPE.OnGameFailed, HideBoard);
        EventManager.StartListening (EVENT_TYPE.OnGameFinishLevel, HideBoard);
        EventManager.StartListening(EVENT_TYPE.OnChangeWeapon,InitWeapon);
    }

    public void OnRemove()
    {
        EventManager.StopListening(EVENT_TYPE.OnGameStart, OnStartGame);
        EventManager.StopListening (EVENT_TYPE.OnGameFailed, HideBoard);
        EventManager.StopListening (EVENT_TYPE.OnGameFinishLevel, HideBoard);
        EventManager.StopListening(EVENT_TYPE.OnChangeWeapon,InitWeapon);
    }

    private void InitWeapon(object pram){
        // The event argument must be a boxed int weapon id; anything else throws on this cast.
        int weaponId =(int)pram;

        // Energy restarts at zero on every weapon change, even when the skill stays the same.
        energy = new FakeInt();
        if (weaponId > 0 && Global.Singleton.configManager.weaponConfigs[weaponId].skill > 0) {
            enabled = true;
            max = new FakeInt(Global.Singleton.configManager.skillConfigs[Global.Singleton.configManager.weaponConfigs[weaponId].skill].energy);
            InitSkillClass(weaponId);
            InitSkillUI();
        }
        else {
            // Weapon id 0, or a weapon with no skill, disables the meter and uses a plain
            // SkillBase, whose hooks do nothing.
            enabled = false;
            max = new FakeInt();
            if (lastSkill != null) {
                lastSkill.OnUnequipped();
            }
            skill = new SkillBase();
            lastSkill = skill;
            Global.Singleton.gameManager.skillUI.Init(0);
        }
    }

    private void InitSkillUI() {
        Global.Singleton.gameManager.skillUI.Init(max.GetValue());
    }

    private void OnStartGame(object pram){
        if(!enabled) return;
        RefreshBlocks();
        Global.Singleton.gameManager.skill.ShowHideUI(true);
    }

    public void HideBoard(object pram){
        // Reverting first lets a skill drop the knives it spawned for an armed throw, such as the
        // fan's extras.
        skill.OnCreateRevert();
        Global.Singleton.gameManager.skillUI.skillEffect.SetActive(false);
        Global.Singleton.gameManager.skill.ShowHideUI(false);
    }

    public void AddEnergy() {
        if(!enabled) return;
        // Energy never passes max, so once the meter is full later calls return here and the ready
        // event fires once per fill; with max 5 it fires on the fifth call.
        if (energy.GetValue() >= max.GetValue())
            return;
        energy.Add(1);
        RefreshBlocks();

        if (CheckSkillReady()) {
            Global.Singleton.gameManager.skillUI.skillEffect.SetActive(true);
            EventManager.TriggerEvent(EVENT_TYPE.OnSkillReady, null);
        }
    }

    private void RefreshBlocks() {
        Global.Singleton.gameManager.skillUI.Refresh(energy.GetValue());
    }

    public bool CheckSkillReady(){
        if(!enabled) return false;
        // Requiring max above zero stops a zero maximum from counting as ready at zero energy.
        if (max.GetValue() > 0 && energy.GetValue() >= max.GetValue())
            return true;
        return false;
    }

    public void UseSkill() {
        ClearEnergy();
        Global.Singleton.gameManager.skillUI.skillEffect.SetActive(false);
    }

    public void ClearEnergy() {
        energy.SetValue(0);
        RefreshBlocks();
    }

    private void InitSkillClass(int id){
        if (lastSkill != null) {
            lastSkill.OnUnequipped();
        }

        int skillId = Global.Singleton.configManager.weaponConfigs[id].skill;
        switch(skillId){
            // Several ids share one class and pass their id into it; an id not listed here keeps
            // the previous skill object.
            case 1:
             skill = new SkillBig(skillId);
             break;
            case 2:
             skill = new SkillInRow(skillId);
             break;
            case 3: case 4:
             skill = new SkillComboExtra (skillId);
             break;
            case 5:
             skill = new SkillBack(skillId);
             break;
            case 6:
             skill = new SkillSnake(skillId);
             break;
            case 7: 
            case 8:
             skill = new SkillParallel (skillId);
             break;
            case 9: 
            case 10: 
            case 11:
             skill = new SkillFan (skillId);
             break;
            case 12: 
            case 13:
             skill = new SkillInRow (skillId);
             break;
            case 101:
            skill = new SkillLegendFan(skillId);
            break;
            case 102:
            skill = new SkillLegendPoker(skillId);
            break;
            case 103:
            skill = new SkillLegendLightning(skillId);
            break;
            case 104:
            skill = new SKillLegendShotgun(skillId);
            break;
            case 105:
            skill = new SkillLegendPistol(skillId);
            break;
            case 106:
            skill = new SkillLegendMachinegun(skillId);
            break;
            case 107:
            skill = new SkillLegendBeam(skillId);
            break;    
            default:break;   
        }
        lastSkill = skill;
    }

    public void ShowHideUI(bool show){
        // Does nothing while the weapon has no skill, so the board keeps whatever state it had.
        if(enabled) Global.Singleton.gameManager.skillUI.gameObject.SetActive(show);
    }
}
