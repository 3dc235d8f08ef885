// The host's part of the game, standing in for the editor-made scenes and prefabs that are not here:
// scenes 0 and 1 and every prefab that the scripts load, built in code with the stand-in engine.
// Each object has just the components, children, names, tags and values that some script looks up;
// the art is a blank placeholder.
using System;
using UnityEngine;

static class Scenes
{
    const string LettersEN = "abcdefghijklmnopqrstuvwxyz";
    const string LettersRU = "абвгдеёжзийклмнопрстуфхцчшщъыьэюя";

    public static void Register()
    {
        Engine.Scenes = new Action[] { Scene0, Scene1 };
        Engine.Prefabs = Prefab;
    }

    static void Scene0()
    {
        Common();
        Obj("GameManager").AddComponent<GameManager>();
        Obj("Dict").AddComponent<Dict>();
    }

    // star_ and plus_ come before Board: a resumed board hands them its saved counts in Board.Start.
    static void Scene1()
    {
        Common();
        Text("score", null, 0f, 0f, "0");
        Text("wordOnScreen", null, -60f, 540f, "");
        Text("wordOnScreenPoints", null, 150f, 540f, "");
        Text("tip_hint_", null, 0f, -560f, "").AddComponent<TipHint>();
        Text("stars_tip_x", null, 0f, 0f, "x");
        Text("stars_tip_num", null, 0f, 0f, "0");
        Text("pluses_tip_x", null, 0f, 0f, "x");
        Text("pluses_tip_num", null, 0f, 0f, "0");
        Token("star_", "*").AddComponent<Star>();
        Token("plus_", "^").AddComponent<Plus>();
        Obj("Board").AddComponent<Board>();
    }

    static void Common()
    {
        GameObject camera = Obj("Main Camera", null, 0f, 0f, -1000f);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>().orthographicSize = 640f;
        Obj("NotificationManager").AddComponent<NotificationManager>();
        GameObject sounds = Obj("Sounds");
        for (int i = 0; i < 5; i++) sounds.AddComponent<AudioSource>();
    }

    static GameObject Prefab(string path)
    {
        string name = path.Substring(path.LastIndexOf('/') + 1);
        if (path.StartsWith("Prefabs/menus/")) return MenuPrefab(name);
        if (name.StartsWith("warning_col_")) return Warning(name, int.Parse(name.Substring("warning_col_".Length)));
        if (name.StartsWith("hud_")) return Hud(name, name == "hud_1" ? "hex_corner_2_add" : "hex_corner_2_pause");
        switch (name)
        {
            case "tile_":
                GameObject tile = BoardTile("tile_", null, 0f, 0f, "");
                tile.tag = "tile";
                tile.AddComponent<Tile>();
                tile.AddComponent<SphereCollider>();
                return tile;
            case "connection_line_":
                GameObject line = Obj(name);
                line.tag = "line";
                line.AddComponent<LineRenderer>();
                return line;
            case "tip_positive":
            case "tip_negative":
                GameObject tip = Text(name, null, 0f, 0f, "");
                tip.tag = "tip";
                tip.AddComponent<Tip>();
                return tip;
            case "background":
                GameObject background = Obj(name, null, 0f, 0f, 300f);
                foreach (string part in new[] { "background_flat", "background_vignette", "background_pattern" })
                {
                    GameObject layer = Obj(part, background);
                    layer.AddComponent<MeshRenderer>();
                    layer.AddComponent<Back>();
                }
                return background;
            case "background_frames":
                // The occluder: a collider over the board, in front of the tiles, off until a script turns it on.
                GameObject frames = Obj(name);
                Scaled(Obj("background_frame", frames, 0f, -10f, -50f), 630f, 1000f).AddComponent<BoxCollider>().enabled = false;
                return frames;
            case "background_ingame_menus":
                GameObject shade = Obj(name);
                shade.AddComponent<MeshRenderer>();
                return shade;
            case "timeOnScreen":
                return Text(name, null, 0f, 600f, "");
            case "alphabetEN":
                return AlphabetPanel(name, LettersEN);
            case "alphabetRU":
                return AlphabetPanel(name, LettersRU);
        }
        return null;
    }

