/*
 * Builds each level in code and registers the builders in Device.Levels by index. Index 0 is the
 * menu, and indexes 1 and 2 are fights with the player and enemy types swapped. Device.Load runs a
 * builder after clearing the scene, so the objects a builder creates make up that level. Fight
 * puts the camera, interface and fight scripts on one object and fills in their fields. Fighters
 * and pop-up messages come from Device.Prefab, which takes them out of the scene list. Textures
 * gives each public Texture2D field a blank texture named after the field, and that name is what
 * the device later shows and clicks.
 */
using System.Linq;
using UnityEngine;

// The engine's part of the game: each level built in code, with the objects and field values that the scripts use.
public static class Levels
{
    public static void Register()
    {
        Device.Levels[0] = Menu;
        Device.Levels[1] = () => Fight(1, FighterType.Ogre, FighterType.Elf);
        Device.Levels[2] = () => Fight(2, FighterType.Elf, FighterType.Ogre);
    }

    static void Menu()
    {
        var camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        var menu = camera.AddComponent<MainMenu>();
        Textures(menu);
        menu.LevelChange = true;
        menu.LockedLevels = true;
        menu.Levels = new[] { new Texture2D { name = "Level1" }, new Texture2D { name = "Level2" } };
        new GameObject("Model").AddComponent<RotatorScript>().Speed = 45;
    }

    static void Fight(int level, FighterType player, FighterType enemy)
    {
        var camera = new GameObject("Main Camera");
        camera.transform.position = new Vector3(8, 1.5f, 0);
        // Euler(0, 270, 0) turns the +z axis to (-1, 0, 0), so from x = 8 the camera faces the
        // fighters' positions near the origin.
        camera.transform.rotation = Quaternion.Euler(0, 270, 0);
        camera.AddComponent<Camera>();
        var ui = camera.AddComponent<UserInterface>();
        Textures(ui);
        ui.LevelNumber = level;
        ui.CompletedLevelStore = true;
        ui.LeftUpInfo = true;
        ui.LeftUpText = "Level " + level;
        ui.GameOverEn = Message("GameOverEn", "Game over");
        ui.GameOverRu = Message("GameOverRu", "Игра окончена");
        ui.YouWinEn = Message("YouWinEn", "You win!");
        ui.YouWinRu = Message("YouWinRu", "Победа!");
        var fight = camera.AddComponent<FightingInterface>();
        Textures(fight);
        // Both positions are on x = 0 and 4 units apart along z, so from the camera at x = 8 they
        // lie side by side.
        fight.Positions = new[] { new Vector3(0, 0, -2), new Vector3(0, 0, 2) };
        fight.Fighters = new[] { Fighter(player), Fighter(enemy) };
        fight.EndMessageWin = Message("EndMessageWin", "Раунд выигран!");
        fight.EndMessageLoose = Message("EndMessageLoose", "Раунд проигран!");
        fight.EndMessageDraw = Message("EndMessageDraw", "Ничья!");
        fight.WinSound = "Win";
        fight.LooseSound = "Loose";
        fight.JumpSound = "Jump";
        // Gives { "Attack", "OgreAttack", "ElfAttack" }, as Sounds builds it.
        fight.AttackSound = Sounds("Attack");
        fight.SecondAttackSound = Sounds("SecondAttack");
        fight.BlockSound = Sounds("Block");
        fight.DamageSound = Sounds("Damage");
        fight.MoveSound = Sounds("Move");
        camera.AddComponent<CameraRotator>();
        var alarm = new GameObject("sceneNew").AddComponent<AudioSource>();
        // Starts off, and the stub's AudioSource plays when it is switched on and stops when it is
        // switched off.
        alarm.enabled = false;
        alarm.loop = true;
        // LoadAll reads Resources/Sounds beside the executable; with no clip named Alarm there,
        // First throws InvalidOperationException and the level load stops there.
        alarm.clip = (AudioClip)Resources.LoadAll("Sounds").First(c => c.name == "Alarm");
    }

    static Fighter Fighter(FighterType type)
    {
        var prefab = Device.Prefab(type.ToString());
        var fighter = prefab.AddComponent<Fighter>();
        fighter.Type = type;
        fighter.AIDecrease = true;
        fighter.DeathToDown = true;
        fighter.Anim = prefab.AddComponent<Animation>();
        return fighter;
    }

    static GUIText Message(string name, string text)
    {
        var prefab = Device.Prefab(name);
        // GUIText is placed in viewport units, so (0.5, 0.5) is the middle of the screen.
        prefab.transform.position = new Vector3(0.5f, 0.5f, 0);
        var message = prefab.AddComponent<GUIText>();
        message.text = text;
        var rise = prefab.AddComponent<ScoresTextScript>();
        rise.Speed = 0.1f;
        rise.Lifetime = 2;
        return message;
    }

    // The sound names of each fighter, indexed by FighterType: slot 0 for a fighter with no type.
    static string[] Sounds(string name)
    {
        return new[] { name, "Ogre" + name, "Elf" + name };
    }

    // Art is a blank placeholder: each texture named after the field it fills.
    static void Textures(Component script)
    {
        // GetFields() returns only public fields, so a private Texture2D field is left unset.
        foreach (var field in script.GetType().GetFields().Where(f => f.FieldType == typeof(Texture2D)))
        {
            field.SetValue(script, new Texture2D { name = field.Name });
        }
    }
}
