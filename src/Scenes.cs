/*
 * Builds a scene in code from a build index: 0 gives the main menu and any other value the game.
 * Make creates each object under an optional parent at a local position. Label adds a Text and,
 * when given a handler, a Button whose onClick calls it. Clips attaches an Animation with
 * placeholder clips and starts the first one. Every script field and prefab reference is assigned
 * during Build, so all of them are in place before the next Engine frame calls Start on the new
 * scripts.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The scene data that Unity would load: build index 0 is the main menu and 1 the game. Each is
/// made of GameObjects with the scripts attached, their inspector values, blank placeholder clips
/// and meshes, and each button's onClick joined to its handler. Prefabs sit under an inactive
/// holder, so their scripts run only in the copies that Instantiate makes.
/// </summary>
public static class Scenes
{
    public static void Build(int level)
    {
        // Only 0 is checked, so every other index, negative ones included, builds the game scene.
        if (level == 0)
        {
            BuildMenu();
        }
        else
        {
            BuildGame();
        }
    }

    private static void BuildMenu()
    {
        // The camera is a root object, so its local position (0, 10, -20) is also its world
        // position.
        Make("Main Camera", null, 0, 10, -20).AddComponent<Camera>();
        var canvas = Make("Canvas");
        // The MainMenu script sits on its own object under the canvas, and the labels below bind
        // its methods, so it has to exist before they are made.
        var menu = Make("MainMenu", canvas).AddComponent<MainMenu>();
        Label("StartText", canvas, menu.changeLevel);
        // Store, About and Credits pass the indexes 0, 1 and 2 to the same clickedButon handler.
        Label("StoreText", canvas, () => menu.clickedButon(0));
        Label("AboutText", canvas, () => menu.clickedButon(1));
        Label("CreditsText", canvas, () => menu.clickedButon(2));

        // Each panel is stored in a MainMenu field and its labels are made its children. Hiding
        // the panel therefore makes them inactive in hierarchy, which hides them from
        // GameObject.Find and Tap. Labels given no handler get no Button and cannot be tapped.
        menu.StoreUI = Make("StoreUI", canvas);
        Label("ShopInText", menu.StoreUI);
        Label("KillAllBuyText", menu.StoreUI, menu.clickedBuyAll);
        Label("ProtectBuyText", menu.StoreUI, menu.clickedBuyProtect);
        Label("CloseText", menu.StoreUI, menu.clickedBack);
        menu.AboutUI = Make("AboutUI", canvas);
        Label("AboutInText", menu.AboutUI);
        Label("AboutInText2", menu.AboutUI);
        Label("CloseText2", menu.AboutUI, menu.clickedBack);
        menu.CreditsUI = Make("CreditsUI", canvas);
        Label("CreditsInText", menu.CreditsUI);
        Label("CloseText3", menu.CreditsUI, menu.clickedBack);
        menu.warningSign = Make("Warning", canvas);
        // Here the Button sits on the Warning object itself rather than on its text, so tapping
        // Warning, not WarningText, calls clickedOKAY.
        menu.warningSign.AddComponent<Button>().onClick.AddListener(menu.clickedOKAY);
        Label("WarningText", menu.warningSign);

        var prefabs = Make("Prefabs");
        // Instantiate places each copy at the scene root with the original's own activeSelf, so
        // copies are active even though the holder keeps the prefabs themselves inactive.
        prefabs.SetActive(false);
        var pawn = Make("Pawn", prefabs);
        Clips(pawn, "Run");
        var pawnMove = pawn.AddComponent<MoveRocksAndEnvironment>();
        // Pawn and Rocks both get isFirst true and EnvironmentSpeed 20; the game scene's
        // Environment sets only the speed and leaves isFirst at its default.
        pawnMove.isFirst = true;
        pawnMove.EnvironmentSpeed = 20;
        // Local x 60 under a holder at the origin makes (60, 0, 0) the world position each copy
        // starts from.
        var rocks = Make("Rocks", prefabs, 60, 0, 0).AddComponent<MoveRocksAndEnvironment>();
        rocks.isFirst = true;
        rocks.EnvironmentSpeed = 20;

        var generator = Make("PrefabGenerator").AddComponent<PrefabGenerator>();
        generator.ObjectWhichGonnaSpawn = pawn;
        generator.objectArrayEnvironment = new[] { rocks.gameObject };
        generator.sunLight = Make("Sun", null, 0, 100, 0);
    }

    private static void BuildGame()
    {
        var prefabs = Make("Prefabs");
        prefabs.SetActive(false);
        var soldier = Make("Soldier", prefabs);
        // Run is listed first, so it is the clip that starts. Attack, RideAttack, Die and RideDie
        // play once, and the other four loop.
        Clips(soldier, "Run", "Idle", "Attack", "Salute", "Die", "Ride", "RideAttack", "RideDie");
        // The Arrow is a child of the soldier prefab at local height 20, so Instantiate points
        // each clone's arrowMesh at that clone's own arrow rather than the prefab's.
        soldier.AddComponent<SimpleAnimScript>().arrowMesh = Make("Arrow", soldier, 0, 20, 0);
        var horse = Make("Horse", prefabs);
        Clips(horse, "HorseRun", "HorseIdle");
        var bonus = Make("Bonus", prefabs).AddComponent<PowerupBonus>();
        bonus.PawnSpeed = 20;
        // The three bonus meshes are children for the same reason: each copy's fields end up on
        // its own meshes.
        bonus.ProtectObject = Make("ProtectMesh", bonus.gameObject);
        bonus.KillAllObject = Make("KillAllMesh", bonus.gameObject);
        bonus.XPBonusObjec = Make("XPMesh", bonus.gameObject);
        Clips(bonus.gameObject, "Spin");
        var environment = Make("Environment", prefabs, 60, 0, 0).AddComponent<MoveRocksAndEnvironment>();
        environment.EnvironmentSpeed = 20;

        var manager = Make("GameManager").AddComponent<GameManager>();
        manager.gameObject.AddComponent<AudioSource>();
        manager.enemySoldierObject = soldier;
        manager.HorsePrefab = horse;
        manager.powerupGameObjectPrefab = bonus.gameObject;
        manager.environmentObjectPrefab = environment.gameObject;
        manager.horseSound = new AudioClip { name = "HorseSound", length = 1f };
        manager.gameCamera = Make("Game Camera", null, 0, 20, 70).AddComponent<Camera>();

        // The player is a scene object, not a prefab, so the manager holds the live instance,
        // which stands at z 100.
        var player = Make("Player", null, 0, 0, 100);
        manager.playerGameobjectInstance = player;
        Clips(player, "Run", "IdleMenu", "Die");
        var playerMove = player.AddComponent<PlayerMove>();
        playerMove.protectPrefab = Make("Shield", player);
        playerMove.protectPrefab.SetActive(false);
        var banner = Make("Banner", player, 0, 5, 0);
        banner.AddComponent<MeshRenderer>();
        banner.AddComponent<ChangeMaterialColor>();
        // As a child of the player, this camera's world position is the player's plus (0, 5, -10),
        // so it follows him.
        manager.playerCamera = Make("Player Camera", player, 0, 5, -10).AddComponent<Camera>();
        var topCamera = Make("Top Camera", null, 0, 100, 100).AddComponent<Camera>();
        // The top camera starts disabled; SimpleChangeCam gets it as second and the game camera as
        // first.
        topCamera.enabled = false;

        var canvas = Make("Canvas");
        manager.startLayout = Make("StartLayout", canvas);
        Label("StartText", manager.startLayout, manager.startGame);

        manager.allUI = Make("HUD", canvas);
        Label("LeftText", manager.allUI, playerMove.goToLeft);
        Label("RightText", manager.allUI, playerMove.goToRight);
        Label("PauseText", manager.allUI, manager.pauseGame);
        // Label returns the Text, so the manager keeps these five texts to rewrite them; KillText
        // and ProtectText are also buttons.
        manager.killUI = Label("KillText", manager.allUI, manager.clickedKillAll);
        manager.protectUI = Label("ProtectText", manager.allUI, manager.clickedProtect);
        manager.points = Label("Points", manager.allUI);
        manager.highScore = Label("Highscore", manager.allUI);
        manager.timeUI = Label("Distance", manager.allUI);
        // CamText is made without a handler because its handler belongs to the SimpleChangeCam
        // added to the same object afterwards, and its Button is then added by hand.
        var changeCam = Label("CamText", manager.allUI).gameObject.AddComponent<SimpleChangeCam>();
        changeCam.first = manager.gameCamera;
        changeCam.second = topCamera;
        changeCam.gameObject.AddComponent<Button>().onClick.AddListener(changeCam.onClickedCam);

        manager.pauseMenu = Make("PauseMenu", canvas);
        Label("ContinueText", manager.pauseMenu, manager.resumeGame);
        Label("ResetText", manager.pauseMenu, manager.resetGame);
        Label("QuitText", manager.pauseMenu, manager.clickedQuit);
        Label("ShopText", manager.pauseMenu, manager.clickedStore);

        manager.deadMenu = Make("DeadMenu", canvas);
        Label("DeadText", manager.deadMenu);
        Label("RetryText", manager.deadMenu, manager.resetGame);
        Label("QuitText2", manager.deadMenu, manager.clickedQuit);

        manager.storeUI = Make("StoreUI", canvas);
        Label("StoreText", manager.storeUI);
        Label("BuyKillAllText", manager.storeUI, manager.clickedBuyAll);
        Label("BuyProtectText", manager.storeUI, manager.clickedBuyProtect);
        Label("BackText", manager.storeUI, manager.clickedBack);
        // Unlike the menu's Warning, this one gets no Button, so nothing on it can be tapped.
        Label("WarningText", Make("Warning", manager.storeUI));
    }

    private static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var obj = new GameObject(name);
        // A null parent leaves the object at the root. The local position set next is kept
        // whatever the parent is.
        obj.transform.parent = parent?.transform;
        obj.transform.localPosition = new Vector3(x, y, z);
        return obj;
    }

    /// <summary>A Text, and with a handler a Button on the same object.</summary>
    private static Text Label(string name, GameObject parent, UnityAction onClick = null)
    {
        var text = Make(name, parent).AddComponent<Text>();
        if (onClick != null)
        {
            text.gameObject.AddComponent<Button>().onClick.AddListener(onClick);
        }
        return text;
    }

    /// <summary>Blank one-second clips; attacks and deaths play once, the rest loop. The first plays.</summary>
    private static void Clips(GameObject obj, params string[] names)
    {
        var animation = obj.AddComponent<Animation>();
        foreach (var name in names)
        {
            // EndsWith also matches the riding variants, so RideAttack and RideDie play once like
            // Attack and Die.
            var once = name.EndsWith("Attack") || name.EndsWith("Die");
            animation.AddClip(new AnimationClip { name = name, length = 1f, wrapMode = once ? WrapMode.Once : WrapMode.Loop }, name);
        }
        // names needs at least one entry or names[0] throws; every call in this file passes one or
        // more.
        animation.Play(names[0]);
    }
}