    static GameObject MenuPrefab(string name)
    {
        GameObject menu = Obj(name, null, 1000f, 0f, -200f);
        menu.AddComponent<Menu>();
        switch (name)
        {
            case "menu_main":
                Buttons(menu, false, "btn_newGame", "btn_options", "btn_about");
                Buttons(menu, true, "btn_scores", "btn_moreGames");
                Buttons(menu, false, "btn_store");
                GameObject logo = Obj("logo", menu, 0f, 520f);
                for (int i = 0; i < 4; i++) BoardTile("logo_" + i, logo, (i - 1.5f) * 90f, 0f, "word"[i] + "").AddComponent<TileLogo>();
                Text("tip_version_01", logo, 0f, 0f, "v1.0").AddComponent<gameInfoLocationFix>();
                GameObject demo = Text("tip_version_02", logo, 0f, 0f, "");
                demo.AddComponent<gameInfoLocationFix>();
                demo.AddComponent<Label>();
                break;
            case "menu_single":
                Buttons(menu, false, "btn_simple", "btn_puzzle", "btn_survival", "btn_menuBack");
                break;
            case "menu_arcade":
                Buttons(menu, false, "btn_playArcade", "btn_menuBackSingle");
                break;
            case "menu_puzzle":
                Buttons(menu, false, "btn_playPuzzle", "btn_menuBackSingle");
                break;
            case "menu_survival":
                Buttons(menu, false, "btn_playSurvival", "btn_menuBackSingle");
                break;
            case "menu_options":
                Buttons(menu, true, "btn_sounds", "btn_intros", "btn_lang0", "btn_lang1");
                Buttons(menu, false, "btn_menuBack");
                break;
            case "menu_about":
                Text("text_03", menu, 0f, 400f, "").AddComponent<Label>();
                Buttons(menu, false, "btn_menuBack");
                break;
            case "menu_store":
            case "menu_getFull":
                Buttons(menu, false, "btn_fullVersion", "btn_menuBack");
                break;
            case "menu_noConnection":
                Buttons(menu, false, "btn_menuBack");
                break;
            case "menu_thanks":
                Buttons(menu, false, "btn_singleplayer", "btn_menuBack");
                break;
            case "menu_paused":
                Buttons(menu, false, "btn_resume", "btn_options", "btn_quit");
                break;
            case "menu_gameOver":
                Text("bestWord", menu, 0f, 400f, "");
                Text("tip_score_num", menu, 0f, 290f, "");
                Buttons(menu, false, "btn_playAgain", "btn_wordList");
                Buttons(menu, true, "btn_tweetBest");
                Buttons(menu, false, "btn_quit");
                break;
            case "menu_bestWords":
                for (int i = 0; i < 8; i++)
                {
                    Transform hit = Buttons(menu, true, "btn_bestWord_" + i).transform.GetChild(0);
                    hit.GetChild(0).gameObject.AddComponent<TextMesh>().text = "-";
                    Text("points", hit.gameObject, 150f, 0f, "");
                }
                Buttons(menu, false, "btn_backWords_quit");
                break;
            case "menu_yesno_finish":
                Buttons(menu, false, "btn_finish_yes_quit", "btn_finish_no_quit");
                break;
            case "menu_yesno_addRow":
                Buttons(menu, false, "btn_addrow_yes_quit", "btn_addrow_no_quit");
                break;
            default:
                return null;
        }
        return menu;
    }

    // Children 3, 2, 1 and 0 go to the top-left, bottom-left, bottom-right and bottom-centre corners.
    static GameObject Hud(string name, string secondCorner)
    {
        GameObject hud = Obj(name);
        Obj("hex_corner_0", hud);
        Button("hex_corner_1_done", hud, 0f, 0f, 120f, true);
        Button(secondCorner, hud, 0f, 0f, 120f, true);
        Obj("hex_corner_3", hud);
        return hud;
    }

