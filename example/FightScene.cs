// The fight scene Level01: the field (world x 0..18, y 0..32), its colliders, the cat with its
// ammo buttons, the waves' pools and prefabs, InfoBox with the result board and the tutorial, and
// the achievement pop-up. Mouse animations are clips whose events call the scripts, as Unity's do.
using System;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Boards;
using Assets.Scripts.Defender;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    internal static partial class Scenes
    {
        /// <summary>
        /// Prefab for the bonus board. Level01 fills it and Host.Board copies it into InfoBox, so
        /// it stays null until a fight scene has been built.
        /// </summary>
        internal static GameObject BonusBoardPrefab;
        /// <summary>
        /// Prefab for the video bonus board, set and read the same way. Host.Board uses it for
        /// every board kind other than "bonus".
        /// </summary>
        internal static GameObject AdsBonusBoardPrefab;

        private static void Level01()
        {
            // Host.Board finds the cat through SceneObjectsKeeper.Singleton, so this object must
            // exist in every fight scene.
            Obj("SceneObjectsKeeper").AddComponent<SceneObjectsKeeper>();
            MenuManager menu = Menu();
            GameObject infoBox = UI("InfoBox");

            // Three shoot-stop lines cross the field at y 22, 16 and 10, and the finish line sits
            // at y 5. Each is 20 wide and centred on x 9, so it spans x -1 to 19 and covers the
            // whole 0..18 field with a unit to spare on each side.
            Field("ShootStop1", "ShootStop", 9, 22, 20, 0.2f);
            Field("ShootStop2", "ShootStop", 9, 16, 20, 0.2f);
            Field("ShootStop3", "ShootStop", 9, 10, 20, 0.2f);
            Field("MouseFinishLine", "MouseFinishLine", 9, 5, 20, 0.2f);
            // Side borders are 2 wide and centred on x -2 and x 20, so they span -3..-1 and
            // 19..21, just outside the lines above. They are 40 tall around y 16, so they reach
            // from y -4 to 36, past both ends of the 0..32 field.
            Field("BorderLeft", "Border", -2, 16, 2, 40);
            Field("BorderRight", "Border", 20, 16, 2, 40);
            // The bottom border spans y -2..0 and x -3..21, which closes the gap under both side
            // borders.
            Field("BottomBorder", "BottomBorder", 9, -1, 24, 2);

            // The replay board starts hidden under InfoBox and is handed to the recording
            // component, which holds the only reference to it.
            GameObject replayBoard = UI("ReplayBoard", infoBox, active: false);
            Label("Text", replayBoard, "The replay of this fight is ready.");
            EveryplayRecording recording = Obj("EveryplayRecording").AddComponent<EveryplayRecording>();
            recording.ReplayBoard = replayBoard;

            // The mouse shot is built as a scene object and then turned into an asset. Asset
            // returns the same object, so the components added here end up on the prefab.
            GameObject mouseShot = Obj("MouseShot");
            mouseShot.AddComponent<SpriteRenderer>();
            mouseShot.AddComponent<MouseShot>();
            mouseShot.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.6f);
            // The smoke lasts 0.5 seconds. The pool takes the ParticleSystem of the asset copy by
            // looking it up with GetComponent after Asset.
            ParticleSystem smoke = Obj("GunSmoke").AddComponent<ParticleSystem>();
            smoke.duration = 0.5f;
            MouseShotPool mouseShots = Obj("MouseProjectiles").AddComponent<MouseShotPool>();
            mouseShots.ShotPrefab = Asset(mouseShot);
            mouseShots.GunSmokePrefab = Asset(smoke.gameObject).GetComponent<ParticleSystem>();

            // The canvas is centred on the field at (9, 16). Scaling it by 1/PixelsPerUnit turns
            // one UI unit into one pixel, so point labels laid out in pixels line up with world
            // units.
            GameObject canvas = Obj("Canvas", null, 9, 16);
            canvas.transform.localScale = new Vector3(1 / Camera.PixelsPerUnit, 1 / Camera.PixelsPerUnit, 1);
            PointsPool points = Obj("PointsPool", canvas).AddComponent<PointsPool>();
            // Text and PointsScript are added after Asset, so they land on the prefab itself.
            GameObject point = Asset(UI("Points"));
            point.AddComponent<Text>();
            point.AddComponent<PointsScript>();
            points.PointsPrefab = point;

            Obj("DeadMouse");
            GameObject container = Obj("AttackersContainer");
            container.AddComponent<Attackers>();
            Obj("AttackerPool", container);
            // The wave group collider is 16 wide and offset by 9, so it spans x 1..17 from the
            // group's position and is 0.2 tall. In Unity, 2D contact messages need a Rigidbody2D
            // on one side, which is why the group also gets one.
            GameObject wave = Obj("WaveGroup");
            wave.AddComponent<WaveGroupManager>();
            BoxCollider2D waveBox = wave.AddComponent<BoxCollider2D>();
            waveBox.size = new Vector2(16, 0.2f);
            waveBox.offset = new Vector2(9, 0);
            wave.AddComponent<Rigidbody2D>();
            WaveController waves = Obj("WaveController").AddComponent<WaveController>();
            waves.Attackers = Obj("Attackers", container);
            waves.PointsPool = points;
            waves.MouseWavePrefab = Asset(wave);
            // The mouse prefabs are ordered private, sergeant, officer, drummer. Any index
            // WaveController uses picks from this order.
            waves.MousePrefabs = new[] { Mouse<AttackerPrivate>(), Mouse<AttackerSergeant>(), Mouse<AttackerOfficer>(), Mouse<AttackerDrummer>() };

            ButtonHandling buttons = Obj("ButtonHandling").AddComponent<ButtonHandling>();
            GameObject ammoBox = UI("AmmoBox", infoBox);
            // This builds one ammo button per CannonShot value, in the ascending value order that
            // Enum.GetValues gives. Each button calls SelectAmmoType on ButtonHandling with the
            // shot's int value. ToArray runs the query once, so the buttons exist before the
            // defender gets the array; a lazy Select would build new buttons every time it was
            // enumerated.
            CannonAmmoScript[] ammo = Enum.GetValues(typeof(CannonShot)).Cast<CannonShot>().Select(shot =>
            {
                GameObject button = Press("Button" + shot, ammoBox, buttons, "SelectAmmoType", (int)shot).gameObject;
                CannonAmmoScript shotAmmo = button.AddComponent<CannonAmmoScript>();
                shotAmmo.ShotType = shot;
                // Only RoundShot goes without a Quantity label; every other shot type gets one.
                if (shot != CannonShot.RoundShot)
                {
                    shotAmmo.QuantityText = Label("Quantity", button);
                }
                return shotAmmo;
            }).ToArray();

            GameObject cannonShot = Obj("CannonShot");
            cannonShot.AddComponent<SpriteRenderer>();
            cannonShot.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.8f);
            // The cat sits at (9, 3) with a 2x2 box, so it spans y 2..4. That places it above the
            // bottom border's top edge at y 0 and below the finish line at y 5.
            GameObject cat = Field("Defender", "Defender", 9, 3, 2, 2);
            Defender defender = cat.AddComponent<Defender>();
            defender.CurrentAmmo = ammo;
            // CannonProjectile is added to the asset returned by Asset, and the defender keeps
            // that component as its shot prefab.
            defender.ShotPrefab = Asset(cannonShot).AddComponent<CannonProjectile>();
            defender.AmmoButtons = buttons;
            defender.ShotSound = new AudioClip { name = "cannon" };
            defender.HealthText = Label("Health", infoBox);
            defender.ScoreText = Label("Score", infoBox);

            // Both helpers need InfoBox, the menu, the recording and the cat built above, so they
            // must run after them.
            ResultBoard(infoBox, menu, recording);
            Tutorial(infoBox, cat);

            // The achievement board is 147x100, starts hidden and sits under its own root,
            // AchievementMask, rather than under InfoBox.
            GameObject achievementBoard = UI("AchievementBoard", UI("AchievementMask"), 147, 100, false);
            achievementBoard.AddComponent<CanvasGroup>();
            Picture("Image", achievementBoard);

            GameObject bonus = Asset(UI("BonusBoard"));
            bonus.AddComponent<Image>();
            bonus.AddComponent<Button>();
            bonus.AddComponent<BonusBoard>();
            Label("Description", bonus);
            Picture("ItemImage", UI("Panel", bonus));
            BonusBoardPrefab = bonus;

            // The OK and Cancel buttons call ClickOk and ClickCancel on the board's own
            // AdsBonusBoard.
            GameObject video = Asset(UI("VideoBonusBoard"));
            AdsBonusBoard videoBoard = video.AddComponent<AdsBonusBoard>();
            Label("Title", video);
            Label("Description", video);
            Picture("ItemImage", UI("Panel", video));
            Press("OkButton", video, videoBoard, "ClickOk");
            Press("CancelButton", video, videoBoard, "ClickCancel");
            AdsBonusBoardPrefab = video;

            // GameManager is created last, once every object it may look up exists, and it gets
            // the same menu that the result-board buttons use.
            Obj("GameManager").AddComponent<GameManager>().Menu = menu;
        }

        private static void ResultBoard(GameObject infoBox, MenuManager menu, EveryplayRecording recording)
        {
            // The result board starts hidden under InfoBox and keeps references to InfoBox and the
            // recording.
            GameObject result = UI("ResultBoard", infoBox, active: false);
            ResultBoard board = result.AddComponent<ResultBoard>();
            board.InfoBox = infoBox;
            board.EveryPlayRecording = recording;
            board.TitleText = Label("Title", result, "Result");
            // ResultText and RecordText are not stored on the board. RecordText starts hidden.
            Label("ResultText", result, "Well done!");
            Label("RecordText", result, active: false);
            UI("Board", result, 700, 900);
            Picture("WinFace", result);
            Picture("LoseFace", result);
            // Next loads LevelMenuScene, which Register maps to an empty builder. Both retry
            // buttons load LoadingScene, which immediately loads Level01 again. Home returns to
            // StartScene.
            Press("ButtonNext", result, menu, "LoadScene", "LevelMenuScene");
            Press("ButtonRetryWin", result, menu, "LoadScene", "LoadingScene");
            Press("ButtonRetryLose", result, menu, "LoadScene", "LoadingScene");
            Press("ButtonHome", result, menu, "LoadScene", "StartScene");
            // The Stars array runs in order, so index 0 is Star1 and index 2 is Star3.
            board.Stars = new[] { 1, 2, 3 }.Select(i => Picture("Star" + i, result).gameObject).ToArray();

            GameObject buy = Asset(UI("BuyBoard"));
            buy.AddComponent<Image>();
            buy.AddComponent<Button>();
            Label("Title", buy);
            Label("Price", buy);
            Picture("ItemImage", UI("Panel", buy));
            board.BuyBoardPrefab = buy;

            // The Rate and Close buttons call methods on the RateUsController of the same prefab.
            GameObject rateUs = Asset(UI("RateUsBoard"));
            RateUsController rateUsController = rateUs.AddComponent<RateUsController>();
            Label("Text", rateUs, "Do you like the game? Rate it in the store.");
            Press("RateButton", rateUs, rateUsController, "RateUsButtonClick");
            Press("CloseButton", rateUs, rateUsController, "CloseButtonClick");
            board.RateUsBoardPrefab = rateUs;

            // Notice builds its boards hidden. Switching these assets to active afterwards makes
            // copies taken from them start visible, and each copy's close button hides it again.
            board.StoreSuccessBoardPrefab = Asset(Notice("StoreSuccessBoard", null, "Thank you for your purchase."));
            board.StoreErrorBoardPrefab = Asset(Notice("StoreErrorBoard", null, "The purchase did not go through."));
            board.StoreSuccessBoardPrefab.SetActive(true);
            board.StoreErrorBoardPrefab.SetActive(true);
        }

        private static void Tutorial(GameObject infoBox, GameObject cat)
        {
            // The tutorial starts hidden under InfoBox and is given the cat object.
            GameObject tutorialObject = UI("Tutorial", infoBox, active: false);
            TutorialBoard tutorial = tutorialObject.AddComponent<TutorialBoard>();
            tutorial.CatDefender = cat;
            // The cast to RectTransform holds because UI gives every object it creates a
            // RectTransform.
            GameObject panel = UI("Panel", tutorialObject, 800, 590);
            tutorial.InfoPanelRect = (RectTransform)panel.transform;
            tutorial.TitleText = Label("Title", panel);
            tutorial.DescriptionText = Label("Description", panel);
            tutorial.DescriptionRect = (RectTransform)tutorial.DescriptionText.transform;
            tutorial.InfoContainer = UI("InfoContainer", panel);
            Picture("Image", UI("ImageContainer", tutorial.InfoContainer));
            // This builds four info icons, each with an Image and a Text. Only the fourth gets an
            // ImageBonus, and that one starts hidden. This matches the InfoContainer layout in
            // HelpScene.
            tutorial.InfoIcons = new[] { 1, 2, 3, 4 }.Select(i =>
            {
                GameObject icon = UI("InfoIcon" + i, tutorial.InfoContainer);
                Picture("Image", icon);
                Label("Text", icon);
                if (i == 4)
                {
                    Picture("ImageBonus", icon, false);
                }
                return icon;
            }).ToArray();
            tutorial.StoryContainer = UI("StoryContainer", panel);
            Picture("Image", tutorial.StoryContainer);
            // Next and Previous both call ButtonClick, with a step of 1 and -1. Previous starts
            // hidden.
            Press("NextButton", tutorialObject, tutorial, "ButtonClick", 1);
            tutorial.PreviousButton = Press("PreviousButton", tutorialObject, tutorial, "ButtonClick", -1).gameObject;
            tutorial.PreviousButton.SetActive(false);
        }

        /// <summary>A mouse prefab: its aiming clips call StartShooting and its standing-up clips
        /// StandingFinished when they end.</summary>
        private static GameObject Mouse<T>() where T : Attacker
        {
            // The prefab is named after the attacker type, for example AttackerPrivate, so the
            // four prefabs differ only in name and attacker component.
            GameObject mouse = Obj(typeof(T).Name);
            mouse.AddComponent<T>().ShotSound = new AudioClip { name = "mouse shot" };
            Animator animator = mouse.AddComponent<Animator>();
            // Both aiming clips get a StartShooting event, and both clips that go from standing or
            // crouching back to walking get StandingFinished.
            animator.AddClipEvent("aim_stand", 0.5f, "StartShooting", 0.5f);
            animator.AddClipEvent("aim_crouch", 0.5f, "StartShooting", 0.5f);
            animator.AddClipEvent("stand_walk", 0.3f, "StandingFinished");
            animator.AddClipEvent("crouch_walk", 0.3f, "StandingFinished");
            mouse.AddComponent<BoxCollider2D>().size = new Vector2(1.4f, 1.4f);
            Obj("Sprite", mouse).AddComponent<SpriteRenderer>();
            // The two gun points are children placed 0.4 and 0.8 below the mouse's centre; Place
            // makes these offsets local.
            Obj("GunCrouch", mouse, 0, -0.4f);
            Obj("GunStand", mouse, 0, -0.8f);
            return Asset(mouse);
        }

        /// <summary>
        /// Creates a root object at world (x, y) with the given tag and a box collider centred on
        /// that point. For example, ShootStop1 at (9, 22) with size 20x0.2 covers x -1..19 and y
        /// 21.9..22.1.
        /// </summary>
        private static GameObject Field(string name, string tag, float x, float y, float width, float height)
        {
            GameObject go = Obj(name, null, x, y);
            go.tag = tag;
            go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
            return go;
        }
    }
}
