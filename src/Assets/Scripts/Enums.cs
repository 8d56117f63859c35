/// <summary>
/// Enumerations shared across the game. Several are turned into text with ToString, so renaming a
/// member changes the keys and stored strings built from it. Others are cast to and from ints, so
/// their order or explicit values matter.
/// </summary>
public enum ScoreType
{
    All,
    Day,
    Week,
    Month
}

namespace Assets.Scripts
{
    /// <summary>
    /// Shot.GetTitleKey casts its stored Kind back to this enum and builds a title key from the
    /// member name, so RoundShot is 0 and the names must stay stable.
    /// </summary>
    public enum CannonShot
    {
        RoundShot,
        GrapeShot,
        ChainShot,
        ShrapnelShell,
        Shell
    }

    public enum CannonShotBonusEnum
    {
        None = 0,
        TwoByTwo = 1,
        TwoByOne = 2,
        OneByOnePlusThreeByOne = 3,
        OneByOnePlusNeigbours = 4
    }

    public enum CannonShotOwnerShip
    {
        Persistent = 0,
        Temporary = 1
    }

    /// <summary>
    /// WaveController indexes its prefab array and per-type pools with (int) of this value and
    /// draws ranks with Random.Range(0, n), so Private to Drummer must stay 0 to 3 in unlock order.
    /// MouseFigure.Rank stores the member name.
    /// </summary>
    public enum MouseType
    {
        None = -1,
        Private,
        Sergeant,
        Officer,
        Drummer
    }

    public enum MouseState
    {
        Walking,
        Running,
        Shooting,
        ShootingFinished,
        Aiming,
        Standing,
        StandingFinished,
        Waiting,
        Idling
    }

    public enum MousePose
    {
        Stand,
        Crouch
    }

    public enum MouseBonusEnum
    {
        None = 0,
        Reload = 1,
        Damage = 2,
        Health = 3
    }

    public enum ScoreModifierEnum
    {
        None = 0,
        MissedShot = 1,
        BeingHit = 2,
        MouseGotThrough = 3,
        MultiKill = 4
    }

    public enum FightSceneEnum
    {
        Attick,
        Garden,
        Kitchen
    }

    public enum AchievementsEnum
    {
        LevelGameOver,
        LevelFinished,
        OneStar,
        TwoStars,
        ThreeStars,

        KillPrivate,
        KillSergeant,
        KillOfficer,
        KillDrummer,

        KillEnemies_100,
        KillEnemies_500,
        KillEnemies_1000,
        KillEnemies_10000,

        GrapeShot,
        ChainShot,
        ShrapnelShot,
        Shell,

        AllLevelFinished,
        AllThreeStars,

        Shot_100,
        Shot_500,
        Shot_1000,
        Shot_10000,

        SurvivalScore,

        BoughtItem
    }

    public enum TutorialEnum
    {
        None = 0,
        Story = 1,
        Tutorial = 2,
        Shot = 3,
        Unit = 4
    }

    public enum HelpTypeEnum
    {
        Controls,
        Mice,
        Weapons
    }

    public enum ProductTypeEnum
    {
        Unknown,
        Durable,
        Consumable
    }

    public enum ProductSpriteEnum
    {
        MiceItalian,
        MiceWalkdeck,
        MiceWurzbourg,
        RemoveAdvertising,
        CatHanover,
        CatFrench,
        CatBasic,
        MiceBritish,
        Shell,
        Shell_200,
        Shell_500,
        Shell_1000,
    }

    public enum ProductShowcaseEnum
    {
        None,
        Italian,
        Walkdeck,
        Wurzbourg,
        Shell
    }

    /// <summary>
    /// Numbering starts at 1, so default(AdsShowEnum), which is 0, matches no named member.
    /// </summary>
    public enum AdsShowEnum
    {
        Show = 1,
        Hide,
        Remove
    }

    public enum WASVideoAdsEnum
    {
        None,
        Ready,
        Completed,
        Error,
        Canceled,
        Playing
    }

    /// <summary>
    /// GrapeShot to ShrapnelShell take 1 to 3, no member has the value 4, and Life is 5.
    /// </summary>
    public enum VideoBonusEnum
    {
        GrapeShot = 1,
        ChainShot,
        ShrapnelShell,
        Life = 5
    }

    public enum CatUniformEnum
    {
        French01 = 0,
        French02,
        Hanover
    }

    /// <summary>
    /// Unit.GetImagePath casts the stored uniform setting to this enum and passes the member name
    /// on, so British is 0 and the names feed image paths.
    /// </summary>
    public enum MouseUniformEnum
    {
        British = 0,
        Italian,
        Walkdeck,
        Wurzbourg
    }

    public enum ThumbnailEnum
    {
        None,
        Requested,
        Completed
    }

    public enum SlideAnimationEnum
    {
        SlideOut = -1,
        Wait = 0,
        SlideIn = 1
    }
}