    static GameObject Warning(string name, int column)
    {
        GameObject warning = Obj(name);
        warning.tag = "warn";
        GameObject stripe = Scaled(Obj("warning_tile", warning, column * 67.5f - 270f, 360f, -10f), 67f, 240f);
        stripe.AddComponent<MeshRenderer>();
        stripe.AddComponent<WarningTile>();
        return warning;
    }

    // The letter tiles fall to 38 units above the board slots of their coords, rows 5 and down.
    static GameObject AlphabetPanel(string name, string letters)
    {
        GameObject panel = Obj(name, null, 0f, 0f, -150f);
        Alphabet alphabet = panel.AddComponent<Alphabet>();
        alphabet.tile_from = Scaled(BoardTile("tile_from", panel, -150f, 330f, letters[0] + ""), 150f, 150f).AddComponent<Tile>();
        alphabet.tile_to = Scaled(BoardTile("tile_to", panel, 150f, 330f, letters[letters.Length - 1] + ""), 150f, 150f).AddComponent<Tile>();
        for (int i = 0; i < letters.Length; i++)
        {
            int column = i % 9, row = 5 - i / 9;
            float y = row * 77.94f - (column % 2 == 0 ? 0f : 38.97f) - 420f + 38f;
            GameObject tile = BoardTile("alphabet_" + letters[i], panel, column * 67.5f - 270f, y + 600f, letters[i] + "");
            tile.tag = "alphabet";
            tile.AddComponent<TileAlphabet>().coords = new Vector2(column, row);
            tile.AddComponent<SphereCollider>();
        }
        Button("btn_okayAlphabet", panel, 170f, -380f, 300f, false);
        Button("btn_cancelAlphabet", panel, -170f, -380f, 300f, false);
        return panel;
    }

    static GameObject Obj(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static GameObject Scaled(GameObject go, float x, float y)
    {
        go.transform.localScale = new Vector3(x, y, 1f);
        return go;
    }

    static GameObject Text(string name, GameObject parent, float x, float y, string text)
    {
        GameObject go = Obj(name, parent, x, y);
        go.AddComponent<TextMesh>().text = text;
        go.AddComponent<MeshRenderer>();
        return go;
    }

    static GameObject Token(string name, string sign)
    {
        GameObject token = Scaled(Obj(name, null, 0f, 0f, -100f), 60f, 60f);
        token.AddComponent<SphereCollider>();
        token.AddComponent<MeshRenderer>();
        Text("sign", token, 0f, 0f, sign);
        return token;
    }

    static GameObject BoardTile(string name, GameObject parent, float x, float y, string letter)
    {
        GameObject tile = Scaled(Obj(name, parent, x, y), 90f, 90f);
        tile.AddComponent<MeshRenderer>();
        Text("letter", tile, 0f, 0f, letter);
        return tile;
    }

    // A button: the named parent with its label; its child holds MenuBtn, the collider and a renderer,
    // and that child's own child is the face whose material shows a switch.
    static GameObject Button(string name, GameObject parent, float x, float y, float width, bool switcher)
    {
        GameObject button = Text(name, parent, x, y, "");
        GameObject hit = Scaled(Obj("button", button), width, 90f);
        hit.AddComponent<MenuBtn>().switcher = switcher;
        hit.AddComponent<BoxCollider>();
        hit.AddComponent<MeshRenderer>();
        Obj("face", hit).AddComponent<MeshRenderer>();
        return button;
    }

    // Stacks buttons down the menu, one every 110 units from the top.
    static GameObject Buttons(GameObject menu, bool switcher, params string[] names)
    {
        GameObject last = null;
        foreach (string name in names) last = Button(name, menu, 0f, 400f - 110f * menu.transform.childCount, 400f, switcher);
        return last;
    }
}
