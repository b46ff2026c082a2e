// 游戏里用到的枚举

// 事件总线的事件 (EventManager)
public enum EVENT_TYPE
{
    /// <summary>
    /// The payload for each event depends on the raiser. OnFruitCut carries a Fruit,
    /// OnBonusLevelFinish an int cut count, and Purchase_finish/Purchase_failed a product id, or
    /// null after a restore.
    /// </summary>
    OnApplicationStart,
    OnGameStart,
    OnGameContinue,
    OnGameGiveUp,
    OnGamePause,
    OnGameResume,
    OnGameQuit,
    OnGameFailed,
    OnGameFinishLevel,
    OnGameFinishPiece,
    OnGameLifeChange,
    OnGameLifeRecharge,
    OnLevelProgressChange,
    OnLevelScoreChange,
    OnBonusLevelFinish,
    OnExitToMenu,
    OnMainMenuDisable,
    OnFruitCut,
    OnKnifeEnd,
    OnJuiceGet,
    OnCreateLevelReward,
    OnSkillReady,
    OnChangeWeapon,
    OnUnlockWeapon,
    OnCoinChanged,
    OnDiamondChanged,
    OnRewardAdFinish,
    OnRewardAdClosed,
    OnAchievementUse,
    OnFirstLottery,
    OnFirstSignIn,
    OnFirstWeaponLottery,
    OpenSignIn,
    OnStatsStartPiece,
    OnStatsFinishPiece,
    OnChallengeBackStartGame,
    OnChallengeBackToMenu,
    OnCheckAbHotfix,
    OnPiggyBankTypeChange,
    OnShowHidePigBankMainBtn,
    Purchase_finish,
    Purchase_failed,
}

public enum GAME_STATUS
{
    /// <summary>
    /// BonusLevel only advances while the status is START, and it sets WAIT_TO_START when its round
    /// ends.
    /// </summary>
    WAIT_TO_START,
    START,
    WAIT_PIECE_CHANGE,
    PAUSED,
    WIN,
    FAIL,
}

public enum GAME_MODE
{
    NORMAL,
    CHALLENGE,
}

// 数值 = audio_list 的 id
public enum AUDIO_SFX
{
    /// <summary>
    /// The values start at 1, not 0, so that each equals its list id.
    /// </summary>
    CHOUJIANG_GAIN = 1,
    CHOUJIANG_STOP = 2,
    CHOUJIANG_TURN_LOOP = 3,
    CLICK = 4,
    COIN = 5,
    CONTINUE_COUNTDOWN = 6,
    DIAL_TURN = 7,
    DIAMOND = 8,
    FRUIT_INTO_CUP = 9,
    GATLING_GUN = 10,
    GUN_PISTOL = 11,
    JUICE_DONE = 12,
    JUICES_DIAL = 13,
    JUICES_IN_BOX = 14,
    LASER = 15,
    LASER_SKILL = 16,
    LIGHTNING_WAND = 17,
    LIGHTNING_WAND_SKILL = 18,
    LOGO = 19,
    POKER = 20,
    SCORE = 21,
    SHOTGUN_GUN = 22,
    WIN = 23,
}

public enum VIBRATE_TYPE
{
    LIGHT,
    FRUIT_CUT,
}

// 数值 = fruit_list 的 id：0..16 是真水果，COIN 是金币水果，NONE 表示没有果汁
public enum FRUIT_TYPE
{
    NONE = -1,
    /// <summary>
    /// BonusLevel picks from fruitConfigs indices 0..10, which here run from APPLE through KIWI.
    /// </summary>
    APPLE = 0,
    BANANA = 1,
    GRAPE = 2,
    RASBERRY = 3,
    ORANGE = 4,
    WATERMELON = 5,
    LEMON = 6,
    PEAR = 7,
    PEACH = 8,
    STRAWBERRY = 9,
    KIWI = 10,
    PINEAPPLE = 11,
    COCONUT = 12,
    MANGO = 13,
    BOSS_BANANA = 14,
    BOSS_GRAPE = 15,
    BOSS_RASBERRY = 16,
    COIN = 17,
}

// 面板切换动画；fade 和 FadeIn 是同一个值
public enum UIAnEnum
{
    nll = 0,
    FadeIn = 1,
    fade = FadeIn,
    flick = 2,
}

public enum WEAPON_AD_TYPE
{
    /// <summary>
    /// The names mirror the menu's ad buttons, knife, coin and diamond.
    /// </summary>
    KNIFE,
    COIN,
    DIAMOND,
}

public enum AD_REWARD_STATUS
{
    IDLE,
    FINISH,
    CLOSE,
}

// 对象池的种类
public enum PREFAB_TYPE
{
    FRUIT,
    ANIMATION,
    EFFECT,
    KNIFE,
    SPRITE,
}

public enum Notification_Type
{
    DailyLottery,
    levelHint,
}
